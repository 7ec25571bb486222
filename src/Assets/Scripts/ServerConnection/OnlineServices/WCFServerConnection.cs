/*
 * Runs the client's calls to the file backup web service off the Unity main thread. These cover
 * login, save upload and download, mailbox, friends, leaderboard, settings, receipts and exception
 * reports. Most public entry points store their arguments in static fields and queue a worker
 * method with add_task_list, which routes it to a ThreadManager keyed by a task name; each manager
 * runs its queue one task at a time on its own background thread under a timeout. Workers build a
 * fresh service client per call and publish results into static fields and flags that game code
 * polls, while Update turns pending work into the save blocker and forwards errMsg to the error
 * display. InitializeServerEP must run first to set inputURL and networkInitialized; a few methods
 * instead call the server synchronously on the caller's thread.
 */
using UnityEngine;
using System.Collections;
using SimpleJSON;
using System.Collections.Generic;
using System;
using System.ServiceModel;
using System.Threading;

public class WCFServerConnection : MonoBehaviour
{
    /// <summary>
    /// Serial task queue with its own loop thread: tasks added to one manager run in the order
    /// added, one at a time, and a task that outlives the timeout is aborted and queued again,
    /// after which the queue stalls until AttemptReconnection clears threadBlocker.
    /// </summary>
    public class ThreadManager
    {
        public string threadID;

        /// <summary>
        /// Pending tasks; index 0 is the task currently running and is removed only after it
        /// finishes, so a non-empty list means work is still in flight. Changes happen under a lock
        /// on the list.
        /// </summary>
        List<ThreadStart> threadList;
        Thread curThread;

        //Thread timer and cleaner is the same
        Thread updateThread;
        /// <summary>
        /// One timeout in seconds for the whole queue; each add_new_thread overwrites it, so the
        /// value from the latest call applies to every task still waiting.
        /// </summary>
        float timeOutDur;

        /// <summary>
        /// The loop thread starts here, so the manager polls from construction on, even before any
        /// task is added.
        /// </summary>
        public ThreadManager(string threadIDIn)
        {
            threadID = threadIDIn;
            threadList = new List<ThreadStart>();

            //start thread update thread
            updateThread = new Thread(update_thread_manager);
            updateThread.Start();
        }

        /// <summary>
        /// The threadID argument is not stored; routing by ID already happened in add_task_list.
        /// </summary>
        public void add_new_thread(string threadID, ThreadStart threadFunc, float timeOutDurIn)
        {
            lock (threadList)
            {
                threadList.Add(threadFunc);
            }
            timeOutDur = timeOutDurIn;
        }

        /// <summary>
        /// Polls forever, sleeping 100 ms between passes; for each head task it resets the shared
        /// retry counters, runs the task on a new thread and busy-waits on it while measuring
        /// elapsed wall time.
        /// </summary>
        void update_thread_manager()
        {
            //check the thread manager to see if there is any leftover thread
            
            while(true)
            {
                while (threadList.Count > 0)
                {
                    Debug.Log("Running thread!");
                    // Resetting tryCount gives each task a fresh retry budget for its own
                    // catch-and-retry logic.
                    tryCount = 0;
                    threadDuration = 0;

                    Thread tempThread = new Thread(threadList[0]);
                    tempThread.Start();
                    while (tempThread.ThreadState == ThreadState.Unstarted) ;

                    DateTime start = DateTime.UtcNow;
                    while (tempThread.IsAlive)
                    {
                        // Example: with a 15 s timeout, a task still running 15.1 s after it
                        // started is aborted and the network error flag is raised.
                        if ((DateTime.UtcNow - start).TotalSeconds > timeOutDur)
                        {
                            tempThread.Abort();
                            NetworkErrorHandler.networkErr = true;
                            while (tempThread.IsAlive){}

                            lock (threadList)
                            {
                                // A copy of the head is inserted right behind it; when RemoveAt
                                // below drops the aborted head, the copy becomes the new head and
                                // the same task runs again from the start.
                                threadList.Insert(1,threadList[0]);
                            }

                            // Parks this manager, busy-waiting, until other code calls
                            // AttemptReconnection; only then does the queued retry run.
                            threadBlocker = true;
                            while(threadBlocker) { }
                        }
                    }

                    // Removing only after completion keeps thread_remaining true for the whole
                    // run, which is what keeps the save blocker up in Update.
                    lock (threadList)
                    {
                        threadList.RemoveAt(0);
                    }
                }
                Thread.Sleep(100);
            }
        }

