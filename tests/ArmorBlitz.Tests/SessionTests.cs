/*
 * Runs whole play sessions through GameSession. Each test starts the game from its first scene,
 * clicks window buttons the way a player does, and checks UserData, the scene's objects and the
 * server's stored records. A second game.start() in a test models a later launch. Clearing the
 * local save with load_save_file_JSON("{}") before it means the save must come back from the
 * server. GameSession.tasks_done is asserted on named network tasks such as SAVE_DATA before the
 * server's records are read.
 */
using System;
using System.IO;
using System.Linq;
using SimpleJSON;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Issue 3's jobs: the game started from its first scene against the stand-in server (GameSession), the windows'
// buttons clicked as the player clicks them.
public class SessionTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance of the class for each test, so each test gets its own session,
    /// disposed after it.
    /// </summary>
    readonly GameSession game = new GameSession();
    public void Dispose() { game.Dispose(); }

    /// <summary>
    /// Finds the button by its child name under the window and fires its click handler directly,
    /// with null event data.
    /// </summary>
    static void click(GameObject window, string button) { window.transform.Find(button).GetComponent<Button>().OnPointerClick(null); }

    // The overworld menu's settings button; the window's scripts start on the next frame
    static GameObject open_options()
    {
        Navigation.menu.settingsButton.GetComponent<Button>().OnPointerClick(null);
        Engine.RunFrame();
        return OverworldScene.optionsWindow;
    }

    /// <summary>
    /// Types the name into the name-creation window's input and presses ConfirmButton. The window
    /// is returned so a caller can read the error text after a refused name.
    /// </summary>
    static UserNameCreationWindow confirm_name(string name)
    {
        var window = OverworldScene.nameCreationWindow.GetComponent<UserNameCreationWindow>();
        window.inputField.text = name;
        click(window.gameObject, "ConfirmButton");
        return window;
    }

    [Fact]
    public void Job1_the_game_starts_into_the_overworld_for_a_new_and_a_returning_player()
    {
        Assert.True(game.start());
        // A first start creates a fresh account, so the player counts as new and the name window
        // opens.
        Assert.True(AmazonCognitoServices.newPlayer);
        Assert.True(OverworldScene.nameCreationWindow.activeInHierarchy);
        Assert.True(OverworldScene.mainCanvas.activeSelf && OverworldScene.sceneCam.enabled);
        // The loading screen has finished: it is hidden and its label is left at 100%.
        Assert.False(OverworldScene.loadingScreen.gameObject.activeSelf);
        Assert.Equal("100%", OverworldScene.loadingScreen.GetComponentInChildren<Text>(true).text);
        // A new player's first general starts with these three tanks equipped, in this slot order.
        Assert.Equal(new[] { "M5_Stuart", "M4_Sherman", "M7_Priest" }, UserData.generals[0].equippedSaveData.Select(t => t.tankID));
        confirm_name("Rookie");
        // Confirming the name triggers a save, which must finish so the restart below finds the
        // named save on the server.
        Assert.True(GameSession.tasks_done("SAVE_DATA"));

        UserData.load_save_file_JSON("{}");     // the game started again later: the save comes from the server
        Assert.True(game.start());
        // The account now has a save, so this start is a returning player's and the name window
        // stays closed.
        Assert.False(AmazonCognitoServices.newPlayer);
        Assert.False(OverworldScene.nameCreationWindow.activeInHierarchy);
        // Name, equipped deck and mailbox are all read back from the server after the local data
        // was cleared.
        Assert.Equal("Rookie", UserData.userName);
        Assert.Equal("M7_Priest", UserData.generals[0].equippedSaveData[2].tankID);
        Assert.Contains(UserData.mailBoxData, m => m.msgTitle == "Welcome, Commander!");
        // No script raised an exception during either start.
        Assert.Empty(Engine.scriptExceptions);
    }

    [Fact]
    public void Job2_a_taken_name_is_refused_and_a_free_one_taken_and_saved()
    {
        // Another account claims Ace before this player starts, so the name check has to consult
        // the server.
        game.server.Service.CreateUserAccount("rival@mail.example", "Ace");
        Assert.True(game.start());
        var window = confirm_name("Ace");
        Assert.Equal("Name Ace already exists", window.errorText.text);
        // A refusal keeps the name window open with its error panel shown.
        Assert.True(window.errorDisplay.activeSelf && window.gameObject.activeSelf);
        // A! is two characters, under the three-character minimum, so the length rule is reported.
        confirm_name("A!");
        Assert.Equal("Name must be between 3 to 14 characters", window.errorText.text);
        // Ace_2 has a valid length but contains an underscore, so the letters-and-numbers rule is
        // reported.
        confirm_name("Ace_2");
        Assert.Equal("Name must contain only letters and numbers", window.errorText.text);

        // Ace2 passes all three checks: the window closes and the resource display exists.
        confirm_name("Ace2");
        Assert.False(window.gameObject.activeSelf);
        Assert.True(ResourceDisplayController.resourceDisplayControl);
        Assert.True(GameSession.tasks_done("SAVE_DATA"));
        // Reads the stored record straight from the server by email and name.
        JSONNode save = JSON.Parse(game.server.Service.GetPlayerSaveData(UserData.userEmail, "Ace2", "", "", ""));
        Assert.Equal("Ace2", save["userName"].Value);
        // A new save's first deck belongs to General_USA.
        Assert.Equal("General_USA", save["deckList"][0]["generalID"].Value);
        // Ace2 is now taken, so another account can't claim it.
        Assert.False(game.server.Service.CreateUserAccount("rival@mail.example", "Ace2"));
    }

    [Fact]
    public void Job3_a_save_comes_back_from_the_server_with_every_saved_field()
    {
        Assert.True(game.start());
        confirm_name("Keeper");
        Assert.True(GameSession.tasks_done("SAVE_DATA"));
        game.server.Service.GetPlayerMailBox(UserData.userEmail);   // the welcome gifts, handed out once
        // With every saved field filled, the serialized save is captured as the baseline to
        // compare after reload.
        SaveTests.fill_every_saved_field();
        // saveFileVer is pinned to 7 both before serializing and after reloading, so the version
        // field can't make the two strings differ.
        UserData.saveFileVer = 7;
        string before = UserData.convert_save_file_S_JSON();
        // Pushes the filled save to the server, and SAVE_DATA must finish before the local data is
        // cleared.
        AmazonCognitoServices.SavePlayerData(true);
        Assert.True(GameSession.tasks_done("SAVE_DATA"));

        UserData.load_save_file_JSON("{}");
        Assert.True(game.start());
        Assert.False(AmazonCognitoServices.newPlayer);
        UserData.saveFileVer = 7;
        // The reloaded save serializes to the same string, so every field made the round trip; two
        // fields are also checked by value.
        Assert.Equal(before, UserData.convert_save_file_S_JSON());
        Assert.Equal(30, UserData.maxCardLimit);
        Assert.Equal(3, UserData.mailBoxData[0].itemType);
    }

    [Fact]
    public void Job4_options_are_kept_and_loaded_again()
    {
        Assert.True(game.start());
        Assert.True(OverworldScene.core.GetComponent<AudioSource>().isPlaying);     // the music, on
        var options = open_options();
        Assert.Equal("UserID: " + UserData.userEmail, options.GetComponent<SettingsDisplay>().userIDDisplay.text);
        // Each switch is a child button named by option and value: graphics level 1, then sound
        // effects, music and push notifications off.
        click(options, "switch_graphic_level_1");
        click(options, "switch_sfx_opt_False");
        click(options, "switch_bgm_opt_False");
        click(options, "switch_push_opt_False");
        Assert.Equal(1, QualitySettings.GetQualityLevel());
        Assert.False(OverworldScene.core.GetComponent<AudioSource>().isPlaying);
        // Turning push off reaches the server, which now reports notifications off for this
        // account.
        Assert.False(game.server.Service.GetPlayerNotificationOpt(UserData.userEmail));
        var detail = options.GetComponentInChildren<SwitchDetailStateButton>();
        Assert.True(UserData.detailedData);
        detail.OnPointerUp(null);       // released off the button, then pressed while it takes no clicks
        Assert.True(UserData.detailedData);
        detail.interactable = false;
        OverworldTests.press(detail);
        detail.interactable = true;
        Assert.True(UserData.detailedData);
        // Only a full press while the button is interactable turns detailed info off and relabels
        // it.
        OverworldTests.press(detail);
        Assert.Equal("Detailed Info Off", detail.GetComponentInChildren<TextMeshProUGUI>().text);
        click(options, "CloseButton");

        // The in-memory flags are set back on, so the checks after the restart pass only if the
        // options are loaded again from storage.
        UserData.detailedData = SettingsManager.sfxOn = SettingsManager.bgmOn = true;
        Assert.True(game.start());
        Assert.False(UserData.detailedData);
        var display = open_options().GetComponent<SettingsDisplay>();
        // Of three graphics toggles only the middle one is on, matching quality level 1. In each
        // two-toggle group the second is on, as for every option switched off above.
        Assert.Equal(new[] { false, true, false }, display.graphicToggleBtn.Select(t => t.isOn));
        Assert.Equal(new[] { false, true }, display.sfxBtn.Select(t => t.isOn));
        Assert.Equal(new[] { false, true }, display.bgmBtn.Select(t => t.isOn));
        // Music stays silent after the restart because the music option came back off.
        Assert.False(OverworldScene.core.GetComponent<AudioSource>().isPlaying);
        Assert.Equal(new[] { false, true }, display.pushBtn.Select(t => t.isOn));
        Assert.Equal("Detailed Info Off", OverworldScene.optionsWindow.GetComponentInChildren<SwitchDetailStateButton>().GetComponentInChildren<TextMeshProUGUI>().text);
        Assert.Equal(1, QualitySettings.GetQualityLevel());
    }

    [Fact]
    public void Job4_reset_player_data_starts_over_and_logout_quits_into_a_new_player_and_exit_quits()
    {
        Assert.True(game.start());
        confirm_name("Veteran");
        Assert.True(GameSession.tasks_done("SAVE_DATA"));

        click(open_options(), "ResetButton");
        // Reset leads back to the overworld, and run_until keeps going until
        // GameSession.in_overworld holds.
        Assert.True(GameSession.run_until(GameSession.in_overworld));
        // The player is new again and the resetData flag is back to false once the reset is done.
        Assert.True(AmazonCognitoServices.newPlayer && !UserData.resetData);
        Assert.True(OverworldScene.nameCreationWindow.activeInHierarchy);
        Assert.Equal("", UserData.userName);     // the save on the server is passed over
        Assert.Empty(Engine.scriptExceptions);

        // quitRequested is cleared before each step so each assertion sees only that step's quit.
        Application.quitRequested = false;
        string account = UserData.userEmail;
        click(open_options(), "LogoutButton");
        Assert.True(Application.quitRequested);
        Assert.False(WCFServerConnection.loggedIn);
        // Logging out also removes the identity file, and the next start below gets a different
        // account.
        Assert.False(File.Exists(Path.Combine(game.dataPath, "identity.txt")));
        Application.quitRequested = false;
        var exit = OverworldScene.optionsWindow.GetComponentInChildren<ExitButton>();
        // Exit works like the detail switch: a release alone or a press while not interactable
        // doesn't quit, and only a full interactable press does.
        exit.OnPointerUp(null);
        exit.interactable = false;
        OverworldTests.press(exit);
        Assert.False(Application.quitRequested);
        exit.interactable = true;
        OverworldTests.press(exit);
        Assert.True(Application.quitRequested);
        Application.quitRequested = false;

        Assert.True(game.start());      // the next start: a new player, the account logged out keeps its save
        Assert.True(AmazonCognitoServices.newPlayer && OverworldScene.nameCreationWindow.activeInHierarchy);
        Assert.NotEqual(account, UserData.userEmail);
        // The logged-out account's save on the server still holds its name.
        Assert.Contains("Veteran", game.server.Service.state.players[account].saveData);
    }

    [Fact]
    public void Job35_bundles_the_host_registered_load_and_unload()
    {
        Assert.True(game.start());
        AssetBundleLoadManager bundles = AssetBundleLoadManager.bundleManager;
        UnitData sherman = UnitDictionary.unitDictionaryRef.get_unit_data("M4_Sherman");
        Assert.Equal("M4 Sherman", sherman.myData.unitName);
        Assert.NotNull(sherman.TankFaceSprite);
        // Reading the unit's data through the dictionary leaves its bundle loaded.
        Assert.True(bundles.check_bundle_loaded("M4_Sherman"));
        Assert.Equal(2, ItemDictionary.curItemDictionary.find_item_by_ID("Gun_T2").itemTier);

        // a bundle not on the device yet is not taken as loaded; once there, it loads
        Assert.Null(bundles.load_resource_obj("late_bundle", "", "Late"));
        // The failed load leaves no loaded mark, and once AssetBundle.Register puts the bundle on
        // the device the same call returns the object.
        Assert.False(bundles.check_bundle_loaded("late_bundle"));
        AssetBundle.Register("late_bundle", new GameObject("Late"));
        Assert.Equal("Late", bundles.load_resource_obj("late_bundle", "", "Late").name);

        // a new player's general is kept; the other generals' bundles are unloaded with their assets
        GeneralData ussr = GeneralDictionary.genDictAcc.get_general_data("General_USSR");
        // The USSR general's bundle is loaded before the name is confirmed.
        Assert.True(bundles.check_bundle_loaded("general_ussr"));
        // Confirming the name keeps the new player's general, USA, and unloads the other general's
        // bundle.
        confirm_name("Bundler");
        Assert.False(bundles.check_bundle_loaded("general_ussr"));
        // == is used rather than Assert.Null, so any equality operator the type defines decides
        // whether the unloaded asset counts as gone.
        Assert.True(ussr == null);
        Assert.True(bundles.check_bundle_loaded("general_usa"));
        // Asking the dictionary again still yields the general's data after its bundle was
        // unloaded.
        Assert.Equal("Gen. Volkov", GeneralDictionary.genDictAcc.get_general_data("General_USSR").generalName);
    }

    [Fact]
    public void Job36_analytics_reach_mixpanel_and_unity_analytics_unless_black_listed()
    {
        Assert.True(game.start());
        // The recorded analytics are cleared after start, so only this test's calls are counted.
        mixpanel.Mixpanel.trackedEvents.Clear();
        mixpanel.Mixpanel.People.setProperties.Clear();
        UnityEngine.Analytics.Analytics.sentEvents.Clear();
        // Switching to the overworld screen logs a screen_visit with that screen's name.
        OverworldScene.swapper.GetComponent<SceneObjectSwapperAccScript>().switch_to_ov_screen();
        AnalyticsScript.CurrentInstance.EventTracking("Tutorial Event", new mixpanel.Value());
        AnalyticsScript.CurrentInstance.SetPlayerIntProperty("Event score", 5);
        ArmorBlitzAnalytics.send_battle_clear_analytics("1_City_1", true);
        // The cleared battle sends BattleCount to Unity Analytics, while the tutorial event and
        // the int property reach Mixpanel only; the int is recorded as the string 5.
        Assert.Equal(new[] { "screen_visit", "BattleCount" }, UnityEngine.Analytics.Analytics.sentEvents.Select(e => e.Key));
        Assert.Equal("Overworld Screen", UnityEngine.Analytics.Analytics.sentEvents[0].Value["screen_name"]);
        Assert.Equal("Tutorial Event", mixpanel.Mixpanel.trackedEvents.Single().Key);
        Assert.Equal("5", mixpanel.Mixpanel.People.setProperties.Single()["Event score"]);

        // For a black-listed account the screen log and battle clear below send nothing, so the
        // count stays at 2.
        AmazonCognitoServices.blackList.Add(UserData.userEmail);
        AnalyticsScript.CurrentInstance.GALogCurrentScreen("Army Screen");
        ArmorBlitzAnalytics.send_battle_clear_analytics("1_City_1", false);
        // The list is cleared before the assertion, so no black-listed entry is left in the static
        // list.
        AmazonCognitoServices.blackList.Clear();
        Assert.Equal(2, UnityEngine.Analytics.Analytics.sentEvents.Count);
    }
}
