/*
 * Fetches the player's daily achievements over the "ACHIEVEMENTS" network feature and hands the
 * JSON reply to a callback supplied by the caller. DisplayDailyAchievement is the entry point. On
 * its first call it registers the feature and becomes CurrentManager, and then it asks
 * achievementsInitializer to open the window. GettingPlayerAchievementsData sends the user id and
 * the level of the general at mainDeckNum. It then yields a frame at a time until a response
 * arrives under the feature key, and then calls the callback.
 */
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class AchievementsNetworkManager : MonoBehaviour
{
    private static AchievementsNetworkManager currentManager;

    public AchievementsInitializer achievementsInitializer;

    public static AchievementsNetworkManager CurrentManager
    {
        get
        {
            return currentManager;
        }
    }

    /// <summary>
    /// The callback receives the whole JSON of the response, whatever its result.
    /// </summary>
    public delegate void HandleAchievementsDisplay(JSONNode response);

    void RegisterNetworkProcess()
    {
        MainNetworkManager.networkManager.InitializeNetworkFeature("ACHIEVEMENTS");
    }

    void DeregisterNetworkProcess()
    {
        MainNetworkManager.networkManager.RemoveNetworkHandler("ACHIEVEMENTS");
    }

    public void GetPlayerAchievementsInfo(HandleAchievementsDisplay getAchievementsCB)
    {
        StartCoroutine(GettingPlayerAchievementsData(getAchievementsCB));
    }

    private IEnumerator GettingPlayerAchievementsData(HandleAchievementsDisplay getAchievementsCB)
    {
        ServerResponseData response = null;

        ServerRequestData request = new ServerRequestData("ACHIEVEMENTS", "GetDailyAchievementsForUser");
        request.SetData("userId", UserData.userEmail);
        request.SetData("playerLevel", UserData.generals[UserData.mainDeckNum].level.ToString());

        MainNetworkManager.networkManager.SendNetworkRequest(request);

        while(response == null)
        {
            response = MainNetworkManager.networkManager.GetRequestReturnValue("ACHIEVEMENTS");

            yield return null;
        }

        Debug.Log("Server response: " + response.ToString());

        getAchievementsCB(response.GetJSONData());
    }


    // Use this for initialization
    void Start ()
    {
    }

    public void DisplayDailyAchievement()
    {
        // Registration happens only while no manager is stored, so later calls go straight to
        // opening the window.
        if (AchievementsNetworkManager.currentManager == null)
        {
            RegisterNetworkProcess();
            AchievementsNetworkManager.currentManager = this;
        }

        achievementsInitializer.InitializeAchievementWindow();
    }
}