        //dismisses every thread and try again
        public bool clean_up_current_thread()
        {
            // Returns false when it aborted something and true once nothing is alive, so callers
            // loop until it reports true; the first call aborts the loop thread, and a later call
            // returns true after that thread has died.
            if (curThread != null && curThread.IsAlive || updateThread.IsAlive)
            {
                if (updateThread != null)
                {
                    updateThread.Abort();
                }
                if (curThread != null)
                {
                    curThread.Abort();
                }
                return false;
            }
            else
            {
                return true;
            }
        }
        
        
        
        //return thread remaining
        public bool thread_remaining()
        {
            // True while any task is queued, including the one running; read from the main thread
            // without taking the lock.
            return threadList.Count > 0;
        }
    }

    public static volatile bool threadComplete;
    /// <summary>
    /// threadDuration is reset per task by the managers; once errMsg is non-empty, Update forwards
    /// it every frame, since nothing in this class clears it.
    /// </summary>
    public static volatile float threadDuration;    public static volatile string errMsg;
    /// <summary>
    /// One ThreadManager per distinct task ID: tasks with different IDs run concurrently on
    /// separate managers, while tasks with the same ID run one after another.
    /// </summary>
    static volatile List<ThreadManager> threadList = new List<ThreadManager>();
    /// <summary>
    /// Retry counter shared by the login, save and fetch workers, which stop retrying once it
    /// reaches 5; each manager sets it to zero before starting a task.
    /// </summary>
    public static volatile int tryCount = 0;
    public static ThreadManager connectionReattempt;


    /// <summary>
    /// Set when a task times out, which parks that manager's loop until AttemptReconnection sets it
    /// back to false.
    /// </summary>
    public static bool threadBlocker = false;
    //Check if network enabled
    public static bool networkActive = true;
    //used to check if network is initialized first
    public static bool networkInitialized = false;
    public static bool loggedIn = false;

    public static string inputURL;
    /// <summary>
    /// Development and live endpoints; InitializeServerEP picks one by build type and passes it
    /// through ServerURLSetting.map_url before use.
    /// </summary>
    static string devBuildURL = "https://203.0.113.10:443/ArmorBlitzServerService/File%20Backup%20Service";
    static string liveBuildURL = "https://www.relay-server.example:443/ArmorBlitzServerService/File%20Backup%20Service";

    //Use for backing up save file
    public static bool updateComplete = false;

    /// <summary>
    /// Snapshot of the serialized save, taken by SavePlayerData on the calling thread and sent
    /// later by the queued worker.
    /// </summary>
    static string saveData;
    public static string userName;

    static string tempMailStore;
    static string fetchedSaveData;
    public static string latestTileCleared;
    public static float lat;
    public static float lng;

    public static string lieutenantID;
    public static bool maginotCleared;

    /// <summary>
    /// Assigned only by SavePlayerData; SynchronousSaveData sends this field, not
    /// UserData.userEmail.
    /// </summary>
    static string userEmail;
    static bool saveInProgress = false;

    /// <summary>
    /// Device model and OS description sent with save fetches; they keep these defaults on
    /// non-Android platforms.
    /// </summary>
    static string android_id = string.Empty;
    static string sdkVerName = "Unknown";

    static string battleName;
    static Dictionary<string, int> userTankList;
    static List<MailBoxData> tempMailBox;
    public static bool gettingMailBox = false;
    public static bool gettingFrData = false;
    public static string curUserFriendData;

    public static bool loginComplete = false;
    
    //Send friend data
    public volatile static int requestResult;
    static string friendIDReq;

    public static int rejectFriendResult;
    static string rejectID;

    public static string deleteID;

    public static int confirmResult;
    public static string friendConfirmID;

    public static string PVELB_retData;
    public static string PVELB_sendData;
    public static string PVELB_rankSendDat;
    public static string PVELB_rankRetDat;
    public static bool PVELB_updatePlayerData = false;
    public static bool PVELB_getRemainingTime = false;
    public static TimeSpan PVELB_remainingTime;
    public static int PVELB_leaderBoardReward;

