// The scene OverworldScene: the game's core objects (bundle loader, dictionaries, server connection, analytics,
// settings), the overworld, its HUD canvas and screens, and the session start: OVLoadingSequence runs the session
// behind the loading screen, turns the canvas and camera on, and OverworldStarter then activates the overworld.
// build() calls one builder per part; the parts below are kept in the statics for the builders that follow.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static OverworldParts;

public static class OverworldScene
{
    public static GameObject core;          // dictionaries, analytics, settings, new player data, network
    public static Camera sceneCam;          // off until loaded
    public static GameObject mainCanvas;    // the HUD canvas, off until loaded
    public static UIScreenSwapper swapper;  // the screen navigator (screens are made under it)
    public static TransitionDoors loadingScreen;
    public static GameObject overworld;     // the overworld map, activated by OverworldStarter
    public static GameObject optionsWindow, nameCreationWindow;

    public static void build()
    {
        build_core();
        NetworkObjects.build(core.transform);
        build_camera();
        build_main_canvas();
        build_loading_screen();
        overworld = new GameObject("Overworld");
        overworld.SetActive(false);
        sceneCam.transform.SetParent(overworld.transform);    // off with the overworld while a screen (the battle's camera) shows
        swapper.overworldScreen = overworld;
        Navigation.build(swapper, sceneCam);
        var acc = swapper.GetComponent<SceneObjectSwapperAccScript>();
        OverworldBattle.build(overworld.transform, core, acc);
        AbilityWindows.build(OverworldBattle.prep);
        OverworldMap.build(overworld.transform, OverworldBattle.briefing);
        OverworldStory.build(overworld.transform, mainCanvas.transform, core);
        OverworldSocial.build(overworld.transform, mainCanvas.transform, acc);
        OverworldAchievements.build(mainCanvas.transform, core);
        optionsWindow = SessionWindows.build_options_window(mainCanvas.transform);
        nameCreationWindow = SessionWindows.build_name_creation_window(mainCanvas.transform);
        build_loader();
    }

    static void build_core()
    {
        if (Object.FindObjectOfType<AssetBundleLoadManager>() == null)  // made once and kept: the bundles it loads stay loaded
        {
            var bundles = new GameObject("AssetBundleLoadManager");
            bundles.AddComponent<AssetBundleLoadManager>();
            Object.DontDestroyOnLoad(bundles);
        }
        core = new GameObject("GameCore");
        core.AddComponent<ItemDictionary>();
        core.AddComponent<UnitDictionary>().unitDataMapper = new List<UnitDictionary.UnitDataMapper>();
        core.AddComponent<GeneralDictionary>();
        core.AddComponent<AnalyticsScript>();
        var music = core.AddComponent<AudioSource>();
        music.clip = AudioClip.CreateBlank("OverworldBGM", 120f);
        music.loop = true;
        core.AddComponent<SettingsManager>().bgmAudio = music;
        StartingData.set_new_player_data(core.AddComponent<TempUserDataGenerator>());
    }

    static void build_camera()
    {
        var cam = new GameObject("OverworldCamera");
        cam.tag = "MainCamera";
        sceneCam = cam.AddComponent<Camera>();
        sceneCam.enabled = false;
    }

    static void build_main_canvas()
    {
        mainCanvas = new GameObject("MainCanvas");
        mainCanvas.SetActive(false);
        var screens = child("Screens", mainCanvas.transform);
        swapper = screens.AddComponent<UIScreenSwapper>();
        screens.AddComponent<SceneObjectSwapperAccScript>().uiScreenSwapper = swapper;
        var resources = child("ResourceWindow", mainCanvas.transform);
        resources.AddComponent<ResourceDisplayController>();
        child("ResourceBar", resources.transform);
    }

    // The transition doors, shut while the scene loads, with the loading progress shown over them
    static void build_loading_screen()
    {
        var canvas = new GameObject("LoadingCanvas");
        var doors = child("LoadingScreen", canvas.transform);
        loadingScreen = doors.AddComponent<TransitionDoors>();
        loadingScreen.gearSpinSpeed = 1f; loadingScreen.gearAccelerationTime = 0.5f; loadingScreen.topSpeed = 10f;
        loadingScreen.acceleration = 2f; loadingScreen.magnitude = 5f;
        loadingScreen.topStartPos = point("TopStart", doors.transform, 600);
        loadingScreen.topEndPos = point("TopEnd", doors.transform, 150);
        loadingScreen.botStartPos = point("BottomStart", doors.transform, -600);
        loadingScreen.botEndPos = point("BottomEnd", doors.transform, -150);
        loadingScreen.topDoor = image("TopDoor", doors.transform);
        loadingScreen.topDoor.transform.position = loadingScreen.topEndPos.transform.position;
        loadingScreen.botDoor = image("BottomDoor", doors.transform);
        loadingScreen.botDoor.transform.position = loadingScreen.botEndPos.transform.position;
        loadingScreen.gearLeft = image("GearLeft", doors.transform);
        loadingScreen.gearRight = image("GearRight", doors.transform);
        loadingScreen.clang = doors.AddComponent<AudioSource>();
        loadingScreen.clang.clip = AudioClip.CreateBlank("Clang", 0.5f);
        loadingScreen.sparkEffects = new GameObject[0];
        loadingScreen.closed = true;
        swapper.loadingScreen = loadingScreen;
        child("LoadingProgress", doors.transform).AddComponent<Text>().text = "0%";
    }

    static void build_loader()
    {
        var loader = new GameObject("OverworldLoader");
        var sequence = loader.AddComponent<OVLoadingSequence>();
        sequence.sceneSwapper = swapper.GetComponent<SceneObjectSwapperAccScript>();
        sequence.mainCanvas = mainCanvas;
        sequence.loadingProgress = loadingScreen.transform.Find("LoadingProgress").GetComponent<Text>();
        sequence.sceneCam = sceneCam;
        sequence.unitDictionary = core.GetComponent<UnitDictionary>();
        sequence.generalDictionary = core.GetComponent<GeneralDictionary>();
        sequence.optionsWindow = optionsWindow;
        sequence.resourceWindow = mainCanvas.transform.Find("ResourceWindow").gameObject;
        sequence.newPlayerData = core.GetComponent<TempUserDataGenerator>();
        sequence.nameCreationWindow = nameCreationWindow.GetComponent<UserNameCreationWindow>();
        loader.AddComponent<OverworldStarter>().overworldObj = overworld;
    }

    static GameObject point(string name, Transform parent, float y)
    {
        var g = child(name, parent);
        g.transform.position = new Vector3(0, y, 0);
        return g;
    }}
