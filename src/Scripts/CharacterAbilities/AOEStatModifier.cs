/*
 * Collisions are ignored and the timer stands still until initialize_modifier_field supplies the
 * modifier and owner. After that, each qualifying unit that touches the field gets the modifier
 * once through its DamageCalculator, and the field destroys itself when the duration has counted
 * down.
 */
using UnityEngine;
using System.Collections.Generic;

//The field of an area buff: gives its stat modifier to each unit of its side that comes into it, for the ability's duration.
public class AOEStatModifier : MonoBehaviour
{
    private PassiveAbility.StatModData statModData;
    private int ownerRef;
    private float timeTracker;
    private bool initialized;
    /// <summary>
    /// These are the units already given the modifier, so a unit that leaves and comes back is not
    /// buffed a second time by this field.
    /// </summary>
    private List<CharacterBaseBehavior> buffedUnits = new List<CharacterBaseBehavior>();

    public void initialize_modifier_field(PassiveAbility.StatModData modData, int playerOwner)
    {
        statModData = modData;
        ownerRef = playerOwner;
        // Countdown starts at the ability's duration; with 5 it runs about 5 seconds of updates
        // before the field is destroyed.
        timeTracker = modData.abilityDuration;
        initialized = true;
    }

    void OnCollisionEnter(Collision curCollision)
    {
        if (!initialized || statModData.statList == null)
        {
            return;
        }
        CharacterBaseBehavior unit = curCollision.collider.gameObject.GetComponent<CharacterBaseBehavior>();
        // Only living units of the owning player qualify, and a unit without a DamageCalculator is
        // still recorded as buffed.
        if (unit != null && unit.playerOwner == ownerRef && unit.combatData.hp > 0 && !buffedUnits.Contains(unit))
        {
            buffedUnits.Add(unit);
            DamageCalculator calculator = unit.GetComponent<DamageCalculator>();
            if (calculator != null)
            {
                calculator.apply_stat_modifier(statModData);
            }
        }
    }

    void Update()
    {
        if (initialized)
        {
            timeTracker -= Time.deltaTime;
            if (timeTracker <= 0f)
            {
                Destroy(gameObject);
            }
        }
    }
}
