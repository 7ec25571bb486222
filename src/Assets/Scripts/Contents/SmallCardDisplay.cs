/*
 * Draws a compact unit card and tracks its repair state. initialize_unit_card sets sprites by tank
 * type and rarity. It then caches the tank's save data from a deck slot (deckCtr of zero or more)
 * or the army list (deckCtr of -1), and sets item markers and the destroyed overlay, except when
 * deckCtr is -2. While the tank is destroyed, the component stays enabled, and Update rereads the
 * save data, shows the remaining repair time and clears the flag once the time has passed. The
 * longer overload also starts a level-up animation on top of the normal setup.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SmallCardDisplay : MonoBehaviour {

  // Unit info

  public Image                      unitBGDisplay;
  public Sprite[]                   unitBG;

  public Image                      unitFrameDisplay;
  public Sprite[]                   unitFrame;

  public Image                      unitPortraitDisplay;
  public Image                      unitTypeDisplay;

  public TextMeshProUGUI            unitCostTextDisplay;

  public Sprite[]                   unitType;

  public TextMeshProUGUI            levelDisplay;

  public Image                      unitRarityDisplay;
  public Sprite[]                   unitRaritySprites;

  public GameObject                 selectedIcon;
  public SmallCardLevelUpEffect     levelUpEffect;
  public GameObject                 levelUpObj;
  public GameObject                 equippedIndicator;
  public Image[]                    itemIndicators;
  public Color[]                    itemTypeColor;

  // To communicate type of card this is. -1 for army, 0 to # for
  // decks.
  public int                        deckCtr;
  /// <summary>
  /// Index within the deck's equipped list or within tankList, depending on deckCtr.
  /// </summary>
  public int                        cardCtr;  // Card counter.

  // Repair
  public GameObject                 destroyedCard;
  public TimeSpanDisplay            timeSpanDisplay;

  [HideInInspector]
  public bool                       unitDestroyed;

  private System.DateTime           timeTankIsFixed;
  /// <summary>
  /// The save data cached from UserData, returned by get_tank_data. Update refreshes it on every
  /// frame.
  /// </summary>
  private UserData.TankSaveData     tempSaveData;

  public UserData.TankSaveData get_tank_data() {
    return tempSaveData;
  }

  public void initialize_unit_card(UnitData unitInfo, int level,
    int deckCtrIn, int cardCtrIn) {

    unitBGDisplay.sprite = unitBG[(int)unitInfo.myData.tankType];
    unitFrameDisplay.sprite = unitFrame[(int)unitInfo.myData.tankType];
    unitPortraitDisplay.sprite = unitInfo.TankFaceSprite;
    unitTypeDisplay.sprite = unitType[(int)unitInfo.myData.tankType];

    unitCostTextDisplay.text = unitInfo.myData.tankCost.ToString();
    levelDisplay.text = "Lv. " + level.ToString();

    // Unit rarity column.
    unitRarityDisplay.sprite = unitRaritySprites[unitInfo.myData.rarity - 1];

    deckCtr = deckCtrIn;
    cardCtr = cardCtrIn;

    // Store save data
    if (deckCtr >= 0) {
      // With deckCtr at -2, neither branch runs, and tempSaveData keeps its earlier value.
      tempSaveData = UserData.generals[deckCtr].equippedSaveData[cardCtr];
    } else if (deckCtr == -1) {
      tempSaveData = UserData.tankList[cardCtr];
    }

    if (deckCtr != -2) { // Not in the recycle card window.
      // Turns On Armybutton if a unit is equipped
      if (equippedIndicator != null) {
        // The badge shows only for deck cards. Army cards hide it.
        if (deckCtr >= 0) {
          equippedIndicator.SetActive(true);
        } else {
          equippedIndicator.SetActive(false);
        }
      }

      // Item Indicator initialization
      for(int i = 0; i < UserData.NUMITEMS; i++){
        // If item is not 0, it's equipped
        if (tempSaveData.items[i].itemID != "000000"){
          // Markers are only turned on here, never off, and the alpha is forced to 1 as in
          // FullCardDisplay.
          Color temp = itemTypeColor[(int)ItemDictionary.curItemDictionary.
            find_item_by_ID(tempSaveData.items[i].itemID).itemType];
          temp.a = 1.0f;
          itemIndicators[i].color = temp;
          itemIndicators[i].gameObject.SetActive(true);
        }
      }

      // If the unit is destroyed at initialization, it will
      // take care of repair.
      if (tempSaveData.tankDestroyed) {
        enabled = true;
        destroyedCard.SetActive(true);

        timeTankIsFixed = CustomTimer.convert_to_system_struct(
          tempSaveData.repairFinishedTime);
        timeSpanDisplay.update_time(timeTankIsFixed - System.DateTime.UtcNow);
        // This is a strict comparison. An exact match is left for Update, which uses
        // less-than-or-equal.
        if (timeTankIsFixed < System.DateTime.UtcNow) {
          tempSaveData.tankDestroyed = false;
          if (deckCtr >= 0) {
            // The cleared flag is written back to the same source that tempSaveData was read from.
            UserData.generals[deckCtr].equippedSaveData[cardCtr] = tempSaveData;
          } else {
            UserData.tankList[cardCtr] = tempSaveData;
          }
        }
      } else {
        destroyedCard.SetActive(false);
        enabled = false;
      }
    }
  } // Initialize unit card.

  public void disable_card_timer() {

    // Calls Update once by hand to refresh the overlay and repair state, then hides the countdown.
    Update();
    timeSpanDisplay.gameObject.SetActive(false);
  }

  public void initialize_unit_card(UnitData unitInfo, int level,
    int levelUpCtr, float initExpRatio, float finalExpRatio, int deckCtrIn,
    int cardCtrIn, int expGain) {

    // The level-up object is activated before the normal setup, and the effect starts after it,
    // using the level-up count, start and end experience ratios and the experience gained.
    levelUpObj.gameObject.SetActive(true);

    initialize_unit_card(unitInfo, level, deckCtrIn, cardCtrIn);
    levelUpEffect.start_level_up_effect(levelUpCtr, initExpRatio,
      finalExpRatio, expGain);
  }

  /// <summary>
  /// Any negative deckCtr, including -2, reads tankList here. When repair completes, the next frame
  /// reaches the else branch, which disables the component.
  /// </summary>
  private void Update() {
    // Update tempSaveData just in case one died while you're upgrading.

    if (deckCtr >= 0) {
      tempSaveData = UserData.generals[deckCtr].equippedSaveData[cardCtr];
    } else {
      tempSaveData = UserData.tankList[cardCtr];
    }

    if (tempSaveData.tankDestroyed) {
      destroyedCard.SetActive(true);

      // Calculates the difference between the completion time
      // and the current time.
      timeTankIsFixed = CustomTimer.convert_to_system_struct(
        tempSaveData.repairFinishedTime);
      // The span shown is the finish time minus now, so it becomes negative just before the flag
      // is cleared.
      timeSpanDisplay.update_time(timeTankIsFixed - System.DateTime.UtcNow);

      if (timeTankIsFixed <= System.DateTime.UtcNow) {
        tempSaveData.tankDestroyed = false;
        if (deckCtr >= 0) {
          UserData.generals[deckCtr].equippedSaveData[cardCtr] = tempSaveData;
        } else {
          UserData.tankList[cardCtr] = tempSaveData;
        }
      }
    } else {
      destroyedCard.SetActive(false);
      enabled = false;
    }
  }
}
