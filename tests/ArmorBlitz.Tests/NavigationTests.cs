/*
 * Drives the overworld's screen navigation, map camera control and memory-based quality limits
 * through the scripted engine. xUnit builds a new instance per test, so the constructor starts a
 * fresh game session every time. Each test then builds the loaded overworld with LoadedOverworld
 * and feeds in clicks, mouse drags and key presses between stepped frames. Swap is the shared
 * handshake for a screen change: it waits for the doors to close, raises the static
 * loadingComplete flag that loaded screens would raise, and waits for the doors to reopen.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Job 7: the overworld's screen navigation (SceneObjectSwapperAccScript → UIScreenSwapper, TransitionDoors),
// the map control and QualityDetector, through the overworld scene as the player's builders make it.
public class NavigationTests
{
    public NavigationTests() { GameSession.new_game(); }

    // The overworld scene as its loading ends (OVLoadingSequence; the session start itself is the session tests'):
    // the server's address set, options window off, canvas and camera on, loading screen off, overworld active
    internal static UIScreenSwapper LoadedOverworld()
    {
        // The steps replay the end of the loading sequence in order. The camera position is zeroed
        // before the scene loads so the map starts at the origin, which the drag test's x and y
        // checks depend on.
        Game.setup();
        WCFServerConnection.InitializeServerEP();
        MapMovementControl.camPos = Vector3.zero;
        Engine.LoadScene("OverworldScene");
        OverworldScene.core.GetComponent<UnitDictionary>().initialize_game_loading();
        OverworldScene.core.GetComponent<TempUserDataGenerator>().create_user_data();
        GameObject.Find("OverworldLoader").SetActive(false);
        OverworldScene.optionsWindow.SetActive(false);
        OverworldScene.mainCanvas.SetActive(true);
        OverworldScene.sceneCam.enabled = true;
        OverworldScene.swapper.GetComponent<SceneObjectSwapperAccScript>().loading_screen_switch(false);
        OverworldScene.overworld.SetActive(true);
        // One frame lets the newly activated overworld objects run before the swapper is handed
        // back.
        Engine.RunFrame();
        return OverworldScene.swapper;
    }

    /// <summary>
    /// Calls the Button's click handler directly with no pointer event data, so no event system or
    /// raycast takes part; the object must carry a Button component.
    /// </summary>
    internal static void Click(GameObject button) { button.GetComponent<Button>().OnPointerClick(null); }

    // Clicks and runs until the doors have closed, the screen is swapped (its loading announced) and the doors are open
    static void Swap(UIScreenSwapper swapper, Action click)
    {
        click();
        // Waits up to 30 frames for the doors to close; the screen is swapped behind them.
        Assert.True(Engine.RunUntil(() => swapper.loadingScreen.closed, 30));
        // Two frames let the new screen be placed behind the closed doors before the flag is
        // raised.
        Engine.RunFrames(2);
        UIScreenSwapper.loadingComplete = true;   // as the army/recycle/upgrade screens announce it once loaded
        // The doors reopen only once loadingComplete is set; 60 frames is the allowance for their
        // opening.
        Assert.True(Engine.RunUntil(() => !swapper.loadingScreen.closed, 60));
        Engine.RunFrame();
    }

    [Fact]
    public void Menu_buttons_open_their_screens_behind_the_doors_and_back_buttons_return_to_the_overworld()
    {
        using (new GameSession())   // the research lab asks the server for its tanks
        {
        UIScreenSwapper swapper = LoadedOverworld();
        var acc = swapper.GetComponent<SceneObjectSwapperAccScript>();
        OVMenuGroupActivator menu = Navigation.menu;
        // The button and screen arrays are paired by index, so the research button, found by name
        // rather than by a menu field, must stay at the same index as ResearchScreen.
        var buttons = new[] { menu.armyButton, menu.collectionButton, menu.factoryButton, menu.shopButton, menu.friendButton,
            menu.scoutButton, menu.transform.Find("ResearchButton").gameObject };
        var screens = new[] { "ArmyScreen", "CollectionScreen", "FactoryScreen", "ShopScreen", "FriendScreen", "ScoutingScreen", "ResearchScreen" };
        Transform top = swapper.loadingScreen.topDoor.transform;
        // Each round trip checks that the screen replaces the hidden overworld as the swapper's
        // only child with the top door fully open. The back button then starts the doors closing,
        // and the empty Swap finishes the return.
        for (int i = 0; i < buttons.Length; i++)
        {
            Swap(swapper, () => Click(buttons[i]));
            Assert.False(OverworldScene.overworld.activeSelf);
            Assert.Equal(screens[i] + "(Clone)", swapper.curScreen.name);
            Assert.Equal(1, swapper.transform.childCount);
            // A precision of 0 rounds both values, so the door only has to be back at its start
            // position to the nearest unit.
            Assert.Equal(swapper.loadingScreen.topStartPos.transform.position.y, top.position.y, 0);

            Click(swapper.curScreen.transform.Find("BackButton").gameObject);
            Engine.RunFrames(3);
            // Three frames after the back click, the top door must sit at least one unit inside
            // both its end and start positions, which shows it is moving rather than jumping.
            Assert.InRange(top.position.y, swapper.loadingScreen.topEndPos.transform.position.y + 1, swapper.loadingScreen.topStartPos.transform.position.y - 1);
            // The back button has already started the transition, so this swap needs no click.
            Swap(swapper, () => { });
            Assert.True(OverworldScene.overworld.activeSelf);
            Assert.Null(swapper.curScreen);
            Assert.Equal(0, swapper.transform.childCount);
        }
        Assert.NotEqual(Quaternion.identity, swapper.loadingScreen.gearLeft.transform.rotation);

        // A screen straight to another: the one before goes; the shop opens with the window asked for
        Swap(swapper, () => acc.switch_to_recycle());
        GameObject recycle = swapper.curScreen;
        Swap(swapper, () => acc.switch_to_rmtScene(Navigation.shopWindow));
        // Unity's overloaded == is true for a destroyed object, so this shows the recycle screen
        // was destroyed when the shop replaced it.
        Assert.True(recycle == null);
        Assert.True(swapper.curScreen.transform.Find(Navigation.shopWindow).gameObject.activeSelf);
        Swap(swapper, () => acc.switch_to_combat_scene());
        Assert.Equal("CombatScreen(Clone)", swapper.curScreen.name);
        Assert.Empty(Engine.scriptExceptions);
        }
    }

    [Fact]
    public void Doors_stay_shut_until_the_screen_has_loaded_and_a_swap_during_a_transition_is_ignored()
    {
        UIScreenSwapper swapper = LoadedOverworld();
        // The second click arrives while the army transition is running and must be ignored, so
        // the army screen stays the only child.
        Click(Navigation.menu.armyButton);
        Click(Navigation.menu.shopButton);
        Assert.True(Engine.RunUntil(() => swapper.curScreen != null, 30));
        // The screen exists but nobody has raised loadingComplete yet, so the doors must still be
        // shut.
        Assert.False(UIScreenSwapper.loadingComplete);
        Assert.True(swapper.loadingScreen.closed);
        // Here the flag comes from the loading screen itself rather than being set by hand as Swap
        // does.
        Assert.True(Engine.RunUntil(() => UIScreenSwapper.loadingComplete, 60));
        Assert.True(Engine.RunUntil(() => !swapper.loadingScreen.closed, 60));
        // Thirty extra frames give the second swap time to appear if it had been accepted.
        Engine.RunFrames(30);
        Assert.Equal("ArmyScreen(Clone)", swapper.curScreen.name);
        Assert.Equal(1, swapper.transform.childCount);
    }

    [Fact]
    public void Map_drags_glides_and_stops_at_its_bounds_and_Escape_opens_the_exit_menu()
    {
        LoadedOverworld();
        var map = OverworldScene.overworld.GetComponentInChildren<MapMovementControl>();
        Transform cam = Camera.main.transform;
        float step = Screen.height / 36f;   // a finger moving left, 1/36 of the screen a frame

        // Ten frames dragging left from mid-screen must move the camera right, since the map
        // follows the finger.
        Drag(Screen.width / 2f, step, 10);
        float dragged = cam.position.x;
        Assert.True(dragged > 0.3f, "the map follows the finger: " + dragged);
        Engine.RunFrames(10);
        Assert.True(cam.position.x > dragged + 0.3f, "it glides on after the finger lifts");
        Assert.Equal(0, cam.position.y, 3);

        // A long drag from the right edge, followed by 60 frames of gliding, must end clamped
        // exactly at rightThreshold.
        Drag(Screen.width, step * 4, 40);
        Engine.RunFrames(60);
        Assert.Equal(map.rightThreshold, cam.position.x);

        // Escape held for one frame opens the exit menu and disables map control; Cancel reverses
        // both.
        Input.SetKey(KeyCode.Escape, true);
        Engine.RunFrame();
        Input.SetKey(KeyCode.Escape, false);
        Assert.True(map.exitMenu.activeSelf);
        Assert.False(map.enabled);
        Click(map.exitMenu.transform.Find("CancelButton").gameObject);
        Assert.False(map.exitMenu.activeSelf);
        Assert.True(map.enabled);
    }

    /// <summary>
    /// Presses on the vertical middle at fromX, moves left by step each frame for the given number
    /// of frames, then releases, so the pointer ends at fromX - step * frames. For example, 10
    /// frames at height/36 travel about 28% of the screen height.
    /// </summary>
    static void Drag(float fromX, float step, int frames)
    {
        Input.SetMousePosition(new Vector3(fromX, Screen.height / 2f));
        Input.SetMouseButton(0, true);
        Engine.RunFrame();
        for (int i = 1; i <= frames; i++)
        {
            Input.SetMousePosition(new Vector3(fromX - step * i, Screen.height / 2f));
            Engine.RunFrame();
        }
        Input.SetMouseButton(0, false);
        Engine.RunFrame();
    }

    [Fact]
    public void Quality_detector_sets_the_limits_from_the_device_memory()
    {
        Game.setup();
        // The limits are zeroed and the quality level set to -1 first, so each assert shows a
        // value the detector wrote rather than a leftover.
        UIScreenSwapper.maxSceneLoad = 0;
        UnitDictionary.maxUnitLoadLimit = 0;
        UserData.detailedData = false;
        QualitySettings.SetQualityLevel(-1);
        Engine.LoadScene("UserLoadingScene");
        Engine.RunFrame();
        // Traced for 3072 MB: maxSceneLoad is max(1, 1 + 2048/512) = 5, maxUnitLoadLimit is 10 +
        // 6*4 = 34, and the quality level is 2. For 512 MB, integer division gives 1 + (-1) = 0,
        // which is lifted to 1.
        int memory = SystemInfo.systemMemorySize;
        Assert.Equal(Math.Max(1, 1 + (memory - 1024) / 512), UIScreenSwapper.maxSceneLoad);
        Assert.Equal(10 + memory / 512 * 4, UnitDictionary.maxUnitLoadLimit);
        Assert.Equal(memory >= 2048 ? 2 : memory >= 1024 ? 1 : 0, QualitySettings.GetQualityLevel());
        Assert.True(UserData.detailedData);
    }
}
