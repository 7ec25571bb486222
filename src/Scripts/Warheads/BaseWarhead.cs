/*
 * A projectile component that is set up by one of three initialize_projectile overloads and then
 * destroys itself on hitting its assigned target. Each overload gets the BasePropulsion on the
 * same object and starts it toward a point. It copies the owner's combat stats into projectileData
 * and fills hitData with owner and target references, which other effects read through HitData. On
 * a collision with the stored target, the target's ability may veto the hit. An accepted hit
 * applies damage and any stat modifier through the target's DamageCalculator, then destroys the
 * projectile.
 */
using UnityEngine;


public class BaseWarhead : MonoBehaviour
{

    [HideInInspector]
    public PassiveAbility.StatModData statModificationData;
    [HideInInspector]
    public CharacterBaseBehavior target;

    protected UnitData.TankCombatData combatDataStore;

    [HideInInspector]
    public BasePropulsion propulsionScript;
    [HideInInspector]
    public float attackRadius;
    /// <summary>
    /// Set only by the Vector3 overload, to the side opposing the owner; the other overloads record
    /// the side to hit in hitData.targetRef instead.
    /// </summary>
    protected int targetRef;

    //The playerOwner an area blast hits.
    public enum TankTeam { ENEMY_ONLY = 1, ALLY_ONLY = 3 }

    public struct ProjectileData
    {
        public float damage;
        public float armorPen;
        public float accuracy;
        public float critRate;
        public float critHit;

        public float blastRadius;
    }
    /// <summary>
    /// Filled once by set_projectile_data during initialization; being a struct,
    /// get_projectile_data hands out a copy, so callers cannot change it.
    /// </summary>
    protected ProjectileData projectileData;

    public GameObject hitEffect;
    [HideInInspector]
    public GameObject missEffect;
    [HideInInspector]
    public GameObject critEffect;

    protected BaseHitEffect.HitEffectData hitData;

    public CharacterBaseBehavior Target
    {
        get
        {
            return target;
        }

    }

    public ProjectileData get_projectile_data()
    {
        return projectileData;
    }

    public GameObject HitEffect
    {
        get
        {
            return hitEffect;
        }

    }
    public GameObject MissEffect
    {
        get
        {
            return missEffect;
        }
    }
    public GameObject CritEffect
    {
        get
        {
            return critEffect;
        }
    }

    /// <summary>
    /// Only contact with the stored target's own object counts, so a projectile launched without a
    /// unit target (team-ref or position overload) does nothing here.
    /// </summary>
    public virtual void OnCollisionEnter(Collision curCollision)
    {
        // Starts true, so a target with no ability, or with runAbility off, always takes the hit;
        // otherwise the ability's valid_hit decides.
        bool targetAble = true;
        if (target != null)
        {
            if (curCollision.collider.gameObject == target.gameObject)
            {
                if (target.unitAbility != null)
                {
                    if (target.runAbility)
                    {
                        targetAble = target.unitAbility.valid_hit(this);
                    }

                }
                if(targetAble)
                {
                    Instantiate(hitEffect, transform.position, Quaternion.identity);
                    target.GetComponent<DamageCalculator>().apply_damage(this);
                    // The stat modifier is applied only when its abilityID is set, after damage
                    // has been applied.
                    if (statModificationData.abilityID != null)
                    {
                        target.GetComponent<DamageCalculator>().apply_stat_modifier(statModificationData);
                    }
                    // Destruction happens only on an accepted hit; a hit rejected by the ability
                    // leaves the projectile alive.
                    Destroy(gameObject);
                }
            }
        }
    }

    public BaseHitEffect.HitEffectData HitData
    {
        get
        {
            return hitData;
        }

    }

    /// <summary>
    /// Only damage is scaled: owner damage 40 with damageModifier 1.5 gives 60, while the other
    /// stats are copied unchanged.
    /// </summary>
    public virtual void set_projectile_data(CharacterBaseBehavior unitStat, float damageModifier)
    {
        projectileData = new ProjectileData
        {
            damage = 1.0f * unitStat.combatData.damage * damageModifier,
            armorPen = unitStat.combatData.armorPen,
            accuracy = unitStat.combatData.accuracy,
            critRate = unitStat.combatData.critRate,
            critHit = unitStat.combatData.critHit,
            blastRadius = unitStat.combatData.blastRadius
        };
    }

    /// <summary>
    /// Propulsion starts toward Vector3.zero, hitData.target is cleared, and only the side to hit
    /// is stored, so no unit is tracked.
    /// </summary>
    public virtual void initialize_projectile(int potentialTargetRef, CharacterBaseBehavior owner, float damageModifier)
    {
        propulsionScript = GetComponent<BasePropulsion>();
        propulsionScript.initialize_propulsion(Vector3.zero);
        set_projectile_data(owner, damageModifier);
        combatDataStore = owner.combatData;
        hitData.target = null;
        hitData.targetRef = potentialTargetRef;
        hitData.owner = owner;
        hitData.ownerRef = owner.playerOwner;
    }

    /// <summary>
    /// Aims at the centre of the target's collider bounds at launch, so targetIn needs a Collider;
    /// the target's own owner becomes hitData.targetRef.
    /// </summary>
    public virtual void initialize_projectile(CharacterBaseBehavior targetIn, CharacterBaseBehavior owner, float damageModifier)
    {

        propulsionScript = GetComponent<BasePropulsion>();
        propulsionScript.initialize_propulsion(targetIn.GetComponent<Collider>().bounds.center);
        combatDataStore = owner.combatData;
        set_projectile_data(owner, damageModifier);
        target = targetIn;
        hitData.target = targetIn;
        hitData.targetRef = target.playerOwner;
        hitData.owner = owner;
        hitData.ownerRef = owner.playerOwner;
    }

    /// <summary>
    /// Aims at a fixed world point; hitData.target and hitData.targetRef are not written here.
    /// </summary>
    public virtual void initialize_projectile(Vector3 targetIn, CharacterBaseBehavior owner, float damageModifier)
    {
        propulsionScript = GetComponent<BasePropulsion>();
        propulsionScript.initialize_propulsion(targetIn);

        combatDataStore = owner.combatData;
        set_projectile_data(owner, damageModifier);
        hitData.owner = owner;
        hitData.ownerRef = owner.playerOwner;
        // Picks the opposing side: PLAYER1 maps to AI and AI to PLAYER1, while any other owner
        // leaves targetRef unchanged.
        if(hitData.ownerRef == (int)GameData.playerType.PLAYER1)
        {
            targetRef = (int)GameData.playerType.AI;
        }
        else if (hitData.ownerRef == (int)GameData.playerType.AI)
        {
            targetRef = (int)GameData.playerType.PLAYER1;
        }
    }
}
