/*
 * Holds one item's stat values and turns owned items into combat stats. calculate_item_stat looks
 * the item up by ID and scales each positive base stat by a multiplier built from tier and upgrade
 * count. It then applies each recognised random attribute scaled by its stack count, writing
 * straight into the caller's TankCombatData. The overload with a flag array snapshots the stats,
 * runs that calculation and marks which stats changed, so calling it once per item both builds the
 * totals and records what the items touched. make_percentage converts a percent bonus into a
 * factor.
 */
using UnityEngine;

public class Item : MonoBehaviour {

	public string itemName;
	public Sprite itemSprite;
	public ItemType itemType;
    public string itemSubType;
	public int itemTier;
	public int sellCost;
	public int sellMetalCost;
	public int repCost;
	public float hpVal;
	public int armorVal;
	public int damageVal;
	public float accuracyIncrease;
	public float attackRangeMod;
	public float turretRotationSpeed;
	public float evasionIncrease;
	public float attackSpeed;
	public float movementIncrease;
	public float critHit;
	public float critRate;
	public float penetration;

	public enum ItemType
	{
		OFFENSIVE,DEFENSIVE, MOBILITY
	}

	/// <summary>
	/// Grows linearly with both tier and upgrades: tier 1 with 3 upgrades gives 4, and with an
	/// upgrade cap of 7, tier 3 with 2 upgrades gives 1 + 14 + 2 = 17.
	/// </summary>
	public static int get_item_stat_multiplier(int itemTier, int upgradeCount)
	{
		// Suppose we have 7 upgrades per tier, tier is 2, the minimum multiplier should be 8

        return 1 + (((itemTier - 1) * GameData.ITEM_UPGRADE_MAX) + upgradeCount);
    }
    
