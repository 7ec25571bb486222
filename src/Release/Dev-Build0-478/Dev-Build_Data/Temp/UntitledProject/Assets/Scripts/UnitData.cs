/*
 * Holds one unit's authored TankData and loads its skin prefabs and sprites on demand from an
 * asset bundle. The bundle is named after this GameObject, and each loaded asset is cached in a
 * field. The static helpers turn that data into combat numbers. calculate_benchmark_stats looks up
 * a UnitData by tank ID and builds level-scaled TankCombatData with get_unit_combat_data. It
 * applies each equipped item, then combines defense, from hp, effective armor and evasion, and
 * attack into three integer scores. The sprite getters share one cached CharacterSpriteData, so
 * whichever getter loads it first also serves the others.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System;

public class UnitData : MonoBehaviour
{
    /// <summary>
    /// Sized to the number of entries in unitObjectNameList on first use; each slot is filled only
    /// when that skin index is requested.
    /// </summary>
    private GameObject[] unitSkinList;
    /// <summary>
    /// Shared cache for the face, card and portrait getters: once any of them loads it, the others
    /// take their image from it without another bundle load.
    /// </summary>
    private CharacterSpriteData charSpriteData;

    private Sprite tankFaceSprite;
    private Sprite tankCardSprite;
    private Sprite tankPortraitXL;
    private Sprite tankArmyPortrait;

    public TankData myData;

    /// <summary>
    /// Returns the skin prefab at skinRef, loading it on first request. An index at or beyond the
    /// array length falls back to skin 0; for example, with three skin names, skinRef 5 returns the
    /// prefab loaded from the first name.
    /// </summary>
    public GameObject get_unit_skin(int skinRef)
    {
        // A zero-length array is also treated as unallocated, so it is rebuilt from the current
        // name list.
        if (unitSkinList == null || unitSkinList.Length == 0)
        {
            unitSkinList = new GameObject[myData.unitObjectNameList.Count];
        }
        if (unitSkinList.Length > skinRef && unitSkinList[skinRef] == null)
        {
            // The bundle path is the fixed UnitData folder plus this GameObject's name, and the
            // asset name comes from the matching list entry.
            unitSkinList[skinRef] = (GameObject)AssetBundleLoadManager.bundleManager.load_resource_obj(this.name,"Assets/Prefabs/InGameObject/UnitData/" + this.name, myData.unitObjectNameList[skinRef]);
        }
        if (unitSkinList.Length <= skinRef)
        {
            if (unitSkinList[0] == null)
            {
                unitSkinList[0] = (GameObject)AssetBundleLoadManager.bundleManager.load_resource_obj(this.name, "Assets/Prefabs/InGameObject/UnitData/" + this.name, myData.unitObjectNameList[0]);
            }
            return unitSkinList[0];
        } else
        {
            return unitSkinList[skinRef];
        }
    }

    // Tank Face Sprite
    public Sprite TankFaceSprite
    {
        get
        {
            // A null cached sprite means a load is attempted again on the next access.
            if (tankFaceSprite == null)
            {
                if (charSpriteData == null)
                {
                    GameObject charData = null;
                    // An empty spriteDataName skips the CharacterSpriteData prefab and goes
                    // straight to the individually named face sprite.
                    if (!string.IsNullOrEmpty(myData.spriteDataName))
                    {
                        charData = (GameObject)AssetBundleLoadManager.bundleManager.load_resource_obj(this.name, "Assets/Prefabs/InGameObject/UnitData/" + this.name, myData.spriteDataName);
                    }
                    if (charData != null)
                    {
                        charSpriteData = charData.GetComponent<CharacterSpriteData> ();
                    } else
                    {
                        tankFaceSprite = AssetBundleLoadManager.bundleManager.load_resource_sprite(this.name, "Assets/Prefabs/InGameObject/UnitData/" + this.name, myData.tankFaceSpriteName);
                    }
                }
                // This also runs when another getter already cached charSpriteData, so smallImage
                // wins over any separately named face sprite.
                if (charSpriteData != null)
                {
                    tankFaceSprite = charSpriteData.smallImage;
                }
            }
            return tankFaceSprite;
        }
    }

    // Tank Card Sprite
    public Sprite TankCardSprite
    {
        get
        {
            // Same pattern as the face getter, but it reads medImage, with tankCardSpriteName as
            // the fallback asset.
            if (tankCardSprite == null)
            {
                if (charSpriteData == null )
                {
                    GameObject charData = null;
                    if (!string.IsNullOrEmpty(myData.spriteDataName))
                    {
                        charData = (GameObject)AssetBundleLoadManager.bundleManager.load_resource_obj(this.name, "Assets/Prefabs/InGameObject/UnitData/" + this.name, myData.spriteDataName);
                    }

                    if (charData != null)
                    {
                        charSpriteData = charData.GetComponent<CharacterSpriteData> ();
                        tankCardSprite = charSpriteData.medImage;
                    }
                    else
                    {
                        tankCardSprite = AssetBundleLoadManager.bundleManager.load_resource_sprite(this.name, "Assets/Prefabs/InGameObject/UnitData/" + this.name, myData.tankCardSpriteName);
                    }
                }
                if (charSpriteData != null )
                {
                    tankCardSprite = charSpriteData.medImage;
                }
            }
            return tankCardSprite;
        }
    }

    // Tank Portrait XL Sprite
    public Sprite TankPortraitXL
    {
        get
        {
            // Same pattern again, reading largeImage, with tankPortraitSpriteName as the fallback
            // asset.
            if (tankPortraitXL == null)
            {
                if (charSpriteData == null)
                {
                    GameObject charData = null;
                    if (!string.IsNullOrEmpty(myData.spriteDataName))
                    {
                        charData = (GameObject)AssetBundleLoadManager.bundleManager.load_resource_obj(this.name, "Assets/Prefabs/InGameObject/UnitData/" + this.name, myData.spriteDataName);
                    }
                   
                    if (charData != null)
                    {
                        charSpriteData = charData.GetComponent<CharacterSpriteData> ();
                        tankPortraitXL = charSpriteData.largeImage;
                    }
                    else
                    {
                        tankPortraitXL = AssetBundleLoadManager.bundleManager.load_resource_sprite(this.name, "Assets/Prefabs/InGameObject/UnitData/" + this.name, myData.tankPortraitSpriteName);
                    }
                }
                if (charSpriteData != null)
                {
                    tankPortraitXL = charSpriteData.largeImage;
                }
            }
            return tankPortraitXL;
        }
    }

    // Tank Army View Sprite
    public Sprite TankArmySprite
    {
        get
        {
            // Unlike the other getters, this one checks no cache and reloads the sprite-data
            // prefab on every access, overwriting the shared charSpriteData. With no sprite data
            // it returns whatever tankArmyPortrait already holds.
            GameObject charData = null;
            if (!string.IsNullOrEmpty(myData.spriteDataName))
            {
                charData = (GameObject)AssetBundleLoadManager.bundleManager.load_resource_obj(this.name, "Assets/Prefabs/InGameObject/UnitData/" + this.name, myData.spriteDataName);
            }
          
            if (charData != null)
            {
                charSpriteData = charData.GetComponent<CharacterSpriteData> ();
                tankArmyPortrait = charSpriteData.armyImage;
            }
           
            return tankArmyPortrait;
        }
    }

    public void load_face_sprite_data()
    {
    }

    /// <summary>
    /// Replaces the cached face sprite; TankFaceSprite returns this value while it stays non-null.
    /// </summary>
    public void set_face_sprite_data(Sprite inputFaceSprite)
    {
        tankFaceSprite = inputFaceSprite;
    }

    [System.Serializable]
    public struct AttackInfo
    {
        public string attackID;
        public float attackRatio;
        public float maxRange;
        public float minRange;
        public float reloadSpd;
    }

    /// <summary>
    /// Per-battle stats built by get_unit_combat_data. hp and maxHp start equal, as do moveSpeed
    /// and initMoveSpeed.
    /// </summary>
    public struct TankCombatData
    {
        public int hp;
        public int maxHp;
        public int armor;
        public float armorAddPer;
        public int damage;
        public float armorPen;
        public float critRate;
        public float critHit;
        public TankTypes tankType;
        public float reloadTime;
        public float evasion;
        public float accuracy;
        public float initMoveSpeed;
        public float moveSpeed;
        public float moveAnimationSpdMod;
        public float turnSpeed;
        public float range;
        public float blastRadius;
        public float targetingDegree;
    }

    public enum TankTypes
    {
        LIGHT_TANK,
        MEDIUM_TANK,
        HEAVY_TANK,
        TANK_DESTROYER,
        ARTILLERY
    }

    /// <summary>
    /// Serializable so each unit's values can be set in the Inspector; get_unit_combat_data and
    /// calculate_benchmark_stats read from it.
    /// </summary>
    [System.Serializable]
    public struct TankData
    {
        public string unitName;
        public string normalName;
        public int rarity;
        public int level;
        public int tankCost;
        public string spriteDataName;
        public string tankFaceSpriteName;
        public string tankCardSpriteName;
        public string tankPortraitSpriteName;
        public BaseUnitStat unitScalingStat;
        public TankTypes tankType;
        [Tooltip("Recognizes units beyond attack range")]
        public float searchRadius;
        [Tooltip("Number of shots fired per second")]
        public float attackSpd;
        [Tooltip("The distance that the unit can attack")]
        public float range;
        public float minRange;
        [Tooltip("Determines chance that a unit can dodge. \n Hit rate determined by accuracy - evasion")]
        public float evasion;
        [Tooltip("Determines chance that a unit can hit. \n Hit rate determined by accuracy - evasion")]
        public int accuracy;
        [Tooltip("Speed in Unity units per second")]
        public float moveSpeed;
        [Tooltip("Determines the speed of the moveloop animation. \n 1 is normal, 2 is twice the speed")]
        public float moveAnimationSpeedMod;
        [Tooltip("How fast a unit can turn in degrees per second")]
        public float turnSpeed;
        [Tooltip("Amount of armor that a unit can ignore. \n E.damage = damage * ( 1 - (defense(%) - armor pen)")]
        public float armorPen;
        [Tooltip("Chance of hitting a crit damage. 10 = 10%")]
        public float critRate;
        [Tooltip("Damage multiplier. 10 = 110% damage from base damage")]
        public float critHit;
        public float blastRadius;
        public float aoeDamageModifier;
        [Tooltip("+- degrees away from (0,0,1) vector")]
        public float attackDegree;
        public int repairCostCredit;
        public int repairCostMetal;
        // Character voiceline data for the unit
        public TextAsset dialogueData;
        public List<string> unitObjectNameList;
        public BaseAbility abilityData;
        public GameObject passiveAbility;
        public List<AttackInfo> variableAttackList;
    }

    /// <summary>
    /// Copies the flat stats from TankData and scales hp, armor and damage by level through
    /// unitScalingStat.
    /// </summary>
    public static TankCombatData get_unit_combat_data(UnitData unitData, int level)
    { 
        TankCombatData combat_data = new TankCombatData();
        combat_data.armorAddPer = 0;
        // Converts shots per second into seconds per shot; an attackSpd of 2 gives 0.5.
        combat_data.reloadTime = 1.0f / unitData.myData.attackSpd;
        combat_data.armorPen = unitData.myData.armorPen;
        combat_data.critHit = unitData.myData.critHit;
        combat_data.critRate = unitData.myData.critRate;
        combat_data.evasion = unitData.myData.evasion;
        combat_data.accuracy = unitData.myData.accuracy;
        combat_data.moveSpeed = unitData.myData.moveSpeed;
        combat_data.initMoveSpeed = unitData.myData.moveSpeed;
        combat_data.moveAnimationSpdMod = unitData.myData.moveAnimationSpeedMod;
        combat_data.turnSpeed = unitData.myData.turnSpeed;
        combat_data.range = unitData.myData.range;
        combat_data.blastRadius = unitData.myData.blastRadius;
        combat_data.targetingDegree = unitData.myData.attackDegree;

        // Levels up to 50 read the scaling table directly. Above 50, the 49-to-50 step is
        // multiplied by the square of the excess levels. Example: hp 980 at level 49 and 1000 at
        // level 50; level 53 gives diff 3, so 1000 + 20 × 9 = 1180.
        if (level <= 50)
        {
            BaseUnitStat.UnitStats unitTankStat = unitData.myData.unitScalingStat.get_scale_stat(level);
            combat_data.hp = unitTankStat.hp;
            combat_data.maxHp = unitTankStat.hp;
            combat_data.armor = unitTankStat.armor;
            combat_data.damage = unitTankStat.damage;
        } else
        {
            BaseUnitStat.UnitStats toFiftyUnitStat = unitData.myData.unitScalingStat.get_scale_stat(50);
            BaseUnitStat.UnitStats toFortyNineUnitStat = unitData.myData.unitScalingStat.get_scale_stat(49);
            int diff = level - 50;
            
            combat_data.hp = toFiftyUnitStat.hp + (toFiftyUnitStat.hp -toFortyNineUnitStat.hp) * diff * diff;
            combat_data.maxHp = combat_data.hp;
            combat_data.armor =toFiftyUnitStat.armor + (toFiftyUnitStat.armor - toFortyNineUnitStat.armor) * diff * diff;
            // The damage base is read from unitStatTable entry 49 directly rather than from the
            // get_scale_stat(50) result.
            combat_data.damage = unitData.myData.unitScalingStat.unitStatTable[49].damage + (toFiftyUnitStat.damage - toFortyNineUnitStat.damage) * diff *diff;
        }
        return combat_data;
    }

    /// <summary>
    /// Maps flat armor to a percentage that rises toward 100. Armor 0 gives about 0.38; armor 1010
    /// gives 1010 / 1.01 + 260 = 1260, and 100 − 25900 / 1260 ≈ 79.4.
    /// </summary>
    private static float tank_armor_convert(int flatArmor)
    {
        return -25900f / ((float)flatArmor / 1.01f + 260f) + 100f;
    }

    /// <summary>
    /// armorAddPer is a percentage added after conversion; get_unit_combat_data sets it to 0.
    /// </summary>
    public static float get_effective_armor(TankCombatData combatData)
    {
        return tank_armor_convert(combatData.armor) + combatData.armorAddPer;
    }

    /// <summary>
    /// Returns three scores: index 0 for defense, 1 for attack and 2 for total.
    /// </summary>
    public static int[] calculate_benchmark_stats(UserData.TankSaveData tankData)
    {
        UnitData unitData = UnitDictionary.unitDictionaryRef.get_unit_data(tankData.tankID);
        TankCombatData combat_data = get_unit_combat_data(unitData, tankData.level);
        for (int i = 0; i < tankData.items.Length;i++) {
            // Item slots whose ID is "000000" are skipped; every other item adjusts combat_data in
            // place through the ref parameter.
            if (tankData.items[i].itemID != "000000")
            {
                Item.calculate_item_stat(ref combat_data, tankData.items[i]);
            }
        }
        // Defense is hp scaled up by effective armor and evasion percentages. For example, hp
        // 1000, effective armor 50 and evasion 10 give 1000 × 1.5 × 1.1 = 1650.
        int[] statArr = new int[3];
        // Defense
        statArr[0] =(int)( 1.0f * combat_data.hp * (1.0f + (get_effective_armor(combat_data) / 100.0f)) * (1.0f + combat_data.evasion / 100.0f));
        // Attack
        float hitRate = Mathf.Clamp(combat_data.accuracy / 100f, 0, 1);
        // Attack is shots per second times expected damage per shot times hit rate. Accuracy is
        // clamped to 0–1, so values above 100 count as certain hits. Example: reload 0.5, damage
        // 100, critRate 10, critHit 50 and accuracy 80 give 2 × (90 + 15) × 0.8 = 168.
        statArr[1] = (int)(1.0f / combat_data.reloadTime * (combat_data.damage * (1.0f - combat_data.critRate / 100.0f)
                             + combat_data.damage * (1.0f + combat_data.critHit / 100.0f) * combat_data.critRate / 100.0f) * hitRate);
        // Total 
        statArr[2] = (int)(0.3f * (statArr[1] + statArr[0] * 0.02f) + Mathf.Pow(unitData.myData.rarity, 3));
        // The total weights attack fully and defense at 2 percent, scales both by 0.3 and adds
        // rarity cubed; attack 168, defense 1650 and rarity 3 give 0.3 × 201 + 27 = 87.
        return statArr;
    }
}
