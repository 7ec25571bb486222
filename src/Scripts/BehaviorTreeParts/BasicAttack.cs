/*
 * Drives a character through a three-phase attack on a single target: aim, fire, then reset. In
 * the aim phase it plays the aim clips and turns the whole body until it faces the target within
 * one degree. In the fire phase it spawns projectiles from the main muzzle and from every
 * additional muzzle each time the reload time has passed. In the reset phase it plays the end clip
 * and finishes once that clip is over. run_behavior_node is called every tick and returns true
 * only when the reset completes. Call initialize_node before each run so the flags are cleared and
 * the locked-on target is picked up.
 */
using UnityEngine;
//This sucks. I need to redesign this to be more modular. For now, this is what we have.
[System.Serializable]
public class BasicAttack : BehaviorNode
{
    public GameObject muzzle;
    public System.Collections.Generic.List<GameObject> additionalMuzzle;
    public GameObject projectile;
    public GameObject muzzleEffect;

    private float fireTracker;
    private CharacterBaseBehavior myTarget;

    /// <summary>
    /// Each shot lowers this by one but never below zero; this class never raises it.
    /// </summary>
    [HideInInspector]
    public int bulletTracker;
    /// <summary>
    /// Set once the attackend clip has been started, so the reset phase starts that clip only once;
    /// it is cleared by initialize_node and when the target dies during firing.
    /// </summary>
    private bool resetSequence;
    private bool aimSequenceInitialized;
    private bool fireStatePlayed;
    /// <summary>
    /// Game time at which the next shot is allowed. It starts at 0, so the first aligned tick can
    /// fire, and initialize_node does not reset it, so a cooldown carries over between runs.
    /// </summary>
    private float reloadTracker;
    /// <summary>
    /// 0 is aim, 1 is fire, and any other value is reset; run_behavior_node forces it to 2 whenever
    /// the target is lost.
    /// </summary>
    private int currentAttackPhase;

    public void assign_new_target(CharacterBaseBehavior newTargetAssignment)
    {
        myTarget = newTargetAssignment;
    }

    /// <summary>
    /// The first call starts attackend with a 0.2 blend and returns false. Later calls return true
    /// once the animator has left the attackend state, so completion always comes at least one tick
    /// after the clip starts.
    /// </summary>
    private bool reset_sequence()
    {
        if(!resetSequence)
        {
            baseCharacter.GetComponent<CharacterAnimator>().play_animation_clip("attackend", WrapMode.Once, 0.2f);
            resetSequence = true;
        }
        else if(resetSequence && !baseCharacter.GetComponent<CharacterAnimator>().compare_state("attackend"))
            return true;

        return false;
    }

    /// <summary>
    /// A tick-by-tick state machine. The first call only starts attackaim. While that clip plays,
    /// the body turns but the result is ignored. After the clip, aimloop plays each tick until
    /// rotate_to_target reports alignment, and only then does it return true.
    /// </summary>
    private bool aim_sequence()
    {
        if(!aimSequenceInitialized)
        {
              baseCharacter.GetComponent<CharacterAnimator>().play_animation_clip("attackaim", WrapMode.Once, 0);
            aimSequenceInitialized = true;
            return false;
        }
        else if(aimSequenceInitialized && baseCharacter.GetComponent<CharacterAnimator>().compare_state("attackaim"))
        {
            rotate_to_target();
            return false;

        }
        else if(!rotate_to_target())
        {
            baseCharacter.GetComponent<CharacterAnimator>().play_animation_clip("aimloop", WrapMode.Loop, 0);
            return false;
        }
       return true;
    }

