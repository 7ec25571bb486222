/*
 * Fills the lobby's general panel from the main deck's general with the player name, a level
 * label, the portrait from the general dictionary and an experience bar. It refreshes each time
 * the component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using UnityEngine.SceneManagement;

public class OVGeneralInfoDisplay : MonoBehaviour {

  public GeneralDictionary generalDictionary;

  public BaseUnitStat expTable;

  public Text generalNameDisplay;
  public TextMeshProUGUI generalLevelDisplay;

  public Image generalPortraitDisplay;
  public CustomBarModifier barProgress;

  public void update_general_display() {

    // A missing field only logs, because the lookup below goes through the static
    // GeneralDictionary.genDictAcc rather than this field.
    if (generalDictionary == null) {
      Debug.Log("Null general dictionary");
    }

    GeneralData gd = GeneralDictionary.genDictAcc.get_general_data(
      UserData.generals[UserData.mainDeckNum].generalID);

    generalNameDisplay.text = UserData.userName;
    int curLevel = UserData.generals[UserData.mainDeckNum].level;
    generalLevelDisplay.text = "Lv." +curLevel.ToString();

    generalPortraitDisplay.sprite = gd.GeneralSprite;

    // The fill is experience divided by the level's threshold, so 50 experience against a
    // threshold of 200 gives a 0.25 bar.
    barProgress.update_bar((float)UserData.generals[UserData.mainDeckNum]
      .experience / (float)BaseUnitStat.get_exp_value(curLevel, 3));
  }

  public void OnEnable() {
    update_general_display();
  }
}
