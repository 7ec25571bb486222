/*
 * Singleton that fetches the player's event definition and progress over the "EVENT" network
 * feature, and posts progress increments that grant rewards. Update polls each frame until
 * UserData.userEmail is set, then runs initialize once. If eventActive is set, initialize
 * registers the feature and starts the fetch coroutine. That coroutine waits a frame at a time for
 * a response, then parses the first event's info and user progress into the static fields read by
 * other classes. UpdateAchievementData sends an increment and stores the returned value. For every
 * level between the stored and the returned one, it mails the reward, shows a popup and logs
 * analytics, then saves player data.
 */
using System.Collections;
using System.Collections.Generic;
using CyviTec;
using SimpleJSON;
using System;
using UnityEngine;
using mixpanel;

public class AchievementEventNetworkManager : MonoBehaviour
{
    //Singleton tracker
    private static AchievementEventNetworkManager curInstance;

    //Static event info
    private static GDEventInfo eventInfo;
    private static GDEventTracker eventTracker;

    //Flag to indicate everything is set
    private bool initialized;
    /// <summary>
    /// initialized is set as soon as initialize runs, even with no active event. initializeComplete
    /// is set only after a successful fetch.
    /// </summary>
    private bool initializeComplete;

    public bool eventActive = false;

    public static AchievementEventNetworkManager CurInstance
    {
        get
        {
            return curInstance;
        }
    }

    public static GDEventInfo EventInfo
    {
        get
        {
            return eventInfo;
        }
    }

    public static GDEventTracker EventTracker
    {
        get
        {
            return eventTracker;
        }
    }

    public bool InitializeComplete
    {
        get
        {
            return initializeComplete;
        }
    }

    void initialize()
    {
        initialized = true;
        curInstance = this;

        // With eventActive false, nothing is requested and the static event data stays as it was.
        if (eventActive)
        {
            MainNetworkManager.networkManager.InitializeNetworkFeature("EVENT");
            GetAchievementData();
        }
    }

    public void GetAchievementData()
    {
        StartCoroutine(get_achievement_data());
    }

    IEnumerator get_achievement_data()
    {
        ServerRequestData request = new ServerRequestData("EVENT", "eventInfoForUser");
        request.SetData("userID", UserData.userEmail);

        ServerResponseData response = null;

        MainNetworkManager.networkManager.SendNetworkRequest(request);

        // Each yield resumes on the next frame, so this waits until a response is available under
        // the "EVENT" key, which both coroutines share.
        while (response == null)
        {
            response = MainNetworkManager.networkManager.GetRequestReturnValue("EVENT");

            yield return null;
        }

        if (response.GetResponseResult())
        {
            // Only the first element of the returned events array is used, for both the definition
            // and the player's progress.
            eventInfo = new GDEventInfo(response.GetJSONData()["resultMsg"]["events"][0]["eventInfo"].ToString());
            eventTracker = new GDEventTracker(response.GetJSONData()["resultMsg"]["events"][0]["userInfo"].ToString());

            // A failed response leaves this false and keeps the previous static data.
            initializeComplete = true;
        }
    }

    public void UpdateAchievementData(string conditionID, int increVal)
    {
        StartCoroutine( update_achievement_data(conditionID, increVal) );
    }

    IEnumerator update_achievement_data(string conditionID, int increVal)
    {
        ServerRequestData request = new ServerRequestData("EVENT", "logEventProgress");

        JSONNode updateParam = new JSONClass();
        updateParam["conditionID"] = conditionID;
        // The increment is sent as a string inside the JSON object.
        updateParam["increValue"] = increVal.ToString();

        request.SetData("updateRequest", updateParam);

        MainNetworkManager.networkManager.SendNetworkRequest(request);

        ServerResponseData response = null;

        while (response == null)
        {
            response = MainNetworkManager.networkManager.GetRequestReturnValue("EVENT");

            yield return null;
        }

        if (response.GetResponseResult())
        {
            JSONNode trackBucket = response.GetJSONData()["eventResponses"]["resultMsg"][0]["trackerBucket"];

            int newVal = trackBucket["curValue"].AsInt;
            int newLevel = trackBucket["curLevel"].AsInt;

            // The server's value replaces the local one, always in the first progress bucket,
            // whatever conditionID was sent.
            eventTracker.progressEntries[0].curValue = newVal;

            // Example: stored level 2 and returned level 4 grant the BADGES entries at index 2 and
            // 3 and end with curLevel 4. The loop stops only when the two levels are equal.
            while (eventTracker.progressEntries[0].curLevel != newLevel)
            {
                GDEventBucket eventBucket = eventInfo.clearConditionDictionary["BADGES"];
                // curLevel is used as the index into the BADGES entries, so the entry at that
                // index is the next reward to grant.
                GDEventEntry eventEntry = eventBucket.eventEntries[eventTracker.progressEntries[0].curLevel];

                MailBoxData newMail = new MailBoxData()
                {
                    msgTitle = eventEntry.title,
                    itemContent = eventEntry.rewardID,
                    itemType = (int)eventEntry.rewardType,
                    msgContent = "Reward for Anzac event!",
                    expDate = new DateTime(9999, 1, 1)
                };

                // Quantity is the entry's rewardValue for RESOURCE and ERROR rewards, and 1 for
                // DROPTABLE, ITEM and any other type.
                if (eventEntry.rewardType == GDEventEntry.REWARD_TYPE.DROPTABLE ||
                    eventEntry.rewardType == GDEventEntry.REWARD_TYPE.ITEM)
                {
                    newMail.itemQuantity = 1.ToString();
                }
                else if (eventEntry.rewardType == GDEventEntry.REWARD_TYPE.RESOURCE)
                {
                    newMail.itemQuantity = eventEntry.rewardValue.ToString();
                }
                else if (eventEntry.rewardType == GDEventEntry.REWARD_TYPE.ERROR)
                {
                    newMail.itemQuantity = eventEntry.rewardValue.ToString();
                }
                else
                {
                    newMail.itemQuantity = 1.ToString();
                }

                if (Application.platform == RuntimePlatform.Android)
                {
                    mixpanel.Value properties = new mixpanel.Value();
                    properties["AchievementID"] = eventEntry.title;

                    AnalyticsScript.CurrentInstance.EventTracking("Event", properties);
                }

                MailBox.receive_mail(newMail, false);

                AchievementPopup.create_popup(IconDictionary.CurInstance.GetIcon(eventEntry.catImgID), eventEntry.title, eventEntry.description);

                eventTracker.progressEntries[0].curLevel++;
            }

            // Saved once, after every level-up reward is granted. Nothing is saved when the
            // response reports failure.
            AmazonCognitoServices.SavePlayerData(true);
        }
    }

	// Use this for initialization
	void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
	    // initialized keeps this from running more than once, even though Update keeps being
	    // called.
	    if (!string.IsNullOrEmpty(UserData.userEmail) && !initialized)
        {
            initialize();
        }
	}
}