    private void fire_loop()
    {
        bool isRotatedToTarget = rotate_to_target();
        // A shot needs both the cooldown to have passed and the body to be within one degree of
        // the target; otherwise the else branch keeps the aim loop going.
        if (reloadTracker < Time.time && isRotatedToTarget)
        {
            baseCharacter.GetComponent<CharacterAnimator>().play_animation_clip("attackfire", WrapMode.Once, 0);
            if(bulletTracker > 0) bulletTracker--;


            GameObject projectileObj = null;
            try
            {
                // Only this first instantiation is guarded. On failure the method returns before
                // reloadTracker is set, so it tries again on the next tick.
                projectileObj = (GameObject)Instantiate(projectile, muzzle.transform.position, muzzle.transform.rotation);
            }
            catch (System.Exception e)
            {
                if(projectile == null)
                    Debug.LogError("No projectile in unit: " + baseCharacter.unitData.myData.unitName);
                Debug.LogError(e);
                return;
            }
            BaseWarhead projectileScript = projectileObj.GetComponent<BaseWarhead>();
            if(baseCharacter.passiveAbility != null)
                projectileScript.statModificationData = baseCharacter.passiveAbility.get_stat_mod_data();
            projectileScript.initialize_projectile(myTarget,baseCharacter, 1);
            // For linear projectiles the muzzle is pointed at the centre of the target's collider
            // bounds after initialization, and the projectile is snapped to the muzzle's new
            // position and rotation so it flies straight at that point.
            if(projectileScript.propulsionScript.isLinear)
            {
                muzzle.transform.LookAt(myTarget.GetComponent<Collider>().bounds.center);
                projectileObj.transform.position = muzzle.transform.position;
                projectileObj.transform.rotation = muzzle.transform.rotation;
            }


            if (muzzleEffect != null)
            {
                Instantiate(muzzleEffect, muzzle.transform.position, muzzle.transform.rotation);
            }

            // Each entry fires one extra projectile in the same tick with the same target and
            // modifier, so N additional muzzles give N+1 projectiles per shot.
            for(int i = 0; i < additionalMuzzle.Count; i++)
            {
                projectileObj = (GameObject)Instantiate(projectile, additionalMuzzle[i].transform.position, additionalMuzzle[i].transform.rotation);
                projectileScript = projectileObj.GetComponent<BaseWarhead>();
                projectileScript.initialize_projectile(myTarget, baseCharacter, 1);
                if (projectileScript.propulsionScript.isLinear)
                {
                    additionalMuzzle[i].transform.LookAt(myTarget.GetComponent<Collider>().bounds.center);
                    projectileObj.transform.position = additionalMuzzle[i].transform.position;
                    projectileObj.transform.rotation = additionalMuzzle[i].transform.rotation;

                }
                if (muzzleEffect != null)
                {
                    Instantiate(muzzleEffect, additionalMuzzle[i].transform.position, additionalMuzzle[i].transform.rotation);
                }
            }

            // For example, Time.time 10 with reloadTime 1.5 allows the next shot at 11.5.
            reloadTracker = Time.time + baseCharacter.combatData.reloadTime;
        }
        else if(!baseCharacter.GetComponent<CharacterAnimator>().compare_state("attackfire"))
            baseCharacter.GetComponent<CharacterAnimator>().play_animation_clip("aimloop", WrapMode.Once, 0);
    }

    /// <summary>
    /// Turns the body at about turnSpeed degrees per second. t is the fraction of the remaining
    /// angle to cover this frame. With turnSpeed 90 and deltaTime 0.02 the step is 1.8; at 30
    /// degrees off, t is 0.06, and at 1.5 degrees t is 1.2, which is clamped to 1 and snaps the
    /// body. It returns true only when the body is already within one degree, so the turning frame
    /// itself returns false. The angle is measured in full 3D, including height.
    /// </summary>
    bool rotate_to_target(Vector3 targetPos)
    {
        float angle = Mathf.Abs(Vector3.Angle(baseCharacter.transform.forward, targetPos - baseCharacter.transform.position));
        if (angle > 1)
        {
            Vector3 targetDir = targetPos - baseCharacter.transform.position;
            Quaternion rot = Quaternion.LookRotation(targetDir.normalized);
            var step = (baseCharacter.combatData.turnSpeed * Time.deltaTime);

            var t = 1 * step / angle;
            if (t > 1)
                t = 1;

            baseCharacter.transform.rotation = Quaternion.Slerp(baseCharacter.transform.rotation, rot, t);
            return false;
        }
        else
            return true;
    }

    bool rotate_to_target()
    {
        return rotate_to_target(myTarget.transform.position);
    }

    /// <summary>
    /// Starts the aim loop right away, falling back to the legacy Animation component when no
    /// CharacterAnimator is attached.
    /// </summary>
    public override void install_node(CharacterBaseBehavior inBaseCharacter)
    {
        base.install_node(inBaseCharacter);
        if(baseCharacter.GetComponent<CharacterAnimator>())
            baseCharacter.GetComponent<CharacterAnimator>().play_animation_clip("attackaim", WrapMode.Loop, 0);
        else
             baseCharacter.GetComponent<Animation>().Play("attackaim");

    }

    public override void initialize_node()
    {
        base.initialize_node();
        myTarget = baseCharacter.targetLockedOn;
        aimSequenceInitialized = false;
        resetSequence = false;
        currentAttackPhase = 0;
    }

    public override bool run_behavior_node()
    {
        //If the enemy is dead, we go to the end.
        if(myTarget != null)
        {
            // The general unit skips CheckValidTarget and is dropped only when its hp reaches
            // zero.
            if(myTarget.combatData.hp <= 0 || (myTarget != baseCharacter.generalUnit && !CharacterBaseBehavior.CheckValidTarget(baseCharacter, myTarget)))
            {
                currentAttackPhase = 2;
            }
        }
        else
        {
            currentAttackPhase = 2;
        }

        if(currentAttackPhase == 0)
        {
            bool aimSequence = aim_sequence();
            if(aimSequence)
                currentAttackPhase++;
        }
        else if(currentAttackPhase == 1)
        {
            // Clearing resetSequence here makes the reset phase play attackend from the start on
            // the next tick.
            if(myTarget.combatData.hp <= 0)
            {
                resetSequence = false;
                currentAttackPhase++;
            }
            else
                fire_loop();
        }
        else
        if(reset_sequence())
        {
            return true;
        }
            

        return false;
    }
}
