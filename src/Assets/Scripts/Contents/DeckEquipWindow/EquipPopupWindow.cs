/*
 * Shows a popup for one saved tank, with its card, name, repair costs and buttons to repair,
 * remove, upgrade or change its level. The five-argument initialize_pop_up is the entry point: it
 * fills the view through the three-argument overload, then records the deck, swapper and previous
 * screen that the later actions read. raise_unit_level and decrease_unit_level change the stored
 * level in either a deck slot or the army list (tankList), chosen by the sign of deck, and then
 * redraw the popup. send_to_upgrade passes the same deck and slot on to the swapper.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class EquipPopupWindow : MonoBehaviour {

  public SceneObjectSwapperAccScript swapper;

  private int prevScreen;

  public SmallCardDisplay smallCardDisplay;
  public TextMeshProUGUI tankName;

  public Button repairButton;
  public GameObject metalRepairCost;
  public GameObject currencyRepairCost;
  public Button removeButton;
  public Button upgradeButton;

  /// <summary>
  /// deck is set only by the five-argument initialize_pop_up, so the level and upgrade actions act
  /// on whichever deck was recorded last; a negative value means the army list.
  /// </summary>
  private int deck, slot;

  public void initialize_pop_up(UserData.TankSaveData tankData, int slotRef,
    int deckRef) {

    slot = slotRef;

    UnitData unitInfo = UnitDictionary.unitDictionaryRef.get_unit_data(
      tankData.tankID);
    tankName.text = unitInfo.myData.unitName;
    smallCardDisplay.initialize_unit_card(unitInfo, tankData.level, deckRef,
      slotRef);

    // The equipped badge that SmallCardDisplay turns on for deck cards is always hidden inside the
    // popup.
    smallCardDisplay.equippedIndicator.SetActive(false);

    UnitData unitData = UnitDictionary.unitDictionaryRef.get_unit_data(
      tankData.tankID);

    int metalCost = RepairAllCardButton.get_repair_metal_cost(unitData,
      tankData);
    int currencyCost = RepairAllCardButton.get_repair_currency_cost(unitData,
      tankData);

    if (removeButton != null) {
      // The check uses the main deck's equipped count, not deckRef, so removal is allowed only
      // while that deck holds five or more tanks.
      removeButton.interactable = (UserData.generals[UserData.mainDeckNum]
        .equippedSaveData.Count > 4);
    }

    if (repairButton != null) {
      // The repair button works only for a destroyed tank when both costs are affordable; with a
      // metal cost of 50 and 40 metal held, it stays disabled.
      repairButton.interactable = tankData.tankDestroyed &&
        metalCost <= UserData.metal.curResourceCount &&
        !(currencyCost > UserData.currency.curResourceCount);

      metalRepairCost.SetActive(tankData.tankDestroyed);
      currencyRepairCost.SetActive(tankData.tankDestroyed);
      metalRepairCost.GetComponentInChildren<TextMeshProUGUI>(true).text =
        metalCost.ToString();
      currencyRepairCost.GetComponentInChildren<TextMeshProUGUI>(true).text =
        currencyCost.ToString();
    }
  }

  public void raise_unit_level() {

    // The slot indexes a deck's equipped list when deck is zero or more, and tankList otherwise.
    UserData.TankSaveData data = deck >= 0 ?
      UserData.generals[deck].equippedSaveData[slot] : UserData.tankList[slot];
    data.level++;

    // At MAXLEVEL, the increment followed by this clamp leaves the level unchanged.
    if (data.level > GameData.MAXLEVEL) {
      data.level = GameData.MAXLEVEL;
    }
    // The changed data is stored back into the same list it was read from before the popup is
    // redrawn.
    if (deck >= 0) UserData.generals[deck].equippedSaveData[slot] = data;
    else UserData.tankList[slot] = data;

    // The three-argument overload refreshes the card and costs but not the upgrade button's state
    // or text.
    initialize_pop_up(data, slot, deck);
  }

  public void decrease_unit_level() {

    UserData.TankSaveData data = deck >= 0 ?
      UserData.generals[deck].equippedSaveData[slot] : UserData.tankList[slot];
    data.level--;

    // Levels never drop below 1, so decreasing at level 1 leaves the level as it is.
    if (data.level < 1) {
      data.level = 1;
    }
    if (deck >= 0) UserData.generals[deck].equippedSaveData[slot] = data;
    else UserData.tankList[slot] = data;

    initialize_pop_up(data, slot, deck);
  }

  public void initialize_pop_up(UserData.TankSaveData tankData, int slotRef,
    int deckRef, int prev, SceneObjectSwapperAccScript swapperIn) {

    Debug.Log("Selected card deck pos: " + deckRef);

    // Runs before deck is assigned. The base overload only stores the slot, so deck must be set
    // after this call.
    initialize_pop_up(tankData, slotRef, deckRef);

    deck = deckRef;
    swapper = swapperIn;

    // Disable upgrade button if card is maxed out.
    if (tankData.level >= GameData.MAXLEVEL) {
      if (upgradeButton != null) {
        upgradeButton.interactable = false;
        upgradeButton.gameObject.GetComponentInChildren<TextMeshProUGUI>().text
          = "Level Maxed";
      }
    } else {
      if (upgradeButton != null) {
        upgradeButton.interactable = true;
        upgradeButton.gameObject.GetComponentInChildren<TextMeshProUGUI>().text
          = "Upgrade";
      }
    }

    prevScreen = prev;
  }

  public void send_to_upgrade() {

    Debug.Log("Card sent to upgrade " + deck + " | " + slot);
    if (deck >= 0) {
      swapper.switch_to_upgrade(deck, slot, prevScreen);
    } else {
      // For army cards, the slot index comes from the card display's cardCtr, and deck is sent as
      // -1.
      swapper.switch_to_upgrade(-1, smallCardDisplay.cardCtr, prevScreen);
    }
  }
}
