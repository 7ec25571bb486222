// The units the game loads from bundles (UnitDictionary.get_unit_data, UnitData.get_unit_skin and its sprites): each
// unit's bundle is named after its ID and holds its UnitData prefab (named the ID, with its BaseUnitStat table and its
// ability), its combat prefab (ID + "_Model": CharacterBaseBehavior with its behaviour-tree nodes) and its card sprites
// (ID + "_Sprites", blank). Also the warheads and hit effects the units and generals fire.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using T = UnitData.TankTypes;

/// <summary>
/// This holds the unit table and the per-type stat rows and builds every unit prefab in register;
/// Ui.effect also builds its effects through timed.
/// </summary>
public static class Units
{
    // ID, name, type, rarity, cost
    static readonly object[][] list =
    {
        new object[] { "M5_Stuart", "M5 Stuart", T.LIGHT_TANK, 1, 2 },
        new object[] { "BT_7", "BT-7", T.LIGHT_TANK, 1, 2 },
        new object[] { "M24_Chaffee", "M24 Chaffee", T.LIGHT_TANK, 2, 2 },
        new object[] { "M4_Sherman", "M4 Sherman", T.MEDIUM_TANK, 2, 3 },
        new object[] { "T34_85", "T-34-85", T.MEDIUM_TANK, 3, 3 },
        new object[] { "Panther_G", "Panther G", T.MEDIUM_TANK, 4, 4 },
        new object[] { "KV_1", "KV-1", T.HEAVY_TANK, 3, 4 },
        new object[] { "Churchill_VII", "Churchill VII", T.HEAVY_TANK, 4, 5 },
        new object[] { "Tiger_I", "Tiger I", T.HEAVY_TANK, 5, 5 },
        new object[] { "IS_2", "IS-2", T.HEAVY_TANK, 5, 5 },
        new object[] { "M26_Pershing", "M26 Pershing", T.HEAVY_TANK, 5, 5 },
        new object[] { "SU_100", "SU-100", T.TANK_DESTROYER, 2, 4 },
        new object[] { "Jagdpanther", "Jagdpanther", T.TANK_DESTROYER, 4, 4 },
        new object[] { "Wespe", "Wespe", T.ARTILLERY, 1, 3 },
        new object[] { "M7_Priest", "M7 Priest", T.ARTILLERY, 2, 4 },
    };
    /// <summary>
    /// register fills this in list order, clearing it first so that a second call does not
    /// duplicate IDs.
    /// </summary>
    public static readonly List<string> ids = new List<string>();

    // By type: hp, armour, damage at level 1; shots a second, range, accuracy, evasion, speed, armour pen, crit rate, crit hit, blast radius
    static readonly float[][] typeStats =
    {
        new float[] { 140, 10, 18, 1.2f, 14, 90, 15, 6, 5, 10, 50, 0 },
        new float[] { 220, 30, 28, 0.8f, 16, 85, 8, 4.5f, 10, 8, 50, 0 },
        new float[] { 380, 60, 40, 0.5f, 16, 80, 3, 3, 15, 5, 50, 0 },
        new float[] { 200, 40, 60, 0.4f, 22, 95, 5, 3.5f, 30, 15, 80, 0 },
        new float[] { 120, 5, 45, 0.3f, 32, 75, 5, 3, 0, 5, 50, 3 },
    };

    /// <summary>
    /// These stay null until register runs, and stunEffect is set while type_abilities builds the
    /// Shock Round shell.
    /// </summary>
    public static GameObject shell, artilleryShell, apShell, mgRound, stunEffect;

