/*
 * Drives battles through simulated mouse presses and touches, then checks the hand, HUD, camera,
 * pause and tutorial flow against the game state. Every battle starter (fight, tutorial_battle,
 * and overworld_battle through choose_battle and through_intro) stores the running
 * CombatBaseScript and its player logic in the static cb and p1. The card, deploy and enemy
 * helpers read those fields, so a test must start a battle before it touches cards or units. Each
 * gesture helper sets Input and then runs engine frames itself, so the next assertion already sees
 * the gesture's effect.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs 29, 31, 33: the player's hand and touches, the battle HUD and the combat tutorial, in battles started as the
// player starts them (CombatTests), with Input set as a touch sets it; and the rules they rest on.
public class BattleUITests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so this constructor resets the game session
    /// before every test.
    /// </summary>
    public BattleUITests() { GameSession.new_game(); }

    /// <summary>
    /// Shared by the static helpers and overwritten by whichever battle starter ran last.
    /// </summary>
    static CombatBaseScript cb;
    static PlayerLogic p1;

    /// <summary>
    /// Cards and ability slots are drawn for the UI camera, so their screen point comes from
    /// CombatInitializer.uiCamAcc rather than Camera.main.
    /// </summary>
    static Vector3 on_ui(GameObject go) { return CombatInitializer.uiCamAcc.WorldToScreenPoint(go.transform.position); }
    static Vector3 on_field(Vector3 world) { return Camera.main.WorldToScreenPoint(world); }
    /// <summary>
    /// Press, move and release each run frames after setting Input, so the game sees the down, drag
    /// and up states in separate frames; move runs two frames before the release follows.
    /// </summary>
    static void press(Vector3 screen) { Input.SetMousePosition(screen); Input.SetMouseButton(0, true); Engine.RunFrame(); }
    static void move(Vector3 screen) { Input.SetMousePosition(screen); Engine.RunFrames(2); }
    static void release() { Input.SetMouseButton(0, false); Engine.RunFrame(); }
    static void tap(Vector3 screen) { press(screen); release(); }
    /// <summary>
    /// The start is already a screen point, while the end is a ground point converted through the
    /// main camera.
    /// </summary>
    static void drag(Vector3 from, Vector3 ground) { press(from); move(on_field(ground)); release(); }
    /// <summary>
    /// Matches on the portrait sprite's name prefix and returns the first such card, or null when
    /// none is left in the hand.
    /// </summary>
    static GameObject card(string id) { return p1.handList.FirstOrDefault(c => c.GetComponent<CombatTankCard>().portraitDisplay.sprite.name.StartsWith(id)); }
    static CharacterBaseBehavior deploy(string id, float x)
    {
        // Counts the units before the drop, so the wait below succeeds only once the list grows;
        // the newest entry is then taken as the deployed unit.
        int count = cb.Player1List.Count;
        drag(on_ui(card(id)), new Vector3(x, 0, 0));
        // Allows up to 90 frames for the drop to spawn the unit, so a refused drop fails the
        // assertion here.
        Assert.True(Engine.RunUntil(() => cb.Player1List.Count > count, 90));
        return cb.Player1List.Last();
    }
    /// <summary>
    /// All touches share screen y 300; only x, the delta and the phase vary between calls.
    /// </summary>
    static Touch touch(float x, Vector2 delta, TouchPhase phase) { return new Touch { position = new Vector2(x, 300), deltaPosition = delta, phase = phase }; }

    static void fight(params string[] deck)
    {
        // Starts at level 5 with the given deck, then plays the "city_1" battle at index 0; the
        // hand must settle before card positions are used.
        CombatTests.start_game(5, deck);
        cb = CombatTests.fight("city_1", 0);
        p1 = (PlayerLogic)cb.p1Logic;
        cards_in_hand();
    }
    // Until the drawn cards have slid into their slots
    static void cards_in_hand() { Assert.True(Engine.RunUntil(() => p1.handList.All(c => c.transform.position.x > -9 && c.GetComponent<UIUnitIconAnimation>().PositionSet), 120)); }
    // An enemy unit on the field where it is placed (as the AI's units are spawned), standing still
    static CharacterBaseBehavior enemy(float x, float z)
    {
        // Builds a KV_1 at level 1 with skin 0 at (x, 0, z) and spawns it into the p3 zone.
        var data = UnitDictionary.unitDictionaryRef.get_unit_data("KV_1");
        var u = ((GameObject)Object.Instantiate(data.get_unit_skin(0), new Vector3(x, 0, z), Quaternion.identity)).GetComponent<CharacterBaseBehavior>();
        u.set_combat_data(data, 1);
        cb.spawn_unit(u, cb.p3SpawnZone, false);
        // Speed 0 keeps it in place and 100000 hp keeps it alive, so shots land on a fixed spot
        // and damage is read against a known maximum.
        u.combatData.moveSpeed = 0;
        u.combatData.hp = u.combatData.maxHp = 100000;
        // Gives the unit an HP bar through p3Logic; the HUD test reads the damage numbers from
        // that bar.
        cb.p3Logic.set_hp_bar(u.gameObject);
        return u;
    }
    // A tutorial battle, chosen as MapConfirmButton_PVE chooses a battle (its name in UserData.combatNameRef), through the intro's tap
    static void tutorial_battle(int index)
    {
        // For example, index 1 gives "0_Tutorial Battle_1" and curCombatIndex 2.
        string name = "0_Tutorial Battle_" + index;
        UserData.combatNameRef = name;
        GameData.curCombatIndex = index + 1;
        // Loads the battle's CombatData from the "combat_data" bundle by that name and sets it
        // before the scene switch.
        CombatInitializer.curData = ((GameObject)AssetBundleLoadManager.bundleManager.load_resource_obj("combat_data", "Assets/Prefabs/InGameObject/CombatData", name)).GetComponent<CombatData>();
        // Keeps the previous screen so the wait below can tell the newly opened combat screen from
        // it.
        var old = CombatTests.swapper.curScreen;
        CombatTests.swapper.GetComponent<SceneObjectSwapperAccScript>().switch_to_combat_scene();
        Assert.True(Engine.RunUntil(() => CombatTests.swapper.curScreen != null && CombatTests.swapper.curScreen != old, 60));
        var init = CombatTests.swapper.curScreen.GetComponentInChildren<CombatInitializer>();
        // Waits for the intro's first loading sequence to end before the tap that starts the
        // battle; the battle script is read only after that tap.
        Assert.True(Engine.RunUntil(() => init.combatPrepAnimation.loadingSequence1Ended, 120));
        CombatTests.tap();
        cb = CombatInitializer.combatScript;
        p1 = (PlayerLogic)cb.p1Logic;
        // The tutorial battles start with two cards in hand.
        Assert.True(Engine.RunUntil(() => p1.handList.Count == 2, 120));
        cards_in_hand();
    }

    // A new player's battle chosen on the overworld as the player chooses it: the tile, the briefing's battle, the start
    // (no friends: no tank to rent), the intro's tap
    internal static void overworld_battle(GameSession game, string tile, int index)
    {
        // Starts from a reset overworld as a new player who picks "Cadet".
        OverworldTests.reset();
        OverworldTests.play(game, "Cadet");
        choose_battle(tile, index);
    }
    internal static void choose_battle(string tile, int index)
    {
        OverworldTests.tap_tile(tile);
        // The index picks the briefing's confirm button, that is, which of the tile's battles is
        // played.
        OverworldTests.press(OverworldBattle.briefing.mapConfirmButtons[index]);
        // OnPointerUp(null) stands in for the tap on the start button.
        OverworldBattle.prep.battleStartButton.OnPointerUp(null);
        Assert.True(GameSession.run_until(() => OverworldScene.swapper.curScreen != null));
        through_intro();
    }
    // The overworld's combat screen open: its intro, and the tap that starts the battle
    internal static void through_intro()
    {
        var init = OverworldScene.swapper.curScreen.GetComponentInChildren<CombatInitializer>();
        Assert.True(Engine.RunUntil(() => init.combatPrepAnimation.loadingSequence1Ended, 120));
        CombatTests.tap();
        cb = CombatInitializer.combatScript;
        p1 = (PlayerLogic)cb.p1Logic;
    }

    [Fact]
    public void Job29_pause_holds_the_battle_resume_goes_on_and_exit_ends_it_as_a_defeat_that_keeps_the_oil_and_tanks_lost()
    {
        using (var game = new GameSession())
        {
            // Starts the first battle of "Tile_zone1_city_1" for a new player, reached through the
            // overworld.
            overworld_battle(game, "Tile_zone1_city_1", 0);
            Assert.True(Engine.RunUntil(() => cb.currentGameState == CombatBaseScript.GameState.COMBAT, 300));
            var pause = Object.FindObjectOfType<PauseButton>();
            pause.OnPointerUp(null);
            Engine.RunSeconds(1);
            Assert.True(pause.pauseMenu.activeSelf);
            // After a second of pause, the timer has not moved from 300.
            Assert.Equal(300, CombatBaseScript.battleTimer);
            pause.pauseMenu.GetComponentInChildren<ResumeButton>().OnPointerUp(null);
            Engine.RunSeconds(1);
            Assert.False(pause.pauseMenu.activeSelf);
            // One second after resuming, the timer reads about 299, within 0.1.
            Assert.InRange(CombatBaseScript.battleTimer, 298.9f, 299.1f);

            cards_in_hand();
            var unit = deploy("M5_Stuart", 5);
            // Setting hp to 0 destroys the unit; the destroyed flag is looked up in general 0's
            // save data by the unit's unitCtr.
            unit.combatData.hp = 0;
            Assert.True(Engine.RunUntil(() => UserData.generals[0].equippedSaveData[unit.unitCtr].tankDestroyed, 60));
            pause.OnPointerUp(null);
            OverworldTests.click(pause.pauseMenu.transform, "Panel/Exit");
            // Leaving through the pause menu's Exit ends the battle: the result screen shows
            // defeat and the SAVE_DATA task has finished.
            var r = CombatTests.result(cb, 120);
            Assert.True(r.defeatDisplay.activeSelf);
            Assert.True(GameSession.tasks_done("SAVE_DATA"));
            r.exitButton.OnPointerClick(null);
            Assert.True(GameSession.run_until(() => GameSession.in_overworld() && OverworldScene.swapper.curScreen == null));
            // Back on the overworld, no battle units remain and the main camera is the
            // overworld's.
            Assert.Empty(Object.FindObjectsOfType<CharacterBaseBehavior>());
            Assert.Equal("OverworldCamera", Camera.main.name);

            UserData.load_save_file_JSON("{}");     // the game started again
            OverworldTests.reset();
            Assert.True(game.start());
            // After the save is reloaded, oil reads 490 and the lost tank stays destroyed, so a
            // retreat keeps what was spent and lost.
            Assert.Equal(490, UserData.oil.curResourceCount);
            Assert.True(UserData.generals[0].equippedSaveData[unit.unitCtr].tankDestroyed);
            Assert.Empty(Engine.scriptExceptions);
        }
    }

    [Fact]
    public void Job29_a_card_dragged_onto_the_ground_deploys_its_unit_on_the_spawn_line_for_its_cost_and_one_not_affordable_is_refused()
    {
        // Four cards with this start leave the deck empty, so all of them are in the hand.
        fight("KV_1", "M5_Stuart", "Tiger_I", "M4_Sherman");
        Assert.Equal(4, p1.handList.Count);
        Assert.Equal(0, p1.deckSize);
        var kv = card("KV_1");
        float resource = p1.ResourceAcc;
        var unit = deploy("KV_1", 5);
        Assert.Equal("KV_1_Model(Clone)", unit.name);
        // The card is dropped at z 0 but the unit stands at (5, 0, 31): x follows the drop point,
        // while z is the spawn line.
        Assert.True((unit.transform.position - new Vector3(5, 0, 31)).magnitude < 0.01f);
        // Resources fall by between 3.2 and 4; the range allows for resources regained during the
        // drag's frames.
        Assert.InRange(p1.ResourceAcc, resource - 4, resource - 3.2f);
        // Unity's overloaded == treats a destroyed object as null, so this checks that the played
        // card object is gone.
        Assert.True(kv == null);
        Assert.Equal(3, p1.handList.Count);

        var tiger = card("Tiger_I").GetComponent<CombatTankCard>();
        // The grey background marks a card whose cost is above the current resources.
        Assert.Equal(tiger.grayColorMod, tiger.cardBGDisplay.color);
        drag(on_ui(tiger.gameObject), new Vector3(-5, 0, 0));
        Engine.RunSeconds(2);
        // The refused drop adds no unit, keeps the card in the hand and leaves no drop in
        // progress.
        Assert.Equal(3, cb.Player1List.Count);
        Assert.Contains(tiger.gameObject, p1.handList);
        Assert.False(p1.playerDropProcessActive);
        Assert.Empty(Engine.scriptExceptions);
    }

    [Fact]
    public void Job29_a_tap_uses_a_ready_ability_or_the_heal_box_and_a_drag_from_a_unit_gives_it_its_target()
    {
        fight("M4_Sherman");
        var me = deploy("M4_Sherman", 8);
        // Holding the unit still at 100 hp makes the heal visible and keeps the shooting geometry
        // fixed.
        me.combatData.moveSpeed = 0;
        me.combatData.hp = 100;
        var box = Object.FindObjectOfType<HealBox>();
        tap(on_field(box.transform.position));
        // The heal is 30 % of maxHp in integer arithmetic: with maxHp 450, 450 * 30 / 100 = 135,
        // so hp becomes 235; the box is then destroyed.
        Assert.Equal(100 + me.combatData.maxHp * 30 / 100, me.combatData.hp);
        Assert.True(box == null);

        Assert.True(Engine.RunUntil(() => me.abilityUseReady, 300));
        // Picks the bubble whose tracker object is active; Single fails if more than one is shown.
        var bubble = Object.FindObjectsOfType<AbilityIndicator>().Single(i => i.trackerObject.activeSelf);
        tap(on_field(bubble.transform.position));
        Assert.True(me.runAbility);
        Assert.False(me.abilityUseReady);

        var a = enemy(2, 20);
        var b = enemy(14, 20);
        var muzzle = me.attackNode.muzzle.transform;    // the unit's own shots, just fired
        // A warhead counts as the unit's own fresh shot only while it is within 2 of the muzzle,
        // so shots at a that are already in flight cannot satisfy fires_at(b).
        System.Func<CharacterBaseBehavior, bool> fires_at = u => Object.FindObjectsOfType<BaseWarhead>().Any(w => w.Target == u && (w.transform.position - muzzle.position).magnitude < 2);
        Assert.True(Engine.RunUntil(() => fires_at(a), 200));
        // Pressing on the unit and moving onto b shows the target circle on b before release;
        // releasing hides the circle and sets b as the target.
        press(on_field(me.transform.position));
        move(on_field(b.transform.position));
        var circle = GameObject.Find("TargetCircle(Clone)");
        Assert.Equal(b.transform.position, circle.transform.position);
        release();
        Assert.False(circle.activeSelf);
        Assert.True(Engine.RunUntil(() => fires_at(b), 90));
        Assert.Empty(Engine.scriptExceptions);
    }

    [Fact]
    public void Job29_the_general_ability_buttons_aim_on_the_ground_and_fire_when_ready()
    {
        fight("M5_Stuart");
        var general = (BaseGeneral)cb.p1General;
        var lib = Object.FindObjectOfType<CanvasBattleLibrary>();
        // This first drag comes before the cooldown has run, so no strike shell appears and the
        // slot's cooldown image is still partly filled.
        drag(on_ui(lib.abilitySlot0.gameObject), new Vector3(0, 0, -20));
        Assert.DoesNotContain(Object.FindObjectsOfType<BaseWarhead>(), w => w.name == "ARTY_STRIKE_Shell(Clone)");
        Assert.True(lib.abilitySlot0.cooldownImage.fillAmount > 0);
        // Allows up to 300 frames for both abilities to become ready; the fill is then 0.
        Assert.True(Engine.RunUntil(() => general.general_ability_ready(0) && general.general_ability_ready(1), 300));
        Assert.Equal(0, lib.abilitySlot0.cooldownImage.fillAmount);
        drag(on_ui(lib.abilitySlot0.gameObject), new Vector3(0, 0, -20));
        // Slot 0 aims at (0, 0, -20) and slot 1 at (5, 0, 10); each use puts its ability back on
        // cooldown and leaves its shell in the scene.
        drag(on_ui(lib.abilitySlot1.gameObject), new Vector3(5, 0, 10));
        Assert.False(general.general_ability_ready(0) || general.general_ability_ready(1));
        var shells = Object.FindObjectsOfType<BaseWarhead>().Select(w => w.name).ToList();
        Assert.Contains("ARTY_STRIKE_Shell(Clone)", shells);
        Assert.Contains("FIELD_REPAIR_Shell(Clone)", shells);
        Assert.Empty(Engine.scriptExceptions);
    }

    [Fact]
    public void Job29_a_swipe_pans_the_camera_which_glides_on_and_a_pinch_zooms_within_the_bounds()
    {
        fight("M5_Stuart");
        var cam = Camera.main.transform;
        // Sends five Moved touches with an upward delta of 20 pixels and then an Ended one; six
        // frames are run for them, after which the camera x is past 3.
        for (int i = 0; i < 5; i++) Input.SetTouches(touch(600, new Vector2(0, 20), TouchPhase.Moved));
        Input.SetTouches(touch(600, new Vector2(0, 20), TouchPhase.Ended));
        Engine.RunFrames(6);
        float x = cam.position.x;
        Assert.True(x > 3, "panned to " + x);
        // A second with no touches still moves the camera more than 1 further, because the pan
        // keeps gliding after the release.
        Engine.RunSeconds(1);
        Assert.True(cam.position.x > x + 1, "glided to " + cam.position.x);
        // 120 frames of larger swipes push the camera as far as it can go.
        for (int i = 0; i < 120; i++) Input.SetTouches(touch(600, new Vector2(0, 40), TouchPhase.Moved));
        Engine.RunFrames(120);
        RaycastHit hit;
        // A ray from the screen's bottom-left corner onto the COMBAT_UI2 layer finds where the
        // view's edge meets the field.
        Assert.True(Physics.Raycast(Camera.main.ScreenPointToRay(Vector3.zero), out hit, 1000, 1 << LayerMask.NameToLayer("COMBAT_UI2")));
        Assert.InRange(hit.point.x, -0.5f, 0.01f);    // the view's edge stops at the lane
        // Two touches move one pixel apart each per frame, from 600 and 700 to 401 and 899; after
        // this 200-frame pinch, the camera height ends between 27.6 and 28.
        for (int i = 0; i < 200; i++) Input.SetTouches(touch(600 - i, Vector2.zero, TouchPhase.Moved), touch(700 + i, Vector2.zero, TouchPhase.Moved));
        Engine.RunFrames(200);
        Assert.InRange(cam.position.y, 27.6f, 28);
        Assert.Empty(Engine.scriptExceptions);
    }

    [Fact]
    public void Job31_the_HUD_follows_the_battle_bars_numbers_buffs_generals_resources_timer_cards_and_the_ability_cut_in()
    {
        fight("M4_Sherman", "M5_Stuart", "KV_1");
        var lib = Object.FindObjectOfType<CanvasBattleLibrary>();
        var info = lib.p1Info.playerInfo;
        var timer = Object.FindObjectOfType<CombatTimerDisplay>().GetComponent<TextMeshProUGUI>();
        // Shows the truncated timer as minutes and two-digit seconds: 298.7 gives "4:58".
        System.Func<string> time = () => (int)CombatBaseScript.battleTimer / 60 + ":" + ((int)CombatBaseScript.battleTimer % 60).ToString("00");
        Assert.Equal(time(), timer.text);
        // Reserves count the units not yet deployed: 3 before any drop and 2 after the first, when
        // the bar reads 2 of 3.
        Assert.Equal("3 Reserves Remain", info.deckSizeDisplay.text);
        Assert.Equal("Lv. 5", info.generalNameDisplay.text);
        // The enemy's line is built from p3Logic.CurDeckHand.
        Assert.Equal(cb.p3Logic.CurDeckHand + " Enemies Remain", lib.p3Info.playerInfo.deckSizeDisplay.text);
        Engine.RunSeconds(2.5f);
        Assert.Equal(time(), timer.text);
        // The displayed resource may trail the value by up to 0.02, so both integer readings are
        // accepted; the bar shows resources out of 10.
        Assert.Contains(info.resourceDisplay.text, new[] { ((int)p1.ResourceAcc).ToString(), ((int)(p1.ResourceAcc - 0.02f)).ToString() });
        Assert.InRange(info.resourceBarDisplay.curRatio, p1.ResourceAcc / 10 - 0.002f, p1.ResourceAcc / 10);
        // The three cards sit 2.2 apart in x, at 7.2, 5 and 2.8.
        Assert.Equal(new[] { 7.2f, 5f, 2.8f }, p1.handList.Select(c => (float)System.Math.Round(c.transform.position.x, 1)));

        var general = Object.FindObjectsOfType<GeneralCombatInfo>().Single(g => g.nameLevelDisplay.text == "Lv. 5 Gen. Walker");
        var flash = lib.p1Info.generalStatus.fadeInEffect.GetComponent<Image>();
        // Halving the general's hp moves both the HUD bar and the general's own display to 0.5 and
        // starts the hit flash, all within four frames.
        cb.p1General.combatData.hp = cb.p1General.combatData.maxHp / 2;
        Engine.RunFrames(4);
        Assert.Equal(0.5f, lib.p1Info.generalStatus.hpBar.curRatio, 2);
        Assert.Equal(0.5f, general.hpDisplay.curRatio, 2);
        Assert.True(flash.color.a > 0);

        var me = deploy("M4_Sherman", 8);         // the first card: the others slide up
        Engine.RunSeconds(1);
        // Once the first card is played, the other two move to 7.2 and 5.
        Assert.Equal(new[] { 7.2f, 5f }, p1.handList.Select(c => (float)System.Math.Round(c.transform.position.x, 1)));
        Assert.Equal("2 Reserves Remain", info.deckSizeDisplay.text);
        Assert.Equal(2 / 3f, info.barTransform.curRatio, 3);

        me.combatData.moveSpeed = 0;
        var target = enemy(2, 20);
        // Takes the bar as the last child of p3Logic's transform, the one set_hp_bar gave the
        // target.
        var bar = cb.p3Logic.transform.GetChild(cb.p3Logic.transform.childCount - 1).GetComponent<HPBar>();
        Assert.True(Engine.RunUntil(() => bar.damageText.Any(t => t.gameObject.activeSelf && t.Text != "Miss"), 200));
        // The first shown number, with any trailing '!' removed, lies between 1 and all the hp
        // lost so far; the bar's fill child is scaled to hp / 100000.
        Assert.InRange(int.Parse(bar.damageText.First(t => t.gameObject.activeSelf && t.Text != "Miss").Text.TrimEnd('!')), 1, 100000 - target.combatData.hp);
        Assert.Equal(target.combatData.hp / 100000f, bar.transform.GetChild(0).localScale.x, 4);
        // Accuracy 0 makes the following shots miss, and each miss is shown as "Miss".
        me.combatData.accuracy = 0;
        Assert.True(Engine.RunUntil(() => bar.damageText.Any(t => t.gameObject.activeSelf && t.Text == "Miss"), 200));

        Assert.True(Engine.RunUntil(() => me.abilityUseReady, 300));
        // Tapping the active bubble runs the Sherman's ability, whose cut-in shows the ability and
        // unit names and is hidden again within two seconds.
        tap(on_field(Object.FindObjectsOfType<AbilityIndicator>().Single(i => i.trackerObject.activeSelf).transform.position));
        var cut = Object.FindObjectOfType<AbilityAnimation>();
        Engine.RunFrames(2);
        Assert.True(cut.spriteMover.activeSelf);
        Assert.Equal("Rally", cut.abilityText.text);
        Assert.Equal("M4 Sherman", cut.unitNameText.text);
        // The HP bar holding exactly one icon carries the RALLY buff; the same icon is still there
        // after the cut-in and is gone within 200 frames.
        var icons = Object.FindObjectsOfType<HPBar>().First(h => h.iconHolder.childCount == 1).iconHolder;
        var icon = icons.GetChild(0);
        Assert.Equal("RALLY", icon.GetComponent<SpriteRenderer>().sprite.name);
        Engine.RunSeconds(2);
        Assert.False(cut.spriteMover.activeSelf);
        Assert.Same(icon, icons.GetChild(0));
        Assert.True(Engine.RunUntil(() => icons.childCount == 0, 200));
        Assert.Empty(Engine.scriptExceptions);
    }

    [Fact]
    public void Job33_a_new_player_chooses_the_first_tutorial_battle_on_its_tile_which_explains_resources_then_lets_only_a_card_drop()
    {
        using (var game = new GameSession())
        {
            // With tutorialActive set, the training tile's first battle is tutorial battle 0.
            UserData.tutorialActive = true;
            overworld_battle(game, "Tile_zone0_training_0", 0);
            Assert.Equal(new[] { "Training 1", "Training 2", "Training 3" }, OverworldBattle.briefing.mapConfirmButtons.Take(3).Select(b => b.combatNameDisplay.text));
            Assert.Equal("0_Tutorial Battle_0", UserData.combatNameRef);
            Assert.True(Engine.RunUntil(() => p1.handList.Count == 3, 120));
            cards_in_hand();
            var tutorial = Object.FindObjectOfType<TutorialSystem>();
            var rp = Object.FindObjectOfType<Combat1Tutorial>().rpTutorialWindow;
            // One frame later, the resources explanation is open and the game is paused.
            Engine.RunFrame();
            Assert.True(UserData.gamePaused);
            Assert.True(rp.activeSelf);
            // Pressing a card during the explanation neither starts a drop nor runs the timer.
            press(on_ui(card("M4_Sherman")));
            Engine.RunSeconds(1);
            Assert.Equal(300, CombatBaseScript.battleTimer);
            Assert.False(p1.playerDropProcessActive);
            release();                                  // the tap closes the explanation, the drop step begins
            Engine.RunFrame();
            Assert.False(UserData.gamePaused || rp.activeSelf);
            Assert.True(tutorial.dropTutorialIndicators.activeSelf);

            var box = Object.FindObjectOfType<HealBox>();
            // A heal box tap is ignored while only the drop step is open, so the box still exists.
            tap(on_field(box.transform.position));      // only the drop is open
            Assert.True(box != null);
            var unit = deploy("M4_Sherman", 0);
            Engine.RunFrame();
            Assert.False(tutorial.dropTutorialIndicators.activeSelf);
            Assert.Null(unit.unitAbility);              // no unit abilities in the first battles
            // After the drop, the same box is tapped again and is consumed.
            tap(on_field(box.transform.position));
            Assert.True(box == null);
            Assert.Empty(Engine.scriptExceptions);
        }
    }

    [Fact]
    public void Job33_the_next_battles_teach_the_general_ability_then_the_unit_ability_with_the_battle_held_meanwhile()
    {
        CombatTests.start_game(1, "M4_Sherman", "M5_Stuart");
        UserData.tutorialActive = true;
        // Clears these flags so that both the general and the unit ability tutorials play.
        UserData.lieutenantTutorialPlayed = UserData.unitAbilityTutorialPlayed = UserData.unitAbilityTutorialEnd = false;
        tutorial_battle(1);
        var tutorial = Object.FindObjectOfType<TutorialSystem>();
        Assert.True(tutorial.lieutenantAbilityIndicator.activeSelf);
        // In tutorial battle 1, a card drop is refused and the timer is held at 300 until the
        // general ability is used.
        drag(on_ui(card("M4_Sherman")), new Vector3(8, 0, 0));
        Engine.RunSeconds(2);
        Assert.Empty(cb.Player1List);
        Assert.Equal(300, CombatBaseScript.battleTimer);
        var general = (BaseGeneral)cb.p1General;
        Assert.True(Engine.RunUntil(() => general.general_ability_ready(0), 300));
        drag(on_ui(Object.FindObjectOfType<CanvasBattleLibrary>().abilitySlot0.gameObject), new Vector3(0, 0, -20));
        Engine.RunFrame();
        Assert.False(tutorial.lieutenantAbilityIndicator.activeSelf);
        // Using the ability hides the indicator and restarts unit updates, after which deploying
        // works.
        Assert.True(cb.unitUpdateEnabled);
        deploy("M4_Sherman", 8);

        tutorial_battle(2);
        tutorial = Object.FindObjectOfType<TutorialSystem>();
        var unit = deploy("M4_Sherman", 8);
        // In battle 2, the unit ability indicator appears within 400 frames of a deploy and the
        // unit stops moving.
        Assert.True(Engine.RunUntil(() => tutorial.unitAbilityindicator.activeSelf, 400));
        var at = unit.transform.position;
        Engine.RunSeconds(1);
        Assert.Equal(at, unit.transform.position);   // held until the ability is used
        // Tapping the unit itself runs its ability, hides the indicator and restarts unit updates.
        tap(on_field(unit.transform.position));
        Engine.RunFrame();
        Assert.True(unit.runAbility);
        Assert.False(tutorial.unitAbilityindicator.activeSelf);
        Assert.True(cb.unitUpdateEnabled);
        Assert.Empty(Engine.scriptExceptions);
    }

    [Fact]
    public void The_hand_holds_at_most_seven_cards_for_the_player_and_the_AI()
    {
        // Gives the player nine Tigers and replaces the enemy deck of city_1 battle 0 with twelve.
        CombatTests.start_game(5, Enumerable.Repeat("Tiger_I", 9).ToArray());
        CombatTests.battle("city_1", 0).EnemyDeck.GetComponent<DeckData>().modifiedDeckData.unitIDList =
            new List<DeckData.UnitEntry> { new DeckData.UnitEntry { unitID = "Tiger_I", unitCount = 12 } };
        cb = CombatTests.fight("city_1", 0);
        p1 = (PlayerLogic)cb.p1Logic;
        var ai = cb.p3Logic;
        int aiMax = 0;
        // The predicate always returns false, so all 360 frames run while the largest AI hand seen
        // is kept.
        Engine.RunUntil(() => { aiMax = System.Math.Max(aiMax, ai.handList.Count); return false; }, 360);
        Assert.Equal(7, aiMax);
        // The player's hand stops at 7, with the other 2 cards left in the deck.
        Assert.Equal(7, p1.handList.Count);
        Assert.Equal(2, p1.deckSize);
        Assert.Empty(Engine.scriptExceptions);
    }

    [Fact]
    public void Resources_grow_to_ten_and_a_card_is_playable_once_they_reach_its_cost()
    {
        fight("Tiger_I", "M5_Stuart");
        // Deploying the Tiger spends most of the resources, leaving between 0.5 and 1.9 a frame
        // later.
        deploy("Tiger_I", 0);
        var stuart = card("M5_Stuart").GetComponent<CombatTankCard>();
        Engine.RunFrame();
        Assert.InRange(p1.ResourceAcc, 0.5f, 1.9f);
        Assert.Equal(stuart.grayColorMod, stuart.cardBGDisplay.color);
        // The Stuart card turns white once resources reach 2, as the 2 to 2.02 range shows, while
        // a cost of 3 is still not placeable.
        Assert.True(Engine.RunUntil(() => stuart.cardBGDisplay.color.Equals(Color.white), 300));
        Assert.InRange(p1.ResourceAcc, 2, 2.02f);
        Assert.False(p1.unit_placeable(3, 0));
        Engine.RunSeconds(2.5f);
        // Going from 2 to 3 in 2.5 s is one resource per 2.5 s; another 25 s would give 13, which
        // is held at 10.
        Assert.Equal(3, p1.ResourceAcc, 1);
        Engine.RunSeconds(25);
        Assert.Equal(10, p1.ResourceAcc);
        Assert.True(p1.unit_placeable(10, 0));
        Assert.Empty(Engine.scriptExceptions);
    }
}
