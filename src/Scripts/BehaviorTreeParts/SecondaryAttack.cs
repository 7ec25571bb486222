/*
 * Runs a turret attack that works apart from the body. Each tick it chooses a random live target
 * from the character's target queue within range times rangeModifier, turns the turret toward it,
 * plays the turret's aim animation, and then fires from every muzzle on the reload timer.
 * curStateCtr selects the step: 0 aims and any other value fires, and it goes back to 0 whenever a
 * new target is chosen. run_behavior_node always returns false, so the node never completes. The
 * legacy Animation on the turret is optional; without it the aim animation is skipped.
 */
using UnityEngine;
//This sucks. I need to redesign this to be more modular. For now, this is what we have.
[System.Serializable]
public class SecondaryAttack : BehaviorNode
{
    public GameObject[] muzzle;
    public GameObject projectile;
    public GameObject turret;
    public GameObject muzzleEffect;
    /// <summary>
    /// Multiplies combatData.range for target picking and for dropping a target.
    /// </summary>
    public float rangeModifier = 1;
    /// <summary>
    /// Passed to each projectile as its damage modifier, where BasicAttack passes 1.
    /// </summary>
    public float damageModifier = 1;
    public float turnSpeedMultiplier = 1;
    private float fireTraker;

    public CharacterBaseBehavior myTarget;
    
    private bool resetSequence;
    private bool fireStatePlayed;
    private float reloadTracker;
    private bool aimSequenceInitialized;
    /// <summary>
    /// Random index into baseCharacter.targetQueue; find_target draws it again on every tick that
    /// needs a target.
    /// </summary>
    int unitCtr;
    private int curStateCtr;

     bool rotate_to_target()
    {
        if(myTarget != null)
        {
            // Only the turret's position and forward are flattened to y=0. The target's height is
            // kept, so its vertical offset still counts toward the angle and the look rotation.
            Vector3 turretPos = turret.transform.position;
            turretPos.y = 0;
            Vector3 turretForward = turret.transform.forward;
            turretForward.y = 0;

            // Ten degrees of tolerance counts as aligned, which is much looser than BasicAttack's
            // one degree.
            if(Mathf.Abs(Vector3.Angle(turretForward, (myTarget.transform.position - turretPos).normalized)) <= 10)
                return true;
            Vector3 targetDir = myTarget.transform.position - turretPos;
            Quaternion rot = Quaternion.LookRotation(targetDir.normalized);
            // The blend factor is a fixed fraction of the remaining rotation and is not clamped.
            // With turnSpeed 90, multiplier 1 and deltaTime 0.02 it is about 0.031, so each frame
            // covers about 3% of the gap and the turn slows as it closes in.
            turret.transform.rotation = Quaternion.Slerp(turret.transform.rotation, rot, baseCharacter.combatData.turnSpeed * turnSpeedMultiplier * Mathf.Deg2Rad * Time.deltaTime);
        }
        // Also returned when there is no target, which keeps aim and fire from advancing.
        return false;
    }

    void fire_loop()
    {
        bool isRotatedToTarget = rotate_to_target();
        // Every muzzle fires in the same tick, then one reload time applies to the whole volley.
        if(reloadTracker < Time.time && isRotatedToTarget)
        {
            if(turret.GetComponent<Animation>() != null)
            {
                turret.GetComponent<Animation>().CrossFade("attackfire", 0.1f);
            }
            for(int i = 0; i < muzzle.Length; i++)
            {
                GameObject tempProjectile = (GameObject)Instantiate(projectile, muzzle[i].transform.position, muzzle[i].transform.rotation);
                 BaseWarhead projectileScript = tempProjectile.GetComponent<BaseWarhead>();
                projectileScript.initialize_projectile
                (myTarget,
                 baseCharacter, 
                 damageModifier);
                 if(projectileScript.propulsionScript.isLinear)
                 {
                     muzzle[i].transform.LookAt(myTarget.GetComponent<Collider>().bounds.center);
                     tempProjectile.transform.position = muzzle[i].transform.position;
                     tempProjectile.transform.rotation = muzzle[i].transform.rotation;
                 }
                if (muzzleEffect != null)
                {
                    GameObject tempObj = (GameObject)Instantiate(muzzleEffect, muzzle[i].transform.position, muzzle[i].transform.rotation);
                    // Parented to the muzzle so the flash follows the turret as it keeps turning.
                    tempObj.transform.SetParent(muzzle[i].transform);
                }
            }
            reloadTracker = Time.time + baseCharacter.combatData.reloadTime;
        }
        else if(turret.GetComponent<Animation>() != null)
        {
            // Returns the turret to aimloop only after the attackfire clip has finished.
            if(!turret.GetComponent<Animation>().IsPlaying("attackfire"))
            {
                turret.GetComponent<Animation>().Play("aimloop");
            }
        }
    }

