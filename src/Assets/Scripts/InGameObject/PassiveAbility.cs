using UnityEngine;
using System.Collections.Generic;


public class PassiveAbility : MonoBehaviour
{
    public string abilityName;
    public string abilityID;
    public int abilityTier;
    public Sprite abilitySprite;
    [TextArea]
    public string abilityDescription;
    public float abilityDuration;
    public int maxStackCount;
    public System.Collections.Generic.List<StatModifier> statVal;
    public StatModData get_stat_mod_data()
    {
        // The returned struct holds statVal itself, not a copy, so changes to its statList also
        // change this ability's modifiers. modifierParticle is never set here and stays null.
        return new StatModData()
        {
            spriteRef = abilitySprite,
            abilityName = abilityName,
            abilityID = abilityID,
            abilityDuration = abilityDuration,
            stackCount = maxStackCount,
            statList = statVal
        };
    }
    /// <summary>
    /// These are unique stat modifiers modifiers for a to another character, 
    /// the status given here by the user will be PRIMARILY affected with the 
    /// given stat identifiers
    /// </summary>
    public enum StatIdentifier
    {
        /// <summary>
        /// Unity saves these by their integer position, so reordering them or inserting before
        /// UNINIT changes which stat any saved statVal entry points to.
        /// </summary>
        HP,
        DAMAGE,
        ARMOR,
        ACCURACY,
        FIREDELAY,
        CRITRATE,
        CRITHIT,
        ARMORPEN,
        RANGE,
        EVASION,
        TURNSPEED,
        MOVESPEED,
        UNINIT,
    };

    //This is the data for the stat modification of the character.
    public struct StatModData
    {
        public string abilityName;
        public string abilityID;
        public Sprite spriteRef;
        public float abilityDuration;
        /// <summary>
        /// get_stat_mod_data fills this from maxStackCount.
        /// </summary>
        public int stackCount;
        public GameObject modifierParticle;
        public System.Collections.Generic.List<StatModifier> statList;
    };

    //This is the data for the primary stat that will be affected the most with the StatModdata
    [System.Serializable]
    public struct StatModifier
    {
        public StatIdentifier statIdentifier;
        public int int32StatVal;
        public float floatStatVal;
    };
}
