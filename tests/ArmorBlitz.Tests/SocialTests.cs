/*
 * Drives the overworld's social windows through button clicks against the session's server:
 * mailbox, friends, the Portal of Chaos leaderboard, achievements, events, mileage, Google Play
 * and sharing. Each test checks both the windows' rows and texts and the server's stored state.
 * Helpers seed the server with other players, open windows from the menu or map, and read a
 * holder's rows after a frame. play and come_back from OverworldTests start and restart a named
 * player. The constructor and Dispose both call reset around each test. Most steps go through
 * network tasks, so the tests wait with GameSession.run_until or tasks_done before asserting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameServer;
using SA.Common.Pattern;
using SimpleJSON;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static OverworldTests;

// Issue 9's social jobs (13-17, 39): mailbox, friends, the Portal of Chaos leaderboard, achievements and events,
// Google Play and sharing, from the overworld's windows against the stand-in server (GameSession).
public class SocialTests : IDisposable
{
    readonly GameSession game = new GameSession();
    public void Dispose() { reset(); game.Dispose(); }

    public SocialTests() { reset(); }

    /// <summary>
    /// Shorthand for the session's server service; its state is read directly to check what was
    /// stored.
    /// </summary>
    GameServerService server { get { return game.server.Service; } }

    // A player known to the server by name, with a save showing this main tank
    void other_player(string name, string tankID, int level)
    {
        // The email is the lower-cased name plus a fixed domain, which is how Eve's record is
        // looked up later.
        string email = name.ToLower() + "@mail.example";
        server.CreateUserAccount(email, name);
        // Gives the account a save with this main tank and level, which friend and rank rows
        // display.
        server.UpdateSaveData(email, name, tankID, level, 20, "", "");
    }

    /// <summary>
    /// Takes the button object itself, unlike OverworldTests.click, which finds a named child under
    /// a parent.
    /// </summary>
    static void click(GameObject button) { button.GetComponent<Button>().OnPointerClick(null); }

    static List<Transform> rows(GameObject holder)
    {
        Engine.RunFrame();      // rows replaced by a refresh go at the end of the frame
        var list = new List<Transform>();
        foreach (Transform t in holder.transform) list.Add(t);
        return list;
    }

    static string text(Transform row, string name) { return row.Find(name).GetComponent<TMP_Text>().text; }

    /// <summary>
    /// Opens the mailbox from the menu and returns the static MailBox window.
    /// </summary>
    static MailBox open_mailbox()
    {
        click(Navigation.menu.mailButton);
        return OverworldSocial.mailBox;
    }

    [Fact]
    public void Job13_gifts_from_the_server_are_listed_and_collected_one_or_all_and_messages_listed_apart()
    {
        play(game, "Postie");
        // Two gifts are queued on the server before the restart, so they arrive with the mailbox
        // fetched on load.
        server.AddGift(UserData.userEmail, new Gift { msgName = "Reinforcements", msgDesc = "A tank for the front.", itemId = "M4_Sherman", itemQuantity = "5" });
        server.AddGift(UserData.userEmail, new Gift { msgName = "Supply Drop", msgDesc = "A new gun.", itemId = "Gun_T1", itemQuantity = "1" });
        come_back(game);
        Assert.False(WCFServerConnection.gettingMailBox);
        // A plain message with no item is delivered locally; it belongs on the messages tab, not
        // with the gifts.
        MailBox.receive_mail(new MailBoxData { msgTitle = "News", msgContent = "The front is quiet.", expDate = new DateTime(2099, 1, 2), itemContent = "", itemQuantity = "0" });
        Engine.RunFrame();
        // Unread mail shows the badge on the menu's mail button.
        Assert.True(Navigation.menu.mailButton.transform.Find("Badge").gameObject.activeSelf);

        MailBox mail = open_mailbox();
        var gifts = rows(mail.mailBoxWindowHolder);
        // Gifts are listed in arrival order, the two welcome gifts before the two added above, and
        // the News message isn't among them.
        Assert.Equal(new[] { "Welcome, Commander!", "Research Grant", "Reinforcements", "Supply Drop" }, gifts.Select(r => text(r, "Title")));
        Assert.True(mail.messageIcon.activeSelf);
        int oil = UserData.oil.curResourceCount, blueprints = UserData.blueprint.curResourceCount, tanks = UserData.tankList.Count;
        // Collecting the first welcome gift adds 100 oil and removes only its row, leaving three.
        OverworldTests.click(gifts[0], "CollectButton");
        Assert.Equal(oil + 100, UserData.oil.curResourceCount);
        Assert.Equal(3, rows(mail.mailBoxWindowHolder).Count);

        // Collect All empties the list. A tank gift's quantity is its level: quantity 5 gives one
        // Sherman at level 5, not five tanks. Of the three collected, only Research Grant isn't a
        // tank or a gun, so the five blueprints are its reward.
        click(mail.transform.Find("CollectAllButton").gameObject);
        Assert.Empty(rows(mail.mailBoxWindowHolder));
        Assert.Equal(blueprints + 5, UserData.blueprint.curResourceCount);
        Assert.Equal(tanks + 1, UserData.tankList.Count);
        Assert.Equal("M4_Sherman", UserData.tankList.Last().tankID);
        Assert.Equal(5, UserData.tankList.Last().level);
        Assert.Equal("Gun_T1", UserData.OffensiveItems.Last().itemID);

        // TabButton switches the same holder to messages, where News is the only row.
        click(mail.transform.Find("TabButton").gameObject);
        var messages = rows(mail.mailBoxWindowHolder);
        Assert.Equal("News", text(messages.Single(), "Title"));
        Assert.True(GameSession.tasks_done("SAVE_DATA"));
        JSONNode save = JSON.Parse(server.state.players[UserData.userEmail].saveData);
        // The save keeps the message: MailBoxCtr counts the one stored message and its title is
        // saved.
        Assert.Equal("1", save["MailBoxCtr"].Value);
        Assert.Equal("News", save["MailBox"][0]["Title"].Value);

        // a tank had before, collected alone, is shown once its save is done
        var reveal = OverworldScene.mainCanvas.GetComponentInChildren<NewCardObtainedScreen>();
        // The reveal for the Sherman collected above plays its scale animation, and clicking it
        // closes it.
        Assert.True(GameSession.run_until(() => reveal.windowActivator.activeSelf && reveal.scaleModifier.animationDone));
        click(reveal.scaleModifier.gameObject);
        // A second Sherman gift arrives while the player already owns one, at level 6.
        MailBox.receive_mail(new MailBoxData { msgTitle = "Reinforcements", msgContent = "", expDate = new DateTime(2099, 1, 2), itemContent = "M4_Sherman", itemQuantity = "6" });
        // Clicking the tab again goes back to the gifts, where the new gift is the only row.
        click(mail.transform.Find("TabButton").gameObject);
        OverworldTests.click(rows(mail.mailBoxWindowHolder).Single(), "CollectButton");
        Assert.True(GameSession.tasks_done("SAVE_DATA"));
        // Two frames are run after the save before the reveal is checked.
        Engine.RunFrames(2);
        Assert.True(reveal.scaleModifier.gameObject.activeSelf);
        Assert.Equal("M4 Sherman", reveal.unitName.text);
    }

    // Mail shows when it expires (never for gifts); a tank the full collection cannot take comes back by mail
    [Fact]
    public void Mail_shows_its_expiry_and_a_tank_over_the_collection_limit_waits_in_the_mailbox()
    {
        play(game, "Hoarder");
        // The server hands out its welcome gifts here, and the local list is then emptied so only
        // this test's mail is listed.
        server.GetPlayerMailBox(UserData.userEmail);
        UserData.mailBoxData.Clear();
        // Fifty copies fill the collection, so the KV_1 added next does not join the list.
        UserData.tankList = Enumerable.Repeat(UserData.create_new_tank("M5_Stuart", 1), 50).ToList();
        UserData.add_tank_to_collection(UserData.create_new_tank("KV_1", 7), false, false, false);
        Assert.Equal(50, UserData.tankList.Count);
        // The Notice mail is added to show a dated expiry next to the overflow gift's.
        MailBox.receive_mail(new MailBoxData { msgTitle = "Notice", msgContent = "", expDate = new DateTime(2099, 1, 2), itemContent = "OIL", itemQuantity = "10" });

        MailBox mail = open_mailbox();
        var gifts = rows(mail.mailBoxWindowHolder);
        // The KV_1 waits as a Tank Collection Overflow gift that comes first and never expires.
        Assert.Equal("Tank Collection Overflow", text(gifts[0], "Title"));
        Assert.Equal("Expires: Never", text(gifts[0], "Expires"));
        Assert.Contains("2099", text(gifts[1], "Expires"));

        // Removing one tank makes room, so collecting the overflow gift adds the KV_1 with its
        // level 7 kept.
        UserData.tankList.RemoveAt(0);
        OverworldTests.click(gifts[0], "CollectButton");
        Assert.Equal("KV_1", UserData.tankList.Last().tankID);
        Assert.Equal(7, UserData.tankList.Last().level);
    }

    [Fact]
    public void Job14_friends_are_listed_requests_confirmed_and_rejected_a_request_sent_and_a_friend_deleted()
    {
        other_player("Bolt", "T34_85", 5);
        other_player("Cara", "KV_1", 6);
        other_player("Dana", "Tiger_I", 9);
        other_player("Eve", "M5_Stuart", 2);
        play(game, "Ace");
        // Bolt, Cara and Dana each ask Ace and Ace confirms Dana on the server, so Dana starts as
        // a friend and Bolt and Cara as pending requests.
        server.SendFriendRequest("Bolt", "Ace");
        server.SendFriendRequest("Cara", "Ace");
        server.SendFriendRequest("Dana", "Ace");
        server.ConfirmFriendRequest("Ace", "Dana");

        click(Navigation.menu.friendButton);
        // The friend window opens as the current screen, and its list shows once the server's list
        // has arrived.
        Assert.True(GameSession.run_until(() => OverworldScene.swapper.curScreen != null && OverworldScene.swapper.curScreen.GetComponent<FriendWindow>().friendListWindow.gameObject.activeSelf));
        var friends = OverworldScene.swapper.curScreen.GetComponent<FriendWindow>();
        var list = rows(friends.friendListWindow.displayHolder);
        Assert.Equal("Dana", text(list.Single(), "UserName"));
        // A row shows the friend's main tank level from their save: Dana's Tiger_I at level 9.
        Assert.Equal("Lv. 9", text(list.Single(), "TankLevel"));
        Assert.Equal("Friends: 1", friends.friendListWindow.friendCount.text);

        click(friends.transform.Find("RequestsTab").gameObject);
        var requests = rows(friends.pendingReqWindow.displayHolder);
        Assert.Equal(new[] { "Bolt", "Cara" }, requests.Select(r => text(r, "UserName")));
        // Confirming Bolt removes his row and leaves Cara; rejecting Cara then empties the
        // requests.
        OverworldTests.click(requests[0], "ConfirmButton");
        requests = rows(friends.pendingReqWindow.displayHolder);
        Assert.Equal("Cara", text(requests.Single(), "UserName"));
        OverworldTests.click(requests[0], "RejectButton");
        Assert.Empty(rows(friends.pendingReqWindow.displayHolder));
        Assert.True(GameSession.tasks_done("CONFIRM_FR_REQUEST") && GameSession.tasks_done("REJECT_FR_REQUEST"));
        // The confirmed friend is appended, so the server holds Dana then Bolt, and no request is
        // left.
        Assert.Equal(new[] { "Dana", "Bolt" }, server.state.players[UserData.userEmail].friends);
        Assert.Empty(server.state.players[UserData.userEmail].friendRequests);

        click(friends.transform.Find("FriendsTab").gameObject);
        // Back on the friends tab the list refreshes to both friends.
        Assert.True(GameSession.run_until(() => friends.friendList.Count == 2 && rows(friends.friendListWindow.displayHolder).Count == 2));

        friends.friendSearchWindow.searchInput.text = "Eve";
        click(friends.friendSearchWindow.transform.Find("SendButton").gameObject);
        Assert.True(GameSession.tasks_done("SEND_FR_REQ"));
        // A request to an existing player succeeds with result 0 and lands on Eve's pending list.
        Assert.Equal(0, WCFServerConnection.requestResult);
        Assert.Contains("Ace", server.state.players["eve@mail.example"].friendRequests);

        // The first row is Dana. Deleting goes through a popup, and only its confirm removes her,
        // leaving Bolt.
        OverworldTests.click(rows(friends.friendListWindow.displayHolder)[0], "DeleteButton");
        Assert.True(friends.friendDeletePopup.activeSelf);
        click(friends.friendDeletePopup.transform.Find("ConfirmButton").gameObject);
        Assert.False(friends.friendDeletePopup.activeSelf);
        Assert.True(GameSession.tasks_done("DELETE_FR_REQUEST"));
        Assert.Equal(new[] { "Bolt" }, server.state.players[UserData.userEmail].friends);
        Assert.Single(rows(friends.friendListWindow.displayHolder));
    }

    static PVELB_UIController open_portal()
    {
        // Zeroes the remaining-time field before the map tile is tapped; a non-empty level text
        // marks the portal's data as shown.
        WCFServerConnection.PVELB_remainingTime = TimeSpan.Zero;
        click(OverworldMap.tileController.transform.Find("PortalOfChaos").gameObject);
        var portal = OverworldSocial.leaderboard;
        Assert.True(GameSession.run_until(() => portal.levelDisplay.text != ""));
        return portal;
    }

    [Fact]
    public void Job15_the_portal_shows_the_players_standing_and_time_left_resets_pays_its_reward_and_starts_a_ladder_battle()
    {
        other_player("Bolt", "T34_85", 5);
        // Bolt posts 900 points at progress 1.
        server.SendLeaderboardResult("{\"userName\":\"Bolt\",\"tankID\":\"T34_85\",\"tankLevel\":\"5\",\"userPt\":\"900\",\"curPlayerProgress\":\"1\"}");
        play(game, "Ace");
        // Ace's entry is written straight into server state: 150 points at progress 3, a reset
        // date long past and 20 cores to collect.
        server.state.leaderboard["Ace"] = new LeaderboardEntry { userName = "Ace", tankID = "M5_Stuart", tankLevel = 1, userPt = 150, curPlayerProgress = 3, lastResetDate = "20000101", coreCount = 20 };

        var portal = open_portal();
        Assert.Equal("Portal of Chaos #3", portal.levelDisplay.text);
        Assert.Equal("Lv.6", portal.enemyBossLevel.text);
        Assert.Equal("Current Score: 150", portal.scoreDisplay.text);
        // 150 against Bolt's 900 ranks Ace second of two, the bottom place, hence a 100%
        // percentile.
        Assert.Equal("Rank No: 2", portal.rankDisplay.text);
        Assert.Equal("Rank Percentile: 100%", portal.percentileDisplay.text);
        TimeSpan left = server.state.seasonEnd - DateTime.UtcNow;
        // The expected text is built the same way from the server's season end, in whole days and
        // hours.
        Assert.Equal("Remaining Time: " + left.Days + "D " + left.Hours + "H", portal.remainingTimeDisplay.text);
        Assert.True(portal.resetButton.interactable && portal.collectRewardBtn.interactable);

        // Reset takes the portal back to level 1 and disables the reset button.
        click(portal.resetButton.gameObject);
        Assert.True(GameSession.run_until(() => portal.levelDisplay.text == "Portal of Chaos #1"));
        Assert.False(portal.resetButton.interactable);
        int cores = UserData.cores.curResourceCount;
        // Collecting pays the entry's 20 cores, and the new count is saved as curSupplyCount on
        // the server.
        click(portal.collectRewardBtn.gameObject);
        Assert.True(GameSession.run_until(() => UserData.cores.curResourceCount == cores + 20));
        Assert.True(GameSession.tasks_done("SAVE_DATA"));
        Assert.Equal((cores + 20).ToString(), JSON.Parse(server.state.players[UserData.userEmail].saveData)["curSupplyCount"].Value);

        click(portal.transform.Find("StartBattleButton").gameObject);
        CombatPrepWindow prep = OverworldBattle.prep;
        // Starting the battle swaps the portal for the preparation window.
        Assert.True(prep.gameObject.activeSelf && !portal.gameObject.activeSelf);
        Assert.Equal("Portal of Chaos", prep.stageName.text);
        Assert.Equal("Lv.2", prep.enemyGeneralLevel.text);
        int oil = UserData.oil.curResourceCount;
        // Starting charges the oil required for portal level 1 and, unlike a tile battle, opens no
        // friend rental window.
        prep.battleStartButton.OnPointerUp(null);
        Assert.Equal(oil - GameData.PVELB_GetOilReq(1), UserData.oil.curResourceCount);
        Assert.False(prep.friendWindow.activeSelf);
        Assert.True(Engine.RunUntil(() => OverworldScene.swapper.curScreen != null, 200));
        // The battle loaded is the infinite ladder map.
        Assert.Equal("INFINITE_LADDER", CombatInitializer.curData.mapName);
    }

    // Four ranks a page; the last page hides the empty slots; no page before the first
    [Fact]
    public void The_ranks_come_four_to_a_page()
    {
        // Points fall by 100 per name: Ann 600, Ben 500, Cid 400, Dot 300, Eli 200, Fay 100.
        string[] names = { "Ann", "Ben", "Cid", "Dot", "Eli", "Fay" };
        for (int i = 0; i < names.Length; i++)
            server.SendLeaderboardResult("{\"userName\":\"" + names[i] + "\",\"tankID\":\"T34_85\",\"tankLevel\":\"5\",\"userPt\":\"" + (600 - 100 * i) + "\",\"curPlayerProgress\":\"1\"}");
        play(game, "Gus");
        var ranks = open_portal().rankWindow.GetComponent<PVELB_RankDisplay>();
        // shown waits for the rank data, runs a frame and returns the names in active slots only,
        // since hidden slots stay in the holder.
        Func<string[]> shown = () => { Assert.True(GameSession.run_until(() => WCFServerConnection.PVELB_rankRetDat != null)); Engine.RunFrame();
            return rows(ranks.slotHolder).Where(r => r.gameObject.activeSelf).Select(r => r.Find("UserName").GetComponent<Text>().text).ToArray(); };
        // Page 1 holds the top four, the page count reads 20, and the left flip is hidden on the
        // first page.
        Assert.Equal(new[] { "Ann", "Ben", "Cid", "Dot" }, shown());
        Assert.Equal("1st", ranks.slotHolder.transform.GetChild(0).Find("Rank").GetComponent<TMP_Text>().text);
        Assert.Equal("1/20", ranks.pageDisplay.text);
        Assert.False(ranks.flipLeftButton.activeSelf);

        click(ranks.flipRightButton);
        // Page 2 shows the remaining two; its second slot is ranked 6th, so ranks carry on across
        // pages.
        Assert.Equal(new[] { "Eli", "Fay" }, shown());
        Assert.Equal("6th", ranks.slotHolder.transform.GetChild(1).Find("Rank").GetComponent<TMP_Text>().text);
        Assert.Equal("2/20", ranks.pageDisplay.text);
        Assert.True(ranks.flipLeftButton.activeSelf);
        click(ranks.flipLeftButton);
        Assert.Equal("Ann", shown()[0]);
    }

    // The ladder's enemy deck comes from the tiers at the player's deck and the portal's level (a new player: tier 1)
    [Fact]
    public void Job15_a_ladder_battle_fights_a_deck_built_from_the_tiers_and_its_win_is_posted_saved_and_shown_by_the_portal()
    {
        play(game, "Ace");
        click(open_portal().transform.Find("StartBattleButton").gameObject);
        OverworldBattle.prep.battleStartButton.OnPointerUp(null);
        Assert.True(Engine.RunUntil(() => OverworldScene.swapper.curScreen != null, 200));
        BattleUITests.through_intro();
        var cb = CombatInitializer.combatScript;
        Assert.True(Engine.RunUntil(() => cb.currentGameState == CombatBaseScript.GameState.COMBAT, 300));
        var enemy = CombatInitializer.curData.EnemyDeck.GetComponent<DeckData>().modifiedDeckData.unitIDList.Select(u => u.unitID).ToList();
        // The first three enemy units are tier-1 picks from M5_Stuart or BT_7. The rest is a fixed
        // list: eight KV_1, three SU_100 and one Wespe.
        Assert.All(enemy.Take(3), id => Assert.Contains(id, new[] { "M5_Stuart", "BT_7" }));
        Assert.Equal(Enumerable.Repeat("KV_1", 8).Concat(Enumerable.Repeat("SU_100", 3)).Concat(new[] { "Wespe" }), enemy.Skip(3));
        // 3 + 12 = 15, so the enemy's whole deck is in its deck and hand, against the player's
        // three equipped tanks.
        Assert.Equal(15, cb.p3Logic.deckSize + cb.p3Logic.handList.Count);
        Assert.Equal(3, cb.p1Logic.deckSize + cb.p1Logic.handList.Count);
        // For comparison, an ordinary city battle's enemy deck has only four units.
        Assert.Equal(4, CombatTests.battle("city_1", 0).EnemyDeck.GetComponent<DeckData>().modifiedDeckData.unitIDList.Count);

        int blueprints = UserData.blueprint.curResourceCount;
        // Setting the enemy general's hp to 0 forces a win.
        cb.p3General.combatData.hp = 0;
        var result = CombatTests.result(cb, 120);
        Assert.True(result.victoryDisplay.activeSelf);
        Assert.True(GameSession.tasks_done("PVELB_UPDATE_DATA") && GameSession.tasks_done("SAVE_DATA"));
        // The win posts level 2's clear points to the leaderboard and saves two more blueprints.
        Assert.Equal(GameData.PVELB_GetClearPt(2), server.state.leaderboard["Ace"].userPt);
        Assert.Equal((blueprints + 2).ToString(), JSON.Parse(server.state.players[UserData.userEmail].saveData)["curBlueprintCount"].Value);
        result.exitButton.OnPointerClick(null);
        // After exit the overworld is back with no screen open.
        Assert.True(GameSession.run_until(() => GameSession.in_overworld() && OverworldScene.swapper.curScreen == null));

        var portal = OverworldSocial.leaderboard;
        click(OverworldMap.tileController.transform.Find("PortalOfChaos").gameObject);
        // Reopening the portal shows the next level and the points won; as the only entry, Ace
        // ranks first.
        Assert.True(GameSession.run_until(() => portal.levelDisplay.text == "Portal of Chaos #2"));
        Assert.Equal("Current Score: " + GameData.PVELB_GetClearPt(2), portal.scoreDisplay.text);
        Assert.Equal("Rank No: 1", portal.rankDisplay.text);
        Assert.Empty(Engine.scriptExceptions);
    }

    // Leaving the ladder's preparation for a tile's battle: the tile's enemy level and the friend rental
    [Fact]
    public void A_tiles_battle_chosen_after_the_ladders_preparation_is_closed_is_an_ordinary_battle()
    {
        play(game, "Ace");
        click(open_portal().transform.Find("StartBattleButton").gameObject);
        CombatPrepWindow prep = OverworldBattle.prep;
        // The ladder's preparation is closed before a tile's battle is picked. The checks below
        // show its settings don't carry over: the tile's enemy level is Lv.1 and the friend rental
        // window opens.
        click(prep.transform.Find("CloseButton").gameObject);
        Assert.True(GameSession.run_until(() => !prep.gameObject.activeSelf));

        tap_tile("Tile_zone1_city_1");
        press(OverworldBattle.briefing.mapConfirmButtons[0]);
        Assert.Equal("Lv.1", prep.enemyGeneralLevel.text);
        prep.battleStartButton.OnPointerUp(null);
        Assert.True(prep.friendWindow.activeSelf);
        Assert.True(Engine.RunUntil(() => OverworldScene.swapper.curScreen != null, 200));
        Assert.Equal("1 Zone_battle_0_1", CombatInitializer.curData.name);
    }

    // The window fetches today's list and the event (their requests end before the test does)
    static GameObject open_achievements()
    {
        click(Navigation.menu.achievementButton);
        GameObject window = OverworldAchievements.window;
        var grid = window.GetComponent<AchievementsInitializer>().dailyAchievementGrid.transform;
        // The window is ready once the daily grid has three entries and the event manager reports
        // its setup complete.
        Assert.True(GameSession.run_until(() => grid.childCount == 3 && window.GetComponentInChildren<AchievementEventNetworkManager>().InitializeComplete));
        return window;
    }

    [Fact]
    public void Job16_todays_achievements_from_the_server_a_logged_completion_with_its_banner_and_the_lifetime_list()
    {
        play(game, "Ace");
        GameObject window = open_achievements();
        var grid = window.GetComponent<AchievementsInitializer>().dailyAchievementGrid.gameObject;
        var daily = rows(grid);
        Assert.Equal(new[] { "Victor", "Mechanic", "Scout" }, daily.Select(r => text(r, "Title")));
        // Victor needs three wins and pays 150.
        Assert.Equal("0/3", text(daily[0], "Progress"));
        Assert.Equal("150", text(daily[0], "RewardCount"));

        // Logging three WIN_3 completes Victor: the banner shows it and the server mails its
        // reward.
        AchievementsLogNetworkManager.CurrentManager.LogPlayerAchievement("WIN_3", "3");
        var banner = OverworldAchievements.banner;
        Assert.True(GameSession.run_until(() => banner.displayTitle.text == "Mission Complete: Victor"));
        Assert.Equal("Win 3 battles.", banner.displayDesc.text);
        Assert.Equal("Daily Achievement: Victor", server.state.players[UserData.userEmail].mail.Last().msgName);
        // The daily list is fetched again, and its first row now reads Completed.
        window.GetComponent<AchievementsNetworkManager>().DisplayDailyAchievement();
        Assert.True(GameSession.run_until(() => rows(grid).Count == 3 && text(rows(grid)[0], "Progress") == "Completed"));

        // Adding 5000 currency completes the Treasurer lifetime achievement, whose OIL reward
        // arrives as mail.
        UserData.add_resource(UserData.ResourceType.CURRENCY, 5000);
        Assert.Equal("Treasurer", UserData.mailBoxData.Last().msgTitle);
        Assert.Equal("OIL", UserData.mailBoxData.Last().itemContent);
        click(window.transform.Find("LifetimeTab").gameObject);
        var lifetime = rows(window.transform.Find("LifetimeList/Grid").gameObject);
        // The lifetime tab lists eight achievements, Treasurer last and completed.
        Assert.Equal(8, lifetime.Count);
        Assert.Equal("Treasurer", text(lifetime[7], "Title"));
        Assert.Equal("Completed", text(lifetime[7], "Progress"));
        Assert.Equal("0/1", text(lifetime[0], "Progress"));
    }

    static AchievementEventNetworkManager open_event()
    {
        return open_achievements().GetComponentInChildren<AchievementEventNetworkManager>();
    }

    [Fact]
    public void Job17_the_event_and_its_progress_come_from_the_server_a_level_reached_is_mailed_and_mileage_buys_a_unit()
    {
        play(game, "Ace");
        var events = open_event();
        click(OverworldAchievements.window.transform.Find("EventTab").gameObject);
        var list = rows(OverworldAchievements.window.transform.Find("EventList/Grid").gameObject);
        // The event has four levels, the first needing 250 points.
        Assert.Equal(new[] { "Badge I", "Badge II", "Badge III", "Badge IV" }, list.Select(r => text(r, "Title")));
        Assert.Equal("0/250", text(list[0], "Progress"));
        Assert.Equal("0", OverworldAchievements.window.transform.Find("EventList/Score").GetComponent<Text>().text);

        int mails = UserData.mailBoxData.Count;
        // 300 points pass level 1's 250, so curLevel becomes 1 and Badge I's 200 oil is mailed.
        events.UpdateAchievementData("BADGES", 300);
        Assert.True(GameSession.run_until(() => AchievementEventNetworkManager.EventTracker.progressEntries[0].curLevel == 1));
        Assert.Equal(300, AchievementEventNetworkManager.EventTracker.progressEntries[0].curValue);
        MailBoxData reward = UserData.mailBoxData[mails];
        Assert.Equal("Badge I", reward.msgTitle);
        Assert.Equal("OIL", reward.itemContent);
        Assert.Equal("200", reward.itemQuantity);
        Assert.True(GameSession.run_until(() => OverworldAchievements.banner.displayTitle.text == "Mission Complete: Badge I"));

        // Mileage starts from an empty record and gets 100 points, enough for stage 1 but not
        // stage 2.
        GDMileageSystem.LoadMileageInfo(new JSONClass());
        GDMileageSystem.UpdateMileagePt(100);
        var mileage = OverworldAchievements.window.GetComponentInChildren<GDMileageSystem>();
        Engine.RunFrame();
        Assert.True(mileage.stage1Btn.interactable);
        Assert.False(mileage.stage2Btn.interactable);
        int tanks = UserData.tankList.Count;
        // Stage 1 gives one of four exclusive tanks and spends the points, so the display reads
        // 0/300 and stage 1 is disabled again.
        click(mileage.stage1Btn.gameObject);
        Assert.True(GameSession.run_until(() => UserData.tankList.Count == tanks + 1));
        Assert.Contains(UserData.tankList.Last().tankID, new[] { "Tiger_I", "IS_2", "M26_Pershing", "Churchill_VII" });
        Engine.RunFrame();
        Assert.Equal("0/300", mileage.mileageDisplay.text);
        Assert.False(mileage.stage1Btn.interactable);

        // every exclusive unit owned: the server refuses, the screen says so and its buttons still work
        UserData.TankObtainedHistory.AddRange(new[] { "Tiger_I", "IS_2", "M26_Pershing", "Churchill_VII" });
        // With all four exclusive tanks already obtained and 400 points, the server refuses stage
        // 2 and a popup says so.
        GDMileageSystem.UpdateMileagePt(400);
        Engine.RunFrame();
        click(mileage.stage2Btn.gameObject);
        Text message = PopupManager.CurrentInstance.windowDisplaySingle.msgDisplay;
        Assert.True(GameSession.run_until(() => message.text == "All unit has been collected!", 10));
        // Stage 1 still hands out a tank after that refusal.
        click(mileage.stage1Btn.gameObject);
        Assert.True(GameSession.run_until(() => UserData.tankList.Count == tanks + 2, 10));
    }

    // A level is reached at its points; a jump over two levels mails both rewards
    [Fact]
    public void Event_levels_are_reached_at_their_points_and_each_level_passed_is_mailed()
    {
        play(game, "Ace");
        var events = open_event();
        var progress = AchievementEventNetworkManager.EventTracker.progressEntries[0];
        int mails = UserData.mailBoxData.Count;
        // 249 is one short of level 1's 250, so no level is reached and no mail arrives.
        events.UpdateAchievementData("BADGES", 249);
        Assert.True(GameSession.run_until(() => progress.curValue == 249));
        Assert.Equal(0, progress.curLevel);
        Assert.Equal(mails, UserData.mailBoxData.Count);

        // 2251 more brings the value to 2500, passing three levels at once. Each passed level's
        // reward is mailed in order, and Badge III's is a Sherman.
        events.UpdateAchievementData("BADGES", 2251);
        Assert.True(GameSession.run_until(() => progress.curValue == 2500));
        Assert.Equal(3, progress.curLevel);
        Assert.Equal(new[] { "Badge I", "Badge II", "Badge III" }, UserData.mailBoxData.Skip(mails).Select(m => m.msgTitle));
        Assert.Equal("M4_Sherman", UserData.mailBoxData.Last().itemContent);
    }

    [Fact]
    public void Job39_google_play_achievements_and_sharing_go_to_their_services()
    {
        Assert.True(game.start());
        var play = Singleton<GooglePlayManager>.Instance;
        // The request count is read first so only this click's request is counted.
        int asked = play.AchievementsUIRequests;
        GameObject window = open_achievements();
        click(window.transform.Find("GooglePlayButton").gameObject);
        Assert.Equal(asked + 1, play.AchievementsUIRequests);
        // The increment and unlock calls reach GooglePlayManager, which records two steps and the
        // unlocked achievement.
        GPGAchievementManager.CurInstance.IncrementAchievement("battles_won", 2);
        GPGAchievementManager.CurInstance.ClearBooleanAchievement("first_victory", 1f);
        Assert.Equal(2, play.AchievementSteps["battles_won"]);
        Assert.Contains("first_victory", play.UnlockedAchievements);

        // Share sends the game's caption, a message and an image to AndroidSocialGate.
        click(window.transform.Find("ShareButton").gameObject);
        Assert.Equal("Armor Blitz", AndroidSocialGate.LastCaption);
        Assert.Equal("My achievements in Armor Blitz!", AndroidSocialGate.LastMessage);
        Assert.NotNull(AndroidSocialGate.LastTexture);
    }
}