    // ---- building helpers (the content files share them) ----
    public static GameObject child(GameObject parent, string name, Vector3 pos = default(Vector3))
    {
        var go = new GameObject(name);
        // Because worldPositionStays is false, pos below is relative to the parent, and a null
        // parent leaves the object at the root.
        if (parent != null) go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = pos;
        return go;
    }
    public static T1 part<T1>(GameObject parent, string name) where T1 : Component { return child(parent, name).AddComponent<T1>(); }
    /// <summary>
    /// The 0.5-second hit effects and Ui.effect are built through this.
    /// </summary>
    public static GameObject timed(string name, float life)
    {
        var go = new GameObject(name);
        go.AddComponent<ObjectTimeKill>().timeBeforeDeath = life;
        return go;
    }
    // An area effect, on "Ignore Raycast" (taps go through it to the units)
    public static B blast<B>(string name, float duration) where B : AOEBlast
    {
        var go = new GameObject(name) { layer = 2 };
        go.AddComponent<SphereCollider>().radius = 1f;
        var b = go.AddComponent<B>();
        b.duration = duration;
        return b;
    }
    // A warhead flying straight at its target (BaseWarhead or a variant), or an arcing one that bursts into hitEffect on the ground.
    public static GameObject warhead<W>(string name, GameObject hitEffect, bool linear, float speed) where W : BaseWarhead
    {
        var go = new GameObject(name);
        go.AddComponent<SphereCollider>().radius = 0.3f;
        go.AddComponent<W>().hitEffect = hitEffect;
        var prop = go.AddComponent<BasePropulsion>();
        // True makes the warhead fly straight and false makes it arc; the callers here use speed
        // 40 or 50 for straight shots and 25 for arcing ones.
        prop.isLinear = linear;
        prop.speed = speed;
        return go;
    }
    // A tank's body: its animation clips, controller, muzzle, glow plane and the nodes CharacterBaseBehavior runs.
    public static C tank<C>(string name, GameObject projectile) where C : CharacterBaseBehavior
    {
        var go = new GameObject(name);
        var anim = go.AddComponent<Animation>();
        // These are seven one-shot clips of 0.4 seconds, each stored under its own name, plus
        // moveloop below, which lasts one second and loops.
        foreach (var c in new[] { "attackaim", "aimloop", "attackfire", "attackend", "death", "idle", "cheer" })
            anim.AddClip(AnimationClip.CreateBlank(c, 0.4f), c);
        anim.AddClip(AnimationClip.CreateBlank("moveloop", 1f, WrapMode.Loop), "moveloop");
        var cc = go.AddComponent<CharacterController>();
        cc.radius = 1f;
        cc.center = new Vector3(0, 1, 0);
        // The muzzle sits 1 unit up and 1.5 ahead of the body, and BasicAttack gets it as its
        // muzzle.
        var muzzle = child(go, "muzzle", new Vector3(0, 1, 1.5f));
        child(go, "effect_glowplane").AddComponent<MeshRenderer>();
        var cb = go.AddComponent<C>();
        go.GetComponent<CharacterAnimator>().animationRef = anim;   // as set on the prefab (the scouting journal plays it before Start)
        var select = go.AddComponent<SelectTargetTrigger>();
        select.selectionCirclePrefab = CombatHud.circle("SelectionCircle");
        select.targetCirclePrefab = CombatHud.circle("TargetCircle");
        go.AddComponent<DamageCalculator>();
        // Every node and list gets a fresh instance, so register can add a turret to a heavy
        // tank's model without finding a null list.
        cb.movementNode = new Movement();
        cb.attackNode = new BasicAttack { muzzle = muzzle, projectile = projectile, additionalMuzzle = new List<GameObject>() };
        cb.moveToGenNode = new MoveToGeneral();
        cb.moveToTargetNode = new MoveToTarget();
        cb.turrets = new List<SecondaryAttack>();
        cb.targetQueue = new List<CharacterBaseBehavior>();
        cb.mainBehaviors = new List<DecisionNode>();
        cb.nonBlockingBehavior = new List<DecisionNode>();
        return cb;
    }
    public static BaseUnitStat stat_table(GameObject go, float hp, float armor, float damage)
    {
        var stat = go.AddComponent<BaseUnitStat>();
        // There are fifty levels, with index 0 being level 1: each level adds 8% of the level-1
        // hp, 6% of the level-1 damage and 2 armour, and each result is truncated to int.
        stat.unitStatTable = new BaseUnitStat.UnitStats[50];
        for (int i = 0; i < 50; i++)
            stat.unitStatTable[i] = new BaseUnitStat.UnitStats { hp = (int)(hp * (1 + 0.08f * i)), armor = (int)armor + 2 * i, damage = (int)(damage * (1 + 0.06f * i)) };
        return stat;
    }
    /// <summary>
    /// Repair costs grow with rarity, to 300 credits and 150 metal at rarity 3. The model and
    /// sprite names set here match the objects register bundles under the ID. The dialogue comes
    /// from Resources, which Game.setup prepares through OverworldStory.register before
    /// Units.register runs.
    /// </summary>
    public static UnitData unit_data(GameObject go, string id, string name, T type, int rarity, int cost, float[] s)
    {
        // Rarity scales only hp, armour and damage, by 1 at rarity 1 and 1.6 at rarity 5; a
        // rarity-5 heavy tank therefore starts near 608 hp, against the row's 380.
        float r = 1 + 0.15f * (rarity - 1);
        var data = go.AddComponent<UnitData>();
        // The other fields come from the type's stat row by position, from s[3] (shots a second)
        // to s[11] (blast radius); searchRadius reuses range and turnSpeed is fixed at 180.
        data.myData = new UnitData.TankData
        {
            unitName = name, normalName = name, rarity = rarity, level = 1, tankCost = cost, tankType = type,
            spriteDataName = id + "_Sprites", unitScalingStat = stat_table(go, s[0] * r, s[1] * r, s[2] * r),
            attackSpd = s[3], range = s[4], searchRadius = s[4], accuracy = (int)s[5], evasion = s[6], moveSpeed = s[7], turnSpeed = 180,
            armorPen = s[8], critRate = s[9], critHit = s[10], blastRadius = s[11], repairCostCredit = 100 * rarity, repairCostMetal = 50 * rarity,
            unitObjectNameList = new List<string> { id + "_Model" }, variableAttackList = new List<UnitData.AttackInfo>(),
            dialogueData = Resources.Load<TextAsset>("Dialogue/Secretary")
        };
        return data;
    }
    /// <summary>
    /// This makes four blank sprites named after the object, such as M5_Stuart_Sprites_small, and
    /// register bundles the result as the unit's sprite data.
    /// </summary>
    public static GameObject sprites(string name)
    {
        var go = new GameObject(name);
        var s = go.AddComponent<CharacterSpriteData>();
        s.smallImage = Sprite.CreateBlank(name + "_small");
        s.medImage = Sprite.CreateBlank(name + "_med");
        s.largeImage = Sprite.CreateBlank(name + "_large");
        s.armyImage = Sprite.CreateBlank(name + "_army");
        return go;
    }