    /// <summary>
    /// Adds one owned item's contribution to the stats in place; results accumulate, so applying
    /// several items in turn sums or compounds their effects. Only base stats above zero are
    /// applied.
    /// </summary>
    public static void calculate_item_stat(ref UnitData.TankCombatData tankCombatData, UserData.ItemData itemData)
    {
        // The item for itemID must exist in the current dictionary, as its fields are read
        // straight away.
        Item item = ItemDictionary.curItemDictionary.find_item_by_ID(itemData.itemID);

        if (item.hpVal > 0)
        {
            tankCombatData.hp += (int)(item.hpVal * get_item_stat_multiplier(item.itemTier, itemData.upgradeCount));
            // maxHp is reset to the running hp total, so it keeps pace with every hp bonus.
            tankCombatData.maxHp = tankCombatData.hp;
        }

        if (item.damageVal > 0)
        {
            tankCombatData.damage += (int)(item.damageVal * get_item_stat_multiplier(item.itemTier, itemData.upgradeCount));
        }

        if (item.attackSpeed > 0)
        {
            // Shrinks reload time by a percent per multiplier step: attackSpeed 5 at multiplier 4
            // scales it by (100 - 20) / 100 = 0.8.
            tankCombatData.reloadTime *= (100 - item.attackSpeed * get_item_stat_multiplier(item.itemTier, itemData.upgradeCount)) / 100;
        }

        if (item.accuracyIncrease > 0)
        {
            tankCombatData.accuracy += item.accuracyIncrease * get_item_stat_multiplier(item.itemTier, itemData.upgradeCount);
        }

        if (item.attackRangeMod > 0)
        {
            // Range gains the scaled value divided by 100, e.g. 50 at multiplier 2 adds 1.
            tankCombatData.range += item.attackRangeMod * get_item_stat_multiplier(item.itemTier, itemData.upgradeCount) / 100;
        }

        if (item.armorVal > 0)
        {
            tankCombatData.armor += item.armorVal * get_item_stat_multiplier(item.itemTier, itemData.upgradeCount);
        }

        if (item.evasionIncrease > 0)
        {
            tankCombatData.evasion += item.evasionIncrease * get_item_stat_multiplier(item.itemTier, itemData.upgradeCount);
        }

        if (item.movementIncrease > 0)
        {
            // Compounding percent: 2 at multiplier 5 multiplies moveSpeed by 1.1.
            tankCombatData.moveSpeed *= (1 + item.movementIncrease * get_item_stat_multiplier(item.itemTier, itemData.upgradeCount) / 100);
        }

        if (item.turretRotationSpeed > 0)
        {
            // Same percent scaling as moveSpeed, applied to turnSpeed.
            tankCombatData.turnSpeed *= (1 + item.turretRotationSpeed * get_item_stat_multiplier(item.itemTier, itemData.upgradeCount) / 100);
        }

        if (item.critRate > 0)
        {
            tankCombatData.critRate += item.critRate * get_item_stat_multiplier(item.itemTier, itemData.upgradeCount);
        }

        if (item.critHit > 0)
        {
            tankCombatData.critHit += item.critHit * get_item_stat_multiplier(item.itemTier, itemData.upgradeCount);
        }

        if (item.penetration > 0)
        {
            tankCombatData.armorPen += item.penetration * get_item_stat_multiplier(item.itemTier, itemData.upgradeCount);
        }

        // Attributes match by exact ID and scale by stackCount rather than the tier multiplier; an
        // unknown ID changes nothing.
        for (int i = 0, iMax = itemData.itemAttributes.Count; i < iMax; i++)
        {
            if (itemData.itemAttributes[i].attributeID == "RNG")
            {
                tankCombatData.range += GameData.ATTRIBUTE_RNG * itemData.itemAttributes[i].stackCount;
            }
            else if (itemData.itemAttributes[i].attributeID == "ATKSPD")
            {
                // Several ATKSPD entries compound multiplicatively rather than summing.
                tankCombatData.reloadTime *= 1- GameData.ATTRIBUTE_ATKSPD * itemData.itemAttributes[i].stackCount / 100;
            }
            else if (itemData.itemAttributes[i].attributeID == "ROT")
            {
                tankCombatData.turnSpeed *= (1 + GameData.ATTRIBUTE_ROT * itemData.itemAttributes[i].stackCount / 100);
            }
            else if (itemData.itemAttributes[i].attributeID == "MOVESPD")
            {
                tankCombatData.moveSpeed *= (1 + (GameData.ATTRIBUTE_MOVESPD * itemData.itemAttributes[i].stackCount)/ 100);
            }
            else if (itemData.itemAttributes[i].attributeID == "ARM")
            {
                // ARM and ARMPER truncate their product to int before adding.
                tankCombatData.armor += (int)(GameData.ATTRIBUTE_ARM * itemData.itemAttributes[i].stackCount);
            }
            else if (itemData.itemAttributes[i].attributeID == "ARMPER")
            {
                tankCombatData.armorAddPer += (int)(GameData.ATTRIBUTE_ARMPER * itemData.itemAttributes[i].stackCount);
            }
            else if (itemData.itemAttributes[i].attributeID == "EVA")
            {
                tankCombatData.evasion += GameData.ATTRIBUTE_EVA * itemData.itemAttributes[i].stackCount;
            }
            else if (itemData.itemAttributes[i].attributeID == "PEN")
            {
                tankCombatData.armorPen += GameData.ATTRIBUTE_PEN * itemData.itemAttributes[i].stackCount;
            }
            else if (itemData.itemAttributes[i].attributeID == "CRIT")
            {
                tankCombatData.critHit += GameData.ATTRIBUTE_CRIT * itemData.itemAttributes[i].stackCount;
            }
            else if (itemData.itemAttributes[i].attributeID == "CRITRATE")
            {
                tankCombatData.critRate += GameData.ATTRIBUTE_CRITRATE * itemData.itemAttributes[i].stackCount;
            }
            else if (itemData.itemAttributes[i].attributeID == "ACC")
            {
                tankCombatData.accuracy += GameData.ATTRIBUTE_ACC * itemData.itemAttributes[i].stackCount;
            }
            else if (itemData.itemAttributes[i].attributeID == "HP")
            {
                tankCombatData.hp += (int) GameData.ATTRIBUTE_HP * itemData.itemAttributes[i].stackCount;
                tankCombatData.maxHp = tankCombatData.hp;
            }
            else if (itemData.itemAttributes[i].attributeID == "DMG")
            {
                tankCombatData.damage += (int)GameData.ATTRIBUTE_DMG * itemData.itemAttributes[i].stackCount;
            }
        }
    }

