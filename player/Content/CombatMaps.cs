// The battles' data the game loads from bundles: the battle map ("combatmap": the battle prefab with CombatBaseScript,
// both players' logic, spawn points, turrets and a mine, and its environment with the ground), the decks ("deckdata"),
// the battles (CombatData in "combat_data", also under Resources "CombatData/Zone N" or "CombatData/Tutorial" for the
// level editor's tools) and their tiles (TileData under Resources "MapTileData"). The player's side is +z, the enemy's -z.
using System.Collections.Generic;
using UnityEngine;
using static Units;

public static class CombatMaps
{
    public const string mapPackage = "combatmap", mapName = "Map_Plains", environmentName = "Env_Plains", tutorialMapName = "Map_Tutorial";
    public const string tutorialTile = "training_0", ladderDeckName = "Enemy_PortalOfChaos";
    /// <summary>
    /// Set by register from the first row of battles and stays null until that build has run.
    /// CombatScreen.build copies it into CombatInitializer.defaultCombat, so register has to run
    /// before the screen is built.
    /// </summary>
    public static CombatData firstBattle;   // the combat screen's default battle

    // Tile, chapter, and its battles: name, title, enemy general, its level, its units
    static readonly object[][] battles =
    {
        new object[] { "city_1", 1, "1 Zone_battle_0_1", "Border Patrol", "General_USSR", 1, new[] { "BT_7", "BT_7", "M5_Stuart", "T34_85" } },
        new object[] { "city_1", 1, "1 Zone_battle_0_2", "River Crossing", "General_UK", 3, new[] { "M24_Chaffee", "M4_Sherman", "Churchill_VII", "Wespe" } },
        new object[] { "city_1", 1, "1 Zone_battle_0_3", "City Gates", "General_USSR", 5, new[] { "T34_85", "KV_1", "SU_100", "Wespe", "BT_7" } },
        new object[] { "plains_2", 2, "2 Zone_battle_1_1", "Open Field", "General_USA", 8, new[] { "M4_Sherman", "M26_Pershing", "M7_Priest", "M5_Stuart" } },
        new object[] { "plains_2", 2, "2 Zone_battle_1_2", "Iron Line", "General_UK", 10, new[] { "Churchill_VII", "Jagdpanther", "Panther_G", "M7_Priest" } },
    };

    /// <summary>
    /// Adds an Animation with five blank 0.4-second clips, each stored under its own name, so the
    /// idle, death and attack clip names all resolve on turrets and mines.
    /// </summary>
    static Animation animated(GameObject go)
    {
        var anim = go.AddComponent<Animation>();
        foreach (var c in new[] { "idle", "death", "attackaim", "aimloop", "attackfire" })
            anim.AddClip(AnimationClip.CreateBlank(c, 0.4f), c);
        return anim;
    }
    /// <summary>
    /// Builds one bunker under holder. facing is a yaw in degrees: 180 turns it toward -z, the
    /// enemy's side, and 0 turns it toward +z.
    /// </summary>
    static GameObject turret(GameObject holder, Vector3 pos, float facing)
    {
        var go = child(holder, "Turret", pos);
        go.transform.rotation = Quaternion.Euler(0, facing, 0);
        animated(go);
        go.AddComponent<CharacterController>().center = new Vector3(0, 1, 0);
        var t = go.AddComponent<StationaryTurret>();
        go.AddComponent<DamageCalculator>();
        t.unitName = "Bunker";
        t.unitStat = stat_table(go, 600, 50, 25);
        t.armor = 20; t.fireDelay = 1.5f; t.accuracy = 80; t.atkRange = 36; t.turnSpeed = 180;
        // The gun sits 2 units up and its muzzle 1.5 further along z. The single SecondaryAttack
        // built from them fires the shared shell.
        var gun = child(go, "gun", new Vector3(0, 2, 0));
        t.turrets = new List<SecondaryAttack> { new SecondaryAttack { turret = gun, muzzle = new[] { child(gun, "muzzle", new Vector3(0, 0, 1.5f)) }, projectile = shell } };
        return go;
    }
    /// <summary>
    /// A mine has the same blank animations as a turret, a blast radius of 2 and a blast effect.
    /// Its turret list is empty because it has no gun.
    /// </summary>
    static void mine(GameObject holder, Vector3 pos)
    {
        var go = child(holder, "Mine", pos);
        animated(go);
        var m = go.AddComponent<MinePlacement>();
        m.unitStat = stat_table(go, 1, 0, 120);
        m.blastRadius = 2;
        m.rangeIndicator = child(go, "MineRange");
        m.hitEffect = blast<AOEBlast>("MineBlast", 0.3f).gameObject;
        m.turrets = new List<SecondaryAttack>();
    }
    /// <summary>
    /// Spawn points sit on the map's centre line (x 0) and differ only in z and yaw.
    /// </summary>
    static PlayerSpawnPt spawn(GameObject map, string name, float z, float facing)
    {
        var pt = part<PlayerSpawnPt>(map, name);
        pt.transform.localPosition = new Vector3(0, 0, z);
        pt.transform.localRotation = Quaternion.Euler(0, facing, 0);
        return pt;
    }
    static GameObject general_spawn(GameObject map, string name, float facing)
    {
        var go = child(map, name);
        go.transform.localRotation = Quaternion.Euler(0, facing, 0);
        return go;
    }