    /// <summary>
    /// Backoff counter shared by all leaderboard workers; each failed attempt sleeps 100 ms times
    /// its value, and nothing in this class resets it.
    /// </summary>
    static int PVELB_tryCtr = 0;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // The save blocker stays up while any manager has queued or running tasks.
        SaveNetworkBlocker.blockerActive = check_thread_remaining();
        if (!string.IsNullOrEmpty(errMsg))
        {
            Debug.Log("Error message " + errMsg + "set");

            // Forwarded with code 11 on every frame for as long as errMsg stays set.
            ErrorCodeReceiver.set_error_message(11, errMsg);
        }
    }

    bool check_thread_remaining()
    {
        for(int i = 0; i < threadList.Count; i++)
        {
            if(threadList[i].thread_remaining())
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Routes a task to the manager named by threadID, creating that manager and its loop thread on
    /// first use. Example: two calls with "SAVE_DATA" queue on one manager and run in order, while
    /// a "LOAD_DATA" call gets its own manager and can run alongside them.
    /// </summary>
    public static void add_task_list(string threadID, ThreadStart threadToRun, float timeOutDur)
    {
        int index = threadList.FindIndex(x => x.threadID == threadID);

        if (index >= 0)
        {
            threadList[index].add_new_thread(threadID, threadToRun, timeOutDur);
        }
        else
        {
            threadList.Add(new ThreadManager(threadID));
            threadList[threadList.Count - 1].add_new_thread(threadID, threadToRun, timeOutDur);
        }
    }

    /// <summary>
    /// Releases any manager parked after a timeout, so it runs the aborted task again.
    /// </summary>
    public static void AttemptReconnection()
    {
        threadBlocker = false;
    }

    /// <summary>
    /// Returns false only if resolving the URL throws, which leaves networkInitialized false; with
    /// the network disabled it skips URL setup but still marks initialization as done.
    /// </summary>
    public static bool InitializeServerEP()
    {
        if (networkActive)
        {
            try
            {
                if(AmazonCognitoServices.developerBuild)
                {
                    inputURL = ServerURLSetting.map_url(devBuildURL);
                }
                else
                {
                    inputURL = ServerURLSetting.map_url(liveBuildURL);
                }
            }
            catch (Exception anyError)
            {
               
                return false;
            }
        }

        networkInitialized = true;
        return true;
    }

    //The binding follows the server address: transport security (TLS) for an https address
    public static BasicHttpBinding server_binding(string address)
    {
        // The scheme check ignores case; a null address or an http address gets an unsecured
        // binding.
        return new BasicHttpBinding(address != null && address.StartsWith("https:", StringComparison.OrdinalIgnoreCase) ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.None);
    }

    /// <summary>
    /// Login player
    /// </summary>
    public static void LoginPlayer()
    {
        // Online, login is queued under a 15 s timeout; offline mode simply counts as logged in.
        if (networkActive)
        {
            loggedIn = false;
            add_task_list("LOGIN_PLAYER", player_login, 15);
        }
        else
        {
            loggedIn = true;
        }
    }

    /// <summary>
    /// Worker: sends the account email with the device's current UTC time. A false answer is
    /// treated as a clock mismatch, reported to analytics and to the error code receiver, and
    /// loggedIn stays false.
    /// </summary>
    static void player_login()
    {
        if (networkActive && networkInitialized)
        {
            if(!loggedIn)
            {

                try
                {

                    ArmorBlitzServerServicesClient retrieveServer = new ArmorBlitzServerServicesClient(server_binding(inputURL), new EndpointAddress(inputURL));

                    bool timeCheck = retrieveServer.LogInUser(UserData.userEmail, DateTime.UtcNow);
                    if (!timeCheck)
                    {
                        mixpanel.Value dataDump = new mixpanel.Value();
                        dataDump["Current time"] = DateTime.UtcNow.ToString();

                        AnalyticsScript.CurrentInstance.GASendExceptionData("Time mismatch", dataDump);
                        ErrorCodeReceiver.errorCodeMsg = "9: Device time and server time mismatch!";
                        retrieveServer.Close();
                    }
                    else
                    {
                        loggedIn = true;
                        retrieveServer.Close();
                    }
                }
                catch (Exception e)
                {
                    // On any failure the worker calls itself again, allowing five retries after
                    // the first attempt (tryCount 0 through 5), then sets errMsg; the manager's 15
                    // s timeout still bounds the whole chain.
                    if (tryCount < 5)
                    {
                        tryCount++;
                        player_login();
                    }
                    else
                    {
                        errMsg = "Failed to connect to server for login!";
                    }
                    Debug.Log(e);
                }
            }
        }
    }
    
    public static bool SaveInProgress
    {
        get { return saveInProgress; }
    }

    /// <summary>
    /// Save Player Data
    /// </summary>
    public static void SavePlayerData()
    {
        if(networkActive)
        {
            // Saves are skipped without notice until a login has succeeded.
            if(loggedIn)
            {
                saveInProgress = true;
                userEmail = UserData.userEmail;
                // Serialized here on the caller's thread, so the worker sends the save as it stood
                // at this call.
                saveData = UserData.convert_save_file_S_JSON();

                add_task_list("SAVE_DATA", save_player_data, 15);
            }
        }
    }

    static void save_player_data()
    {
        try
        {
            ArmorBlitzServerServicesClient retrieveServer = new ArmorBlitzServerServicesClient(server_binding(inputURL), new EndpointAddress(inputURL));

            // Sends the first general's first equipped unit ID and level along with the save.
            retrieveServer.UpdateSaveData(userEmail, UserData.userName, UserData.generals[0].equippedSaveData[0].tankID, UserData.generals[0].equippedSaveData[0].level, 20, saveData, UIScreenSwapper.playerIPAddress);
            // Cleared only on success, so SaveInProgress stays true after the retries run out.
            saveInProgress = false;
            retrieveServer.Close();
            Debug.Log("Network save successful!");
        }
        catch (Exception networkErr)
        {
            if (tryCount < 5)
            {
                Debug.LogError(networkErr);
                tryCount++;
                
                save_player_data();
            }
            else
            {
                Debug.LogError(networkErr);
                errMsg = "Failed to connect to server for data!";
            }
        }
    }

    /// <summary>
    /// Runs on the caller's thread with no queue, timeout or retry, serializing the current save at
    /// call time; any exception reaches the caller.
    /// </summary>
    public static void SynchronousSaveData()
    {
        ArmorBlitzServerServicesClient retrieveServer = new ArmorBlitzServerServicesClient(server_binding(inputURL), new EndpointAddress(inputURL));

        retrieveServer.UpdateSaveData(userEmail, UserData.userName, UserData.generals[0].equippedSaveData[0].tankID, UserData.generals[0].equippedSaveData[0].level, 20, UserData.convert_save_file_S_JSON(), UIScreenSwapper.playerIPAddress);
        saveInProgress = false;
        retrieveServer.Close();
    }
    /// <summary>
    /// FetchPlayerData resets this to null only on Android; on other platforms it keeps its
    /// previous value until the worker overwrites it.
    /// </summary>
    public static string FetchedSaveData
    {
        get
        {
            return fetchedSaveData;
        }
    }

    /// <summary>
    /// Retrieve the player's save data from the server
    /// </summary>
    public static void FetchPlayerData()
    {
        //Reset all data
        if (Application.platform == RuntimePlatform.Android)
        {
            fetchedSaveData = null;
            android_id = SystemInfo.deviceModel;
            sdkVerName = SystemInfo.operatingSystem;
            Debug.Log("This device operating system is " + SystemInfo.operatingSystem);
        }

        if (networkActive && networkInitialized)
        {
            add_task_list("LOAD_DATA", fetch_player_save, 15);
        }
    }

    /// <summary>
    /// Reads Build.VERSION.SDK_INT through the Java bridge, so it works only on Android.
    /// </summary>
    static int getSDKInt()
    {
        using (AndroidJavaClass version = new AndroidJavaClass("android.os.Build$VERSION"))
        {
            return version.GetStatic<int>("SDK_INT");
        }
    }

    static void fetch_player_save()
    {
        try
        {
            ArmorBlitzServerServicesClient retrieveServer = new ArmorBlitzServerServicesClient(server_binding(inputURL), new EndpointAddress(inputURL));
            // The device model and OS strings gathered by FetchPlayerData go out with the request.
            fetchedSaveData = retrieveServer.GetPlayerSaveData(UserData.userEmail, UserData.userName, android_id, sdkVerName, UIScreenSwapper.playerIPAddress);

            retrieveServer.Close();
        }
        catch (Exception)
        {
            if (tryCount < 5)
            {
                tryCount++;
                fetch_player_save();
            }
            else
            {
                errMsg = "Failed to connect to server for data!";
            }
        }
    }

    /// <summary>
    /// Coroutine that yields once per equipped unit of the main deck while collecting distinct unit
    /// names, then on Android reads the SDK level, and finally sets updateComplete.
    /// </summary>
    public static IEnumerator update_player_info_async()
    {
        List<string> tankNameList = new List<string>();

        int ctr = 0;
        while (ctr < UserData.generals[UserData.mainDeckNum].equippedSaveData.Count)
        {
            string unitName = UnitDictionary.unitDictionaryRef.get_unit_data(UserData.generals[UserData.mainDeckNum].equippedSaveData[ctr].tankID).myData.unitName;

            if (!tankNameList.Contains(unitName))
            {
                tankNameList.Add(unitName);
            }
            yield return null;
            ctr++;
        }
        // These locals shadow the static fields of the same names, so the static values are left
        // as they were.
        string android_id = string.Empty;
        string sdkVerName = "Unknown";
        if (Application.platform == RuntimePlatform.Android)
        {
            android_id = SystemInfo.deviceModel;
            
            //get android sdk version
            IntPtr clazz = AndroidJNI.FindClass("android.os.Build$VERSION");
            // Looks up the static int field SDK_INT on the class found above and reads it through
            // raw JNI calls.
            IntPtr fieldID = AndroidJNI.GetStaticFieldID(clazz, "SDK_INT", "I");
            int sdkLevel = AndroidJNI.GetStaticIntField(clazz, fieldID);
            
            var androidVer = new string[]{
                "Unknown",
                "1.0",
                "Android 1.1 Petit Four",
                "Android 1.5 Cupcake", 
                "Android 1.6 Donut",
                "Android 2.0 Eclair",
                "Android 2.0.1 Eclair",
                "Android 2.1 Eclair",
                "Android 2.2 Froyo",
                "Android 2.3 Gingerbread",
                "Android 2.3.3 Gingerbread",
                "Android 3.0 Honeycomb",
                "Android 3.1 Honeycomb",
                "Android 3.2 Honeycomb",
                "Android 4.0 Ice Cream Sandwich",
                "Android 4.0.3 Ice Cream Sandwich",
                "Android 4.1 Jellybean",
                "Android 4.2 Jellybean",
                "Android 4.3 Jellybean",
                "Android 4.4 Kitkat",
                "Android 4.4 Kitkat Watch",
                "Android 5.0 Lollipop",
                "Android 5.1 Lollipop",
                "Android 6.0 Marshmallow"
                };

            // The SDK level is used as the array index; for example, level 23 maps to the last
            // entry, "Android 6.0 Marshmallow", while a level of 24 or more leaves "Unknown".
            if (sdkLevel < androidVer.Length)
            {
                sdkVerName = androidVer[sdkLevel];
            }
            
        }
        
        updateComplete = true;
    }


    /// <summary>
    /// Maps the main deck's general ID to its level, then each equipped unit's name to its level;
    /// when a name repeats, the first unit's level is kept.
    /// </summary>
    static Dictionary<string, int> get_user_tanks()
    {
        Dictionary<string, int> DICT_User_Tank_List = new Dictionary<string, int>();

        DICT_User_Tank_List.Add(UserData.generals[UserData.mainDeckNum].generalID, UserData.generals[UserData.mainDeckNum].level);

        for (int i = 0; i < UserData.generals[UserData.mainDeckNum].equippedSaveData.Count; i++)
        {
            string unitName = UnitDictionary.unitDictionaryRef.get_unit_data(
                        UserData.generals[UserData.mainDeckNum].equippedSaveData[i].tankID).myData.unitName;
            if (!DICT_User_Tank_List.ContainsKey(unitName))
            {
                DICT_User_Tank_List[unitName] = UserData.generals[UserData.mainDeckNum].equippedSaveData[i].level;
            }
        }

        return DICT_User_Tank_List;
    }

    /// <summary>
    /// Get player mail box
    /// </summary>
    public static void GetMailBoxData()
    {
        // Reset even when offline, so a later copy never appends an old list.
        tempMailBox = new List<MailBoxData>();

        if (networkActive)
        {
            gettingMailBox = true;
            add_task_list("GET_MAIL_DATA", new ThreadStart(get_mail_box_data), 15);
        }
    }

    public static void get_mail_box_data()
    {
        try
        {
            ArmorBlitzServerServicesClient retrieveServer = new ArmorBlitzServerServicesClient(server_binding(inputURL), new EndpointAddress(inputURL));

            string playerMail = retrieveServer.GetPlayerMailBox(UserData.userEmail);
            retrieveServer.Close();
            
            Debug.Log("Player mail content: " + playerMail);
            if (!string.IsNullOrEmpty(playerMail))
            {
                JSONNode fetchedJSON = JSON.Parse(playerMail);

                // Walks the gifts array until the first entry whose msgName is empty or missing.
                for(int i = 0; !string.IsNullOrEmpty(fetchedJSON["gifts"][i]["msgName"]); i++)
                {
                    MailBoxData tempMailData = new MailBoxData
                    {
                        msgTitle = fetchedJSON["gifts"][i]["msgName"].Value,
                        msgContent = fetchedJSON["gifts"][i]["msgDesc"].Value,
                        expDate = new DateTime(9999, 1, 1),
                        itemContent = fetchedJSON["gifts"][i]["itemId"].Value,
                        itemQuantity = fetchedJSON["gifts"][i]["itemQuantity"].Value
                    };
                    Debug.Log("Mail content " + tempMailData.msgTitle + " added!");
                    tempMailBox.Add(tempMailData);
                }

                // Appends into UserData.mailBoxData from the worker thread.
                copy_mail_to_user();
            }
            
            // Cleared only when both the call and the parse succeed; after an exception
            // gettingMailBox stays true.
            gettingMailBox = false;
        }
        catch(Exception e)
        {
            Debug.Log("Error while reading mail content!");
            Debug.Log(e);
        }
    }

    /// <summary>
    /// Appends without clearing the target list, so mail already in UserData stays there.
    /// </summary>
    public static void copy_mail_to_user()
    {
        for (int i = 0; i < tempMailBox.Count; i++)
        {
            Debug.Log("Mail added!");
            UserData.mailBoxData.Add(tempMailBox[i]);
        }
        Debug.Log("Process finished!");
    }

    public static void GetUserFriendData()
    {
        // curUserFriendData stays null and gettingFrData stays true until the worker stores the
        // server's answer.
        curUserFriendData = null;
        gettingFrData = true;

        if (networkActive)
        {
            add_task_list("GET_USER_FR_DAT", get_friend_request, 15f);
        }
    }

    static void get_friend_request()
    {
        try
        {
            ArmorBlitzServerServicesClient retrieveServer = new ArmorBlitzServerServicesClient(server_binding(inputURL), new EndpointAddress(inputURL));
            curUserFriendData = retrieveServer.GetUserFriendData(UserData.userName);
            gettingFrData = false;

            retrieveServer.Close();
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }
    }

    public static void SendFriendRequest(string friendIDInput)
    {
        // Holds -1 until the server answers. friendIDReq is a single slot that is read when the
        // task runs, so a second call before then replaces the ID that gets sent.
        requestResult = -1;
        friendIDReq = friendIDInput;

        if (networkActive)
        {
            add_task_list("SEND_FR_REQ", send_friend_request, 15f);
        }
        Debug.Log("Total thread count " + threadList.Count);
    }

    static void send_friend_request()
    {
        try
        {
            ArmorBlitzServerServicesClient retrieveServer = new ArmorBlitzServerServicesClient(server_binding(inputURL), new EndpointAddress(inputURL));

            requestResult = retrieveServer.SendFriendRequest(UserData.userName, friendIDReq);
            Debug.Log("Request result from call thread " + requestResult);
            retrieveServer.Close();
        }
        catch (Exception anyError)
        {
            Debug.LogError(anyError);
        }
    }

    public static void RejectFriendRequest(string rejectIDInput)
    {
        // Holds -1 until changed elsewhere; this class never assigns a result to it.
        rejectFriendResult = -1;
        rejectID = rejectIDInput;

        if (networkActive)
        {
            add_task_list("REJECT_FR_REQUEST", reject_friend_request, 15f);
        }
    }

    static void reject_friend_request()
    {
        ArmorBlitzServerServicesClient retrieveServer = new ArmorBlitzServerServicesClient(server_binding(inputURL), new EndpointAddress(inputURL));
        retrieveServer.RejectFriendRequest(UserData.userName, rejectID);
        retrieveServer.Close();
    }

    public static void DeleteFriendRequest(string friendToDelete)
    {
        deleteID = friendToDelete;

        if (networkActive)
        {
            add_task_list("DELETE_FR_REQUEST", delete_friend_request, 15f);
        }
    }

    static void delete_friend_request()
    {
        ArmorBlitzServerServicesClient retrieveServer = new ArmorBlitzServerServicesClient(server_binding(inputURL), new EndpointAddress(inputURL));
        retrieveServer.DeleteFriend(UserData.userName, deleteID);
        // Cleared after the call, so a null deleteID shows the delete went through.
        deleteID = null;
        retrieveServer.Close();
    }

    public static void ConfirmFriendRequest(string friendConfirmIDInput)
    {
        friendConfirmID = friendConfirmIDInput;

        if (networkActive)
        {
            add_task_list("CONFIRM_FR_REQUEST", confirm_friend_request, 15f);
        }
    }

    static void confirm_friend_request()
    {
        ArmorBlitzServerServicesClient retrieveServer = new ArmorBlitzServerServicesClient(server_binding(inputURL), new EndpointAddress(inputURL));
        confirmResult = retrieveServer.ConfirmFriendRequest(UserData.userName, friendConfirmID);
        friendConfirmID = null;
        retrieveServer.Close();
    }

    /// <summary>
    /// Synchronous sign-up. When the network is not initialized it returns true if offline or
    /// running in the Windows editor, and false otherwise.
    /// </summary>
    public static bool create_player_userID(string userID)
    {
        if (networkActive && networkInitialized)
        {
            ArmorBlitzServerServicesClient retrieveServer = new ArmorBlitzServerServicesClient(server_binding(inputURL), new EndpointAddress(inputURL));

            bool signUpStatus = retrieveServer.CreateUserAccount(UserData.userEmail, userID);
            retrieveServer.Close();

            return signUpStatus;
        }
        else
        {
            if (networkActive == false)
            {
                return true;
            }
            else if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Logs off the user from server
    /// </summary>
    public static void LogOff()
    {

    }

    
    /// <summary>
    /// Builds the leaderboard JSON, writing the numeric fields as strings.
    /// </summary>
    static string convert_pvelb_data(PVELB_UIController.PVELB_PlayerData pData)
    {
        JSONNode jsonDat = new JSONClass();

        jsonDat["userName"] = pData.userName;
        jsonDat["tankID"] = pData.tankID;
        jsonDat["tankLevel"] = pData.tankLevel.ToString();
        jsonDat["userPt"] = pData.userPt.ToString();
        jsonDat["userRank"] = pData.userRank.ToString();
        jsonDat["curPlayerProgress"] = pData.curPlayerProgress.ToString();
        jsonDat["userPercentile"] = pData.userPercentile.ToString();

        return jsonDat.ToString();
    }

    public static void PVELB_UpdatePlayerData(PVELB_UIController.PVELB_PlayerData pData)
    {
        PVELB_sendData = convert_pvelb_data(pData);

        // Set even when offline; only the worker clears it, after a successful send.
        PVELB_updatePlayerData = true;

        if (networkActive)
        {
            add_task_list("PVELB_UPDATE_DATA", PVELB_update_player_data, 15f);
        }
    }

    static void PVELB_update_player_data()
    {
        try
        {
            ArmorBlitzServerServicesClient retrieveServer = new ArmorBlitzServerServicesClient(server_binding(inputURL), new EndpointAddress(inputURL));
            retrieveServer.SendLeaderboardResult(PVELB_sendData);
            PVELB_updatePlayerData = false;

            retrieveServer.Close();
        }
        catch
        {
            // Retries without limit: from a counter of 0 the first retry is immediate, then it
            // waits 100 ms, 200 ms and so on, bounded overall only by the manager's timeout.
            Thread.Sleep(100 * PVELB_tryCtr);
            PVELB_tryCtr++;
            PVELB_update_player_data();
        }
    }

    public static void PVELB_GetPlayerData()
    {
        PVELB_retData = null;

        if (networkActive)
        {
            add_task_list("PVELB_GET_DATA", PVELB_get_player_data, 15f);
        }
    }

    public static void PVELB_get_player_data()
    {
        try
        {
            ArmorBlitzServerServicesClient retrieveServer = new ArmorBlitzServerServicesClient(server_binding(inputURL), new EndpointAddress(inputURL));

            // The result lands in PVELB_retData, which PVELB_GetPlayerData resets to null
            // beforehand, so null means no answer yet.
            PVELB_retData = retrieveServer.GetLeaderboardData(UserData.userName);
        }
        catch (Exception getError)
        {
            Debug.LogError(getError);
            Thread.Sleep(100 * PVELB_tryCtr);
            PVELB_tryCtr++;
            PVELB_get_player_data();
        }
    }

    public static void PVELB_ResetPlayerData()
    {
        PVELB_retData = null;

        if (networkActive)
        {
            add_task_list("PVELB_RESET_DATA", PVELB_reset_player_data, 15f);
        }
    }

    public static void PVELB_reset_player_data()
    {
        try
        {
            ArmorBlitzServerServicesClient retrieveServer = new ArmorBlitzServerServicesClient(server_binding(inputURL), new EndpointAddress(inputURL));
            PVELB_retData = retrieveServer.ResetPlayerProgress(UserData.userName);
            retrieveServer.Close();
        }
        catch (Exception getError)
        {
            PVELB_tryCtr++;
            // The counter is incremented and then squared; starting from 0 it becomes 1, 4 and 25,
            // so the sleeps run 100 ms, 400 ms and 2500 ms.
            PVELB_tryCtr*=PVELB_tryCtr;

            Debug.LogError(getError);
            Thread.Sleep(100 * PVELB_tryCtr);
            PVELB_reset_player_data();
        }
    }
    
    public static void PVELB_GetPlayerRankData(int inputRank)
    {
        // The rank is kept as a string and converted back to an int by the worker.
        PVELB_rankSendDat = inputRank.ToString();
        PVELB_rankRetDat = null;
        if (networkActive)
        {
            add_task_list("PVELB_GET_RANK_DATA", PVELB_get_player_rank_data, 15f);
        }
    }
    static void PVELB_get_player_rank_data()
    {
        try
        {
            ArmorBlitzServerServicesClient retrieveServer = new ArmorBlitzServerServicesClient(server_binding(inputURL), new EndpointAddress(inputURL));

            PVELB_rankRetDat = retrieveServer.GetTopLeaderboardData(Convert.ToInt32(PVELB_rankSendDat));
            retrieveServer.Close();
        }
        catch (Exception getError)
        {
            Debug.LogError(getError);
            Thread.Sleep(100 * PVELB_tryCtr);
            PVELB_tryCtr++;

            PVELB_get_player_rank_data();
        }
    }

    public static void PVELB_GetRemainingTime()
    {
        if (networkActive)
        {
            // Cleared by the worker only after the remaining time has been stored.
            PVELB_getRemainingTime = true;
            add_task_list("PVELB_GET_REMAINING_TIME", PVELB_get_remaining_time, 15f);
        }
    }
    /// <summary>
    /// This worker has no catch, so a failed call ends the task and leaves PVELB_getRemainingTime
    /// set to true.
    /// </summary>
    static void PVELB_get_remaining_time()
    {
        ArmorBlitzServerServicesClient retrieveServer = new ArmorBlitzServerServicesClient(server_binding(inputURL), new EndpointAddress(inputURL));

        PVELB_remainingTime = retrieveServer.GetLeaderboardRemainingTime();
        PVELB_getRemainingTime = false;
        retrieveServer.Close();
    }

    public static void PVELB_GetLeaderboardReward()
    {
        // Holds -1 until the worker stores the server's reward value.
        PVELB_leaderBoardReward = -1;

        if (networkActive)
        {
            add_task_list("PVELB_GET_LEADERBOARD_REWARD", PVELB_get_leaderboard_reward, 15f);
        }
    }

    static void PVELB_get_leaderboard_reward()
    {
        ArmorBlitzServerServicesClient retrieveServer = new ArmorBlitzServerServicesClient(server_binding(inputURL), new EndpointAddress(inputURL));

        PVELB_leaderBoardReward = retrieveServer.GetLeaderboardReward(UserData.userName);
        retrieveServer.Close();
        Debug.Log("Leaderboard reward: " + PVELB_leaderBoardReward);
    }


    /// <summary>
    /// Get push notification opt in or opt out from server
    /// </summary>
    /// <returns></returns>
    public static bool SETTINGS_GetPushNotificationOpt()
    {
        // Synchronous call on the caller's thread; exceptions reach the caller.
        ArmorBlitzServerServicesClient retrieveServer = new ArmorBlitzServerServicesClient(server_binding(inputURL), new EndpointAddress(inputURL));
        return retrieveServer.GetPlayerNotificationOpt(UserData.userEmail);
    }


    /// <summary>
    /// Update push notification opt in or opt out from client
    /// </summary>
    /// <param name="opt"></param>
    public static void SETTINGS_UpdatePushNotificationOpt(bool opt)
    {
        ArmorBlitzServerServicesClient retrieveServer = new ArmorBlitzServerServicesClient(server_binding(inputURL), new EndpointAddress(inputURL));
        retrieveServer.UpdatePushNotificationOpt(UserData.userEmail, opt);
    }


    /// <summary>
    /// Synchronous; any error is logged and reported as false.
    /// </summary>
    public static bool FRIEND_GetFriendReqAvailable()
    {
        try
        {
            ArmorBlitzServerServicesClient retrieveServer = new ArmorBlitzServerServicesClient(server_binding(inputURL), new EndpointAddress(inputURL));
            return retrieveServer.CheckFriendReqExists(UserData.userName);
        }
        catch (Exception e)
        {
            Debug.Log(e);
            return false;
        }
    }


    /// <summary>
    /// Synchronous and without error handling, so failures reach the caller.
    /// </summary>
    public static void SendPurchaseReceipt(string transactionID, string receipt)
    {
        ArmorBlitzServerServicesClient retrieveServer = new ArmorBlitzServerServicesClient(server_binding(inputURL), new EndpointAddress(inputURL));
        retrieveServer.SendReceiptVerification(transactionID, UserData.userEmail, receipt);
        retrieveServer.Close();
    }

    public struct OtherUserData
    {
        public int i_playerID;
        public string s_PlayerID;
        public UserData.GeneralData generalData;

    }

    /// <summary>
    /// Errors while reporting are logged and swallowed, so this call never throws to the caller.
    /// </summary>
    public static void EXCEPTION_send_exception_msg(string userID, string exceptionDes, Exception exceptionToSend)
    {
        try
        {
            ArmorBlitzServerServicesClient retrieveServer = new ArmorBlitzServerServicesClient(server_binding(inputURL), new EndpointAddress(inputURL));
            retrieveServer.SendExceptionReport(userID, exceptionDes, exceptionToSend);
        }
        catch(Exception e)
        {
            Debug.Log(e);
        }
    }

    /// <summary>
    /// Clean up all left over threads
    /// </summary>
    public static void clean_up_threads()
    {
        // Spins on each manager in turn until it reports that nothing is left alive.
        for(int i = 0; i < threadList.Count; i++)
        {
            while(!threadList[i].clean_up_current_thread()) { }
        }
    }
}