    /// <summary>
    /// Runs the same calculation and also marks in statModifiedList each stat whose value changed.
    /// Flags are only set to true, never cleared, so the array gathers changes across successive
    /// items until the caller resets it. The array must be long enough to be indexed by every Stats
    /// value used below.
    /// </summary>
    public static void calculate_item_stat(ref UnitData.TankCombatData tankCombatData, UserData.ItemData itemData, ref bool[] statModifiedList)
    {
        UnitData.TankCombatData tankStatCopy;

        // Field-by-field snapshot of the stats before the item is applied, compared against the
        // values afterwards.
        tankStatCopy = new UnitData.TankCombatData();
        tankStatCopy.hp = tankCombatData.hp;
        tankStatCopy.maxHp = tankCombatData.maxHp;
        tankStatCopy.armor = tankCombatData.armor;
        tankStatCopy.armorAddPer = tankCombatData.armorAddPer;
        tankStatCopy.damage = tankCombatData.damage;
        tankStatCopy.armorPen = tankCombatData.armorPen;
        tankStatCopy.critRate = tankCombatData.critRate;
        tankStatCopy.critHit = tankCombatData.critHit;
        tankStatCopy.tankType = tankCombatData.tankType;
        tankStatCopy.reloadTime = tankCombatData.reloadTime;
        tankStatCopy.evasion = tankCombatData.evasion;
        tankStatCopy.accuracy = tankCombatData.accuracy;
        tankStatCopy.initMoveSpeed = tankCombatData.initMoveSpeed;
        tankStatCopy.moveSpeed = tankCombatData.moveSpeed;
        tankStatCopy.moveAnimationSpdMod = tankCombatData.moveAnimationSpdMod;
        tankStatCopy.turnSpeed = tankCombatData.turnSpeed;
        tankStatCopy.range = tankCombatData.range;
        tankStatCopy.blastRadius = tankCombatData.blastRadius;
        tankStatCopy.targetingDegree = tankCombatData.targetingDegree;

        calculate_item_stat(ref tankCombatData, itemData);

        Item item = ItemDictionary.curItemDictionary.find_item_by_ID(itemData.itemID);

        // Twelve stats are compared, and a change counts only if the values differ exactly;
        // armorAddPer is snapshotted but sets no flag.
        if (tankCombatData.hp != tankStatCopy.hp)
        {
            statModifiedList[(int)Stats.HP] = true;
        }

        if (tankCombatData.damage != tankStatCopy.damage)
        {
            statModifiedList[(int)Stats.DMG] = true;
        }

        if (tankCombatData.reloadTime != tankStatCopy.reloadTime)
        {
            statModifiedList[(int)Stats.RKE] = true;
        }

        if (tankCombatData.range != tankStatCopy.range)
        {
            statModifiedList[(int)Stats.RANGE] = true;
        }

        if (tankCombatData.armor != tankStatCopy.armor)
        {
            statModifiedList[(int)Stats.ARM] = true;
        }

        if (tankCombatData.evasion != tankStatCopy.evasion)
        {
            statModifiedList[(int)Stats.EVE] = true;
        }

        if (tankCombatData.moveSpeed != tankStatCopy.moveSpeed)
        {
            statModifiedList[(int)Stats.MOVE] = true;
        }

        if (tankCombatData.turnSpeed != tankStatCopy.turnSpeed)
        {
            statModifiedList[(int)Stats.TURN] = true;
        }

        if (tankCombatData.accuracy != tankStatCopy.accuracy)
        {
            statModifiedList[(int)Stats.ACC] = true;
        }

        if (tankCombatData.critRate != tankStatCopy.critRate)
        {
            statModifiedList[(int)Stats.CRC] = true;
        }

        if (tankCombatData.critHit != tankStatCopy.critHit)
        {
            statModifiedList[(int)Stats.CRH] = true;
        }

        if (tankCombatData.armorPen != tankStatCopy.armorPen)
        {
            statModifiedList[(int)Stats.PEN] = true;
        }
    }

    /// <summary>
    /// Turns a percent bonus into a multiplier: 20 gives 1.2 and -30 gives 0.7; dividing by 100.0f
    /// keeps the int overload from truncating.
    /// </summary>
    public float make_percentage(int intValue)
    {
        return (intValue + 100) / 100.0f; 
    }

    public float make_percentage(float floatValue)
    {
        return (floatValue + 100) / 100.0f;
    }
}
