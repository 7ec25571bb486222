/*
 * Area buff that pulses on friendly units standing in it. initialize_blast builds a modifier
 * template, and the collision callbacks keep rageList equal to the PLAYER1 units currently
 * touching. Every timeInterval seconds, Update sends each listed unit a one-second modifier that
 * raises damage and cuts fire delay, scaled from that unit's own stats.
 */
using UnityEngine;
using System.Collections.Generic;

public class AbilityRage : AOEBlast {

	public float timeInterval;

	public Sprite buffIcon;

	/// <summary>
	/// Filled by OnCollisionEnter and emptied by OnCollisionExit; entries whose units were
	/// destroyed are dropped in Update.
	/// </summary>
	public List<CharacterBaseBehavior> rageList = new List<CharacterBaseBehavior>();

	private bool checkCollision;
	private float timeIntervalTracker;

	private PassiveAbility.StatModData tempMod;
	private PassiveAbility.StatModifier statMod1;
	private PassiveAbility.StatModifier statMod2;


	public override void initialize_blast ( float radius, int rageValIn, int unitTypeIn )
	{
		// Only abilityID, icon, duration, stack count and particle are fixed here; the stat values
		// are filled in on each pulse.
		tempMod.statList = new List<PassiveAbility.StatModifier> ();
		statMod1.statIdentifier = PassiveAbility.StatIdentifier.FIREDELAY;
		statMod2.statIdentifier = PassiveAbility.StatIdentifier.DAMAGE;

		tempMod.abilityID = "Attacker";
		tempMod.spriteRef = buffIcon;
		tempMod.abilityDuration = 1f;
		tempMod.stackCount = 0;
		tempMod.modifierParticle = particleEffect;


		checkCollision = true;

		// The side comes from PLAYER1, not from unitTypeIn, so only PLAYER1 units ever join
		// rageList.
		unitType = (int)GameData.playerType.PLAYER1;
		// The first pulse fires timeInterval seconds after the blast starts.
		timeIntervalTracker = timeInterval + Time.time;
		transform.localScale = transform.localScale * radius;
	}


	public override void OnCollisionEnter(Collision myCollision)
	{
		for (int iter = 0; iter < myCollision.contacts.Length; iter++) {
			if (!blastChecker.Contains (myCollision.contacts [iter].otherCollider.gameObject)) {
				blastChecker.Add (myCollision.contacts [iter].otherCollider.gameObject);

				CharacterBaseBehavior effectTarget = myCollision.contacts [iter].otherCollider.gameObject.GetComponent<CharacterBaseBehavior> ();
				if (effectTarget != null) {
					if (effectTarget.playerOwner == unitType) {
						rageList.Add (myCollision.contacts [iter].otherCollider.gameObject.GetComponent<CharacterBaseBehavior> ());
					}
				}
			}
		}
	}

	void OnCollisionExit(Collision collisionInfo) {
		rageList.Remove (collisionInfo.gameObject.GetComponent<CharacterBaseBehavior> ());
	}

	public override void Update()
	{
		base.Update ();
		if (Time.time > timeIntervalTracker) {
			for (int iter = 0; iter < rageList.Count; iter++) {
				// A destroyed unit compares equal to null, so it is removed instead of buffed.
				if (rageList [iter] == null) {
					rageList.Remove (rageList [iter]);
				} else {
					DamageCalculator dmgCalc = rageList [iter].GetComponent<DamageCalculator> ();

					if (dmgCalc != null) {
						// Worked values: a reload time of 2 gives a fire-delay change of -0.4, and
						// damage 25 gives a bonus of 12 after truncation.
						statMod1.floatStatVal = -0.2f * rageList[iter].combatData.reloadTime;
						statMod2.int32StatVal = (int)(rageList [iter].combatData.damage * 0.5f);
						// A new list is built for each unit, so a list handed to an earlier
						// apply_stat_modifier call is never changed afterward.
						tempMod.statList = new List<PassiveAbility.StatModifier> ();
						tempMod.statList.Add (statMod1);
						tempMod.statList.Add (statMod2);
						dmgCalc.apply_stat_modifier (tempMod);
					}
				}
			}
			// Measured from now rather than from the old deadline, so a late frame pushes the next
			// pulse back.
			timeIntervalTracker = Time.time + timeInterval;
		}
	}
}
