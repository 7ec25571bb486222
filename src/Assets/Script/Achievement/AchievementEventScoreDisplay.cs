/*
 * When the event is active, shows the score held in the first progress bucket of the event tracker
 * and, on Android, also sends it to analytics as a player property. Otherwise it deactivates its
 * own GameObject.
 */
using mixpanel;
using UnityEngine;
using UnityEngine.UI;

public class AchievementEventScoreDisplay : MonoBehaviour
{
    public Text scoreDisplay;

	// Use this for initialization
	void Start ()
    {
        if (AchievementEventNetworkManager.CurInstance.eventActive)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                AnalyticsScript.CurrentInstance.SetPlayerIntProperty("Event score", AchievementEventNetworkManager.EventTracker.progressEntries[0].curValue);
            }

            scoreDisplay.text = AchievementEventNetworkManager.EventTracker.progressEntries[0].curValue.ToString();
        }
        else
        {
            gameObject.SetActive(false);
        }
	}
}
