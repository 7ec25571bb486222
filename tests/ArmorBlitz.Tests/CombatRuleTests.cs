/*
 * Checks combat rules by building units and generals directly, or by running whole battles through
 * CombatTests. setup creates a camera tagged MainCamera and two bare BasePlayerLogic sides kept in
 * the static sides field. unit and general read those sides to give each unit its own side and its
 * enemy's, so setup must run before them. fire, strike and the Engine.Run calls then drive shells,
 * abilities and timers frame by frame, and each test compares the changed combatData fields with
 * the rule's expected values.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The rules battles rest on: damage (armour, penetration, hits, misses, crits), stat modifiers, the area effects of
// the abilities, turrets and mines, the AI's card choice, how a battle is lost, experience and level-ups.
public class CombatRuleTests
{
    /// <summary>
    /// Resets the session before each test, since xUnit builds one instance per test.
    /// </summary>
    public CombatRuleTests() { GameSession.new_game(); }

    /// <summary>
    /// Index 0 is player 1's side and index 1 is player 3's.
    /// </summary>
    static BasePlayerLogic[] sides;

    // The bundles' units placed as CombatBaseScript.spawn_unit places them (stats from their level, nodes installed)
    static void setup()
    {
        CombatTests.start_game(1);
        // Tags the camera MainCamera so that Camera.main finds it, and adds an InfoCamera part.
        var cam = new GameObject("BattleCamera") { tag = "MainCamera" }.AddComponent<Camera>();
        Units.part<Camera>(cam.gameObject, "InfoCamera");
        sides = new[] { new GameObject("P1").AddComponent<BasePlayerLogic>(), new GameObject("P3").AddComponent<BasePlayerLogic>() };
        // Resets the static AI buff list so that no entries carry over between tests.
        SimpleAILogic.aiUnitBuffActiveList = new List<string>();
    }
    static CharacterBaseBehavior unit(string id, int owner, float x)
    {
        var data = UnitDictionary.unitDictionaryRef.get_unit_data(id);
        // A unit owned by player 1 faces -z, while one owned by player 3 faces +z.
        var u = ((GameObject)Object.Instantiate(data.get_unit_skin(0), new Vector3(x, 0, 0), Quaternion.LookRotation(owner == 1 ? Vector3.back : Vector3.forward))).GetComponent<CharacterBaseBehavior>();
        u.set_combat_data(data, 1);
        u.playerOwner = owner;
        // The integer division owner / 2 picks the sides: owner 1 gets sides[0] as its own and
        // sides[1] as the enemy, and owner 3 gets the reverse.
        u.initialize_unit(null, new List<CharacterBaseBehavior>(), sides[owner / 2], sides[1 - owner / 2]);
        return u;
    }
    static int fire(CharacterBaseBehavior from, CharacterBaseBehavior at)
    {
        int hp = at.combatData.hp;
        // Spawns a shell at the shooter's muzzle aimed at the target with a factor of 1, waits
        // until the shell is destroyed, and returns the target's hp drop.
        var shell = Object.Instantiate(Units.shell, from.attackNode.muzzle.transform.position, Quaternion.identity).GetComponent<BaseWarhead>();
        shell.initialize_projectile(at, from, 1f);
        Assert.True(Engine.RunUntil(() => shell == null, 60));
        return hp - at.combatData.hp;
    }

    [Fact]
    public void Warhead_damage_goes_through_armour_less_penetration_and_hits_misses_and_crits_by_the_odds()
    {
        setup();
        var target = unit("KV_1", 3, 0);
        var shooter = unit("M4_Sherman", 1, 10);
        Engine.RunFrame();
        target.combatData.armor = 101;          // 28.06 % effective armour
        target.combatData.hp = target.combatData.maxHp = 5000;
        target.combatData.evasion = 0;
        shooter.combatData.damage = 200;
        shooter.combatData.accuracy = 100;
        shooter.combatData.critRate = 0;
        shooter.combatData.armorPen = 0;
        // 200 × (1 − 0.2806) = 143.88, and the expected 143 drops the fraction.
        Assert.Equal(143, fire(shooter, target));
        Assert.Equal(143, target.damageTaken);
        shooter.combatData.armorPen = 20;
        Assert.Equal(183, fire(shooter, target));
        target.combatData.armorAddPer = 20;     // a defence buff adds armour points
        // 20 added armour points cancel the 20 penetration, so the damage returns to 143.
        Assert.Equal(143, fire(shooter, target));

        shooter.combatData.critRate = 100;
        shooter.combatData.critHit = 50;
        // When every shot is a crit with critHit 50, the damage rises to 215 and critActive is
        // set.
        Assert.Equal(215, fire(shooter, target));
        Assert.True(target.critActive);

        shooter.combatData.accuracy = 0;
        // damageTaken is reset first so that the miss's -1 cannot be confused with an earlier
        // value.
        target.damageTaken = 0;
        Assert.Equal(0, fire(shooter, target));
        Assert.Equal(-1, target.damageTaken);   // shown as "Miss" over the unit
        shooter.combatData.accuracy = 100;
        target.combatData.evasion = 100;
        // Full evasion against full accuracy also lands nothing.
        Assert.Equal(0, fire(shooter, target));
    }

    [Fact]
    public void Stat_modifiers_are_added_stacked_to_their_limit_and_removed_when_they_time_out()
    {
        setup();
        var u = unit("KV_1", 1, 0);
        Engine.RunFrame();
        int damage = u.combatData.damage;
        var mod = new PassiveAbility.StatModData { abilityID = "DRILL", abilityName = "Drill", abilityDuration = 2, stackCount = 2, modifierParticle = new GameObject("Glow"),
            statList = new List<PassiveAbility.StatModifier> {
                new PassiveAbility.StatModifier { statIdentifier = PassiveAbility.StatIdentifier.DAMAGE, int32StatVal = 10 },
                new PassiveAbility.StatModifier { statIdentifier = PassiveAbility.StatIdentifier.ARMOR, floatStatVal = 5 } } };
        var calc = u.GetComponent<DamageCalculator>();
        // The modifier is applied three times with stackCount 2, so the third is over the limit:
        // damage rises by 2 × 10 and armour by 2 × 5.
        for (int i = 0; i < 3; i++) calc.apply_stat_modifier(mod);
        Assert.Equal(damage + 20, u.combatData.damage);
        Assert.Equal(10, u.combatData.armorAddPer);
        Assert.True(u.statModifiedTracker.atkBuff && u.statModifiedTracker.defBuff);
        // With a duration of 2, the modifier is still in force at 1.5 s and gone at 2.5 s, with
        // both stats restored.
        Engine.RunSeconds(1.5f);
        Assert.Equal(damage + 20, u.combatData.damage);
        Engine.RunSeconds(1);
        Assert.Equal(damage, u.combatData.damage);
        Assert.Equal(0, u.combatData.armorAddPer);

        mod.stackCount = 0;                     // no stacking: a new one renews the running one
        calc.apply_stat_modifier(mod);
        Engine.RunSeconds(1.5f);
        // Applied again at 1.5 s, the modifier runs to 3.5 s: it gives +10 at 2.5 s rather than a
        // stacked +20, and is gone at 4 s.
        calc.apply_stat_modifier(mod);
        Engine.RunSeconds(1);
        Assert.Equal(damage + 10, u.combatData.damage);
        Engine.RunSeconds(1.5f);
        Assert.Equal(damage, u.combatData.damage);
        Assert.Null(GameObject.Find("Glow(Clone)"));    // its effect on the unit goes with it
        mod.stackCount = 2;                     // a stacking one again, after all ran out
        calc.apply_stat_modifier(mod);
        // The glow returns with a new application and leaves when that application runs out.
        Assert.NotNull(GameObject.Find("Glow(Clone)"));
        Engine.RunSeconds(2.5f);
        Assert.Null(GameObject.Find("Glow(Clone)"));

        var light = unit("M5_Stuart", 1, 5);    // its rapid fire, given accuracy and penetration, adds them while it lasts
        var buff = light.unitAbility.GetComponent<AbilityEffectAttackBuff>();
        buff.accuracyBuff = 10;
        buff.penetrationBuff = 5;
        Engine.RunFrame();
        float accuracy = light.combatData.accuracy, pen = light.combatData.armorPen;
        // The Stuart's ability adds the set buff values, and both stats are back to their earlier
        // values within 5.5 s.
        light.unitAbility.initialize_ability();
        Assert.Equal(accuracy + 10, light.combatData.accuracy);
        Assert.Equal(pen + 5, light.combatData.armorPen);
        Engine.RunSeconds(5.5f);
        Assert.Equal(accuracy, light.combatData.accuracy);
        Assert.Equal(pen, light.combatData.armorPen);
    }

    // Fires a general's ability at the point, as BaseGeneral.use_general_ability and its update run it
    static void strike(BaseGeneral general, int slot, Vector3 at)
    {
        // Runs the ability's phases in order: end_preinit_phase receives the aim position, then
        // initialize, then run, which must report true, and finally deactivate.
        var ability = general.get_general_ability(slot);
        ability.end_preinit_phase(new BaseAbility.PreactivationData { position = at });
        ability.initialize_ability();
        Assert.True(ability.run_ability());
        ability.deactivate_ability();
    }
    static BaseGeneral general(string id)
    {
        // Builds a level 10 general at (0, 0, 20) facing -z, owned by player 1 with sides[0] as
        // its side.
        var data = GeneralDictionary.genDictAcc.get_general_data(id);
        var g = Object.Instantiate(data.generalObject, new Vector3(0, 0, 20), Quaternion.LookRotation(Vector3.back)).GetComponent<BaseGeneral>();
        g.set_general_stats(data, 10);
        g.playerOwner = 1;
        g.initialize_unit(null, new List<CharacterBaseBehavior>(), sides[0], sides[1]);
        g.set_general_ability(data);
        return g;
    }

    [Fact]
    public void Area_effects_act_on_the_units_of_their_side_in_their_range()
    {
        setup();
        // Saves General_USA at level 10 with abilities 0 and 1 equipped.
        UserData.generals[0] = new UserData.GeneralData { generalID = "General_USA", level = 10, equippedAbilityRef = new[] { 0, 1 } };
        var own = unit("M4_Sherman", 1, 0);
        var foe = unit("T34_85", 3, 2);
        var far = unit("KV_1", 3, 14);
        Engine.RunFrame();
        var at = new Vector3(1, 0, 0);
        // far stands at x 14, 13 from the aim point at x 1; its hp is checked only at the end,
        // after every effect has run.
        int farHp = far.combatData.hp;

        var usa = general("General_USA");
        int foeHp = foe.combatData.hp, ownHp = own.combatData.hp;
        strike(usa, 0, at);                     // artillery strike: damage to the enemy side
        Engine.RunSeconds(2);
        Assert.True(foe.combatData.hp < foeHp);
        Assert.Equal(ownHp, own.combatData.hp);
        own.combatData.hp = own.combatData.maxHp - 100;
        // Both units are set 100 below full, so the repair can show on own while foe must stay
        // unchanged.
        foe.combatData.hp = foeHp = foe.combatData.maxHp - 100;
        strike(usa, 1, at);                     // field repair: heals its own side
        Engine.RunSeconds(4);
        Assert.True(own.combatData.hp > own.combatData.maxHp - 300);
        Assert.Equal(foeHp, foe.combatData.hp);

        var ussr = general("General_USSR");
        float speed = foe.combatData.moveSpeed;
        strike(ussr, 0, at);                    // molotov: burns and slows the enemies
        Engine.RunSeconds(2.5f);
        // The molotov halves the foe's speed while own keeps its initial speed, and the foe's
        // speed is restored 5 seconds later.
        Assert.Equal(speed * 0.5f, foe.combatData.moveSpeed, 2);
        Assert.True(foe.combatData.hp < foeHp);
        Assert.Equal(own.combatData.initMoveSpeed, own.combatData.moveSpeed);
        Engine.RunSeconds(5);
        Assert.Equal(speed, foe.combatData.moveSpeed);
        int damage = own.combatData.damage;
        float reload = own.combatData.reloadTime;
        strike(ussr, 1, at);                    // battle cry: its own side hits harder and faster
        Engine.RunSeconds(2.5f);
        // The battle cry adds half the damage in integer arithmetic, so 75 gives 75 + 37 = 112;
        // the foe's damage stays at its level 1 scaled stat.
        Assert.Equal(damage + damage / 2, own.combatData.damage);
        Assert.True(own.combatData.reloadTime < reload);
        Assert.Equal(foe.unitData.myData.unitScalingStat.get_scale_stat(1).damage, foe.combatData.damage);
        Engine.RunSeconds(5);
        Assert.Equal(damage, own.combatData.damage);

        var uk = general("General_UK");
        foeHp = foe.combatData.hp;
        strike(uk, 0, at);                      // shock shells: damage and stun the enemies
        Engine.RunSeconds(1.5f);
        // unit_update_ready is false while the foe is stunned, and it is true again within 3 more
        // seconds.
        Assert.False(foe.unit_update_ready());
        Assert.True(own.unit_update_ready());
        Assert.True(foe.combatData.hp < foeHp);
        Engine.RunSeconds(3);
        Assert.True(foe.unit_update_ready());
        strike(uk, 1, at);                      // defensive line: armour for its own side
        Engine.RunSeconds(2.5f);
        Assert.True(own.combatData.armorAddPer > 0);
        Assert.Equal(0, foe.combatData.armorAddPer);

        var arty = unit("Wespe", 1, 0);         // incendiary shells: the fire hurts the enemies each second
        arty.combatData.blastRadius = 3;
        // Fires the Wespe ability's special projectile from (0, 1, 10) at the foe with a blast
        // radius of 3, and waits until an AbilityDot appears.
        var fireShell = Object.Instantiate(arty.unitAbility.GetComponent<SwapProjectile>().specialProjectile, new Vector3(0, 1, 10), Quaternion.identity);
        fireShell.GetComponent<BaseWarhead>().initialize_projectile(foe, arty, 1f);
        Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<AbilityDot>() != null, 90));
        foeHp = foe.combatData.hp;
        ownHp = own.combatData.hp;
        Engine.RunSeconds(1.1f);
        int tick = foeHp - foe.combatData.hp;
        // One tick is the Wespe's damage reduced by the foe's effective armour: damage 100 against
        // 25 % gives 75. A second tick follows a second later, while own and far are untouched.
        Assert.Equal((int)(arty.combatData.damage * (1 - UnitData.get_effective_armor(foe.combatData) / 100)), tick);   // once a tick
        Engine.RunSeconds(1);
        Assert.Equal(foeHp - 2 * tick, foe.combatData.hp);
        Assert.Equal(ownHp, own.combatData.hp);
        Assert.Equal(farHp, far.combatData.hp);
        Assert.Empty(Engine.scriptExceptions);
    }

    [Fact]
    public void An_AI_unit_uses_its_ability_once_its_cooldown_has_run_and_for_its_duration()
    {
        CombatTests.start_game(1, "M5_Stuart");
        var cb = CombatTests.fight("city_1", 0);
        CharacterBaseBehavior unit = null;
        // Waits for the first player 3 entry whose unitData is set.
        Assert.True(Engine.RunUntil(() => (unit = cb.Player3List.FirstOrDefault(u => u.unitData != null)) != null, 900));
        var ability = (TimeBasedAbility)unit.unitAbility;
        float dropped = Time.time;
        Assert.True(Engine.RunUntil(() => unit.runAbility, 900));
        // The first use comes initialCD after that moment, within -0.1 to +0.2 s; it then lasts
        // abilityDuration, after which the cooldown tracker holds abilityCD.
        Assert.InRange(Time.time - dropped, ability.initialCD - 0.1f, ability.initialCD + 0.2f);
        float used = Time.time;
        Assert.True(Engine.RunUntil(() => !unit.runAbility, 900));
        Assert.InRange(Time.time - used, ability.abilityDuration - 0.1f, ability.abilityDuration + 0.2f);
        Assert.Equal(ability.abilityCD, ability.TimeTracker);
    }

    [Fact]
    public void A_mine_blows_up_under_a_unit_and_a_turret_shoots_it_in_range()
    {
        CombatTests.start_game(5, "KV_1");
        var cb = CombatTests.fight("city_1", 0);
        cb.p3Logic.modify_resource(50);         // the AI holds back
        var turret = cb.Player3List.OfType<StationaryTurret>().Single();
        var mine = cb.Player3List.OfType<MinePlacement>().Single();
        // Drops the hand's first card, the deck's only KV_1, at (4, 0, 0) directly through its
        // DragHandler.
        cb.p1Logic.handList[0].GetComponent<DragHandler>().drop_unit(new Vector3(4, 0, 0));
        var kv = cb.Player1List.Last();
        // The first damage comes from the mine, which is destroyed while the KV is between z -20
        // and -17.
        Assert.True(Engine.RunUntil(() => kv.combatData.hp < kv.combatData.maxHp, 900));
        Assert.True(mine == null);
        Assert.InRange(kv.transform.position.z, -20, -17);
        int hp = kv.combatData.hp;
        // The turret's first gun then targets the KV, and the KV's hp keeps falling.
        Assert.True(Engine.RunUntil(() => turret.turrets[0].myTarget == kv, 300));
        Assert.True(Engine.RunUntil(() => kv.combatData.hp < hp, 300));
        Assert.Empty(Engine.scriptExceptions);
    }

    [Fact]
    public void The_AI_plays_its_cheapest_card_while_not_ahead_and_its_dearest_once_three_units_ahead()
    {
        CombatTests.start_game(1, "M5_Stuart");
        var cb = CombatTests.fight("city_1", 2);
        var ai = cb.p3Logic;
        ai.modify_resource(5);                  // nothing affordable until the whole hand is drawn, then all is
        // Waits until the AI's whole deck has been drawn.
        Assert.True(Engine.RunUntil(() => ai.deckSize == 0, 120));
        var hand = new List<CharacterBaseBehavior>();
        int cheapest = 0, dearest = 0;
        Engine.RunUntil(() =>
        {
            ai.modify_resource(-10);
            var now = ai.handList.Select(c => c.GetComponent<CharacterBaseBehavior>()).ToList();
            // When exactly one card left the hand since the last frame, it was played, and the
            // lead (player 3 units minus player 1 units) decides the rule: below 1, it must be the
            // previous hand's cheapest card; at 3 or more, its dearest; in between, either is
            // accepted.
            var played = hand.Except(now).ToList();
            if (played.Count == 1)
            {
                int lead = cb.Player3List.Count - cb.Player1List.Count;
                if (lead < 1) { Assert.Equal(hand.Min(c => c.cost), played[0].cost); cheapest++; }
                if (lead >= 3) { Assert.Equal(hand.Max(c => c.cost), played[0].cost); dearest++; }
            }
            hand = now;
            // The loop ends once the deck and the hand are both empty, and each rule must have
            // been seen at least once.
            return ai.deckSize + ai.handList.Count == 0;
        }, 3000);
        Assert.Equal(0, ai.deckSize + ai.handList.Count);
        Assert.True(cheapest >= 1 && dearest >= 1, cheapest + " " + dearest);
    }

    [Fact]
    public void The_battle_is_lost_when_the_player_retreats_or_the_time_runs_out()
    {
        CombatTests.start_game(5, "M4_Sherman");
        var cb = CombatTests.fight("city_1", 0);
        // Retreating through ExitCombatFunction ends the battle as a defeat and leaves the tile's
        // clearProgress at 0.
        cb.transform.parent.GetComponentInChildren<ExitCombatFunction>().exit_combat();
        var r = CombatTests.result(cb, 120);
        Assert.True(r.defeatDisplay.activeSelf);
        Assert.Equal(0, UserData.tileClearList.Single().clearProgress);

        CombatTests.start_game(5, "M4_Sherman");
        cb = CombatTests.fight("city_1", 0);
        // With 2 s left, the battle is still in combat after 1 s; the timeout then ends it in
        // defeat.
        CombatBaseScript.battleTimer = 2;
        Engine.RunSeconds(1);
        Assert.Equal(CombatBaseScript.GameState.COMBAT, cb.currentGameState);
        Assert.True(CombatTests.result(cb, 150).defeatDisplay.activeSelf);
        Assert.Empty(Engine.scriptExceptions);
    }

    [Fact]
    public void Experience_levels_units_up_by_their_rarity_until_the_level_cap()
    {
        CombatTests.start_game(1);
        var r = new GameObject("Result").AddComponent<CombatResultScreen>();
        var tank = UserData.create_new_tank("M5_Stuart", 1);
        // Enough experience for levels 1 and 2 at rarity 1 plus 7: the Stuart rises to level 3
        // with 7 left over.
        tank.experience = BaseUnitStat.get_exp_value(1, 1) + BaseUnitStat.get_exp_value(2, 1) + 7;
        r.check_level_up(ref tank);
        Assert.Equal(3, tank.level);
        Assert.Equal(7, tank.experience);
        var rare = UserData.create_new_tank("Tiger_I", 1);
        rare.experience = BaseUnitStat.get_exp_value(1, 1);
        // The Tiger, given the amount that takes a level 1 Stuart up a level, stays at level 1
        // because the cost depends on rarity.
        r.check_level_up(ref rare);
        Assert.Equal(1, rare.level);
        var top = UserData.create_new_tank("M5_Stuart", GameData.MAXLEVEL - 1);
        top.experience = 1000000;
        // A huge amount stops at MAXLEVEL, and the experience is cleared to 0.
        r.check_level_up(ref top);
        Assert.Equal(GameData.MAXLEVEL, top.level);
        Assert.Equal(0, top.experience);
    }
}