    public override void install_node(CharacterBaseBehavior inBaseCharacter)
    {
        base.install_node(inBaseCharacter);
    }
    public override void initialize_node()
    {
        base.initialize_node();
    }

    /// <summary>
    /// When the turret has no Animation, this returns true at once, and rotation is left to
    /// fire_loop's own alignment check.
    /// </summary>
    bool aim_sequence()
    {
        if(turret.GetComponent<Animation>() == null)
            return true;
        if(!aimSequenceInitialized)
        {
            // The aim step is marked as started even when the turret has no attackaim clip.
            // IsPlaying then reports false, and the turret goes straight to rotating.
            if(turret.GetComponent<Animation>() != null && turret.GetComponent<Animation>()["attackaim"] != null)
            {
                turret.GetComponent<Animation>().CrossFade("attackaim", 0.1f);
            }
            aimSequenceInitialized = true;
            return false;
        }
        else if(aimSequenceInitialized && turret.GetComponent<Animation>().IsPlaying("attackaim"))
        {
            rotate_to_target();
            return false;
        }
        else if(!rotate_to_target())
        {
            // Idle is crossfaded only when nothing is playing, so it does not cut into other clips
            // while the turret turns.
            if(turret.GetComponent<Animation>() != null && !turret.GetComponent<Animation>().isPlaying)
            {
                turret.GetComponent<Animation>().CrossFade("idle", 0.1f);
            }
            return false;
        }
       return true;
    }

    /// <summary>
    /// Makes at most one pick per tick and only when there is no live target. Random.Range with int
    /// bounds excludes the upper bound and returns 0 for an empty queue, which the Count &gt; 0
    /// test catches. A dead entry at the drawn index is removed from the character's shared target
    /// queue, and the pick is retried on later ticks.
    /// </summary>
    void find_target()
    {
        //Find enemy
        //If the current target is dead, then select a nearby unit.
        if(myTarget == null || myTarget.combatData.hp <= 0)
        {    
            unitCtr = Random.Range(0, baseCharacter.targetQueue.Count);

            //Get a new target if badly arranged or new target is out of range.
            if(baseCharacter.targetQueue.Count > 0
            &&baseCharacter.targetQueue.Count > unitCtr
            &&baseCharacter.targetQueue[unitCtr] != null
            &&baseCharacter.targetQueue[unitCtr].combatData.hp > 0
            &&GameData.get_actual_dis(baseCharacter.gameObject,baseCharacter.targetQueue[unitCtr].gameObject) <= baseCharacter.combatData.range * rangeModifier)
            {
                myTarget = baseCharacter.targetQueue[unitCtr];
                // A new target restarts the aim step.
                curStateCtr = 0;
            }
            else if(baseCharacter.targetQueue.Count <= unitCtr) //Refix the number to fit the target queue.
                unitCtr = Random.Range(0, baseCharacter.targetQueue.Count);
            else if(baseCharacter.targetQueue[unitCtr].combatData.hp <= 0) //Check if the current unit is dead
            {
                baseCharacter.targetQueue.RemoveAt(unitCtr); //Remove the dead unit.
                unitCtr = Random.Range(0, baseCharacter.targetQueue.Count);
            }
        } 
    }

    public override bool run_behavior_node()
    {
        find_target();

        // Drops a target that died since the last tick so the checks below see no target.
        if(myTarget != null && myTarget.combatData.hp <= 0)
            myTarget = null;


        if(myTarget != null)
        {
            // An out-of-range target is cleared, which lets find_target choose a new one on the
            // next tick.
            if(GameData.get_actual_dis(baseCharacter.gameObject,myTarget.gameObject) > baseCharacter.combatData.range * rangeModifier)
            {
                myTarget = null;
            }

            if(curStateCtr == 0)
            {
                bool aimSequence = aim_sequence();
                if(aimSequence)
                    curStateCtr++;
            }
            else
                fire_loop();
        }
        else if(turret.GetComponent<Animation>() != null && !turret.GetComponent<Animation>().isPlaying)
        {
            turret.GetComponent<Animation>().CrossFade("idle", 0.2f);
        }
        return false;
    }
}
