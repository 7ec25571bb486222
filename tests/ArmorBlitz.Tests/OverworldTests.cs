/*
 * Plays the overworld end to end against the server that GameSession hosts. play creates a player
 * through the name window, and come_back starts a later session from the server's save. Taps,
 * clicks and presses then drive the announcements, the login calendar, the resource collectors,
 * the story dialogue, the secretary, the tutorial and battle preparation. Each test instance owns
 * its own GameSession, and reset clears the static game state both on construction and in Dispose,
 * before the session itself is disposed. Helpers such as set_fill and touch rewrite save data or
 * wait out animations, so each check sees a settled state.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Issue 9's overworld jobs (8-12): the game started against the stand-in server (GameSession), the overworld as
// player/'s builders make it (Overworld*.cs), taps and clicks as the player makes them.
public class OverworldTests : IDisposable
{
    /// <summary>
    /// xUnit creates one instance per test and calls Dispose after it, so each test gets a new
    /// session.
    /// </summary>
    readonly GameSession game = new GameSession();
    /// <summary>
    /// reset runs before the session is disposed so no static value from this test reaches the
    /// next.
    /// </summary>
    public void Dispose() { reset(); game.Dispose(); }

    public OverworldTests() { reset(); }

    // The game's statics a session keeps (one game per process in the player)
    internal static void reset()
    {
        // popupUpDisplay is private, so reflection clears it; if that field is renamed, GetField
        // returns null and this line fails only at run time.
        typeof(LoginPopupSequencer).GetField("popupUpDisplay", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        // The remaining statics outlive a session within one process, so each is returned to a
        // starting value here; come_back relies on this between its two sessions.
        OVDialogueTrigger.flush_dialogue_message();
        OVTutorialSystem.tutorialSystemMessage = null;
        AchievementPopup.popupQueue.Clear();
        ResourceData.maxTimeStamp = DateTime.UtcNow;
        MapMovementControl.camPos = Vector3.zero;
        PlayerLogic.friendTankData = null;
        PlayerLogic.autoDeplayUnit = false;
        GameData.resourceToUse = 0;
        GlobalMessageObjectDisabler.g_globalMessage = null;
    }

    internal static void click(Transform button) { button.GetComponent<Button>().OnPointerClick(null); }
    /// <summary>
    /// path is a Transform.Find path relative to parent, so nested children are reached with
    /// slash-separated names.
    /// </summary>
    internal static void click(Component parent, string path) { click(parent.transform.Find(path)); }

    // A new player who names the character, as the name window asks, in the overworld
    internal static void play(GameSession game, string name)
    {
        // After start brings the player in, confirming the name must finish a SAVE_DATA task, so
        // the server holds a save for come_back to load.
        Assert.True(game.start());
        var window = OverworldScene.nameCreationWindow.GetComponent<UserNameCreationWindow>();
        window.inputField.text = name;
        click(window, "ConfirmButton");
        Assert.True(GameSession.tasks_done("SAVE_DATA"));
    }

    // The same player back later: a new session loads the save the server keeps
    internal static void come_back(GameSession game)
    {
        // The save is pushed and awaited before the local data is wiped with an empty JSON object,
        // so the next start can only take its state from the server's copy.
        AmazonCognitoServices.SavePlayerData(false);
        Assert.True(GameSession.tasks_done("SAVE_DATA"));
        UserData.load_save_file_JSON("{}");
        reset();
        Assert.True(game.start());
    }

    static void tap(Vector3 world)
    {
        // Projects the world point through the main camera, then presses and releases there over
        // two frames.
        Input.SetMousePosition(Camera.main.WorldToScreenPoint(world));
        Input.SetMouseButton(0, true);
        Engine.RunFrame();
        Input.SetMouseButton(0, false);
        Engine.RunFrame();
    }

    internal static void tap_tile(string tile) { tap(OverworldMap.tileController.transform.Find(tile).position); }

    // A tap on a button that acts on release and click (the briefing's battles)
    internal static void press(Button b) { b.OnPointerDown(null); b.OnPointerUp(null); b.OnPointerClick(null); }

    static ResourceData collector(string tile) { return OverworldMap.tileController.transform.Find(tile + "/Collector").GetComponent<ResourceData>(); }

    static void set_fill(string tile, double hoursAgo)
    {
        // FindIndex returns -1 for an unknown tile name, and the indexer then throws.
        int i = UserData.tileResources.FindIndex(r => r.tileName == tile);
        var gain = UserData.tileResources[i];
        // The fill starts hoursAgo hours back and ends 8 hours after that, so the fill ratio is
        // hoursAgo/8: 4 hours gives 0.5, and 9 hours is past full.
        var fill = new CustomTimer(DateTime.UtcNow.AddHours(-hoursAgo), DateTime.UtcNow.AddHours(8 - hoursAgo));
        gain.startTime = fill.TimeStart;
        gain.endTime = fill.TimeEnd;
        // The changed entry is written back by index into the list.
        UserData.tileResources[i] = gain;
    }

    static AnnouncementSystem announcements() { return OverworldMap.loginPopups.announcementObject.GetComponent<AnnouncementSystem>(); }

    static GDLoginCalendarManager calendar() { return OverworldMap.loginPopups.calendarObject.GetComponent<GDLoginCalendarNetworkManager>().calendarDisplay; }

    [Fact]
    public void Job8_announcements_then_the_days_reward_by_mail_then_the_clouds_part_and_the_map_takes_taps()
    {
        play(game, "Ace");
        Assert.False(OverworldMap.loginPopups.announcementObject.activeSelf);   // none before the mine is taken
        Assert.True(OverworldMap.tileController.enabled);
        // Recording the mine tile as cleared before coming back is what lets announcements appear
        // in the next session.
        UserData.tileClearList.Add(new UserData.MapSaveProgress { mapID = "Tile_zone1_mine_2", clearProgress = 2 });
        come_back(game);

        var news = announcements();
        Assert.True(GameSession.run_until(() => news.announcementsWindow.gameObject.activeSelf));
        // The entries must arrive in the server's order, each with its image loaded at 512 pixels
        // wide.
        var entries = news.grid.GetComponentsInChildren<AnnouncementEntry>();
        Assert.Equal(new[] { "https://armorblitz.example/news/portal-of-chaos", "https://armorblitz.example/news/anzac-event" }, Array.ConvertAll(entries, e => e.url.urlLink));
        Assert.All(entries, e => Assert.Equal(512, e.imageRef.texture.width));
        // Clicking an entry opens its link, recorded in Application.openedURLs. Meanwhile the map
        // and tile taps stay disabled under the window, and the calendar has not yet opened.
        click(entries[1].transform);
        Assert.Equal("https://armorblitz.example/news/anzac-event", Application.openedURLs[Application.openedURLs.Count - 1]);
        Assert.False(news.mapControl.enabled || OverworldMap.tileController.enabled);
        Assert.False(OverworldMap.loginPopups.calendarObject.activeSelf);
        // Ticking do-not-show before closing is what keeps the window away on the same day's next
        // visit, as checked at the end.
        click(news.announcementsWindow, "DoNotShowToggle");
        click(news.announcementsWindow, "CloseButton");
        Assert.True(news.mapControl.enabled);

        // Tile taps return only once the calendar has finished, and by then the day's reward mail
        // is already in the mailbox.
        Assert.True(GameSession.run_until(() => OverworldMap.tileController.enabled));
        MailBoxData reward = UserData.mailBoxData.Find(m => m.msgTitle == "Daily Login Reward");
        Assert.Equal("OIL", reward.itemContent);
        Assert.Equal("100", reward.itemQuantity);
        Engine.RunFrames(10);
        Assert.True(calendar().gameObject.activeSelf && calendar().loginSlot[0].clearIcon.activeSelf);
        Assert.False(calendar().loginSlot[1].clearIcon.activeSelf);
        Assert.True(GameSession.tasks_done("SAVE_DATA"));
        // The reward mail has reached the server's save, so it survives a reload.
        Assert.Contains("Daily Login Reward", game.server.Service.state.players[UserData.userEmail].saveData);

        var clouds = OverworldMap.loginPopups.cloudController;
        Assert.True(clouds.cloudLayer1.enabled);
        Engine.RunSeconds(2.5f);
        // After 2.5 seconds the cloud layers are destroyed, and Unity's == null is true for
        // destroyed objects.
        Assert.True(clouds.cloudLayer1 == null && clouds.cloudLayer4 == null);

        // A tap on the city tile records it as the current tile and opens the briefing, which
        // disables map control and scales up to full size within half a second.
        tap_tile("Tile_zone1_city_1");
        Assert.Equal("Tile_zone1_city_1", GameData.curTileID);
        BriefingScreen briefing = OverworldBattle.briefing;
        Assert.True(briefing.gameObject.activeInHierarchy && !briefing.mapControl.enabled);
        Engine.RunSeconds(0.5f);
        Assert.Equal(Vector3.one, briefing.transform.localScale);
        click(briefing, "CloseButton");
        Engine.RunSeconds(0.5f);
        Assert.False(briefing.gameObject.activeSelf);
        Assert.True(briefing.mapControl.enabled);
        // The cleared mine's briefing lists its own first battle.
        tap_tile("Tile_zone1_mine_2");
        Assert.True(briefing.gameObject.activeInHierarchy);
        Assert.Equal("Open Field", briefing.mapConfirmButtons[0].combatNameDisplay.text);

        come_back(game);        // "do not show" was ticked today
        Assert.True(GameSession.run_until(() => OverworldMap.tileController.enabled));
        Assert.False(announcements().announcementsWindow.gameObject.activeSelf);
    }

    // One step a UTC day (the server's calendar), seven days round; a second visit the same day gives nothing
    [Fact]
    public void The_calendar_gives_the_next_days_reward_once_a_day_and_starts_over_after_seven()
    {
        play(game, "Cal");
        var server = game.server.Service.state.players[UserData.userEmail];
        // The server is set to six days claimed with the last claim on an old date, so the next
        // visit is the seventh step.
        server.calendarProgress = 6;
        server.calendarDate = "20000101";
        GameObject calendarObject = OverworldMap.loginPopups.calendarObject;
        // Each visit clones the calendar object and activates it, then waits for tile taps to be
        // re-enabled as the sign the calendar has finished. Tile control is switched off first so
        // that wait cannot pass at once.
        Func<GDLoginCalendarManager> visit = () =>
        {
            OverworldMap.tileController.enabled = false;
            var shown = UnityEngine.Object.Instantiate(calendarObject, calendarObject.transform.parent);
            shown.SetActive(true);
            Assert.True(GameSession.run_until(() => OverworldMap.tileController.enabled));
            Engine.RunSeconds(1f);
            return shown.GetComponent<GDLoginCalendarNetworkManager>().calendarDisplay;
        };

        // The seventh step mails a tank reward of type 0 and quantity 5, and every slot shows as
        // cleared.
        var week = visit();
        MailBoxData tank = UserData.mailBoxData[UserData.mailBoxData.Count - 1];
        Assert.Equal("M4_Sherman", tank.itemContent);
        Assert.Equal(0, tank.itemType);
        Assert.Equal("5", tank.itemQuantity);
        Assert.True(Array.TrueForAll(week.loginSlot, s => s.clearIcon.activeSelf));

        int mails = UserData.mailBoxData.Count;
        // A second visit on the same day shows no calendar and adds no mail.
        Assert.False(visit().gameObject.activeSelf);
        Assert.Equal(mails, UserData.mailBoxData.Count);

        // Resetting the server's date makes the next visit a new day; after seven steps the
        // calendar starts over at day one, whose oil reward is the mail at index mails.
        server.calendarDate = "20000101";
        var day1 = visit();
        Assert.Equal("OIL", UserData.mailBoxData[mails].itemContent);
        Assert.True(day1.loginSlot[0].clearIcon.activeSelf);
        Assert.False(day1.loginSlot[1].clearIcon.activeSelf);
    }

    [Fact]
    public void Job9_collectors_fill_over_time_are_collected_and_saved_and_a_push_is_queued_for_when_they_are_full()
    {
        play(game, "Miner");
        // The oil collector is half filled at 4 of 8 hours, while the mine started 9 hours ago and
        // is past full.
        set_fill("Tile_zone1_oil_3", 4);
        set_fill("Tile_zone1_mine_2", 9);
        come_back(game);
        // One frame lets the collectors draw their progress from the reloaded data.
        Engine.RunFrame();

        ResourceData oil = collector("Tile_zone1_oil_3"), metal = collector("Tile_zone1_mine_2");
        Assert.Equal(0.5f, oil.barProgress.curRatio, 2);
        // About four hours remain; the 10-second margin allows for time passed since set_fill.
        Assert.InRange(TimeSpan.Parse(oil.timeSpanDisplay.timeDisplay.text).TotalSeconds, 4 * 3600 - 10, 4 * 3600);
        // A full collector swaps in the full sprite and hides its countdown.
        Assert.Equal(OverworldMap.tileController.fullResourceDisplay, metal.transform.GetChild(0).GetComponent<Image>().sprite);
        Assert.False(metal.timeSpanDisplay.timeDisplay.gameObject.activeSelf);

        int before = UserData.metal.curResourceCount;
        click(metal, "CollectButton");
        // A full collector yields exactly the metal well's storage, and its timer restarts from
        // now, to be full again in 8 hours.
        Assert.Equal(before + GameData.MAX_METAL_WELL_STORAGE, UserData.metal.curResourceCount);
        DateTime full = DateTime.UtcNow.AddHours(8);
        var gain = UserData.tileResources.Find(r => r.tileName == "Tile_zone1_mine_2");
        Assert.Equal(full, CustomTimer.convert_to_system_struct(gain.endTime), TimeSpan.FromSeconds(2));
        Engine.RunFrame();
        Assert.Equal(OverworldMap.tileController.regResourceDisplay, metal.transform.GetChild(0).GetComponent<Image>().sprite);

        Assert.True(GameSession.tasks_done("SAVE_DATA"));
        // The server's save holds the new metal count and the restarted timer, with the mine's
        // entry expected at index 1 of tileResources.
        JSONNode save = JSON.Parse(game.server.Service.state.players[UserData.userEmail].saveData);
        Assert.Equal((before + GameData.MAX_METAL_WELL_STORAGE).ToString(), save["curMetalCount"].Value);
        Assert.Equal(gain.endTime.hour.ToString(), save["tileResources"][1]["endTime"]["hour"].Value);

        // A push keyed by the user's email plus _RESOURCE_FULL is queued for when the collector is
        // full again; FindLast takes the newest one.
        var push = game.server.Service.state.pushQueue.FindLast(p => (string)p["pushNotificationKey"] == UserData.userEmail + "_RESOURCE_FULL");
        Assert.Equal(full, (DateTime)push["timeStamp"], TimeSpan.FromSeconds(2));

        // the amount collected floats up and fades; the next collection shows its own again
        var amount = metal.resourceCountText;
        Assert.Equal(GameData.MAX_METAL_WELL_STORAGE.ToString(), amount.text);
        // Within five seconds the floating amount has faded and been hidden.
        Engine.RunSeconds(5f);
        Assert.False(amount.gameObject.activeSelf);
        int i = UserData.tileResources.FindIndex(r => r.tileName == "Tile_zone1_mine_2");
        // The collector is refilled and reinitialized, and the store is emptied so the whole load
        // fits. The next collection must show its text again near full opacity, not in the faded
        // state left from before.
        set_fill("Tile_zone1_mine_2", 9);
        metal.initialize_fill_progress(UserData.tileResources[i], i, ResourceData.ResourceType.METAL);
        UserData.metal.curResourceCount = 0;
        click(metal, "CollectButton");
        Assert.True(amount.gameObject.activeSelf && amount.color.a > 0.9f);
    }

    // A collector is full after eight hours; what the store cannot take stays in it
    [Fact]
    public void A_collector_fills_in_eight_hours_and_keeps_what_the_store_cannot_take()
    {
        play(game, "Keeper");
        ResourceData metal = collector("Tile_zone1_mine_2");
        int i = UserData.tileResources.FindIndex(r => r.tileName == "Tile_zone1_mine_2");
        set_fill("Tile_zone1_mine_2", 2);
        metal.initialize_fill_progress(UserData.tileResources[i], i, ResourceData.ResourceType.METAL);
        // 2 of 8 hours gives a ratio of 0.25.
        Assert.Equal(0.25f, metal.barProgress.curRatio, 2);
        set_fill("Tile_zone1_mine_2", 8);
        metal.initialize_fill_progress(UserData.tileResources[i], i, ResourceData.ResourceType.METAL);
        // At 8 hours the collector is exactly full, a ratio of 1.
        Assert.Equal(1f, metal.barProgress.curRatio);

        // With room for only 100, the store is filled to its maximum and the rest stays in the
        // collector. The expected 200/300 means a full load of 300 with 100 taken.
        UserData.metal.curResourceCount = UserData.metal.maxResourceCount - 100;
        click(metal, "CollectButton");
        Assert.Equal(UserData.metal.maxResourceCount, UserData.metal.curResourceCount);
        Engine.RunFrame();
        Assert.Equal(200f / 300f, metal.barProgress.curRatio, 2);
    }

    static void touch(DialogueSystem d)
    {
        var slider = d.textBox.GetComponent<TransformSlider>();
        var fade = d.bgImageDisplay.GetComponent<PopupHandler>();
        Engine.RunFrame();
        // Waits up to 100 frames for the text box slide and the background fade to stop, so each
        // tap lands on a settled dialogue.
        Assert.True(Engine.RunUntil(() => !slider.slideIn && !slider.slideOut && !fade.fadingIn && !fade.fadingOut, 100));
        click(d, "TouchArea");
    }

    [Fact]
    public void Job10_the_first_win_of_the_map_tells_its_story_line_by_line_and_the_secretary_chats_and_slides_back_in_place()
    {
        // Starts a battle on the city tile, waits for combat, sets p3General's hp to 0, and leaves
        // through the result screen's exit button to reach the story.
        BattleUITests.overworld_battle(game, "Tile_zone1_city_1", 0);
        var cb = CombatInitializer.combatScript;
        Assert.True(Engine.RunUntil(() => cb.currentGameState == CombatBaseScript.GameState.COMBAT, 300));
        cb.p3General.combatData.hp = 0;
        CombatTests.result(cb, 120).exitButton.OnPointerClick(null);
        DialogueSystem d = OverworldStory.dialogue;
        Assert.True(GameSession.run_until(() => d.gameObject.activeInHierarchy));
        Engine.RunFrames(3);
        Assert.Equal("Gen. Patton", d.nameDisplay.text);
        // Three frames in, the first line is still typing out, with between 1 and 20 characters
        // shown.
        Assert.InRange(d.textDisplay.text.Length, 1, 20);
        Assert.Equal("PATTON", d.charDisplayData1.sprite.name);
        Assert.Equal("BG_HQ", d.bgImageDisplay.sprite.name);
        touch(d);       // the line shows whole
        Assert.Equal("Good work at the border, Commander. The patrol is home and the line holds.", d.textDisplay.text);

        // The next tap moves to the second line, spoken by the other character, while the first
        // speaker is dimmed to waitingColor.
        touch(d);
        Assert.True(Engine.RunUntil(() => d.textDisplay.text == "Sir, scouts report enemy armour gathering at the river.", 200));
        Assert.Equal("Lt. Hayes", d.nameDisplay.text);
        Assert.Equal("AIDE", d.charDisplayData2.sprite.name);
        Assert.Equal(d.duelCharacterSystem.waitingColor, d.charDisplayData1.color);
        touch(d);
        Assert.True(Engine.RunUntil(() => d.bgImageDisplay.sprite.name == "BG_RIVER", 100));
        Assert.Equal("Gen. Patton", d.nameDisplay.text);
        // Two more taps end the dialogue; a second later it is hidden and dialogueBegan is false.
        touch(d);
        touch(d);
        Engine.RunSeconds(1f);
        Assert.False(d.gameObject.activeSelf || d.dialogueBegan);

        var secretary = OverworldStory.secretary;
        Transform toggle = OverworldScene.overworld.transform.Find("SecretaryToggle/ToggleButton"), her = secretary.transform.parent;
        // The toggle slides the secretary on screen within half a second, and she opens with one
        // speech bubble holding one of her set lines.
        click(toggle);
        Engine.RunSeconds(0.5f);
        Assert.Equal(secretary.onScreenPos.position, her.position);
        Assert.Equal(1, secretary.textBoxHolder.childCount);
        Assert.StartsWith("", secretary.textBoxHolder.GetChild(0).GetComponent<Text>().text);
        Assert.Contains(secretary.textBoxHolder.GetChild(0).GetComponent<Text>().text, new[] { "Orders, Commander?", "The tanks are fuelled and ready.", "Check the map: the collectors fill while we wait." });
        Assert.True(secretary.bubbleImg[0].enabled && secretary.bubbleImg[0].color.a > 0);
        // Tapping her portrait adds a second bubble. After four seconds all bubbles are gone and
        // the bubble image is off, while she stays on screen.
        click(secretary.secretaryPortrait.transform);
        Engine.RunFrame();
        Assert.Equal(2, secretary.textBoxHolder.childCount);
        Engine.RunSeconds(4f);
        Assert.Equal(0, secretary.textBoxHolder.childCount);
        Assert.False(secretary.bubbleImg[0].enabled);
        Assert.Equal(secretary.onScreenPos.position, her.position);
        // The toggle then slides her off and back on, each move taking up to half a second.
        click(toggle);
        Engine.RunSeconds(0.5f);
        Assert.Equal(secretary.offScreenPos.position, her.position);
        click(toggle);
        Engine.RunSeconds(0.5f);
        Assert.Equal(secretary.onScreenPos.position, her.position);
    }

    [Fact]
    public void Job11_the_tutorial_asks_for_a_collection_then_a_battle_and_ends()
    {
        play(game, "Cadet");
        OVTutorialSystem.tutorialSystemMessage = "RES_COLLECT";     // CombatResultScreen posts it after the first win
        Engine.RunFrame();
        OVTutorialSystem[] steps = OverworldMap.tutorial;
        // The first step is active with its object shown.
        Assert.True(steps[0].tutorialActive && steps[0].objectsToEnable[0].activeSelf);

        // Collecting advances the message to SELECT_BATTLE, and the step change shows a frame
        // later.
        click(OverworldMap.tileController.transform.Find("Tile_zone1_city_1/Collector/CollectButton"));
        Assert.Equal("SELECT_BATTLE", OVTutorialSystem.tutorialSystemMessage);
        Engine.RunFrame();
        Assert.False(steps[0].tutorialActive || steps[0].objectsToEnable[0].activeSelf);
        Assert.True(steps[1].tutorialActive && steps[1].objectsToEnable[0].activeSelf);

        tap_tile("Tile_zone1_city_1");
        // Pressing the first battle in the briefing ends the second step and posts
        // BATTLE_SELECT_END.
        press(OverworldBattle.briefing.mapConfirmButtons[0]);
        Engine.RunFrame();
        Assert.False(steps[1].tutorialActive || steps[1].objectsToEnable[0].activeSelf);
        Assert.Equal("BATTLE_SELECT_END", OVTutorialSystem.tutorialSystemMessage);
    }

    [Fact]
    public void Job12_a_tiles_battles_the_preparation_the_start_buttons_refusals_and_a_battle_with_a_friends_tank()
    {
        var server = game.server.Service;
        // An ally account with a saved tank is created and befriended directly through the server,
        // so the rental window has exactly one friend to show.
        server.CreateUserAccount("ally@mail.example", "Ally");
        server.UpdateSaveData("ally@mail.example", "Ally", "T34_85", 4, 20, "", "");
        play(game, "Cmdr");
        server.SendFriendRequest("Ally", "Cmdr");
        server.ConfirmFriendRequest("Cmdr", "Ally");

        tap_tile("Tile_zone1_city_1");
        MapConfirmButton[] battles = OverworldBattle.briefing.mapConfirmButtons;
        // On the city tile three of the five battle buttons are shown, and only the first is
        // playable.
        Assert.Equal(new[] { true, true, true, false, false }, Array.ConvertAll(battles, b => b.gameObject.activeSelf));
        Assert.True(battles[0].interactable);
        Assert.False(battles[1].interactable);
        Assert.Equal("Border Patrol", battles[0].combatNameDisplay.text);
        Assert.Equal("10", battles[0].oilReqDisplay.text);

        int clicks = 0;
        battles[0].onClick.AddListener(() => clicks++);
        press(battles[0]);
        Assert.Equal(1, clicks);        // the release's click, not again the event system's
        CombatPrepWindow prep = OverworldBattle.prep;
        Assert.True(prep.gameObject.activeSelf);
        Assert.Equal("Border Patrol", prep.stageName.text);
        Assert.Equal("x10", prep.oilReqDisplay.text);
        Assert.Equal(3, prep.cardHolder.transform.childCount);

        BattleStartButton start = prep.battleStartButton;
        // On each refused release of the start button, the given popup shows instead of the friend
        // window; the popup is then hidden for the next case.
        Action<GameObject> refused = popup =>
        {
            start.OnPointerUp(null);
            Assert.True(popup.activeSelf);
            Assert.False(prep.friendWindow.activeSelf);
            popup.SetActive(false);
        };
        // Each requirement is broken on its own and restored before the next: too little oil, a
        // 50-tank collection, 100 offensive items, then every equipped tank destroyed. Finally
        // only the first tank is left intact, which is enough to pass.
        UserData.oil.curResourceCount = 5;
        refused(prep.notEnoughOilWindow);
        UserData.oil.curResourceCount = 500;
        var tanks = UserData.tankList;
        UserData.tankList = new List<UserData.TankSaveData>(new UserData.TankSaveData[50]);
        refused(prep.collectionFullPopup);
        UserData.tankList = tanks;
        UserData.OffensiveItems.AddRange(new UserData.ItemData[100]);
        refused(prep.itemFullPopup);
        UserData.OffensiveItems.Clear();
        var deck = UserData.generals[0].equippedSaveData;
        for (int i = 0; i < deck.Count; i++) { var t = deck[i]; t.tankDestroyed = true; deck[i] = t; }
        refused(start.repairUnitPopup);
        for (int i = 0; i < deck.Count; i++) { var t = deck[i]; t.tankDestroyed = i > 0; deck[i] = t; }

        // With every check passing, the release opens the rental window once the friend list has
        // loaded.
        start.OnPointerUp(null);
        FriendTankRentWindow rental = OverworldBattle.rental;
        Assert.True(GameSession.run_until(() => rental.windowDisplay.activeSelf));
        Assert.Equal(1, rental.cardPrefabHolder.transform.childCount);
        Transform ally = rental.cardPrefabHolder.transform.GetChild(0);
        Assert.Equal("Ally", ally.GetComponent<FriendDisplay>().userName.text);
        Assert.Empty(Engine.scriptExceptions);
        // Selecting the ally's tank stores its id and level, takes the stage's 10 oil (500 to
        // 490), closes the window, and swaps to the combat screen with the stage's battle data.
        click(ally, "SelectButton");
        Assert.Equal("T34_85", PlayerLogic.friendTankData.Value.tankID);
        Assert.Equal(4, PlayerLogic.friendTankData.Value.level);
        Assert.Equal(490, UserData.oil.curResourceCount);
        Assert.False(rental.gameObject.activeSelf);
        Assert.True(Engine.RunUntil(() => OverworldScene.swapper.curScreen != null, 200));
        Assert.Equal("CombatScreen(Clone)", OverworldScene.swapper.curScreen.name);
        Assert.Equal("1 Zone_battle_0_1", CombatInitializer.curData.name);
    }
}
