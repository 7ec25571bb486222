using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/* Special Character "Mine" that works for specific maps only. This is actually a normal unit,
 * except it does not move, must be initialized, and do not attack units that are not within the hurt radius. */
public class MinePlacement : CharacterBaseBehavior {
    public BaseUnitStat unitStat;
    public int level;
    public float blastRadius;
    public GameObject rangeIndicator, hitEffect;

    /// <summary>
    /// Replaces the base setup: no player logic, stat tracker or behavior nodes are installed, so
    /// only the fields set here are valid on a mine.
    /// </summary>
    public override void initialize_unit(CombatBaseScript blackBoardRef, IList<CharacterBaseBehavior> targetList, BasePlayerLogic playerLogicIn, BasePlayerLogic enemyPlayerIn) {
        // update_unit detonates on any hp below 0, so starting at 0 means a single point of damage
        // sets the mine off.
        combatData.hp = 0;  //Unit is to be deployed immediately by .combat_deployment
        if(level > 50) {
            level = 50;
        }
        combatData.damage = unitStat.get_scale_stat(level).damage;
        combatData.range = blastRadius;
        // Multiplies the current scale, so calling this twice compounds it; a radius of 3 turns
        // scale 1 into 3.
        rangeIndicator.transform.localScale *= blastRadius;
        targetListHolder = targetList;
        if(GetComponent<BoxCollider>() != null) {
            Destroy(gameObject.GetComponent<BoxCollider>());
        }
        if (GetComponent<CharacterController>() == null) {
            gameObject.AddComponent<CharacterController>();
        }
        if(GetComponent<DamageCalculator>() == null) {
            gameObject.AddComponent<DamageCalculator>();
        }
        targetQueue = new List<CharacterBaseBehavior>();
        StartCoroutine(target_list_update());
    }
        

    public override void update_unit() {
        // Fires on the first queued target or on damage. The mine destroys itself, so this runs
        // once.
        if (targetQueue.Count > 0 || combatData.hp < 0) {
            GameObject newHitEffect = Instantiate(hitEffect, transform.position, transform.rotation);
            if (playerOwner == (int)GameData.playerType.PLAYER1) {
                // The blast reaches 1.3 times blastRadius, e.g. radius 4 covers 5.2.
                newHitEffect.GetComponent<AOEBlast>().initialize_blast(blastRadius * 1.3f, combatData.damage, (int)BaseWarhead.TankTeam.ALLY_ONLY);
            }else {
                newHitEffect.GetComponent<AOEBlast>().initialize_blast(blastRadius * 1.3f, combatData.damage, (int)BaseWarhead.TankTeam.ENEMY_ONLY);
            }
            Destroy(gameObject);
        }
    }
}
