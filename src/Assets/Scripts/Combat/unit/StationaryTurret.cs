/*
 * Implements a unit that does not move. initialize_unit derives hp and damage from BaseUnitStat at
 * the turret's level, copies its inspector values into combatData, installs its turret nodes and
 * starts the targeting and stat-modifier coroutines. update_unit runs the turret nodes while
 * alive; on death it spawns an explosion, then the turret sinks and is destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StationaryTurret : CharacterBaseBehavior {

	public string unitName;
	public BaseUnitStat unitStat;
	public int level;

	public float armor;
	public float fireDelay;
	public int evasion;
	public int accuracy;
	public float atkRange;
	public float turnSpeed;
	public float blastRadius;
	public Animation customAnimation;

	public StationaryTurret(){
	}
	public override void initialize_unit(CombatBaseScript blackBoardRef, IList<CharacterBaseBehavior> targetList, BasePlayerLogic playerLogicIn, BasePlayerLogic enemyPlayerIn){
		if (unitStat == null) {
			unitStat = GetComponent<BaseUnitStat> ();
		}
		myLevel = level;
		// Level 50 and below read the stat table directly. Above 50, the step from 49 to 50 is
		// extended linearly; for example, hp of 900 at 49 and 1000 at 50 gives 1000 + 100 × 3 =
		// 1300 at level 53.
		if (level <= 50) {
			BaseUnitStat.UnitStats unitStatLevel = unitStat.get_scale_stat (level);
			combatData.hp = unitStatLevel.hp;
			combatData.maxHp = unitStatLevel.hp;
			combatData.damage = unitStatLevel.damage;
		} else {
			BaseUnitStat.UnitStats unitStatLevel50 = unitStat.get_scale_stat (50);
			BaseUnitStat.UnitStats unitStatLevel49 = unitStat.get_scale_stat (49);
			int levelDif = level - 50;
			combatData.hp = unitStatLevel50.hp + (unitStatLevel50.hp - unitStatLevel49.hp) * levelDif;
			combatData.maxHp = combatData.hp;

			combatData.damage = unitStatLevel50.damage + (unitStatLevel50.damage - unitStatLevel49.damage) * levelDif;
		}

		combatData.armorAddPer = armor;
		combatData.accuracy = accuracy;
		combatData.reloadTime = fireDelay;
		combatData.turnSpeed = turnSpeed;
		// The range is half of atkRange, so an atkRange of 20 gives 10.
		combatData.range = atkRange*0.5f;
		combatData.blastRadius = blastRadius;

		for (int i = 0; i < turrets.Count; i++) {
			turrets[i].install_node(this);
		}

		targetListHolder = targetList;

		targetQueue = new List<CharacterBaseBehavior> ();
		StartCoroutine (target_list_update ());

		statModifiedTracker = new StatModifierTracker (this);
		StartCoroutine(statModifiedTracker.update_stat_modifier ());
	}
	public override void update_unit(){
		// unitDead makes this branch run only once.
		if (combatData.hp <= 0 && !unitDead){
			if(deathExplosion != null){
				GameObject explosionObj = Instantiate (deathExplosion, transform.position, Quaternion.identity);
				explosionObj.transform.SetParent (CombatBaseScript.combatObj.transform);
			}
			unitDead = true;
			if (GetComponent<Animation> () != null) {
				GetComponent<Animation> ().Play ("death");
			}
		} else if (combatData.hp > 0) {
			for (int i = 0; i < turrets.Count; i++) {
				turrets[i].run_behavior_node();
			}
			if (GetComponent<Animation> ()!=null && !GetComponent<Animation> ().isPlaying) {
				GetComponent<Animation> ().Play ("idle");
			}
		} else if(unitDead){
			// Sinks 5 units per second once the death clip has stopped or there is no Animation,
			// and is destroyed below y = -5.
			if (GetComponent<Animation> () != null && !GetComponent<Animation> ().IsPlaying("death")) {
				transform.Translate (Vector3.down*5*Time.deltaTime);
			}else if(GetComponent<Animation> ()==null){
				transform.Translate (Vector3.down*5*Time.deltaTime);
			}
			if(transform.position.y < -5){
				Destroy (this.gameObject);
			}
		}
	}
	/// <summary>
	/// Left empty so the unit is driven only through update_unit.
	/// </summary>
	public override void Update () {
	}
}
