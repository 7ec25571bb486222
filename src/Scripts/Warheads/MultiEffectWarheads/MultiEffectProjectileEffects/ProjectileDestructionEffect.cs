/*
 * Decides when the warhead should be removed, according to the chosen DestructionType, by calling
 * mark_for_delete on it. With ON_HIT_ENEMY, a hit on any character whose playerOwner differs from
 * HitData.ownerRef triggers removal. Each frame, TIME_BASED counts duration down and
 * OWNER_DESTROYED watches for the firing character to disappear.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProjectileDestructionEffect : BaseProjectileEffect
{
    public enum DestructionType {ON_HIT_ENEMY, ON_HIT_TARGET, OWNER_DESTROYED, TIME_BASED}
    public DestructionType destroyMethod;
    public GameObject destructionEffect;
    [HideInInspector]
    public float duration;

    public override void hit_effect(List<CharacterBaseBehavior> potentialTargets)
    {
        if (destroyMethod == DestructionType.ON_HIT_ENEMY)
        {
            bool markForDelete = false;
            for(int i = 0; i < potentialTargets.Count; i++)
            {
                if(potentialTargets[i].playerOwner != owner.HitData.ownerRef)
                {
                    markForDelete = true;
                }
            }
            if(markForDelete)
            {
                owner.mark_for_delete();
            }
        }
    }

    public override void run_time_constraints()
    {
        if(destroyMethod == DestructionType.TIME_BASED)
        {
            if(duration <= 0)
            {
                owner.mark_for_delete();
            }
            else
            {
                duration -= Time.deltaTime;
            }
        }

        if(destroyMethod == DestructionType.OWNER_DESTROYED)
        {
            // Unity's overloaded equality treats a destroyed object as null, so this fires once
            // the owning character has been destroyed.
            if (owner.HitData.owner == null)
            {
                owner.mark_for_delete();
            }
        }
    }

    public override void initialize_projectile_effect(MultiEffectWarhead ownerWarhead)
    {
        base.initialize_projectile_effect(ownerWarhead);
    }
}
