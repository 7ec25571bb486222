/*
 * Runs a queue of attacks chosen at random, each made of animation steps played in order.
 * initialize_variable_attack_system must run first. It copies AttackInfo into the attackList
 * entries with a matching attackID and creates the queue, or marks the system off when there is no
 * data. Each tick, run_variable_attack_system adds to the queue while a target is locked, starts
 * the next attack when allowed, and counts down the rest time afterward. A chain of coroutines
 * steps through each attack's clips, and steps flagged attackFrame spawn a projectile.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class VariableAttackBehavior : MonoBehaviour
{
    [System.Serializable]
    public struct AttackAnimationData
    {
        /// <summary>
        /// A single clip; only its name is passed to CharacterAnimator.
        /// </summary>
        public AnimationClip animationList;
        /// <summary>
        /// When true, the step spawns one projectile as it starts.
        /// </summary>
        public bool attackFrame;
    }

    [System.Serializable]
    public struct AttackVariable
    {
        public string attackID;
        public GameObject projectile;
        public GameObject muzzle; 
        public GameObject muzzleEffect;
        /// <summary>
        /// Replaced at initialization from the matching attackID; its reloadSpd is the rest time in
        /// seconds after the attack.
        /// </summary>
        public UnitData.AttackInfo attackInfo;
        public List<AttackAnimationData> attackAnimationData;
    }
    public List<AttackVariable> attackList;
    private CharacterBaseBehavior characterRef;
    /// <summary>
    /// Stays null until initialization, so initialize_variable_attack_system must be called before
    /// run_variable_attack_system.
    /// </summary>
    private Queue<AttackVariable> validAtkList;
    private AttackVariable curAttack;
    private int currentAtkPhase;
    private float attackRestTime;

    /// <summary>
    /// True while a new attack may start; set false when an attack starts, and true again when the
    /// rest countdown reaches zero.
    /// </summary>
    private bool attackValid = true;

    /// <summary>
    /// Plays one step, waits until the clip stops playing, then starts a new coroutine for the next
    /// step. An attack with three steps runs phases 0, 1 and 2; after step 2 currentAtkPhase
    /// becomes 3, which is not below the count of 3, so the rest time begins.
    /// </summary>
    private IEnumerator run_attack_sequence(AttackAnimationData animationData)
    {
        //Set Animation/
        GetComponent<CharacterAnimator>().play_animation_clip(animationData.animationList.name, WrapMode.Loop, 0);

        if(animationData.attackFrame)
        {
            //Create the projectile
            GameObject tempProjectile = Instantiate(curAttack.projectile, curAttack.muzzle.transform.position, curAttack.muzzle.transform.rotation);

            //Get the projectile script
            BaseWarhead projectileScript = tempProjectile.GetComponent<BaseWarhead>();

            //Feed in the needed information for generation
            projectileScript.initialize_projectile(characterRef.targetLockedOn,characterRef, 1);

            if(projectileScript.propulsionScript.isLinear)
            {
            curAttack.muzzle.transform.LookAt(characterRef.targetLockedOn.GetComponent<Collider>().bounds.center);
            tempProjectile.transform.position = curAttack.muzzle.transform.position;
            tempProjectile.transform.rotation = curAttack.muzzle.transform.rotation;
            }

            if(curAttack.muzzleEffect != null)
            {   
                GameObject tempObj = Instantiate(curAttack.muzzleEffect, curAttack.muzzle.transform.position, curAttack.muzzle.transform.rotation);
                // The muzzle effect is parented under the combat root rather than the muzzle, so
                // it stays where it was spawned.
                tempObj.transform.SetParent(CombatBaseScript.combatObj.transform);
            }
        }


        // Polls once per frame.
        while(GetComponent<CharacterAnimator>().is_playing())
        {
            yield return null;
        }


        currentAtkPhase++;

        if(curAttack.attackAnimationData.Count > currentAtkPhase)
            StartCoroutine(run_attack_sequence(curAttack.attackAnimationData[currentAtkPhase]));
        else
        {
            // variableAtkActive stays true between queued attacks and is cleared only when the
            // queue is empty.
            if(validAtkList.Count == 0)
                characterRef.variableAtkActive = false;
            attackRestTime = curAttack.attackInfo.reloadSpd;
        }
    }

    public void initialize_variable_attack_system(List<UnitData.AttackInfo> attackDataList)
    {
        characterRef = GetComponent<CharacterBaseBehavior>();
        if(attackDataList == null || attackDataList.Count == 0)
            characterRef.variableAtkSystem = false;
        else
        {
            for (int i = 0; i < attackDataList.Count; i++)
            {
                // IDs with no entry in attackList are ignored; with duplicate IDs only the first
                // match is updated.
                int index = attackList.FindIndex(x => x.attackID == attackDataList[i].attackID);
                if(index >= 0)
                {
                    AttackVariable atkHolder = attackList[index];
                    atkHolder.attackInfo = attackDataList[i];
                    // AttackVariable is a struct, so the modified copy must be written back into
                    // the list.
                    attackList[index] = atkHolder;
                }
            }
            
            validAtkList = new Queue<AttackVariable>();
            characterRef.variableAtkSystem = true;
        }
    }

    /// <summary>
    /// Queues at most one random attack per tick, up to three, and the same attack may be queued
    /// more than once. attackList must hold at least one entry while a target is locked, because
    /// Random.Range(0, 0) returns 0.
    /// </summary>
    private void get_valid_attack()
    {
        //Check for validity of adding in attacks and check if the current attack has ended
        if(characterRef.targetLockedOn != null && validAtkList.Count < 3)
        {
            //Assign a random attack
            int rand = Random.Range(0, attackList.Count);
            if(check_attack_validity(attackList[rand]))
                validAtkList.Enqueue(attackList[rand]);
        }

    }

    bool check_attack_validity(AttackVariable curAttack)
    {
        return true;
    }

    /// <summary>
    /// Needs a non-empty queue, which run_variable_attack_system checks, and an attack with at
    /// least one animation step.
    /// </summary>
    private void start_attack_trigger()
    {
        //Access the next attack in queue
        curAttack = validAtkList.Dequeue();
        currentAtkPhase = 0;
        attackValid = false;
        characterRef.variableAtkActive = true;
         StartCoroutine(run_attack_sequence(curAttack.attackAnimationData[currentAtkPhase]));
    }

    /// <summary>
    /// Stops the running step chain and empties the queue. If an attack was underway and no rest
    /// had begun, the rest starts now so attackValid can come back through the countdown.
    /// </summary>
    public void abort_variable_attack_system()
    {
        StopAllCoroutines();
        validAtkList = new Queue<AttackVariable>();
        characterRef.variableAtkActive = false;
        if(!attackValid && attackRestTime <= 0)
            attackRestTime = curAttack.attackInfo.reloadSpd;
    }

    /// <summary>
    /// Branches are checked in order: abort when the target is lost, start an attack when allowed,
    /// otherwise count down the rest. While an attack is running with no rest set, none of them
    /// apply and the coroutine drives the attack. With reloadSpd 2 at 60 frames per second, the
    /// rest lasts about 120 ticks.
    /// </summary>
    public void run_variable_attack_system()
    {
        get_valid_attack();

        //Handle the abortion of the attack.
        if(characterRef.targetLockedOn == null && characterRef.variableAtkActive)
            abort_variable_attack_system();
        //Constant Times
        else if(characterRef.targetLockedOn != null && attackValid)
        {
            //Get runnable ability
            if(validAtkList.Count > 0)
            {
                start_attack_trigger();
            }
        }
        else if(!attackValid && attackRestTime > 0)
        {
            attackRestTime -= Time.deltaTime;
            if(attackRestTime <= 0)
                attackValid = true;
            
            //Playanimation.
             GetComponent<CharacterAnimator>().play_animation_clip("idle", WrapMode.Loop, 0);
        }
    }
}
