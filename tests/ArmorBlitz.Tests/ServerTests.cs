/*
 * Runs the game's own network code against the server held by GameSession and checks what the game
 * shows and stores. The constructor turns networking on, sets the server endpoint and makes a
 * default player whose only deck is a single M4_Sherman, which post_ladder_win reads through
 * mainDeckNum. Requests run as named background tasks; tasks_done waits for a task by its ID
 * before a test reads the static result fields that WCFServerConnection fills. Holding the server
 * state's lock with Monitor stalls the server, and Stop ends it, so the busy, timeout and failure
 * paths can be reached.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Issue 4's jobs, server side: the game's own requests (WCFServerConnection, MainNetworkManager, PushNotificationSystem)
// against the stand-in server (GameSession), its address set by the game's InitializeServerEP.
// Saves, names, the mailbox, push opt-in and the server's error answers run in SessionTests and SaveTests.
public class ServerTests : IDisposable
{
    readonly GameSession game = new GameSession();
    public void Dispose() { game.Dispose(); }

    public ServerTests()
    {
        System.IO.Directory.CreateDirectory(game.dataPath);     // the game writes nothing here; GameSession removes it
        WCFServerConnection.networkActive = true;
        WCFServerConnection.InitializeServerEP();
        // A default named player; the tests that play as someone else change userName themselves.
        UserData.userEmail = "ace@mail.example";
        UserData.userName = "Ace";
        // One general with a one-tank deck; the rank check later reads this deck's tank back as
        // M4_Sherman.
        UserData.generals = new List<UserData.GeneralData> { new UserData.GeneralData { generalID = "General_USA", level = 3,
            equippedAbilityRef = new int[2], equippedSaveData = new List<UserData.TankSaveData> { UserData.create_new_tank("M4_Sherman", 4) } } };
    }

    /// <summary>
    /// Fails the test with the task's ID if the task did not end in time.
    /// </summary>
    static void tasks_done(string threadID) { Assert.True(GameSession.tasks_done(threadID), threadID + " did not finish"); }

    // A player with a name on the server, as the name creation window makes one
    static void play_as(string email, string name)
    {
        UserData.userEmail = email;
        UserData.userName = name;
        // Registers the name on the server and fails the test if the name is not accepted.
        Assert.True(WCFServerConnection.create_player_userID(name));
    }

    [Fact]
    public void Job5_blocker_while_busy_error_panel_on_timeout_retry_and_error_code()
    {
        // Builds the objects that the network handlers live on, and one frame lets them start.
        GameObject network = NetworkObjects.build(null);
        Engine.RunFrame();
        WCFServerConnection.LoginPlayer();
        tasks_done("LOGIN_PLAYER");
        GameObject blocker = network.GetComponent<SaveNetworkBlocker>().networkBlocker;
        GameObject errorPanel = network.GetComponent<NetworkErrorHandler>().networkErrDisplay;

        // the server is busy: the save waits in the queue and the blocker shows until it is sent
        Monitor.Enter(game.server.Service.state);
        AmazonCognitoServices.SavePlayerData(false);
        Engine.RunFrames(3);
        Assert.True(blocker.activeSelf);
        Monitor.Exit(game.server.Service.state);
        // Releasing the lock lets the queued save go through, and the blocker hides once it has
        // been sent.
        Assert.True(GameSession.run_until(() => !blocker.activeSelf, 5));

        // no answer in time: the error panel; its retry button runs the request again
        Monitor.Enter(game.server.Service.state);
        WCFServerConnection.add_task_list("PVELB_GET_DATA", WCFServerConnection.PVELB_get_player_data, 1f);
        Assert.True(GameSession.run_until(() => errorPanel.activeSelf, 5));
        Monitor.Exit(game.server.Service.state);
        Assert.True(GameSession.run_until(() => WCFServerConnection.threadBlocker, 5));
        // Cleared so that the wait below sees only the retry's answer.
        WCFServerConnection.PVELB_retData = null;
        // Clicking retry hides the panel and clears networkErr at once, before any answer arrives.
        errorPanel.GetComponentInChildren<Button>().OnPointerClick(null);
        Assert.False(errorPanel.activeSelf || NetworkErrorHandler.networkErr);
        Assert.True(GameSession.run_until(() => WCFServerConnection.PVELB_retData != null, 5));
        Engine.RunFrame();
        Assert.False(errorPanel.activeSelf);

        // the server is gone: the save gives up after its retries and the error code shows; so do a login and a fetch of the save
        game.server.Stop();
        AmazonCognitoServices.SavePlayerData(true);
        tasks_done("SAVE_DATA");
        Engine.RunFrame();
        var errorCode = network.GetComponent<ErrorCodeReceiver>();
        Assert.True(errorCode.errorWindow.activeSelf);
        // Error code 11 ends with "for data" for the save and the fetch below, and with "for
        // login" for the login.
        Assert.Equal("Error Code: 11: Failed to connect to server for data!", errorCode.errorMessageDisp.text);
        WCFServerConnection.LoginPlayer();
        tasks_done("LOGIN_PLAYER");
        Engine.RunFrame();
        // The failed login leaves loggedIn false.
        Assert.False(WCFServerConnection.loggedIn);
        Assert.Equal("Error Code: 11: Failed to connect to server for login!", errorCode.errorMessageDisp.text);
        WCFServerConnection.FetchPlayerData();
        tasks_done("LOAD_DATA");
        Engine.RunFrame();
        Assert.Equal("Error Code: 11: Failed to connect to server for data!", errorCode.errorMessageDisp.text);
    }

    [Fact]
    public void Job6_a_request_goes_to_SendServerRequest_and_its_reply_comes_back()
    {
        GameObject network = NetworkObjects.build(null);
        Engine.RunFrame();
        MainNetworkManager manager = MainNetworkManager.networkManager;
        // DROPTABLE is the key used both to send the requests and to read their replies.
        Assert.True(manager.InitializeNetworkFeature("DROPTABLE"));
        manager.SendNetworkRequest(new ServerRequestData("DROPTABLE", "TABLE_GET").SetData("tableID", "DAILY_CALENDAR"));
        ServerResponseData reply = null;
        // Since the lambda runs again and again, reply ?? keeps the first reply it gets and does
        // not read a second one.
        Assert.True(GameSession.run_until(() => (reply = reply ?? manager.GetRequestReturnValue("DROPTABLE")) != null, 5));
        Assert.True(reply.GetResponseResult());
        Assert.Equal("TABLE_GET", reply.MethodID());
        // The first claim gives progress 1 with an OIL reward.
        Assert.Equal(1, reply.GetJSONData()["resultMsg"]["progress"].AsInt);
        Assert.Equal("OIL", reply.GetJSONData()["resultMsg"]["itemReward"]["itemID"].Value);

        // the server answers for the request's user: today's reward is taken
        manager.SendNetworkRequest(new ServerRequestData("DROPTABLE", "TABLE_GET").SetData("tableID", "DAILY_CALENDAR"));
        reply = null;
        Assert.True(GameSession.run_until(() => (reply = reply ?? manager.GetRequestReturnValue("DROPTABLE")) != null, 5));
        // The reply arrives but reports failure.
        Assert.False(reply.GetResponseResult());

        // the server is gone: the request comes back failed; back, the next one is answered
        game.server.Stop();
        manager.SendNetworkRequest(new ServerRequestData("DROPTABLE", "TABLE_GET").SetData("tableID", "UNIT5TIER"));
        reply = null;
        Assert.True(GameSession.run_until(() => (reply = reply ?? manager.GetRequestReturnValue("DROPTABLE")) != null, 10));
        Assert.False(reply.GetResponseResult());
        // Restarting on the same port lets the game reach the server again without setting the
        // endpoint again.
        game.server.Start(new Uri(game.server.BaseURL).Port);
        manager.SendNetworkRequest(new ServerRequestData("DROPTABLE", "TABLE_GET").SetData("tableID", "UNIT5TIER"));
        reply = null;
        Assert.True(GameSession.run_until(() => (reply = reply ?? manager.GetRequestReturnValue("DROPTABLE")) != null, 10));
        Assert.True(reply.GetResponseResult());

        // the manager destroyed: its request thread ends
        var handler = ((List<MainNetworkManager.NetworkHandler>)GameSession.field(typeof(MainNetworkManager), "networkHandleList", manager))[0];
        var thread = (Thread)GameSession.field(typeof(MainNetworkManager.NetworkHandler), "requestHandleThread", handler);
        UnityEngine.Object.Destroy(network);
        Engine.RunFrame();
        // Join returns false if the thread has not ended within 5000 milliseconds.
        Assert.True(thread.Join(5000));
    }

    static JSONNode friend_data()
    {
        // Fetches the friend data of the current userName and parses it; gettingFrData must be
        // false once the task has ended.
        WCFServerConnection.GetUserFriendData();
        tasks_done("GET_USER_FR_DAT");
        Assert.False(WCFServerConnection.gettingFrData);
        return JSON.Parse(WCFServerConnection.curUserFriendData);
    }

    [Fact]
    public void Job14_friend_requests_sent_listed_confirmed_rejected_and_deleted()
    {
        play_as("bolt@mail.example", "Bolt");
        // Both names are registered, and Cara is the current player after the second call.
        play_as("cara@mail.example", "Cara");
        WCFServerConnection.SendFriendRequest("Bolt");
        tasks_done("SEND_FR_REQ");
        // An existing name gives requestResult 0 and an unknown name gives 1.
        Assert.Equal(0, WCFServerConnection.requestResult);
        WCFServerConnection.SendFriendRequest("Nobody");
        tasks_done("SEND_FR_REQ");
        Assert.Equal(1, WCFServerConnection.requestResult);
        // Ace also sends a request to Bolt, so Bolt has two requests.
        play_as("ace@mail.example", "Ace");
        WCFServerConnection.SendFriendRequest("Bolt");
        tasks_done("SEND_FR_REQ");

        UserData.userName = "Bolt";
        // As Bolt, the requests are listed in the order they were sent.
        JSONNode data = friend_data();
        Assert.Equal("Cara", data["friendReqList"][0]["userID"].Value);
        Assert.Equal("Ace", data["friendReqList"][1]["userID"].Value);
        WCFServerConnection.ConfirmFriendRequest("Ace");
        tasks_done("CONFIRM_FR_REQUEST");
        Assert.Equal(0, WCFServerConnection.confirmResult);
        WCFServerConnection.RejectFriendRequest("Cara");
        tasks_done("REJECT_FR_REQUEST");
        data = friend_data();
        Assert.Equal("Ace", data["friendList"][0]["userID"].Value);
        // After confirming Ace and rejecting Cara, the friend list holds only Ace and no requests
        // remain.
        Assert.True(string.IsNullOrEmpty(data["friendList"][1]["userID"]));
        Assert.True(string.IsNullOrEmpty(data["friendReqList"][0]["userID"]));

        WCFServerConnection.DeleteFriendRequest("Ace");
        tasks_done("DELETE_FR_REQUEST");
        // Deleting Ace as Bolt empties the friend list on both sides, as the check for Ace below
        // shows.
        Assert.True(string.IsNullOrEmpty(friend_data()["friendList"][0]["userID"]));
        UserData.userName = "Ace";
        Assert.True(string.IsNullOrEmpty(friend_data()["friendList"][0]["userID"]));
    }

    // The ladder result CombatResultScreen posts after an INFINITE_LADDER win
    static void post_ladder_win(string userName, int enemyLevel)
    {
        UserData.userName = userName;
        PVELB_UIController.enemyLevel = enemyLevel;
        // The tank and level come from the main deck, so both players post the deck set up in the
        // constructor.
        WCFServerConnection.PVELB_UpdatePlayerData(new PVELB_UIController.PVELB_PlayerData {
            userName = UserData.userName,
            tankID = UserData.generals[UserData.mainDeckNum].equippedSaveData[0].tankID,
            tankLevel = UserData.generals[UserData.mainDeckNum].level,
            userPercentile = -1,
            userPt = GameData.PVELB_GetClearPt(PVELB_UIController.enemyLevel),
            userRank = -1,
            curPlayerProgress = 1 });
        // PVELB_updatePlayerData is false once the task has ended.
        tasks_done("PVELB_UPDATE_DATA");
        Assert.False(WCFServerConnection.PVELB_updatePlayerData);
    }

    [Fact]
    public void Job15_a_ladder_win_shows_in_the_players_data_and_the_ranks()
    {
        // Bolt clears enemy level 40 and Ace clears level 2, and the ranks below put Bolt first.
        post_ladder_win("Bolt", 40);
        post_ladder_win("Ace", 2);

        WCFServerConnection.PVELB_GetPlayerData();
        tasks_done("PVELB_GET_DATA");
        JSONNode mine = JSON.Parse(WCFServerConnection.PVELB_retData);
        // Ace's own record holds the points for level 2, rank 2 behind Bolt, and progress 2.
        Assert.Equal(GameData.PVELB_GetClearPt(2), mine["userPt"].AsInt);
        Assert.Equal(2, mine["userRank"].AsInt);
        Assert.Equal(2, mine["curPlayerProgress"].AsInt);

        WCFServerConnection.PVELB_GetPlayerRankData(0);
        tasks_done("PVELB_GET_RANK_DATA");
        JSONNode ranks = JSON.Parse(WCFServerConnection.PVELB_rankRetDat);
        // The rank list holds Bolt, then Ace with Ace's tank, and has no third name.
        Assert.Equal("Bolt", ranks["userData"][0]["userName"].Value);
        Assert.Equal("Ace", ranks["userData"][1]["userName"].Value);
        Assert.Equal("M4_Sherman", ranks["userData"][1]["tankID"].Value);
        Assert.True(string.IsNullOrEmpty(ranks["userData"][2]["userName"]));
    }

    [Fact]
    public void Job37_the_session_registers_the_device_and_a_save_sends_the_queued_push()
    {
        Assert.True(game.start());
        // start alone is enough to store a device record for the player's email.
        Assert.Contains(game.server.Service.state.records, r => (string)r["kind"] == "device" && (string)r["userID"] == UserData.userEmail);

        play_as("ace@mail.example", "Ace");     // a named player's pushes are sent
        Engine.RunFrames(5);                    // the overworld's collectors queue theirs
        AmazonCognitoServices.SavePlayerData(true);
        tasks_done("SAVE_DATA");
        // The push is keyed by the player's email followed by _RESOURCE_FULL; after the save it is
        // queued with its message and a time stamp within one second of ResourceData.maxTimeStamp.
        var push = game.server.Service.state.pushQueue.Find(p => (string)p["pushNotificationKey"] == "ace@mail.example_RESOURCE_FULL");
        Assert.Equal("General, all of your resource collectors are full!", (string)push["msg"]);
        Assert.Equal(ResourceData.maxTimeStamp, (DateTime)push["timeStamp"], TimeSpan.FromSeconds(1));
    }
}