    // tutorial: the first battles' map, without the player's turrets (the drop tutorial waits for the player's first unit)
    static GameObject map(bool tutorial)
    {
        // Layer 2 is Unity's built-in Ignore Raycast layer. The box spans x -20 to 20 and z -63 to
        // 37 (centre -13, depth 100), which holds both spawn points.
        var go = new GameObject(tutorial ? tutorialMapName : mapName) { layer = 2 };
        var box = go.AddComponent<BoxCollider>();
        box.center = new Vector3(0, -0.5f, -13);
        box.size = new Vector3(40, 1, 100);
        var cb = go.AddComponent<CombatBaseScript>();
        cb.environmentName = environmentName;
        cb.p1Color = new Color(0, 0, 1, 1);
        cb.p3Color = Color.red;
        cb.spawnEffect = timed("SpawnEffect", 1);
        // P1 spawns at z 31 facing 180 and P3 at z -57 facing 0, so each side faces the other
        // across the field.
        cb.p1SpawnZone = spawn(go, "P1Spawn", 31, 180);
        cb.p3SpawnZone = spawn(go, "P3Spawn", -57, 0);
        cb.p1TurretHolder = child(go, "P1Turrets");
        // The tutorial map leaves P1Turrets empty. The holder is still created because
        // cb.p1TurretHolder is set on both maps.
        if (!tutorial)
        {
            turret(cb.p1TurretHolder, new Vector3(10, 0, 24), 180);
            turret(cb.p1TurretHolder, new Vector3(-10, 0, 24), 180);
        }
        CombatHud.heal_box(go, new Vector3(-17, 0, 26));
        cb.p3TurretHolder = child(go, "P3Turrets");
        // Unlike the player's bunkers, the enemy's bunker and mine are built on both maps.
        turret(cb.p3TurretHolder, new Vector3(-6, 0, -38), 0);
        mine(cb.p3TurretHolder, new Vector3(4, 0, -20));

        // One HP bar object is handed to both the P1 and the P3 logic.
        var hpBar = CombatHud.hp_bar();
        var p1 = part<PlayerLogic>(go, "P1Logic");
        p1.spawnPt = cb.p1SpawnZone;
        p1.generalSpawnPt = general_spawn(go, "P1GeneralSpawn", 180);
        p1.hpBar = hpBar;
        p1.spawnLine = child(go, "SpawnLine");
        p1.spawnLine.SetActive(false);
        p1.cardPrefab = CombatHud.tank_card();
        p1.rangeIndicator = CombatHud.range_indicator("RangeIndicator");
        var cam = part<CameraControls>(go, "CameraControls");
        cam.cameraMoveSpeed = 5; cam.cameraZoomSpeed = 10;
        // The camera limits sit 1000 units either way along z from CameraControls, far beyond the
        // 100-unit field.
        cam.lowerLeftMapLimit = child(cam.gameObject, "LowerLeft", new Vector3(0, 0, -1000)).transform;
        cam.upperRightMapLimit = child(cam.gameObject, "UpperRight", new Vector3(0, 0, 1000)).transform;
        p1.cameraControls = cam;
        cb.p1Logic = p1;

        // P3 is the AI side, and only it gets a reference back to the combat script.
        var p3 = part<SimpleAILogic>(go, "P3Logic");
        p3.spawnPt = cb.p3SpawnZone;
        p3.generalSpawnPt = general_spawn(go, "P3GeneralSpawn", 0);
        p3.hpBar = hpBar;
        p3.combatScript = cb;
        cb.p3Logic = p3;
        return go;
    }

