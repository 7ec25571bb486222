/*
 * Reports a daily achievement result to the server over the "ACHIEVEMENTS" network feature and
 * shows a popup built from the reply. Start publishes the instance as CurrentManager. Update waits
 * until MainNetworkManager.networkManager exists, registers the feature and then disables itself.
 * LogPlayerAchievement starts a coroutine that sends the user, the level of the general at
 * mainDeckNum, the achievement id and the completed string. The coroutine polls once per frame for
 * the response and passes its JSON to AchievementPopup.CreatePopup.
 */
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class AchievementsLogNetworkManager : MonoBehaviour
{
    private static AchievementsLogNetworkManager currentManager;

    public static AchievementsLogNetworkManager CurrentManager
    {
        get
        {
            return currentManager;
        }
    }

    void RegisterNetworkProcess()
    {
        MainNetworkManager.networkManager.InitializeNetworkFeature("ACHIEVEMENTS");
    }

    void DeregisterNetworkProcess()
    {
        MainNetworkManager.networkManager.RemoveNetworkHandler("ACHIEVEMENTS");
    }

    public void LogPlayerAchievement(string achievementId, string completed)
    {
        StartCoroutine(LoggingPlayerAchievement(achievementId, completed));
    }

    private IEnumerator LoggingPlayerAchievement(string achievementId, string completed)
    {
        ServerResponseData response = null;

        ServerRequestData request = new ServerRequestData("ACHIEVEMENTS", "LogDailyAchievement");
        request.SetData("userId", UserData.userEmail);
        request.SetData("playerLevel", UserData.generals[UserData.mainDeckNum].level.ToString());
        request.SetData("achievementId", achievementId);
        request.SetData("completed", completed);

        MainNetworkManager.networkManager.SendNetworkRequest(request);

        while(response == null)
        {
            response = MainNetworkManager.networkManager.GetRequestReturnValue("ACHIEVEMENTS");

            yield return null;
        }

        Debug.Log("Server response: " + response.ToString());

        AchievementPopup.CreatePopup(response.GetJSONData());
    }


    // Use this for initialization
    void Start ()
    {
        currentManager = this;
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (MainNetworkManager.networkManager != null)
        {
            RegisterNetworkProcess();
            // Disabling the component stops Update, so the feature is registered only once.
            this.enabled = false;
        }
	}
}
