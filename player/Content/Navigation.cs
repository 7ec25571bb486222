// The overworld's navigation, added to the navigator (UIScreenSwapper, with SceneObjectSwapperAccScript beside it)
// and the map camera that OverworldScene builds: the screens' templates (prefabs) the navigator makes each screen
// from, the overworld's menu whose buttons open them (OVMenuGroupActivator), the map control (MapMovementControl:
// drag, glide, bounds; Escape opens the exit menu) and the popups (PopupManager) shown over every screen.
// The card, shop, scouting and research screens are built by their content files (ArmyScreens, ShopScreen,
// ScoutingScreen, ResearchScreen); the others have their builder below: a placeholder (a back button to the overworld).
using UnityEngine;
using UnityEngine.UI;
using static OverworldParts;

public static class Navigation
{
    public const string shopWindow = "TradeWindow";     // the shop's window the overworld's shop button shows
    public static OVMenuGroupActivator menu;

    // swapper: the navigator, its overworldScreen set; mapCamera: the camera over the overworld's map
    public static void build(UIScreenSwapper swapper, Camera mapCamera)
    {
        var acc = swapper.GetComponent<SceneObjectSwapperAccScript>();
        swapper.armyScreen = ArmyScreens.build_army_screen(acc);
        swapper.rmtScreen = ShopScreen.build_shop_screen(acc);
        swapper.factoryScreen = build_factory_screen(acc);
        swapper.combatScreen = CombatScreen.build(swapper, OverworldScene.core);
        swapper.upgradeScreen = ArmyScreens.build_upgrade_screen(acc);
        swapper.collectionScreen = ArmyScreens.build_collection_screen(acc);
        swapper.recycleScreen = ArmyScreens.build_recycle_screen(acc);
        swapper.friendScreen = build_friend_screen(acc);
        swapper.scoutingScreen = ScoutingScreen.build_scouting_screen(acc);
        swapper.researchScreen = ResearchScreen.build_research_screen(acc);

        Transform overworld = swapper.overworldScreen.transform;
        menu = build_menu(overworld, acc);
        build_map(overworld, mapCamera);
        build_popups(swapper.transform.parent);
        Cards.new_card_screen(swapper.transform.parent);
    }

    public static GameObject build_factory_screen(SceneObjectSwapperAccScript acc) { return screen("FactoryScreen", acc); }
    public static GameObject build_combat_screen(SceneObjectSwapperAccScript acc) { return screen("CombatScreen", acc); }
    public static GameObject build_friend_screen(SceneObjectSwapperAccScript acc) { return OverworldSocial.friend_screen(acc); }

    static GameObject screen(string name, SceneObjectSwapperAccScript acc)
    {
        return Engine.BuildAsset(() =>
        {
            var screen = new GameObject(name);
            button("BackButton", screen.transform, acc, "switch_to_ov_screen");
            return screen;
        });
    }

    // The menu buttons (achievements, mail and settings open their windows: wired by their content)
    static OVMenuGroupActivator build_menu(Transform overworld, SceneObjectSwapperAccScript acc)
    {
        var menu = child("OVMenu", overworld).AddComponent<OVMenuGroupActivator>();
        Transform t = menu.transform;
        menu.armyButton = button("ArmyButton", t, acc, "switch_to_army_scene").gameObject;
        menu.collectionButton = button("CollectionButton", t, acc, "switch_to_collection").gameObject;
        menu.factoryButton = button("FactoryButton", t, acc, "switch_to_factory_const").gameObject;
        menu.shopButton = button("ShopButton", t, acc, "switch_to_rmtScene", shopWindow).gameObject;
        menu.friendButton = button("FriendButton", t, acc, "switch_to_friend_scene").gameObject;
        menu.scoutButton = button("ScoutButton", t, acc, "switch_to_scouting_scene").gameObject;
        button("ResearchButton", t, acc, "switch_to_research_scene");
        menu.achievementButton = button("AchievementButton", t, null, null).gameObject;
        menu.mailButton = button("MailButton", t, null, null).gameObject;
        menu.settingsButton = button("SettingsButton", t, null, null).gameObject;
        return menu;
    }

    static void build_map(Transform overworld, Camera mapCamera)
    {
        mapCamera.orthographic = true;
        mapCamera.transform.position = new Vector3(0, 0, -10);
        var map = child("Map", overworld).AddComponent<MapMovementControl>();
        map.minimumMovement = 0.01f;
        map.moveSensitivity = 1f;
        map.moveNormalizer = 7.5f;
        map.totalMoveThreshHold = 0.2f;
        map.leftThreshold = -10f; map.rightThreshold = 10f;
        map.bottomThreshold = -6f; map.topThreshold = 6f;

        map.exitMenu = child("ExitMenu", overworld);
        child("QuitButton", map.exitMenu.transform).AddComponent<ExitButton>();
        Button cancel = button("CancelButton", map.exitMenu.transform, map.exitMenu, "SetActive", false);
        cancel.onClick.AddPersistentListener(map, "set_enabled", true);
        map.exitMenu.SetActive(false);
    }

    static void build_popups(Transform parent)
    {
        var manager = child("Popups", parent).AddComponent<PopupManager>();
        var two = child("PopupWindow", manager.transform).AddComponent<PopupWindow>();
        two.displayMsg = child("Message", two.transform).AddComponent<Text>();
        two.contentHolder = child("Content", two.transform);
        two.confirmButton = button("ConfirmButton", two.transform, two, "ConfirmOption");
        two.cencelWindow = button("CancelButton", two.transform, two, "CancelOption");
        two.gameObject.SetActive(false);
        var one = child("PopupWindowSingle", manager.transform).AddComponent<PopupWindowSingle>();
        one.msgDisplay = child("Message", one.transform).AddComponent<Text>();
        one.confirmButton = button("ConfirmButton", one.transform, one, "ConfirmOption");
        one.gameObject.SetActive(false);
        manager.windowDisplay = two;
        manager.windowDisplaySingle = one;
    }
}
