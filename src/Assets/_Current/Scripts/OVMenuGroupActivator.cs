/*
 * Static flags decide which overview menu buttons are visible, and check_button_status copies each
 * flag onto its matching button object. Because the flags are static, every instance and any other
 * code share one set, so a flag changed elsewhere only takes effect on the next call to
 * check_button_status.
 */
using UnityEngine;

public class OVMenuGroupActivator : MonoBehaviour
{
    public static bool activateArmy;
    public static bool collection;
    public static bool activateFactory;
    public static bool activateAchievement;
    public static bool activateMail;
    /// <summary>
    /// Settings is the only flag that starts true, so with no other changes only the settings
    /// button is shown.
    /// </summary>
    public static bool activateSettings = true;
    public static bool activateShop;
    public static bool activateFriend;
    public static bool activateScout;

    public GameObject armyButton;
    public GameObject collectionButton;
    public GameObject factoryButton;
    public GameObject achievementButton;
    public GameObject mailButton;
    public GameObject shopButton;
    public GameObject settingsButton;
    public GameObject friendButton;
    public GameObject scoutButton;

    public void check_button_status()
    {
        armyButton.SetActive(activateArmy);
        // The collection flag drops the activate prefix but drives its button the same way as the
        // others.
        collectionButton.SetActive(collection);
        factoryButton.SetActive(activateFactory);
        achievementButton.SetActive(activateAchievement);
        mailButton.SetActive(activateMail);
        shopButton.SetActive(activateShop);
        friendButton.SetActive(activateFriend);
        settingsButton.SetActive(activateSettings);
        scoutButton.SetActive(activateScout);
    }
}