    // The terrain: the ground units are dropped on ("Ground") and the plane the camera's view is bounded by ("COMBAT_UI2").
    static GameObject environment()
    {
        // Ground repeats the map collider's box (centre z -13, 40 by 100). The layers "Ground" and
        // "COMBAT_UI2" must exist in the project's layer settings, because NameToLayer returns -1
        // for an unknown name.
        var go = new GameObject(environmentName);
        var ground = child(go, "Ground");
        ground.layer = LayerMask.NameToLayer("Ground");
        var box = ground.AddComponent<BoxCollider>();
        box.center = new Vector3(0, -0.5f, -13);
        box.size = new Vector3(40, 1, 100);
        var bounds = child(go, "CameraBounds");
        bounds.layer = LayerMask.NameToLayer("COMBAT_UI2");
        box = bounds.AddComponent<BoxCollider>();
        // CameraBounds is a 1000 by 1000 slab centred on the origin.
        box.center = new Vector3(0, -0.5f, 0);
        box.size = new Vector3(1000, 1, 1000);
        return go;
    }

    /// <summary>
    /// Every name in units becomes its own entry with count 1. A repeated name, such as BT_7 in the
    /// first battle, gives two entries rather than one with count 2. An empty array gives an empty
    /// list, as the ladder deck uses.
    /// </summary>
    static DeckData deck(string name, string general, int level, string[] units)
    {
        var d = new GameObject(name).AddComponent<DeckData>();
        d.maxTankCost = 15;
        d.modifiedDeckData = new DeckData.DeckInfo { genName = general, genLevel = level, unitIDList = new List<DeckData.UnitEntry>() };
        foreach (var u in units) d.modifiedDeckData.unitIDList.Add(new DeckData.UnitEntry { unitID = u, unitCount = 1 });
        // The general's only AI use rule is ENEMIES_IN_RANGE with value 1.
        d.generalAbilityUse = new List<AIAbilityUse.AbilityCondition> { new AIAbilityUse.AbilityCondition { condition = AIAbilityUse.ConditionType.ENEMIES_IN_RANGE, value = 1 } };
        return d;
    }

    /// <summary>
    /// Rewards grow with chapter and position: expGain is 100 per chapter and creditGain is 200
    /// plus 50 per index. The fourth row (index 3, chapter 2) therefore gives 200 experience and
    /// 350 credits.
    /// </summary>
    static CombatData combat_data(string name, string title, int chapter, int index, string enemyDeck)
    {
        var c = new GameObject(name).AddComponent<CombatData>();
        c.mapName = title;
        c.chapterNum = chapter;
        c.expGain = 100 * chapter;
        c.creditGain = 200 + 50 * index;
        c.mapSprite = Sprite.CreateBlank(name);
        c.mapObjectName = mapName;
        c.mapPackageName = mapPackage;
        // Both event IDs start empty, and register gives only the first battle a post-battle
        // event.
        c.currentBattleEventID = c.postBattleEventID = "";
        c.playerDeckName = "PlayerDeck";
        c.enemyDeckName = enemyDeck;
        var drop = new GameObject(name + "_Drop").AddComponent<CombatDrop>();
        // The first drop steps through ids by (index * 3 + chapter) modulo its count; index 2 in
        // chapter 1 picks entry 7 modulo the count. The other two drops take the chapter as their
        // tier, e.g. Gun_T2 for chapter 2. The weights are 2, 3 and 3.
        drop.dropTable.Add(new CombatDrop.DropEntry { dropID = ids[(index * 3 + chapter) % ids.Count], dropWeight = 2 });
        drop.dropTable.Add(new CombatDrop.DropEntry { dropID = "Gun_T" + chapter, dropWeight = 3 });
        drop.dropTable.Add(new CombatDrop.DropEntry { dropID = "Armor_T" + chapter, dropWeight = 3 });
        c.dropData = drop;
        return c;
    }