    // The indicators a unit's ability shows over it (AbilityIndicator, tapped on the COMBAT_UI1 layer) when it is ready:
    // the bubble and its collider are off until then.
    static void indicators(BaseAbility ability)
    {
        // The layer is looked up by name, so register must name layer 9 before type_abilities
        // reaches this point.
        var ind = new GameObject("AbilityIndicator") { layer = LayerMask.NameToLayer("COMBAT_UI1") };
        var box = ind.AddComponent<BoxCollider>();
        box.size = new Vector3(2, 2, 0.1f);
        box.enabled = false;
        var tracker = child(ind, "bubble");
        tracker.SetActive(false);
        tracker.AddComponent<SpriteRenderer>();
        child(tracker, "vein").AddComponent<SpriteRenderer>();
        ind.AddComponent<AbilityIndicator>().trackerObject = tracker;
        ability.abilityIndicator = ind;
        // unitIndicator is a bare object with no components.
        ability.unitIndicator = new GameObject("AbilityReady");
    }
    static B ability<B>(string name, string id, float cd, float duration) where B : TimeBasedAbility
    {
        var b = new GameObject(name).AddComponent<B>();
        b.abilityName = name; b.abilityID = id; b.abilityDescription = name;
        // Each ability starts at half its cooldown, so Rapid Fire, with a 12-second cooldown,
        // begins at 6.
        b.abilityCD = cd; b.initialCD = cd / 2; b.abilityUseLimit = -1;
        b.abilityDuration = duration; b.maxStackCount = 1;
        b.buffIconDisplay = Sprite.CreateBlank(id);
        indicators(b);
        return b;
    }

