// Achievements and events. register(): the lifetime achievements' tiers (AchievementData.achievementRTD, one entry per
// AchieveType). build(): on the game core the services the windows use (IconDictionary, CustomTimeManager, the
// DROPTABLE and achievement-log network managers, Google Play achievements, sharing); the achievement banner
// (AchievementPopup); the achievements window the menu's button opens: today's achievements from the server
// (AchievementsNetworkManager → AchievementsInitializer), the lifetime list (AchievementDisplayLink), the event tab
// (AchievementEventNetworkManager, AchievementEventManager, AchievementEventScoreDisplay, the mileage exchange
// GDMileageSystem), the Google Play achievements button and the share button.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static OverworldParts;

public static class OverworldAchievements
{
    /// <summary>
    /// Built by build with child's false flag; the menu's achievement button shows it and the close
    /// button hides it again.
    /// </summary>
    public static GameObject window;
    /// <summary>
    /// The banner lives directly on the canvas rather than in the window, so it can show while the
    /// window is closed.
    /// </summary>
    public static AchievementPopup banner;

    // Title, then per tier: requirement, reward, amount (in AchieveType order)
    static readonly object[][] lifetime =
    {
        new object[] { "Battle Hardened", 1, "OIL", 100, 10, "CURRENCY", 500, 50, "CORES", 5 },
        new object[] { "Rising Star", 5, "METAL", 200, 10, "CORES", 5 },
        new object[] { "Collector", 5, "OIL", 200, 20, "BLUEPRINT", 3 },
        new object[] { "Quartermaster", 5, "METAL", 200 },
        new object[] { "Mechanic", 5, "CURRENCY", 500 },
        new object[] { "Oil Baron", 1000, "METAL", 300, 10000, "CORES", 10 },
        new object[] { "Steel Works", 1000, "OIL", 300 },
        new object[] { "Treasurer", 5000, "OIL", 300 },
    };

    /// <summary>
    /// Each ID becomes one IconDictionary entry whose sprite is a blank named by that same ID.
    /// </summary>
    static readonly string[] icons = { "achievement_fallback", "OIL", "METAL", "CURRENCY", "CORES", "BLUEPRINT", "M4_Sherman", "UNIT5TIER" };

    public static void register()
    {
        // A new list replaces any earlier one, so calling register again rebuilds the tiers rather
        // than appending duplicates.
        AchievementData.achievementRTD = new List<AchievementData.Achievements>();
        for (int i = 0; i < lifetime.Length; i++)
        {
            // The achievement type is the row's index, so the rows above must stay in AchieveType
            // order: moving a row changes which type its tiers belong to.
            var a = new AchievementData.Achievements { title = (string)lifetime[i][0], icon = Sprite.CreateBlank("achievement_" + i), achievementType = (AchievementData.AchieveType)i };
            // After the title, each row must hold whole triples; k walks them. For example, Battle
            // Hardened has ten entries, so k is 1, 4 and 7, giving three tiers: 1 for 100 OIL, 10
            // for 500 CURRENCY and 50 for 5 CORES, the first described as "Reach 1 for 100 OIL".
            for (int k = 1; k < lifetime[i].Length; k += 3)
                a.tiers.Add(new AchievementData.AchievementTier { requirement = (int)lifetime[i][k], rewardID = (string)lifetime[i][k + 1], rewardCount = (int)lifetime[i][k + 2],
                    description = "Reach " + lifetime[i][k] + " for " + lifetime[i][k + 2] + " " + lifetime[i][k + 1] });
            AchievementData.achievementRTD.Add(a);
        }
    }

