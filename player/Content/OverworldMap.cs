// The overworld's map and what greets the player on it: TileController on the map (taps on tiles; enabled once the
// login popups are done) with the tiles (TileData, their battles from CombatMaps, the tutorial's on zone 0's; a
// resource collector, ResourceData, on each other, filling over eight hours, collected by a tap), the login popups
// (LoginPopupSequencer: announcements with the server status, the daily login calendar through the DROPTABLE request,
// the clouds parting) and the overworld tutorial's steps (OVTutorialSystem). Art blank.
using UnityEngine;
using UnityEngine.UI;
using static OverworldParts;

public static class OverworldMap
{
    public static TileController tileController;
    public static LoginPopupSequencer loginPopups;
    public static OVTutorialSystem[] tutorial;

    // Map ID, CombatMaps tile of its battles (none: a plain oil field), chapter, oil per battle, collector (NONE: none), position
    static readonly object[][] tiles =
    {
        new object[] { "Tile_zone1_city_1", "city_1", 1, 10, ResourceData.ResourceType.CURRENCY, new Vector3(-3, 1, 0) },
        new object[] { "Tile_zone1_mine_2", "plains_2", 2, 15, ResourceData.ResourceType.METAL, new Vector3(3, -1, 0) },
        new object[] { "Tile_zone1_oil_3", null, 1, 0, ResourceData.ResourceType.OIL, new Vector3(0, 3, 0) },
        new object[] { "Tile_zone0_training_0", CombatMaps.tutorialTile, 0, 5, ResourceData.ResourceType.NONE, new Vector3(-3, -3, 0) },
    };

    public static void build(Transform overworld, BriefingScreen briefing)
    {
        var map = overworld.Find("Map");
        tileController = map.gameObject.AddComponent<TileController>();
        tileController.enabled = false;
        tileController.regResourceDisplay = Sprite.CreateBlank("ResourceFilling");
        tileController.fullResourceDisplay = Sprite.CreateBlank("ResourceFull");
        foreach (var t in tiles) tile(map, t, briefing);
        build_login_popups(overworld, map.GetComponent<MapMovementControl>());
        build_tutorial(overworld);
    }

    static void tile(Transform map, object[] t, BriefingScreen briefing)
    {
        var data = part<TileData>((string)t[0], map);
        data.transform.position = (Vector3)t[5];
        data.tileName = (string)t[0];
        data.tileChapter = (int)t[2];
        data.oilCost = (int)t[3];
        data.resourceType = (ResourceData.ResourceType)t[4];
        data.briefingScreen = briefing;
        data.combatDataNameList = t[1] == null ? new System.Collections.Generic.List<string>() : CombatMaps.tile_battles((string)t[1]);
        if (t[1] != null) data.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(2, 2);
        if (data.resourceType != ResourceData.ResourceType.NONE) collector(data.transform);
    }

    // The tile's resource collector: its display, fill bar, time left, icon and the amount collected rising from it
    static void collector(Transform tile)
    {
        var res = part<ResourceData>("Collector", tile);
        image("Display", res.transform);
        res.barProgress = part<CustomBarModifier>("Bar", res.transform);
        res.barProgress.barImage = res.barProgress.gameObject.AddComponent<Image>();
        res.timeSpanDisplay = part<TimeSpanDisplay>("TimeLeft", res.transform);
        res.timeSpanDisplay.timeDisplay = res.timeSpanDisplay.gameObject.AddComponent<TMPro.TextMeshProUGUI>();
        res.resourceIcon = image("Icon", res.transform);
        res.oilResIcon = Sprite.CreateBlank("icon_oil");
        res.metalResIcon = Sprite.CreateBlank("icon_metal");
        res.curResIcon = Sprite.CreateBlank("icon_currency");
        res.oilResParticle = particle("OilGain");
        res.metalResParticle = particle("MetalGain");
        res.curResParticle = particle("CurrencyGain");
        res.resourceCountText = label("Amount", res.transform);
        res.resourceCountText.gameObject.SetActive(false);
        button("CollectButton", res.transform, res, "retrieve_resources");
    }

    static GameObject particle(string name)
    {
        return Engine.BuildAsset(() =>
        {
            var g = new GameObject(name);
            g.AddComponent<ObjectTimeKill>().timeBeforeDeath = 1f;
            return g;
        });
    }