    /// <summary>
    /// The map bundle is registered first, then a deck and a battle are built for each table row
    /// and for each tutorial battle. The deckdata and combat_data bundles are registered last, once
    /// both lists are complete.
    /// </summary>
    public static void register()
    {
        Engine.BuildAsset(() =>
        {
            AssetBundle.Register(mapPackage, map(false), map(true), environment());
            var decks = new List<Object> { deck("PlayerDeck", "General_USA", 1, new[] { "M4_Sherman", "M5_Stuart", "KV_1" }).gameObject,
                deck(ladderDeckName, "General_USSR", 1, new string[0]).gameObject };     // the ladder's, filled by CombatInitializer
            var combats = new List<Object>();
            var tiles = new Dictionary<string, TileData>();
            for (int i = 0; i < battles.Length; i++)
            {
                var b = battles[i];
                // Each row is read by position: tile, chapter, name, title, general, level, units.
                // A row whose element types differ from these casts throws InvalidCastException.
                string tile = (string)b[0], name = (string)b[2];
                int chapter = (int)b[1];
                decks.Add(deck("Enemy_" + name, (string)b[4], (int)b[5], (string[])b[6]).gameObject);
                var data = combat_data(name, (string)b[3], chapter, i, "Enemy_" + name);
                combats.Add(data.gameObject);
                // Only the first row becomes firstBattle, and its empty postBattleEventID is
                // replaced with STORY1_1.
                if (i == 0) { firstBattle = data; data.postBattleEventID = "STORY1_1"; }    // the story the game ships (OverworldStory)
                Resources.Register("CombatData/Zone " + chapter + "/" + name, data.gameObject);
                // A tile's TileData is created by the first row that names it, which fixes its
                // tileChapter. Later rows on the same tile only append their battle, so the
                // dictionary keeps one TileData per tile name.
                if (!tiles.ContainsKey(tile))
                {
                    tiles[tile] = new GameObject(tile).AddComponent<TileData>();
                    tiles[tile].tileName = tile;
                    tiles[tile].tileChapter = chapter;
                    tiles[tile].combatData = new List<CombatData>();
                    Resources.Register("MapTileData/" + tile, tiles[tile].gameObject);
                }
                tiles[tile].combatData.Add(data);
            }
            // Tutorial battles pass chapter 1 and indices 0 to 2 to combat_data, giving 100
            // experience and 200, 250 and 300 credits. They use the tutorial map and join no
            // TileData; tile_battles lists them for tutorialTile instead.
            for (int i = 0; i < 3; i++)     // the tutorial's battles (named as the tutorial checks them), on the tile of zone 0
            {
                string name = "0_Tutorial Battle_" + i;
                decks.Add(deck("Enemy_" + name, "General_USSR", 1, new[] { "BT_7", "M5_Stuart" }).gameObject);
                var data = combat_data(name, "Training " + (i + 1), 1, i, "Enemy_" + name);
                data.mapObjectName = tutorialMapName;
                combats.Add(data.gameObject);
                Resources.Register("CombatData/Tutorial/" + name, data.gameObject);
            }
            AssetBundle.Register("deckdata", decks.ToArray());
            AssetBundle.Register("combat_data", combats.ToArray());
            return 0;
        });
    }

    // The battles of a tile by name (TileData.combatDataNameList), as the overworld's tiles list them.
    public static List<string> tile_battles(string tile)
    {
        // Returns the table's battle names for tile in table order. For tutorialTile the three
        // tutorial names are appended with the same "0_Tutorial Battle_" pattern register uses. An
        // unknown tile gives an empty list.
        var names = new List<string>();
        foreach (var b in battles) if ((string)b[0] == tile) names.Add((string)b[2]);
        if (tile == tutorialTile) for (int i = 0; i < 3; i++) names.Add("0_Tutorial Battle_" + i);
        return names;
    }
}