    /// <summary>
    /// Navigation.build must already have run, because the end of this method wires
    /// Navigation.menu's achievement button.
    /// </summary>
    public static void build(Transform canvas, GameObject core)
    {
        var dictionary = core.AddComponent<IconDictionary>();
        dictionary.iconList = new List<IconDictionary.IconItem>();
        foreach (var id in icons) dictionary.iconList.Add(new IconDictionary.IconItem { iconID = id, iconSprite = Sprite.CreateBlank(id) });
        core.AddComponent<CustomTimeManager>();
        core.AddComponent<DropTableNetworkManager>();
        core.AddComponent<AchievementsLogNetworkManager>();
        core.AddComponent<GPGAchievementManager>();
        core.AddComponent<PELTATOR_SocialSystem>();

        // The banner's own object is its canvas; it is given ShownPosition, placed at y -120, and
        // a 0.3 second slide duration.
        banner = part<AchievementPopup>("AchievementBanner", canvas);
        banner.bannerCanvas = banner.gameObject;
        banner.displayIcon = image("Icon", banner.transform);
        banner.displayTitle = label("Title", banner.transform);
        banner.displayDesc = label("Description", banner.transform);
        banner.newPositionObject = child("ShownPosition", canvas);
        banner.newPositionObject.transform.position = new Vector3(0, -120, 0);
        banner.slideDuration = 0.3f;

        window = child("Achievements", canvas, false);
        Transform t = window.transform;
        var daily = window.AddComponent<AchievementsNetworkManager>();
        // The daily network manager keeps a reference to the initializer it hands today's
        // achievements to.
        var list = daily.achievementsInitializer = window.AddComponent<AchievementsInitializer>();
        list.dailyResetTimer = part<TimeSpanDisplay>("ResetTimer", t);
        list.dailyResetTimer.timeDisplay = list.dailyResetTimer.gameObject.AddComponent<TextMeshProUGUI>();
        // A single row prefab serves the daily grid, the lifetime list and the event list.
        list.achievementPrefab = row();
        list.dailyAchievementGrid = part<GridLayoutGroup>("DailyGrid", t);
        list.oilSprite = Sprite.CreateBlank("icon_oil");
        list.currencySprite = Sprite.CreateBlank("icon_currency");
        list.blueprintSprite = Sprite.CreateBlank("icon_blueprint");
        list.coreSprite = Sprite.CreateBlank("icon_cores");
        // These two boundaries, at y 1000 and y -1000, are shared with the lifetime list and the
        // event list below.
        list.topBoundary = bound("Top", t, 1000);
        list.bottomBoundary = bound("Bottom", t, -1000);

        // The lifetime list reuses the daily list's oil, currency and core sprites and adds a
        // metal sprite of its own.
        var local = child("LifetimeList", t, false).AddComponent<AchievementDisplayLink>();
        local.achievementPrefab = list.achievementPrefab;
        local.spawnLocation = part<GridLayoutGroup>("Grid", local.transform);
        local.oilSpriteRef = list.oilSprite;
        local.metalSpriteRef = Sprite.CreateBlank("icon_metal");
        local.currencySpriteRef = list.currencySprite;
        local.coreSpriteRef = list.coreSprite;
        local.topBoundary = list.topBoundary;
        local.bottomBoundary = list.bottomBoundary;
        button("LifetimeTab", t, local, "custom_enable");

        build_event_tab(t, list);
        button("GooglePlayButton", t, window.AddComponent<GooglePlayServicesUIButton>(), "OpenAchievementUI");
        var share = window.AddComponent<PELTATOR_ShareScreen>();
        share.caption = "Armor Blitz";
        share.message = "My achievements in Armor Blitz!";
        button("ShareButton", t, share, "TakeScreenCap");
        button("CloseButton", t, window, "SetActive", false);

        // Two listeners on the same button: the first shows the window and the second asks the
        // daily network manager to display today's achievements.
        var open = Navigation.menu.achievementButton.GetComponent<Button>();
        Ui.on(open, window, "SetActive", true);
        Ui.on(open, daily, "DisplayDailyAchievement");
    }

    // The event: its manager fetches the event when the window first opens; the tab shows its levels and the score
    static void build_event_tab(Transform t, AchievementsInitializer list)
    {
        // The event manager's object is created with no false flag, unlike the lists beside it.
        child("Event", t).AddComponent<AchievementEventNetworkManager>().eventActive = true;
        var events = child("EventList", t, false).AddComponent<AchievementEventManager>();
        events.achievementPrefab = list.achievementPrefab;
        events.grid = child("Grid", events.transform);
        events.topBoundary = list.topBoundary;
        events.botBoundary = list.bottomBoundary;
        events.gameObject.AddComponent<AchievementEventScoreDisplay>().scoreDisplay = part<Text>("Score", events.transform);
        // The event tab only activates the event list.
        button("EventTab", t, events.gameObject, "SetActive", true);

        // The mileage exchange sits inside the event list; its two buttons ask for the regular
        // drop and the exclusive drop.
        var mileage = part<GDMileageSystem>("Mileage", events.transform);
        mileage.barDisplay = part<CustomBarModifier>("Bar", mileage.transform);
        mileage.barDisplay.barImage = mileage.barDisplay.gameObject.AddComponent<Image>();
        mileage.mileageDisplay = part<Text>("Points", mileage.transform);
        mileage.stage1Btn = button("RegularDrop", mileage.transform, mileage, "GetRegDrop");
        mileage.stage2Btn = button("ExclusiveDrop", mileage.transform, mileage, "GetExclusiveDrop");
    }

    static RectTransform bound(string name, Transform parent, float y)
    {
        // The RectTransform is fetched from the new child and placed in world space at x 0 and the
        // given y.
        var b = child(name, parent).GetComponent<RectTransform>();
        b.position = new Vector3(0, y, 0);
        return b;
    }

    // An achievement's row: title, description, progress, reward and its bar
    static AchievementDisplay row()
    {
        // Built once as an asset; every list instantiates it, so each field here must be wired
        // before the lambda returns.
        return Engine.BuildAsset(() =>
        {
            var r = new GameObject("AchievementRow").AddComponent<AchievementDisplay>();
            Transform t = r.transform;
            r.title = label("Title", t);
            r.description = label("Description", t);
            r.playersProgress = label("Progress", t);
            r.rewardCount = label("RewardCount", t);
            r.icon = image("Icon", t);
            r.rewardIcon = image("RewardIcon", t);
            r.bar = part<AchievementDisplay.ProgressBar>("Bar", t);
            r.bar.fillImage = r.bar.gameObject.AddComponent<Image>();
            return r;
        });
    }
}