    // One ability for each type: rapid fire, an area attack buff, armour that deflects shells, stun rounds, incendiary shells.
    static BaseAbility[] type_abilities()
    {
        // The abilities are returned in type order (light, medium, heavy, tank destroyer,
        // artillery), because register picks one with abilities[(int)type].
        var light = ability<TimeBasedAbility>("Rapid Fire", "RAPID_FIRE", 12, 5);
        light.gameObject.AddComponent<AbilityEffectAttackBuff>().attackSpeedBuff = 2;

        var medium = ability<TimeBasedAbility>("Rally", "RALLY", 15, 6);
        medium.gameObject.AddComponent<AbilityEffectAttackBuff>().attackBuff = 130;
        // The rally field is a separate object on layer 2 with a radius-1 collider; the AOE effect
        // holds it as modifierField, and effectiveRadius sets the reach to 8.
        var field = new GameObject("RallyField") { layer = 2 };
        field.AddComponent<SphereCollider>().radius = 1f;
        var aoe = medium.gameObject.AddComponent<AOEBuffAbilityEffect>();
        aoe.modifierField = field.AddComponent<AOEStatModifier>();
        aoe.effectiveRadius = 8;

        var heavy = ability<TimeBasedAbility>("Fortress", "FORTRESS", 14, 4);
        heavy.gameObject.AddComponent<ArmoredFortress>().specialDefense = true;

        // The stun effect is kept in the static stunEffect and linked into the stun shell, which
        // flies straight at speed 40 and leaves a 0.5-second hit effect.
        stunEffect = new GameObject("Stunned");
        stunEffect.AddComponent<StunEffect>().duration = 2;
        var stunShell = warhead<ShotWithEffect>("StunShell", timed("StunHit", 0.5f), true, 40);
        stunShell.GetComponent<ShotWithEffect>().effectObject = stunEffect.GetComponent<StunEffect>();
        var td = ability<TimeBasedAbility>("Shock Round", "SHOCK_ROUND", 14, 3);
        td.gameObject.AddComponent<SwapProjectile>().specialProjectile = stunShell;

        // The fire lasts 3 seconds and ticks every second; the incendiary shell arcs at speed 25
        // and bursts into this object.
        var dot = blast<AbilityDot>("Fire", 3);
        dot.timeInterval = 1;
        var fireShell = warhead<AOEWarhead>("IncendiaryShell", dot.gameObject, false, 25);
        var arty = ability<TimeBasedAbility>("Incendiary Shells", "INCENDIARY", 18, 4);
        arty.gameObject.AddComponent<SwapProjectile>().specialProjectile = fireShell;
        return new BaseAbility[] { light, medium, heavy, td, arty };
    }

