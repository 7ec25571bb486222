using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

//The player's session: who the player is, the start of a session (log in to the game server, fetch the save
//and load it) and saving the player's data through WCFServerConnection.
public static class AmazonCognitoServices
{
    public static bool developerBuild = false;          //development server, no costs, no analytics
    public static DateTime curTime = DateTime.UtcNow;   //start of the current session
    public static string token { get; set; }            //this device's push notification token
    public static string pushSenderID = "";             //the Google project number the device registers its pushes under
    public static List<string> blackList = new List<string>();  //accounts kept out of analytics (testers)

    public static bool sessionReady = false;    //the session has started: the save is loaded, or the player is new
    public static bool newPlayer = false;       //no save found: the player is still to be created
    public static int loadProgress = 0;         //how far the start of the session has come (0-100)

    // --- Sign-in ---
    //The original signed in with Amazon Cognito, a sign-in service that is not rebuilt here. A plain stand-in
    //identity takes its place: the player's email, kept on the device; a device that keeps none gets a new guest one.
    static string identityPath { get { return Application.persistentDataPath + "/identity.txt"; } }

    //Signs in with the given email, or (null) with the one kept on the device
    public static void sign_in(string email)
    {
        if (string.IsNullOrEmpty(email))
        {
            email = File.Exists(identityPath) ? File.ReadAllText(identityPath).Trim() : "guest-" + Guid.NewGuid().ToString("N");
        }
        File.WriteAllText(identityPath, email);
        UserData.userEmail = email;
        Debug.Log("Signed in as " + email);
    }

    //Forgets the identity kept on the device and ends the session
    public static void logout_player()
    {
        File.Delete(identityPath);
        WCFServerConnection.loggedIn = false;
        UserData.loggedIn = false;
        UserData.userDataLoaded = false;
        sessionReady = false;
        Debug.Log("Logged out " + UserData.userEmail);
    }
    // --- End of sign-in ---

    public static bool check_black_list()
    {
        return blackList.Contains(UserData.userEmail);
    }

    //The start of a session, run as a coroutine by the loading scene: server address, sign-in, login with the
    //device time check, then the save fetched and loaded. Ends with sessionReady, or stops if the login fails
    //(ErrorCodeReceiver shows why).
    public static IEnumerator start_session()
    {
        sessionReady = false;
        newPlayer = false;
        loadProgress = 0;
        curTime = DateTime.UtcNow;

        WCFServerConnection.InitializeServerEP();
        sign_in(null);
        loadProgress = 10;

        WCFServerConnection.LoginPlayer();
        yield return wait_for_tasks("LOGIN_PLAYER");
        if (!WCFServerConnection.loggedIn)
        {
            Debug.Log("Login failed: " + ErrorCodeReceiver.errorCodeMsg);
            yield break;
        }

        PushNotificationSystem.register_device(pushSenderID);
        loadProgress = 40;

        WCFServerConnection.FetchPlayerData();
        yield return wait_for_tasks("LOAD_DATA");
        loadProgress = 70;
        newPlayer = !load_player_data(WCFServerConnection.FetchedSaveData);
        loadProgress = 90;

        if (!newPlayer)
        {
            //Gifts the server holds for the player (it hands each out once)
            int mailCount = UserData.mailBoxData.Count;
            WCFServerConnection.GetMailBoxData();
            yield return wait_for_tasks("GET_MAIL_DATA");
            if (UserData.mailBoxData.Count > mailCount)
            {
                SavePlayerData(false);
            }
        }

        UserData.loggedIn = true;
        loadProgress = 100;
        sessionReady = true;
    }

    //WCFServerConnection runs the tasks of one ID in order: this waits until those queued so far have run
    static IEnumerator wait_for_tasks(string threadID)
    {
        bool tasksDone = false;
        WCFServerConnection.add_task_list(threadID, () => tasksDone = true, 15);
        while (!tasksDone)
        {
            yield return null;
        }
    }

    //Loads a fetched save. False when there is none (a new player) or when the player asked to start over
    //(SettingsWindow.reset_player_data): then the data is cleared for a new player.
    public static bool load_player_data(string saveData)
    {
        if (UserData.resetData || UserData.get_user_save_ver(saveData) < 0)
        {
            Debug.Log(UserData.resetData ? "Player data reset" : "No save found: new player");
            UserData.resetData = false;
            UserData.load_save_file_JSON("{}");
            UserData.userDataLoaded = false;
            return false;
        }

        UserData.load_save_file_JSON(saveData);
        UserData.userDataLoaded = true;
        Debug.Log("Save loaded for " + UserData.userName);
        return true;
    }

    //Saves the player's data to the game server; with feedback the network blocker shows until it is sent
    public static void SavePlayerData(bool showSaveFeedback)
    {
        if (!WCFServerConnection.loggedIn)
        {
            Debug.Log("Not logged in: data not saved");
            return;
        }

        if (showSaveFeedback)
        {
            SaveNetworkBlocker.blockerActive = true;
        }
        WCFServerConnection.SavePlayerData();
        WCFServerConnection.add_task_list("SAVE_DATA", PushNotificationSystem.push_notification_to_server, 15);  //the pushes queued so far go with the save
    }
}
