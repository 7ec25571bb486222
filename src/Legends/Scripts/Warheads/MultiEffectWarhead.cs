/*
 * Drives a projectile whose behaviour comes from the BaseProjectileEffect components on its own
 * GameObject. Each initialize_projectile overload starts a ten-second lifetime and runs the base
 * setup. It then collects those components and initializes each one with this warhead. A collision
 * gives every effect the same deduplicated list of hit characters, and each Update runs every
 * effect's per-frame checks. Effects ask for removal through mark_for_delete, and the warhead acts
 * on that after the hit pass or on its next Update.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(ProjectileDestructionEffect))]
public class MultiEffectWarhead : BaseWarhead
{
    /// <summary>
    /// Set only by mark_for_delete; once true, the object is destroyed at the end of the next
    /// collision pass or on the next Update.
    /// </summary>
    private bool markForDestroy;
    private List<BaseProjectileEffect> projectileEffectList;
    /// <summary>
    /// Absolute Time.time deadline, ten seconds after initialization, past which Update destroys
    /// the projectile whatever its effects report.
    /// </summary>
    private float maxTimeDuration;

    public void mark_for_delete()
    {
        markForDestroy = true;
    }

    public override void initialize_projectile(CharacterBaseBehavior targetIn, CharacterBaseBehavior owner, float damageModifier)
    {
        maxTimeDuration = Time.time + 10.0f;
        base.initialize_projectile(targetIn, owner, damageModifier);
        // Effects are gathered and initialized after the base call; DamageProjectileEffect reads
        // HitData.owner during its own initialization.
        projectileEffectList = new List<BaseProjectileEffect>(GetComponents<BaseProjectileEffect>());
        for(int i = 0; i< projectileEffectList.Count; i++)
        {
            projectileEffectList[i].initialize_projectile_effect(this);
        }
    }

    public override void initialize_projectile(Vector3 targetIn, CharacterBaseBehavior owner, float damageModifier)
    {
        maxTimeDuration = Time.time + 10.0f;
        base.initialize_projectile(targetIn, owner, damageModifier);
        projectileEffectList = new List<BaseProjectileEffect>(GetComponents<BaseProjectileEffect>());
        for (int i = 0; i < projectileEffectList.Count; i++)
        {
            projectileEffectList[i].initialize_projectile_effect(this);
        }
    }

    public override void initialize_projectile(int potentialTargetRef, CharacterBaseBehavior owner, float damageModifier)
    {
        base.initialize_projectile(potentialTargetRef, owner, damageModifier);
        maxTimeDuration = Time.time + 10.0f;
        projectileEffectList = new List<BaseProjectileEffect>(GetComponents<BaseProjectileEffect>());
        for (int i = 0; i < projectileEffectList.Count; i++)
        {
            projectileEffectList[i].initialize_projectile_effect(this);
        }
    }

    public override void OnCollisionEnter(Collision curCollision)
    {
        // Holds one entry per character even when several contact points touch the same one, so
        // each effect sees a character once per collision.
        List<CharacterBaseBehavior> hitTargetList = new List<CharacterBaseBehavior>();

        for(int i = 0; i < curCollision.contacts.Length; i++)
        {
            CharacterBaseBehavior curCharacterScript = curCollision.contacts[i].otherCollider.gameObject.GetComponent<CharacterBaseBehavior>();
            if(curCharacterScript != null)
            {
                if(!hitTargetList.Contains(curCharacterScript))
                {
                    hitTargetList.Add(curCharacterScript);
                }
            }
        }

        for(int i = 0; i < projectileEffectList.Count; i++)
        {
            projectileEffectList[i].hit_effect(hitTargetList);
        }
        // Checked after every effect has run, so a ProjectileDestructionEffect that marks the
        // warhead during this same hit removes it here.
        if(markForDestroy)
        {
            Destroy(gameObject);
        }
    }

    private void Update()
    {
        if (markForDestroy)
        {
            Destroy(gameObject);
        }
        if(Time.time > maxTimeDuration)
        {
            Destroy(gameObject);
        }
        // Unity's Destroy takes effect at the end of the frame, so effects still run their
        // per-frame checks on the frame the projectile is destroyed.
        for (int i = 0; i < projectileEffectList.Count; i++)
        {
            projectileEffectList[i].run_time_constraints();
        }
    }
}
