/*
 * Fills a small upgrade card's UI from a saved tank: its tank ID fetches unit data from the unit
 * dictionary, whose type, cost, portrait and rarity pick the sprites and text, while the save
 * supplies the level.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UpgradeSmallDisplay : MonoBehaviour {
    public Image unitBGDisplay;
    public Sprite[] unitBG;
    public Image unitFrameDisplay;
    public Sprite[] unitFrame;
    public Image unitPortraitDisplay;
    public Image unitTypeDisplay;
    public TextMeshProUGUI unitCostTextDisplay;
    public Sprite[] unitType;

    public TextMeshProUGUI levelDisplay;

    public Image unitRarityDisplay;
    public Sprite[] unitRaritySprites;

    public void initialize_card(UserData.TankSaveData data) {
        UnitData unitData = UnitDictionary.unitDictionaryRef.get_unit_data(data.tankID);

        // The tank type's enum value indexes unitBG, unitFrame and unitType alike, so all three
        // arrays must follow the enum's order.
        unitBGDisplay.sprite = unitBG[(int)unitData.myData.tankType];

        unitFrameDisplay.sprite = unitFrame[(int)unitData.myData.tankType];

        unitPortraitDisplay.sprite = unitData.TankFaceSprite;

        unitTypeDisplay.sprite = unitType[(int)unitData.myData.tankType];

        unitCostTextDisplay.text = unitData.myData.tankCost.ToString();

        levelDisplay.text = "Lv. " + data.level;

        // Rarity counts from 1, so rarity 1 takes the first sprite; a rarity of 0 would index -1
        // and throw.
        unitRarityDisplay.sprite = unitRaritySprites[(unitData.myData.rarity - 1)];
    }
}
