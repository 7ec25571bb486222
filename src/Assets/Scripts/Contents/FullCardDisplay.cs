/*
 * Renders the full card for one saved tank: its name, background by tank type, rarity, level,
 * benchmark numbers and one colored marker for each equipped item. A destroyed tank also shows a
 * repair countdown. For that, the component is enabled so that Update ticks the countdown each
 * frame. When the repair time passes, the destroyed flag is cleared, and the stored data is
 * written back into the deck slot or army list it came from, chosen by the sign of deckRef.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class FullCardDisplay : MonoBehaviour {

  // GameObject

  public GameObject cardInfoDisplay, cardAddDisplay;
  // Unit info

  public Image unitBGDisplay;
  public Sprite[] unitBG;

  public Image unitPortraitDisplay;
  public TextMeshProUGUI unitNameDisplay;

  public TextMeshProUGUI unitCostTextDisplay;
  public TextMeshProUGUI levelDisplay;

  // Unit rarity
  public Image unitRarityDisplay;
  public Sprite[] unitRaritySprites;

  // Unit benchmark info
  public TextMeshProUGUI dur;
  public TextMeshProUGUI dps;
  public GameObject selectedIcon;

  public GameObject duplicateCardBlock;
  public GameObject secretaryFrame;

  // Item indicators
  public Image[] itemIndicators;
  public Color[] itemTypeColor;

  // Card repair
  public GameObject repairObj;
  public TimeSpanDisplay repairTimeDisplay;

  /// <summary>
  /// The repair finish time, recomputed from the stored save data on initialization and on each
  /// frame.
  /// </summary>
  private System.DateTime timeTankIsFixed;

  /// <summary>
  /// The data captured at initialization. Update reads only this field and never rereads UserData.
  /// </summary>
  private UserData.TankSaveData tankDataStore;
  private int deckRef;
  private int tankRef;

  public void initialize_unit_card(UserData.TankSaveData tankData,
    int deckRefInput, int tankRefInput) {
    deckRef = deckRefInput;
    tankRef = tankRefInput;
    // The secretary frame is turned on for deck 0, slot 0, and nothing in this class turns it off.
    if (deckRef == 0 && tankRef == 0) {
      secretaryFrame.SetActive(true);
    }

    tankDataStore = tankData;

    UnitData unitInfo = UnitDictionary.unitDictionaryRef.get_unit_data(
      tankData.tankID);
    UnitData.TankCombatData unitCombat =
      UnitData.get_unit_combat_data(unitInfo, tankData.level);

    for (int ctr = 0; ctr < UserData.NUMITEMS; ctr++) {
      // If item is not 0, it's equipped
      if (tankData.items[ctr].itemID != "000000") {
        Item.calculate_item_stat(ref unitCombat, tankData.items[ctr]);

        // The color is picked by the item type's enum value, and alpha is forced to 1, so the
        // palette's own alpha never hides a marker.
        Color temp = itemTypeColor[
          (int)ItemDictionary.curItemDictionary.find_item_by_ID(
            tankData.items[ctr].itemID).itemType];
        temp.a = 1.0f;
        itemIndicators[ctr].color = temp;
        itemIndicators[ctr].gameObject.SetActive(true);
      }
    }

    unitNameDisplay.text = unitInfo.myData.unitName;
    unitBGDisplay.sprite = unitBG[(int)unitInfo.myData.tankType];
    unitPortraitDisplay.sprite = unitInfo.TankArmySprite;

    unitCostTextDisplay.text = unitInfo.myData.tankCost.ToString();
    levelDisplay.text = "Lv. " + tankData.level.ToString();

    // Unit rarity column
    unitRarityDisplay.sprite = unitRaritySprites[unitInfo.myData.rarity - 1];

    // Benchmarks
    int[] benchmarkStats = UnitData.calculate_benchmark_stats(tankData);

    // The benchmark array is shown positionally: element 0 goes in dur and element 1 goes in dps.
    dur.text = benchmarkStats[0].ToString();
    dps.text = benchmarkStats[1].ToString();

    // Enabling the component is what makes Update run the countdown. Otherwise it stays disabled
    // and costs nothing per frame.
    if (tankData.tankDestroyed) {
      enabled = true;
      repairObj.SetActive(true);

      timeTankIsFixed = CustomTimer.convert_to_system_struct(
        tankData.repairFinishedTime);

      // The span is negative once the finish time has passed.
      repairTimeDisplay.update_time(timeTankIsFixed - System.DateTime.UtcNow);
      // This check uses a strict less-than, whereas Update uses less-than-or-equal, so a time
      // exactly equal to now is cleared on the next frame.
      if (timeTankIsFixed < System.DateTime.UtcNow) {
        tankDataStore.tankDestroyed = false;
        // A non-negative deckRef writes to that deck's equipped slot, and a negative one writes to
        // the army list.
        if (deckRef >= 0) {
          UserData.generals[deckRef].equippedSaveData[tankRef]
            = tankDataStore;
        } else {
          UserData.tankList[tankRef]
            = tankDataStore;
        }
      }
    } else {
      repairObj.SetActive(false);
      enabled = false;
    }
  } // Initialize unit card.

  /// <summary>
  /// Hides the unit details and portrait and shows the add-card view instead, with Update disabled
  /// because there is no tank to track.
  /// </summary>
  public void initialize_empty_card() {
    enabled = false;
    cardInfoDisplay.SetActive(false);
    cardAddDisplay.SetActive(true);
    unitPortraitDisplay.gameObject.SetActive(false);
  } // Initialize empty card.

  public void card_selected(bool active) {
    if (active) {
      selectedIcon.SetActive(true);
    } else {
      selectedIcon.SetActive(false);
    }
  }

  /// <summary>
  /// Runs only while enabled. Once the flag is cleared, the next frame takes the else branch and
  /// disables the component.
  /// </summary>
  public void Update() {

    if (tankDataStore.tankDestroyed) {
      repairObj.SetActive(true);
      timeTankIsFixed = CustomTimer.convert_to_system_struct(
        tankDataStore.repairFinishedTime);

      repairTimeDisplay.update_time(timeTankIsFixed - System.DateTime.UtcNow);
      if (timeTankIsFixed <= System.DateTime.UtcNow) {
        tankDataStore.tankDestroyed = false;
        if (deckRef >= 0) {
          UserData.generals[deckRef].equippedSaveData[tankRef]
            = tankDataStore;
        } else {
          UserData.tankList[tankRef]
            = tankDataStore;
        }
      }
    } else {
      repairObj.SetActive(false);
      enabled = false;
    }
  }
}