    // Announcements (their window fades in; closing it lets the popups go on), the login calendar, the clouds
    static void build_login_popups(Transform overworld, MapMovementControl mapControl)
    {
        loginPopups = part<LoginPopupSequencer>("LoginPopups", overworld);
        Transform t = loginPopups.transform;
        loginPopups.tileController = tileController;

        var announcements = child("Announcements", t, false).AddComponent<AnnouncementSystem>();
        loginPopups.announcementObject = announcements.gameObject;
        announcements.mapControl = mapControl;
        var window = child("AnnouncementWindow", announcements.transform, false);
        announcements.announcementsWindow = fader(window, 0.3f);
        announcements.grid = child("Grid", window.transform);
        announcements.announcementEntry = Engine.BuildAsset(() =>
        {
            var entry = new GameObject("AnnouncementEntry").AddComponent<AnnouncementEntry>();
            entry.imageRef = entry.gameObject.AddComponent<RawImage>();
            entry.url = entry.gameObject.AddComponent<URLRedirector>();
            Ui.on(entry.gameObject.AddComponent<Button>(), entry.url, "open_url");
            return entry.gameObject;
        });
        button("DoNotShowToggle", window.transform, announcements, "toggle_checkbox");
        button("CloseButton", window.transform, announcements, "deactivate_announcements");

        var calendar = child("LoginCalendar", t, false).AddComponent<GDLoginCalendarNetworkManager>();
        loginPopups.calendarObject = calendar.gameObject;
        calendar.tileController = tileController;
        calendar.calendarDisplay = child("CalendarWindow", calendar.transform, false).AddComponent<GDLoginCalendarManager>();
        Transform days = calendar.calendarDisplay.transform;
        var sparkle = particle("ClearSparkle");
        calendar.calendarDisplay.loginSlot = new GDLoginCalendarSlot[7];
        for (int i = 0; i < 7; i++)
        {
            var slot = calendar.calendarDisplay.loginSlot[i] = part<GDLoginCalendarSlot>("Day" + (i + 1), days);
            slot.clearIcon = image("ClearIcon", slot.transform).gameObject;
            slot.clearIcon.SetActive(false);
            slot.clearParticle = sparkle;
        }
        button("CloseButton", days, days.gameObject, "SetActive", false);

        loginPopups.cloudController = part<CloudPartingController>("Clouds", t);
        loginPopups.cloudController.enabled = false;
        var c = loginPopups.cloudController;
        c.cloudLayer1 = cloud(c.transform, 1, new Vector3(-6, 0, 0));
        c.cloudLayer2 = cloud(c.transform, 2, new Vector3(6, 0, 0));
        c.cloudLayer3 = cloud(c.transform, 3, new Vector3(0, 6, 0));
        c.cloudLayer4 = cloud(c.transform, 4, new Vector3(0, -6, 0));
    }

    static TransformModifier cloud(Transform parent, int n, Vector3 drift)
    {
        var layer = image("CloudLayer" + n, parent).gameObject.AddComponent<TransformModifier>();
        layer.moveDirection = drift;
        layer.globalTransform = true;
        layer.enabled = false;
        var kill = layer.gameObject.AddComponent<ObjectTimeKill>();
        kill.timeBeforeDeath = 2f;
        kill.enabled = false;
        return layer;
    }

    // The tutorial after the first battle (CombatResultScreen posts RES_COLLECT): a pointer asks to collect a resource
    // collector, then to choose a battle (MapConfirmButton's BATTLE_SELECT_END ends it).
    static void build_tutorial(Transform overworld)
    {
        var steps = child("OverworldTutorial", overworld).transform;
        var collect = tileController.transform.Find("Tile_zone1_city_1/Collector/CollectButton").GetComponent<Button>();

        var first = step(steps, "CollectStep", "RES_COLLECT", "SELECT_BATTLE");
        first.tutorialPrimaryButton = collect;
        Ui.on(collect, first, "end_tutorial");
        var second = step(steps, "BattleStep", "SELECT_BATTLE", "");
        tutorial = new[] { first, second };
    }

    static OVTutorialSystem step(Transform parent, string name, string trigger, string next)
    {
        var s = part<OVTutorialSystem>(name, parent);
        s.tutorialTriggerMessage = trigger;
        s.nextTutorialMessage = next;
        s.buttonsToDisable = s.buttonsToEnable = new Button[0];
        s.objectsToEnable = new[] { image("Pointer", s.transform).gameObject };
        s.objectsToEnable[0].SetActive(false);
        return s;
    }
}