    public static void register()
    {
        // The project's layers the battle looks up by name (the drop ground, ability indicators, the camera's bounds)
        LayerMask.SetLayerName(8, "Ground");
        LayerMask.SetLayerName(9, "COMBAT_UI1");
        LayerMask.SetLayerName(10, "COMBAT_UI2");
        // The 0 the lambda returns is not used; what it builds stays reachable through the statics
        // and the registered bundles.
        Engine.BuildAsset(() =>
        {
            // One ShellHit object serves as the hit effect for the shell, the machine-gun round
            // and the AP shell.
            var hit = timed("ShellHit", 0.5f);
            shell = warhead<BaseWarhead>("Shell", hit, true, 40);
            mgRound = warhead<BaseWarhead>("MGRound", hit, true, 50);
            artilleryShell = warhead<AOEWarhead>("ArtilleryShell", blast<AOEBlast>("ShellBlast", 0.3f).gameObject, false, 25);
            apShell = warhead<MultiEffectWarhead>("APShell", hit, true, 50);
            // The AP shell ends when its owner is destroyed, and its DamageProjectileEffect sets
            // penetration at a damage modifier of 1.
            apShell.GetComponent<ProjectileDestructionEffect>().destroyMethod = ProjectileDestructionEffect.DestructionType.OWNER_DESTROYED;
            var pierce = apShell.AddComponent<DamageProjectileEffect>();
            pierce.damageModifier = 1;
            pierce.penetration = true;
            // The abilities are built once, so all units of a type share the same ability
            // instance.
            var abilities = type_abilities();
            ids.Clear();
            var models = new List<Object>();
            foreach (var u in list)
            {
                string id = (string)u[0];
                var type = (T)u[2];
                ids.Add(id);
                // Both typeStats[(int)type] and abilities[(int)type] need their rows to follow the
                // numeric order of TankTypes.
                var data = unit_data(new GameObject(id), id, (string)u[1], type, (int)u[3], (int)u[4], typeStats[(int)type]);
                data.myData.abilityData = abilities[(int)type];
                // Artillery fires the arcing artillery shell, tank destroyers fire the AP shell,
                // and every other type fires the plain shell.
                var model = tank<CharacterBaseBehavior>(id + "_Model", type == T.ARTILLERY ? artilleryShell : type == T.TANK_DESTROYER ? apShell : shell);
                models.Add(model.gameObject);
                // The five heavy tanks in the list get a machine-gun turret 2 units up, which
                // fires mgRound at 0.8 of the range and 0.3 of the damage.
                if (type == T.HEAVY_TANK)
                {
                    var mg = child(model.gameObject, "mg_turret", new Vector3(0, 2, 0));
                    model.turrets.Add(new SecondaryAttack { turret = mg, muzzle = new[] { child(mg, "mg_muzzle", new Vector3(0, 0, 1)) }, projectile = mgRound, rangeModifier = 0.8f, damageModifier = 0.3f });
                }
                AssetBundle.Register(id, data.gameObject, model.gameObject, sprites(id + "_Sprites"));
            }
            // This shared bundle holds all fifteen models in list order.
            AssetBundle.Register("unit_object_data", models.ToArray());
            return 0;
        });
    }

    // A UnitDictionary (its unit mapper filled from the list) on the object.
    public static UnitDictionary add_dictionary(GameObject go)
    {
        // unitDataList starts empty, and the mapper gets one entry per list row, using the display
        // name as both unitName and normalName.
        var dict = go.AddComponent<UnitDictionary>();
        dict.unitDataList = new List<UnitData>();
        dict.unitDataMapper = new List<UnitDictionary.UnitDataMapper>();
        foreach (var u in list)
            dict.unitDataMapper.Add(new UnitDictionary.UnitDataMapper { unitID = (string)u[0], unitName = (string)u[1], normalName = (string)u[1], tankType = (T)u[2], rarity = (int)u[3] });
        return dict;
    }

    // The ladder's five tiers (CombatInitializer.tankTierList): in each, for each type, its units of the tier's rarity
    // (tier 1 the commonest), or of the nearest rarity the type has
    public static List<CombatInitializer.TankTierOrg> tank_tiers()
    {
        System.Func<T, int, List<string>> units = (type, rarity) =>
        {
            // Every type must keep at least one row in list, because Min throws on an empty
            // sequence.
            var ofType = list.Where(u => (T)u[2] == type).ToList();
            int nearest = ofType.Min(u => System.Math.Abs((int)u[3] - rarity));
            // All units at the smallest rarity distance are kept. Light tanks give M5_Stuart and
            // BT_7 in tier 1 but only M24_Chaffee in tiers 2 to 5, and tier 3's tank destroyers
            // are SU_100 and Jagdpanther, both one away.
            return ofType.Where(u => System.Math.Abs((int)u[3] - rarity) == nearest).Select(u => (string)u[0]).ToList();
        };
        // The tiers take rarities 1 to 5 in order.
        return Enumerable.Range(1, 5).Select(r => new CombatInitializer.TankTierOrg { lightTankList = units(T.LIGHT_TANK, r), mediumTankList = units(T.MEDIUM_TANK, r),
            heavyTankList = units(T.HEAVY_TANK, r), tdList = units(T.TANK_DESTROYER, r), artyList = units(T.ARTILLERY, r) }).ToList();
    }
}
