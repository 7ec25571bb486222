using System;
using UnityEngine;

//A unit's stats for each level (unitStatTable[0] is level 1) and the experience a level needs.
public class BaseUnitStat : MonoBehaviour
{
    [Serializable]
    public struct UnitStats
    {
        public int hp;
        public int armor;
        public int damage;
    }

    public UnitStats[] unitStatTable;

    public UnitStats get_scale_stat(int level)
    {
        return unitStatTable[Mathf.Clamp(level, 1, unitStatTable.Length) - 1];
    }

    //Experience needed to go from this level to the next; rarer units need more
    public static int get_exp_value(int level, int rarity)
    {
        return (40 + 10 * rarity) * level + 2 * level * level;
    }

    public static int get_exp_value(UserData.TankSaveData tankData)
    {
        UnitData unitData = UnitDictionary.unitDictionaryRef.get_unit_data(tankData.tankID);
        return get_exp_value(tankData.level, unitData != null ? unitData.myData.rarity : 3);
    }
}
