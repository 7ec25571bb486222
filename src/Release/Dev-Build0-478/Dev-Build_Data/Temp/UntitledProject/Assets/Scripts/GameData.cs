/*
 * Static holder for game-wide tuning constants and for state that must outlive a single scene,
 * such as the current tile, combat index and opponent data. It also has a few helpers: formulas
 * for clear points and oil cost by enemy level, a zero-padded UTC date string, a radius-adjusted
 * distance between two objects, and a per-battle ability use tracker. Nothing here is instance
 * data, so every reader and writer shares the same values.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameData
{
    //The playerOwner of each side in combat.
    public enum playerType { PLAYER1 = 1, AI = 3 }

    // general game states
    // develop -> donotuse for everyday stuff
    public static bool unlockAllTiles = false;
    public static bool forceUnitLevel = false;
    public static int targetUnitLevel = 49;
    public static string GAME_VERSION = "0.478";
    public static int MAXLEVEL = 50;
    public static int MAXLEVELBREAK1 = 40;
    public static int MAXLEVELBREAK2 = 50;
    public static int MAXUNITTIER = 5;
    public static int MAXITEMTIER = 10;
    public static int MAXCHAPTERCOUNT = 10;
    public static int SHARED_ABILITY_OFFSET = 6;
    /// <summary>
    /// UNITTYPELIST and UNITCHARDISPLAY line up by index, e.g. index 3 is "Tank Destroyer" and "D";
    /// both have five entries.
    /// </summary>
    public static string[] UNITTYPELIST = new string[] { "Light", "Medium", "Heavy", "Tank Destroyer", "Artillery" };
    public static string[] ITEMTYPELIST = new string[] {"Offensive", "Defensive", "Mobility"};
    public static string[] UNITCHARDISPLAY = new string[] { "L", "M", "H", "D", "A" };
    public static float TIER1_BUILD = 1;
    public static float TIER2_BUILD = 2.5f;
    public static float TIER3_BUILD = 8f;
    public static float TIER4_BUILD = 24f;
    public static float TIER5_BUILD = 48f;
    public static int REGBUILD_OIL_COST = 50;
    public static int REGBUILD_METAL_COST = 250;
    public static int REGBUILD_CURRENCY_COST = 1000;
    // -------------------------------
    // BLUEPRINT TO blueprint cores conversion
    // -------------------------------
    // Tier 3 -> 5
    // Tier 4 -> 25
    // Tier 5 -> 400
    // BLUEPRINT core to BLUEPRINT reqs
    // Tier 3 -> 50 
    // Tier 4 -> 250
    // Tier 5 -> 4000
    public static int TIER3_BLUEPRINT_SELL = 5;
    public static int TIER4_BLUEPRINT_SELL = 25;
    public static int TIER5_BLUEPRINT_SELL = 400;
    public static int TIER3_BLUEPRINT_BUY = 50;
    public static int TIER4_BLUEPRINT_BUY = 250; 
    public static int TIER5_BLUEPRINT_BUY = 4000;


    // -------------

    // Scouting State
    public static int MAX_SCOUTING_SLOT = 5;
    public static int SCOUT_ROLLMAX = 1000;

    // Factory State Constants
    public static float ADV_BUILD_TIME = 4f;
    public static int ADVBUILD_OIL_COST = 50;
    public static int ADVBUILD_METAL_COST = 750;
    public static int ADVBUILD_CURRENCY_COST = 1800;
    public static int AD_CD_Time = 5;
    public static int AD_TIME_DECREASE = 1;
    // Resource Tile Constants
    public static int MAX_OIL_WELL_STORAGE = 300;
    public static int MAX_METAL_WELL_STORAGE = 300;
    public static int MAX_CURRENCY_WELL_STORAGE = 1000;
    public static int OIL_GAIN_PER_TICK = 5;
    public static int METAL_GAIN_PER_TICK = 5;
    public static int CURRENCY_GAIN_PER_TICK = 5;
    public static int MAX_OIL_INCREASE = 1000;
    public static int MAX_METAL_INCREASE = 1000;
    public static int MAX_CURRENCY_INCREASE = 4000;
    // ---- BASE CAP -------
    public static int MAX_BASE_OIL = 1000;
    public static int MAX_BASE_METAL = 1000;
    public static int MAX_BASE_CURRENCY = 0;
    // Combat Tank Constants
    public static float AVG_MOVE_SPEED = 2.5f;


    // Item Attribute Constants
    public static int MAX_ATTRIBUTE_TYPE = 4; 
    public static int ATTRIBUTE_PER_TIER = 5;
    public static int ITEM_UPGRADE_MAX = 15;

    /// <summary>
    /// The float literals keep these divisions in floating point: 1.0f / 12 is about 0.0833,
    /// whereas 1 / 12 in integers would be 0.
    /// </summary>
    public static float ATTRIBUTE_RNG = 1.0f / 12;
    public static float ATTRIBUTE_ATKSPD = 5.0f / 6;
    public static float ATTRIBUTE_ROT = 5.0f / 6;
    public static float ATTRIBUTE_MOVESPD = 5.0f / 12;
    public static float ATTRIBUTE_ARM = 5.0f / 4;
    public static float ATTRIBUTE_ARMPER = 1.15f / 3.0f;
    public static float ATTRIBUTE_EVA = 1.0f / 3;
    public static float ATTRIBUTE_PEN = 2.0f / 3;
    public static float ATTRIBUTE_CRIT = 2.5f;
    public static float ATTRIBUTE_CRITRATE =0.5f;
    public static float ATTRIBUTE_ACC = 1.75f / 3.0f;
    public static float ATTRIBUTE_HP = 50.0f/3;
    public static float ATTRIBUTE_DMG = 12.5f/3;

    // For subsection call
    public static string[] ATTRIBUTE_ID_LIST = new string[] { "RNG", "ATKSPD", "ROT", "MOVESPD", "ARM", "ARMPER", "EVA", "PEN", "CRIT", "CRITRATE", "ACC", "HP", "DMG" };

    public static int PVELB_LEVELINCREMENT = 2;

    public static bool rangeDisplayActive = false;

    public static float rangeModifierVal = 0.65f;

    public static float resourceRegenTime = 4f;

    public static float unitWidthOffset = 3;

    public static bool damageTakenDisplay = true;

    /// <summary>
    /// Points grow with the square of the enemy level: level 5 gives 100 + 25 = 125, and level 10
    /// gives 200.
    /// </summary>
    public static int PVELB_GetClearPt(int enemyLevel)
    {
        return 100 + enemyLevel * enemyLevel;
    }

    /// <summary>
    /// Starts at 30 oil for level 1 and adds 10 per level above it: level 5 gives 30 + 40 = 70.
    /// </summary>
    public static int PVELB_GetOilReq(int enemyLevel)
    {
        return 30 + ((enemyLevel - 1) * 10);
    }

    /// <summary>
    /// Builds a year-month-day string from UTC with month and day padded to two digits, so month 3
    /// and day 7 give the year followed by "0307".
    /// </summary>
    public static string GetDateStringRep()
    {
        string numRep = System.DateTime.UtcNow.Year.ToString();
        // Integer division: Month / 10 is above 0 only for months 10 to 12, so single-digit months
        // get a leading "0".
        if (System.DateTime.UtcNow.Month / 10 > 0)
        {
            numRep += System.DateTime.UtcNow.Month.ToString() ;
        } else
        {
            numRep += "0" + System.DateTime.UtcNow.Month;
        }

        // Same padding rule for the day: days 1 to 9 get a leading "0".
        if (System.DateTime.UtcNow.Day / 10 > 0)
        {
            numRep += System.DateTime.UtcNow.Day.ToString();
        }
        else
        {
            numRep += "0" + System.DateTime.UtcNow.Day;
        }
        return numRep;
    }

    public static string CUR_EVENT_TRIGGER;
    public static string curTileID;
    public static int curCombatIndex;
    public static int resourceToUse;
    public static string lastPlayerSuccessfulAction;
    // configures the animation data and the projectile data to be processed in game
    public static AbilityAnimation.AbilityAnimationData animationData;
    public static List<ProjectileTracker.ProjectileGenerationData> frameProjectileData;

    // SECRETARY USAGE DURING TUTORIAL
    public static List<SecretaryMessage> messageList = new List<SecretaryMessage>();
    // ABILITY USE TRACKING 

    public static float get_actual_dis(GameObject obj1, GameObject obj2)
    {
        // Center-to-center distance minus three quarters of obj1's CharacterController radius.
        // Only obj1's radius counts, so swapping the arguments can change the result, and obj1
        // must have that component. For example, 10 apart with radius 2 gives 10 - 1.5 = 8.5.
        return (obj1.transform.position - obj2.transform.position).magnitude  - (obj1.GetComponent<CharacterController>().radius)*0.75f ;
    }

    public struct SecretaryMessage
    {
        public string messageTag;
        
    }

    public struct  AbilityUseTracker
    {
        // ability ref
        public string abilityID;
        // number of times the ability is used
        public int useCtr;
    }

    /// <summary>
    /// Replaces any earlier tracker with a new list. Both of the first two abilities get a count of
    /// 0, and the second entry is appended again as the selected-ability slot, which gives three
    /// entries. abilityList needs at least two elements.
    /// </summary>
    public static void initialize_ability_tracker(string[] abilityList)
    {
        abilityUseTracker = new List<AbilityUseTracker>();
        // Instantiate abilities
        AbilityUseTracker temp;

        temp = new AbilityUseTracker();
        temp.abilityID = abilityList[0];
        temp.useCtr = 0;
        abilityUseTracker.Add(temp);

        temp = new AbilityUseTracker();
        temp.abilityID = abilityList[1];
        temp.useCtr = 0;
        abilityUseTracker.Add(temp);

        // the ability that is selected
        abilityUseTracker.Add(temp);
    }


    /// <summary>
    /// Null until initialize_ability_tracker runs.
    /// </summary>
    public static List<AbilityUseTracker> abilityUseTracker;
    public static UserData.GeneralData tempOpponentData;
}
