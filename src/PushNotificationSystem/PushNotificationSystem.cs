/*
 * Collects local push notifications keyed by an ID, sends them to the game server's web service,
 * and registers the device for push delivery. set_notification adds or replaces an entry in a
 * static list, and push_notification_to_server later sends every entry in that list for the
 * current user. Each server method picks a development or production address by
 * AmazonCognitoServices.developerBuild and maps it through ServerURLSetting.map_url. It only
 * proceeds while WCFServerConnection.networkActive is true.
 */
using System;
using System.IO;
using System.Collections.Generic;

using System.ServiceModel;

using UnityEngine;

public class PushNotificationSystem : MonoBehaviour {

    /// <summary>
    /// One pending notification: its key, when it should fire, and its text.
    /// </summary>
    public struct TempPushData
    {
        public string s_pushID;
        public DateTime timeTrigger;
        public string s_msg;
    }

    /// <summary>
    /// Shared by all callers; entries remain in the list after they are sent, so a later send
    /// includes them again.
    /// </summary>
    private static List<TempPushData> pushDataList = new List<TempPushData>();

    public static bool registeringDevice = false;

    public static void set_notification(string s_inputKey, DateTime inputTimeTrigger, string inputMsg)
    {
        if(pushDataList == null)
        {
            pushDataList = new List<TempPushData>();
        }

        TempPushData newPushData = new TempPushData();
        newPushData.s_pushID = s_inputKey;
        newPushData.timeTrigger = inputTimeTrigger;
        newPushData.s_msg = inputMsg;

        // Keys are unique, so a repeated key overwrites its entry in place. Example: setting
        // "daily", then "bonus", then "daily" again leaves two entries, with "daily" still first
        // and holding the new time and text.
        int updatePos = pushDataList.FindIndex(x => x.s_pushID == s_inputKey);
        if (updatePos >= 0)
        {
            pushDataList[updatePos] = newPushData;
        }
        else
        {
            pushDataList.Add(newPushData);
        }
    }

    public static void ping_push_server()
    {
        if (WCFServerConnection.networkActive)
        {
            string replyAddress = string.Empty;

            if (AmazonCognitoServices.developerBuild)
            {
                replyAddress = "http://203.0.113.10:80/ArmorBlitzServerService/File%20Backup%20Service";
            }
            else
            {
                replyAddress = "http://www.service-host.example/ArmorBlitzServerService/File%20Backup%20Service";
            }

            replyAddress = ServerURLSetting.map_url(replyAddress);
            ArmorBlitzServerServicesClient ep = new ArmorBlitzServerServicesClient(WCFServerConnection.server_binding(replyAddress), new EndpointAddress(replyAddress));
        }
    }

    public static void register_device(string senderID)
    {
        if (WCFServerConnection.networkActive)
        {
            try
            {
                // Asks the Android plugin to register with the given sender ID and stores the
                // returned token for the server call below.
                using (AndroidJavaClass pluginClass = new AndroidJavaClass("com.Welrirel.ArmoredBlitz.AbAwsUnityGcmWrapper"))
                {
                    // Retrieve ARN subscription from device
                    // Sender ID is the project number obtained from Google Play Console
                    AmazonCognitoServices.token = pluginClass.CallStatic<string>("registerGcm", senderID);
                }

                // Logged once the token is obtained, before the server registration is attempted.
                Debug.Log("Successfully registered device to server");

                string replyAddress = string.Empty;

                if (AmazonCognitoServices.developerBuild)
                {
                    replyAddress = "http://203.0.113.10:80/ArmorBlitzServerService/File%20Backup%20Service";
                }
                else
                {
                    replyAddress = "http://www.service-host.example/ArmorBlitzServerService/File%20Backup%20Service";
                }

                replyAddress = ServerURLSetting.map_url(replyAddress);
                ArmorBlitzServerServicesClient ep = new ArmorBlitzServerServicesClient(WCFServerConnection.server_binding(replyAddress), new EndpointAddress(replyAddress));
                // Registers the token under the user's email. Any exception from the plugin or the
                // server is caught below and only logged.
                ep.register_device(UserData.userEmail, AmazonCognitoServices.token);
            }
            catch (Exception ex)
            {
                Debug.Log(ex);
            }
        }
    }

    public static void push_notification_to_server()
    {
        // Sending requires an active network, a non-null email and a non-empty user name.
        if(WCFServerConnection.networkActive && UserData.userEmail != null && UserData.userName.Length > 0)
        {
            string replyAddress = string.Empty;

            if(AmazonCognitoServices.developerBuild)
            {
                replyAddress = "http://203.0.113.10:80/ArmorBlitzServerService/File%20Backup%20Service";
            }
            else
            {
                replyAddress = "http://www.service-host.example/ArmorBlitzServerService/File%20Backup%20Service";
            }

            replyAddress = ServerURLSetting.map_url(replyAddress);
            ArmorBlitzServerServicesClient ep = new ArmorBlitzServerServicesClient(WCFServerConnection.server_binding(replyAddress), new EndpointAddress(replyAddress));

            // Each entry is sent in its own call inside its own try block, so a failed send is
            // logged and the remaining entries still go out.
            for (int i = 0; i < pushDataList.Count; i++)
            {
                try
                {
                    // The server key joins the email and the local key; for example, player1 and
                    // daily give player1_daily, so the same local key stays distinct across
                    // accounts.
                    ArmorBlitzServerServices.PushNotificationData newPushNotification = new ArmorBlitzServerServices.PushNotificationData()
                    {
                        userID = UserData.userEmail,
                        pushNotificationKey = UserData.userEmail + "_" + pushDataList[i].s_pushID,
                        timeStamp = pushDataList[i].timeTrigger,
                        msg = pushDataList[i].s_msg
                    };

                    ep.queue_push_notification_data(newPushNotification);
                }
                catch (Exception ex)
                {
                    Debug.LogError(ex);
                }
            }            
        }
    }
}
