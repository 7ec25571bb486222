/*
 * Opens the Google Play achievements screen when a UI button calls OpenAchievementUI.
 */
using UnityEngine;
using SA.Common.Pattern;

public class GooglePlayServicesUIButton : MonoBehaviour {

    public void OpenAchievementUI()
    {
        Singleton<GooglePlayManager>.Instance.ShowAchievementsUI();
    }
}
