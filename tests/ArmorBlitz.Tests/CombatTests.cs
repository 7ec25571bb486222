/*
 * Runs real battles through the frame loop, from the game's start-up to the result screen and
 * back. xUnit builds a new instance for each test, so the constructor resets the game before every
 * test. `start_game` then builds the core and the screen navigator and stores them in the static
 * `core` and `swapper`, so it has to run before `start_battle`. `start_battle` sets the globals
 * the battle choice sets and switches to the combat screen. `fight` carries the battle through the
 * intro and a tap until the hand is drawn, and `result` waits for the result screen.
 * `Engine.scriptExceptions` collects script errors, and the tests check that it is empty at the
 * end.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs 27, 28, 30, 32, 34, 40: battles started as the battle choice starts them (CombatInitializer.curData and the
// tile set, the combat screen made by the screen navigator from its template), run through the frame loop.
public class CombatTests
{
    /// <summary>
    /// Runs before each test: a fresh data folder and network and session statics at their first
    /// values. `core` and `swapper` are not cleared here; `start_game` or the session test
    /// overwrites them.
    /// </summary>
    public CombatTests() { GameSession.new_game(); }

    /// <summary>
    /// Holds the dictionary and bundle components; `CombatScreen.build` and
    /// `CombatScreen.offline_tester` both take it.
    /// </summary>
    internal static GameObject core;
    /// <summary>
    /// Set by `start_game`, or taken from `OverworldScene` in the session test; `start_battle` and
    /// the auto-battle test read `curScreen` from it.
    /// </summary>
    internal static UIScreenSwapper swapper;

    // The game core (bundles, dictionaries) as the loading leaves it, a player with a deck, and the overworld's navigator
    internal static void start_game(int level, params string[] deck)
    {
        Game.setup();
        core = new GameObject("GameCore");
        core.AddComponent<AssetBundleLoadManager>();
        core.AddComponent<ItemDictionary>();
        Units.add_dictionary(core);
        core.AddComponent<GeneralDictionary>();
        core.AddComponent<AnalyticsScript>();
        // One frame runs between adding the components and calling `initialize_game_loading` on
        // the unit dictionary.
        Engine.RunFrame();
        core.GetComponent<UnitDictionary>().initialize_game_loading();
        UserData.tankList = new List<UserData.TankSaveData>();
        // A single general whose level also sets the level of every tank. The deck ids become its
        // equipped save data in order, so three ids give the three-card deck that Job27 checks,
        // and `start_game(1)` with no ids gives an empty list.
        UserData.generals = new List<UserData.GeneralData> { new UserData.GeneralData { generalID = "General_USA", level = level, equippedAbilityRef = new[] { 0, 1 },
            equippedSaveData = deck.Select(id => UserData.create_new_tank(id, level)).ToList() } };
        UserData.mainDeckNum = 0;
        UserData.tileClearList = new List<UserData.MapSaveProgress>();
        UserData.initialize_item_slots();
        UserData.currency = new UserData.ResourceTracker();
        UserData.gamePaused = false;
        GameData.unlockAllTiles = false;
        // These flags are static and carry over from earlier tests; they are cleared so that
        // battles wait for taps, and the Job34 tests turn them on again.
        PlayerLogic.autoDeplayUnit = AutomaticBattleRunner.runAutomaticBattle = CombatInitializer.autoTestMode = false;

        // Every position and image field of the loading doors is filled from its own object, so
        // none of them is left null for the transition.
        var doors = new GameObject("LoadingScreen").AddComponent<TransitionDoors>();
        doors.topStartPos = doors.topEndPos = doors.botStartPos = doors.botEndPos = doors.gameObject;
        doors.topDoor = doors.botDoor = doors.gearLeft = doors.gearRight = doors.gameObject.AddComponent<Image>();
        doors.clang = doors.gameObject.AddComponent<AudioSource>();
        doors.sparkEffects = new GameObject[0];
        swapper = new GameObject("Screens").AddComponent<UIScreenSwapper>();
        // `start_battle` reaches `switch_to_combat_scene` through this component, so it needs the
        // swapper reference.
        swapper.gameObject.AddComponent<SceneObjectSwapperAccScript>().uiScreenSwapper = swapper;
        swapper.loadingScreen = doors;
        swapper.overworldScreen = new GameObject("Overworld");
        // Built last, because it needs both the finished swapper and the core.
        swapper.combatScreen = CombatScreen.build(swapper, core);
    }

    /// <summary>
    /// Takes the name of the tile's battle at a zero-based index from `CombatMaps` and loads the
    /// `CombatData` prefab of that name from the combat_data bundle.
    /// </summary>
    internal static CombatData battle(string tile, int index)
    {
        string name = CombatMaps.tile_battles(tile)[index];
        return ((GameObject)AssetBundleLoadManager.bundleManager.load_resource_obj("combat_data", "Assets/Prefabs/InGameObject/CombatData", name)).GetComponent<CombatData>();
    }

    // What the battle choice sets (TileData.select_tile, MapConfirmButton, FriendTankRentWindow) before the combat screen opens
    internal static CombatInitializer start_battle(string tile, int index)
    {
        UserData.initialize_tile_clear_dictionary();
        UserData.save_new_tile(tile);
        GameData.curTileID = tile;
        // The stored battle index is one-based, so index 0 is stored as 1.
        GameData.curCombatIndex = index + 1;
        CombatInitializer.curData = battle(tile, index);
        UserData.combatNameRef = CombatResultScreen.battleName = CombatInitializer.curData.name;
        swapper.GetComponent<SceneObjectSwapperAccScript>().switch_to_combat_scene();
        // The switch to the combat screen goes through the loading screen, so it gets up to 60
        // frames for `curScreen` to appear; the `CombatInitializer` is then looked up under that
        // screen.
        Assert.True(Engine.RunUntil(() => swapper.curScreen != null, 60));
        return swapper.curScreen.GetComponentInChildren<CombatInitializer>();
    }

    internal static void tap()
    {
        // The press and the release are both set before the two frames run.
        Input.SetMouseButton(0, true);
        Input.SetMouseButton(0, false);
        Engine.RunFrames(2);
    }

    // Through the intro and the tap that starts the battle, until the hand is drawn
    internal static CombatBaseScript fight(string tile, int index)
    {
        var init = start_battle(tile, index);
        // Waits up to 120 frames for the intro's first sequence, because Job27 shows the battle
        // script stays disabled until a tap after that point.
        Assert.True(Engine.RunUntil(() => init.combatPrepAnimation.loadingSequence1Ended, 120));
        tap();
        // The battle script is read from the static on `CombatInitializer` only after the tap.
        var cb = CombatInitializer.combatScript;
        // Up to 300 frames for the state to reach `COMBAT`, which is when the hand has been drawn.
        Assert.True(Engine.RunUntil(() => cb.currentGameState == CombatBaseScript.GameState.COMBAT, 300));
        return cb;
    }

    internal static CombatResultScreen result(CombatBaseScript cb, int maxFrames)
    {
        // Waits until the result UI object is active, within the frame budget the caller gives.
        Assert.True(Engine.RunUntil(() => cb.combatResultUI.gameObject.activeSelf, maxFrames));
        return cb.combatResultUI;
    }

    [Fact]
    public void Job27_battle_starts_with_map_generals_and_turrets_placed_intro_played_and_a_tap()
    {
        start_game(5, "M4_Sherman", "M5_Stuart", "KV_1");
        var init = start_battle("city_1", 0);
        // After two frames the map, the generals and the turrets are placed, but the battle script
        // is still disabled.
        Engine.RunFrames(2);
        var cb = CombatInitializer.combatScript;
        Assert.Equal("Map_Plains(Clone)", cb.name);
        Assert.False(cb.enabled);
        // The player's general stands at z 31 and the enemy's at z -57; Job28 measures the march
        // against these values and Job30 the drop point.
        Assert.Equal(new Vector3(0, 0, 31), cb.p1General.transform.position);
        Assert.Equal(new Vector3(0, 0, -57), cb.p3General.transform.position);
        Assert.Equal("Gen. Walker", ((BaseGeneral)cb.p1General).generalName);
        Assert.Equal("Gen. Volkov", ((BaseGeneral)cb.p3General).generalName);
        Assert.Equal(new[] { "Turret", "Turret" }, cb.Player1List.Select(u => u.name));
        // Sorted, because this test does not assert the order of the enemy list.
        Assert.Equal(new[] { "Mine", "Turret" }, cb.Player3List.Select(u => u.name).OrderBy(n => n));
        Assert.Equal(3, cb.p1Logic.deckSize);
        Assert.Equal(4, cb.p3Logic.deckSize);
        Assert.True(init.combatAudioController.audioRefs[0].isPlaying);

        var intro = init.combatPrepAnimation;
        Assert.True(intro.enabled);
        Assert.Equal("General_USSR_full", intro.enemyPortrait.sprite.name);
        Assert.True(Engine.RunUntil(() => intro.loadingSequence1Ended, 120));
        // One more second passes with the script still disabled, which shows the battle waits for
        // the tap rather than for time.
        Engine.RunSeconds(1);
        Assert.False(cb.enabled);
        tap();
        // The intro object is destroyed after the tap, and Unity's null comparison reports a
        // destroyed object as null.
        Assert.True(Engine.RunUntil(() => intro == null, 120));
        Assert.True(cb.enabled);
        Assert.Equal(CombatBaseScript.GameState.COMBAT_PREP, cb.currentGameState);
        Assert.True(Engine.RunUntil(() => cb.currentGameState == CombatBaseScript.GameState.COMBAT, 60));
        Assert.Equal(3, cb.p1Logic.handList.Count);
        Assert.Empty(Engine.scriptExceptions);
    }

    // A battle map without an environment prefab of its own
    static void map_without_environment()
    {
        ((GameObject)AssetBundleLoadManager.bundleManager.load_resource_obj(CombatMaps.mapPackage, "", CombatMaps.mapName)).GetComponent<CombatBaseScript>().environmentName = "";
    }

    [Fact]
    public void Job27_a_map_without_an_environment_of_its_own_starts_all_the_same()
    {
        start_game(5, "M4_Sherman");
        // Sets `environmentName` to empty on the map object the bundle returns, before the battle
        // loads the map.
        map_without_environment();
        var cb = fight("city_1", 0);
        Assert.Null(swapper.curScreen.GetComponentInChildren<CombatInitializer>().environmentObj);
        // One card in hand, from the one-tank deck.
        Assert.Equal(1, cb.p1Logic.handList.Count);
        Assert.Empty(Engine.scriptExceptions);
    }

    [Fact]
    public void Job28_units_march_target_and_fire_and_the_enemy_general_falls_to_a_win()
    {
        // A level-30 deck, so the player's side wins the battle.
        start_game(30, "M5_Stuart", "SU_100", "Wespe");
        var cb = fight("city_1", 0);
        // Turned on only after `COMBAT` is reached, so from then on units are deployed without
        // taps.
        PlayerLogic.autoDeplayUnit = true;
        var seen = new HashSet<string>();
        var hurt = new HashSet<CharacterBaseBehavior>();
        // Starts at the player general's z of 31 and only goes down; only units that have
        // `unitData` are counted.
        float furthest = 31;
        // For up to 3000 frames, each frame records the warhead types present, every unit below
        // its maximum HP and the lowest z reached.
        var res = Engine.RunUntil(() =>
        {
            foreach (var w in Object.FindObjectsOfType<BaseWarhead>()) seen.Add(w.GetType().Name);
            foreach (var u in cb.Player1List.Concat(cb.Player3List)) if (u.combatData.hp < u.combatData.maxHp) hurt.Add(u);
            foreach (var u in cb.Player1List) if (u.unitData != null) furthest = System.Math.Min(furthest, u.transform.position.z);
            return cb.currentGameState == CombatBaseScript.GameState.COMBAT_END;
        }, 3000);
        Assert.True(res);
        // The units must pass z -30 on their way towards the enemy general at -57.
        Assert.True(furthest < -30, "units marched to " + furthest);
        Assert.Contains("BaseWarhead", seen);
        Assert.Contains("AOEWarhead", seen);
        Assert.Contains("MultiEffectWarhead", seen);
        Assert.Contains(hurt, u => u.playerOwner == 1);
        Assert.Contains(hurt, u => u.playerOwner == 3);
        Assert.True(cb.p3General.combatData.hp <= 0);
        Assert.True(cb.p1General.combatData.hp > 0);
        var r = result(cb, 90);
        Assert.True(r.victoryDisplay.activeSelf);
        Assert.False(r.defeatDisplay.activeSelf);
        Assert.Empty(Engine.scriptExceptions);
    }

    [Fact]
    public void Job30_the_AI_plays_the_cards_of_its_deck_and_they_drop_in()
    {
        start_game(1, "M5_Stuart");
        var cb = fight("city_1", 1);
        var ai = (SimpleAILogic)cb.p3Logic;
        // The expected names are each enemy deck unit id plus "_Model(Clone)", sorted, to compare
        // with the names of the spawned objects.
        var deck = CombatInitializer.curData.EnemyDeck.GetComponent<DeckData>().modifiedDeckData.unitIDList.Select(e => e.unitID + "_Model(Clone)").OrderBy(n => n);
        var dropped = new Dictionary<CharacterBaseBehavior, Vector3>();
        bool meteor = false;
        // For up to 1800 frames, records the first position of each enemy unit with `unitData`
        // until four have been seen; `meteor` stays true once any `ParticleImpactSpawner` has
        // existed.
        Assert.True(Engine.RunUntil(() =>
        {
            meteor |= Object.FindObjectOfType<ParticleImpactSpawner>() != null;
            foreach (var u in cb.Player3List) if (u.unitData != null && !dropped.ContainsKey(u)) dropped[u] = u.transform.position;
            return dropped.Count == 4;
        }, 1800));
        Assert.True(meteor);
        // An empty hand and an empty deck mean all four cards were played.
        Assert.Equal(0, ai.handList.Count + ai.deckSize);
        Assert.Equal(deck, dropped.Keys.Select(u => u.name).OrderBy(n => n));
        // The precision argument 0 rounds both values to whole numbers, so each unit dropped at
        // about z -57, the enemy general's row.
        Assert.All(dropped.Values, p => Assert.Equal(-57, p.z, 0));
        Assert.Empty(Engine.scriptExceptions);
    }

    // A new player, named, on the overworld of a session with the server
    [Fact]
    public void Job32_the_result_gives_experience_credits_a_drop_and_progress_saves_and_leads_back_to_the_overworld()
    {
        using (var game = new GameSession())
        {
            Assert.True(game.start());
            var window = OverworldScene.nameCreationWindow.GetComponent<UserNameCreationWindow>();
            window.inputField.text = "Tester";
            window.confirm_character_creation();
            // Waits until the SAVE_DATA tasks queued by character creation have run.
            Assert.True(GameSession.tasks_done("SAVE_DATA"));
            // The navigator comes from the overworld scene here, not from `start_game`.
            swapper = OverworldScene.swapper;
            var general = UserData.generals[0];
            general.level = 5;
            // The general is set to 10 points short of `get_exp_value(5, 3)`.
            general.experience = BaseUnitStat.get_exp_value(5, 3) - 10;
            // Each entry is read into a local, changed and stored back, and the general is stored
            // back the same way.
            for (int i = 0; i < general.equippedSaveData.Count; i++)
            {
                var tank = general.equippedSaveData[i];
                tank.level = 5;         // the first just short of its next level
                // Only the first tank is set 10 short of the threshold for its unit's rarity; the
                // others start at 0.
                tank.experience = i > 0 ? 0 : BaseUnitStat.get_exp_value(5, UnitDictionary.unitDictionaryRef.get_unit_data(tank.tankID).myData.rarity) - 10;
                general.equippedSaveData[i] = tank;
            }
            UserData.generals[0] = general;
            // Credits and the count of owned tanks and items are taken before the battle, to
            // compare after it.
            int credits = UserData.currency.curResourceCount, owned = UserData.tankList.Count + UserData.OffensiveItems.Count + UserData.DefensiveItems.Count;

            var cb = fight("city_1", 0);
            // Setting the enemy general's HP to 0 ends the battle with a win.
            cb.p3General.combatData.hp = 0;
            var r = result(cb, 120);
            // One second for the rewards to be applied.
            Engine.RunSeconds(1);
            int gain = CombatInitializer.curData.GetEXP(1);
            // A gain of 118: the general and the first tank were 10 short, so both reach level 6
            // with 108 left over, while the other tanks stay at level 5 with 118.
            Assert.Equal(118, gain);
            Assert.Equal(6, UserData.generals[0].level);
            Assert.Equal(gain - 10, UserData.generals[0].experience);
            Assert.Equal("Lv.6", r.generalLevelDisplay.text);
            var deck = UserData.generals[0].equippedSaveData;
            Assert.Equal(6, deck[0].level);
            Assert.Equal(gain - 10, deck[0].experience);
            Assert.All(deck.Skip(1), t => Assert.True(t.level == 5 && t.experience == gain));
            Assert.Equal(deck.Count, r.cardResultHolder.transform.childCount);
            Assert.Equal(credits + 200, UserData.currency.curResourceCount);
            Assert.Equal("+200", r.coinGainText.text);
            Assert.Equal(1, UserData.tileClearList.Single(t => t.mapID == "city_1").clearProgress);
            // Exactly one new tank or item from the drop, and exactly one of the card or item
            // displays is shown.
            Assert.Equal(owned + 1, UserData.tankList.Count + UserData.OffensiveItems.Count + UserData.DefensiveItems.Count);
            Assert.True(r.cardDisplay.activeSelf != r.itemDisplay.activeSelf);

            Assert.True(GameSession.tasks_done("SAVE_DATA"));
            var save = SimpleJSON.JSON.Parse(game.server.Service.state.players[UserData.userEmail].saveData);
            Assert.Equal("6", save["deckList"][0]["level"].Value);
            Assert.Equal((credits + 200).ToString(), save["curCurrencyCount"].Value);

            var screen = swapper.curScreen;
            // Exits, then waits until the overworld is active and the destroyed combat screen
            // compares as null; after that no units remain and the overworld camera is the main
            // camera.
            r.exitButton.OnPointerClick(null);
            Assert.True(GameSession.run_until(() => GameSession.in_overworld() && screen == null));
            Assert.Null(swapper.curScreen);
            Assert.Empty(Object.FindObjectsOfType<CharacterBaseBehavior>());
            Assert.Equal("OverworldCamera", Camera.main.name);
            Assert.Empty(Engine.scriptExceptions);
        }
    }

    [Fact]
    public void Job34_the_automatic_battle_runner_repeats_the_battle_with_auto_deploy()
    {
        start_game(30, "M5_Stuart", "BT_7");
        var cb = fight("city_1", 0);
        cb.p3General.combatData.hp = 0;
        var r = result(cb, 120);
        // Clicking the runner's button turns on `runAutomaticBattle`, and the next battle then
        // turns on auto-deploy.
        r.GetComponentInChildren<AutomaticBattleRunner>().GetComponent<Button>().OnPointerClick(null);
        Assert.True(AutomaticBattleRunner.runAutomaticBattle);
        var first = swapper.curScreen;
        // Waits up to 400 frames for the old screen to be destroyed and a new one to open; any
        // script exceptions are listed in the failure message.
        Assert.True(Engine.RunUntil(() => first == null && swapper.curScreen != null, 400), string.Join("\n", Engine.scriptExceptions));
        Assert.True(PlayerLogic.autoDeplayUnit);
        var init = swapper.curScreen.GetComponentInChildren<CombatInitializer>();
        Assert.True(Engine.RunUntil(() => init.combatPrepAnimation.loadingSequence1Ended, 120));
        tap();
        cb = CombatInitializer.combatScript;
        // Both cards get deployed with no tap after the start.
        Assert.True(Engine.RunUntil(() => cb.Player1List.Count(u => u.unitData != null) == 2, 600));
        Assert.Empty(Engine.scriptExceptions);
    }

    [Fact]
    public void Job34_the_offline_combat_tester_and_the_unit_tester_run_their_battles()
    {
        // An empty deck; the tester sets the general from the PlayerDeck data, as the asserts on
        // its tanks show.
        start_game(1);
        var deck = ((GameObject)AssetBundleLoadManager.bundleManager.load_resource_obj("deckdata", "", "PlayerDeck")).GetComponent<DeckData>();
        Object.Instantiate(CombatScreen.offline_tester(core, battle("city_1", 0), deck));
        var tester = Object.FindObjectOfType<OfflineCombatTester>();
        Assert.True(Engine.RunUntil(() => tester.combatPrepAnimation != null && tester.combatPrepAnimation.loadingSequence1Ended, 120));
        Assert.Equal("General_USA", UserData.generals[0].generalID);
        Assert.Equal(new[] { "M4_Sherman", "M5_Stuart", "KV_1" }, UserData.generals[0].equippedSaveData.Select(t => t.tankID));
        tap();
        var cb = OfflineCombatTester.combatScript;
        Assert.True(Engine.RunUntil(() => cb.currentGameState == CombatBaseScript.GameState.COMBAT, 300));
        PlayerLogic.autoDeplayUnit = true;
        // Up to 900 frames until each side has at least one deployed unit.
        Assert.True(Engine.RunUntil(() => cb.Player1List.Count(u => u.unitData != null) > 0 && cb.Player3List.Count(u => u.unitData != null) > 0, 900));

        // A unit bench running M4_Sherman with a test duration of 5.
        var bench = new GameObject("UnitTester").AddComponent<UnitTesterScript>();
        bench.charUnitData = UnitDictionary.unitDictionaryRef.get_unit_data("M4_Sherman");
        bench.testDuration = 5;
        Engine.RunFrame();
        // Waits until both models are at 1 HP; the first model is then expected to be in `ATTACK`.
        Assert.True(Engine.RunUntil(() => bench.char1Model.combatData.hp == 1 && bench.char2Model.combatData.hp == 1, 600));
        Assert.Equal(CharacterBaseBehavior.CharacterState.ATTACK, bench.char1Model.myState);
        Assert.Empty(Engine.scriptExceptions);
    }

    [Fact]
    public void Job34_the_offline_combat_tester_starts_a_map_without_an_environment_of_its_own()
    {
        start_game(1);
        map_without_environment();
        var deck = ((GameObject)AssetBundleLoadManager.bundleManager.load_resource_obj("deckdata", "", "PlayerDeck")).GetComponent<DeckData>();
        Object.Instantiate(CombatScreen.offline_tester(core, battle("city_1", 0), deck));
        var tester = Object.FindObjectOfType<OfflineCombatTester>();
        Assert.True(Engine.RunUntil(() => tester.combatPrepAnimation != null && tester.combatPrepAnimation.loadingSequence1Ended, 120));
        // The offline tester also leaves the environment object null when the map has no
        // environment of its own.
        Assert.Null(tester.environmentObj);
        Assert.Empty(Engine.scriptExceptions);
    }

    [Fact]
    public void Job40_the_level_editor_tools_run_over_the_battles_and_tiles()
    {
        start_game(1);
        var tools = new GameObject("LevelEditor");
        // Returns the battle data in tile order: the tutorial tile, then city_1, then plains_2;
        // the chapter numbers show six battles in chapter 1 and two in chapter 2.
        var battles = tools.AddComponent<CombatDataConversionTool>().update_map_name_storage();
        Assert.Equal(CombatMaps.tile_battles(CombatMaps.tutorialTile).Concat(CombatMaps.tile_battles("city_1")).Concat(CombatMaps.tile_battles("plains_2")), battles.Select(c => c.name));
        Assert.Equal(new[] { 1, 1, 1, 1, 1, 1, 2, 2 }, battles.Select(c => c.chapterNum));
        // Only city_1 and plains_2 are converted; each lists the battle names from `CombatMaps`
        // and has no `CombatData` attached.
        var tiles = tools.AddComponent<TileDataModifierTool>().convert_all_tile_data().Select(o => ((GameObject)o).GetComponent<TileData>()).ToList();
        Assert.Equal(new[] { "city_1", "plains_2" }, tiles.Select(t => t.name));
        Assert.All(tiles, t => Assert.Equal(CombatMaps.tile_battles(t.name), t.combatDataNameList));
        Assert.All(tiles, t => Assert.Null(t.combatData));
        var ids = tools.AddComponent<UnitCreationTool>();
        // A counter of 42 gives "T00000042": a T followed by the counter padded with zeros to
        // eight digits.
        ids.curUnitCounter = 42;
        Assert.Equal("T00000042", ids.get_unit_id());
    }
}
