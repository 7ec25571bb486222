/*
 * Backs a small card shown either in the army slot list or in the card storage list, chosen by
 * which initializer is called and recorded in b_cardArmy. Selection and repair act on the matching
 * store, either the main deck general's equippedSaveData or UserData.tankList, both indexed by
 * cardData.i_cardRef. Storage cards also check whether their tank is already equipped, so
 * selecting them can refuse duplicates with a popup.
 */
using UnityEngine;

public class SmallCardEquip : MonoBehaviour {

  // Delegate to the parent ArmyEquipWindow.
  private ArmyEquipWindow           armyEquipWindow;

  private CardManageWindow.CardStorageEntry cardData;
  private bool                      duplicate;
  private bool                      cardSelected;
  /// <summary>
  /// Starts true; initialize_card_deck sets it to true and initialize_card_equip sets it to false.
  /// </summary>
  private bool                      b_cardArmy = true;

  public bool CardArmy {
    get {
      return b_cardArmy;
    }
  }

  public void initialize_card_deck(
    CardManageWindow.CardStorageEntry cardDataRef,
    ArmyEquipWindow armyWindowRef) {

    armyEquipWindow = armyWindowRef;
    cardData = cardDataRef;
    b_cardArmy = true;
  }

  public void initialize_card_equip(
    CardManageWindow.CardStorageEntry cardDataRef,
    ArmyEquipWindow armyWindowRef, bool cardSelectedIn) {

    cardSelected = cardSelectedIn;
    armyEquipWindow = armyWindowRef;
    cardData = cardDataRef;
    b_cardArmy = false;

    // Check if card already exists.
    duplicate = (UserData.generals[UserData.mainDeckNum].equippedSaveData
      .FindIndex(x => x.tankID == cardDataRef.tankData.tankID)) >= 0;

    // Only selected cards toggle the duplicate overlay; unselected cards leave it as it was.
    if (cardSelected) {
      GetComponent<FullCardDisplay>().duplicateCardBlock.SetActive(duplicate);
    }
  }

  public void repair_card() {
    UserData.TankSaveData data;
    UnitData unitData;

    // Each branch reads the entry, clears tankDestroyed, writes it back at the same index, redraws
    // the card and then subtracts the currency and metal costs computed by RepairAllCardButton.
    if (b_cardArmy) {
      data =
        UserData.generals[UserData.mainDeckNum].equippedSaveData[
        cardData.i_cardRef];
      data.tankDestroyed = false;

      UserData.generals[UserData.mainDeckNum].equippedSaveData[
        cardData.i_cardRef] = data;

      GetComponent<FullCardDisplay>().initialize_unit_card(
        data, UserData.mainDeckNum, cardData.i_cardRef);

      unitData = UnitDictionary.unitDictionaryRef.get_unit_data(
        data.tankID);

      UserData.add_resource(UserData.ResourceType.CURRENCY,
        -RepairAllCardButton.get_repair_currency_cost(
          unitData, data));
      UserData.add_resource(UserData.ResourceType.METAL,
        -RepairAllCardButton.get_repair_metal_cost(
          unitData, data));
    } else {
      data =
        UserData.tankList[cardData.i_cardRef];
      data.tankDestroyed = false;

      UserData.tankList[cardData.i_cardRef] = data;

      // Passes -1 in place of a deck number for a tank list card, just as card_selection does when
      // it opens the detail window.
      GetComponent<FullCardDisplay>().initialize_unit_card(
        data, -1, cardData.i_cardRef);

      unitData = UnitDictionary.unitDictionaryRef.get_unit_data(
        data.tankID);
      UserData.add_resource(UserData.ResourceType.CURRENCY,
        -RepairAllCardButton.get_repair_currency_cost(
          unitData, data));
      UserData.add_resource(UserData.ResourceType.METAL,
        -RepairAllCardButton.get_repair_metal_cost(
          unitData, data));
    }
  }

  public void card_selection() {

    // Selected card in army window.
    if (b_cardArmy) {
      armyEquipWindow.select_slot(cardData.i_cardRef, gameObject);

    // Selected card in card management window.
    } else {
      // An unselected storage card opens the detail window, while a selected one tries to equip,
      // and a tank already in the deck shows the duplicate popup instead.
      if (!cardSelected) {
        armyEquipWindow.tankDetailWindow.initialize_window(-1,
          cardData.i_cardRef);
      // Pressed equip.
      } else {
        // Do not allow duplicate tanks.
        if (!duplicate) {
          armyEquipWindow.add_card(cardData);
        } else {
          armyEquipWindow.duplicateUnitPopup.SetActive(true);
        }
      }
    }
  }
}
