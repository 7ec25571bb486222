/*
 * Deals damage to the characters the warhead hits, once per character unless penetration
 * periodically forgets who was hit. Initialization fixes the damage from the owner's combat data.
 * hit_effect keeps only characters whose playerOwner equals HitData.targetRef, rolls, applies
 * damage through their DamageCalculator and spawns a hit or miss prefab. run_time_constraints,
 * called from the warhead's Update, clears the list of damaged characters on an interval.
 */
using UnityEngine;
using System.Collections.Generic;

public class DamageProjectileEffect : BaseProjectileEffect
{
    public int accuracyModifier;
    public float damageModifier;
    public float armorIgnoreModifier;
    public bool penetration;
    public float damageInverval = 1.0f;
    public GameObject missExplosion;
    public GameObject hitExplosion;
    /// <summary>
    /// Characters already damaged; hit_effect skips them, and only run_time_constraints clears the
    /// list, and only when penetration is on.
    /// </summary>
    private List<CharacterBaseBehavior> calculatedTarget = new List<CharacterBaseBehavior>();

    private int damageDealt;

    private UnitData.TankCombatData combatDataAcc;
    private float timeTracker;

    public override void initialize_projectile_effect(MultiEffectWarhead ownerScript)
    {
        base.initialize_projectile_effect(ownerScript);
        // Truncated to int: owner damage 45 with damageModifier 1.5 gives 67.
        damageDealt = (int)(ownerScript.HitData.owner.combatData.damage * damageModifier);
        // Adds the owner's armorPen, truncated to a whole number, to the inspector value; 0.5 plus
        // armorPen 3.8 gives 3.5.
        armorIgnoreModifier += (int)(ownerScript.HitData.owner.combatData.armorPen);
        combatDataAcc = ownerScript.HitData.owner.combatData;
        timeTracker = 0;
    }

    public override void hit_effect(List<CharacterBaseBehavior> potentialTargets)
    {
        for (int i = 0; i < potentialTargets.Count; i++)
        {
            if (!calculatedTarget.Contains(potentialTargets[i]))
            {
                if (potentialTargets[i].playerOwner == owner.HitData.targetRef)
                {
                    calculatedTarget.Add(potentialTargets[i]);

                    // Random.Range with ints excludes the upper bound, so rolls run from 0 to 100
                    // and only a roll of 100 takes the miss branch.
                    int weightedChance = UnityEngine.Random.Range(0, 101);

                    int damageWeightedChance = 100;
                    if (weightedChance < damageWeightedChance)
                    {
                        potentialTargets[i].GetComponent<DamageCalculator>().apply_damage(damageDealt, armorIgnoreModifier);
                        if(hitExplosion != null)
                        {
                            // Both explosions spawn at the projectile's position, not at the
                            // target's.
                            Instantiate(hitExplosion, transform.position, Quaternion.identity);
                        }
                    }
                    else
                    {
                        if (missExplosion != null)
                        {
                            Instantiate(missExplosion, transform.position, Quaternion.identity);
                        }
                    }
                    
                    
                }
            }

            if(!penetration)
            {
                // Ends the loop after the first list entry, whether or not that entry qualified,
                // so a non-penetrating shot considers one character per collision.
                i = potentialTargets.Count;
            }
        }
    }

    public override void run_time_constraints()
    {
        if(penetration)
        {
            // timeTracker starts at 0, so the first call clears the list; with damageInverval 1.0,
            // a character can be damaged again about once per second.
            if (timeTracker <= 0)
            {
                timeTracker = damageInverval;
                calculatedTarget = new List<CharacterBaseBehavior>();
            }
            else
            {
                timeTracker -= Time.deltaTime;
            }
        }
    }
}
