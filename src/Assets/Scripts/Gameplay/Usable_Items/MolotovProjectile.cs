/*
 * A lingering fire area that, once set up by initialize_blast, tracks touching characters whose
 * playerOwner equals unitType (mines excluded) and, on each timed tick, slows them and deals a
 * small damage-over-time. Collision enter adds targets to defendList, collision exit removes them,
 * and Update runs the base blast update before the tick.
 */
using UnityEngine;
using System.Collections.Generic;

public class MolotovProjectile : AOEBlast {

	public float timeInterval;
	public Sprite buffIcon;

	private bool checkCollision;

	private float timeIntervalTracker;
	private int abilityIDiterator;

	private PassiveAbility.StatModData tempMod;
	private PassiveAbility.StatModifier statMod;

	public List<CharacterBaseBehavior> defendList = new List<CharacterBaseBehavior>();

	private int dot;

	public override void initialize_blast ( float radius, int dmgValIn, int unitTypeIn )
	{
		// Per-tick damage is 1% of the input, truncated: 250 gives 2 and 50 gives 0.
		dot = (int) (dmgValIn*0.01f);
		tempMod.statList = new List<PassiveAbility.StatModifier> ();
		statMod.statIdentifier = PassiveAbility.StatIdentifier.MOVESPEED;

		tempMod.abilityID = "Molotov";
		tempMod.spriteRef = buffIcon;
		tempMod.abilityDuration = 1f;
		tempMod.stackCount = 0;

		checkCollision = true;
		abilityIDiterator = 0;

		unitType = unitTypeIn;
		// The first tick fires timeInterval seconds after setup.
		timeIntervalTracker = timeInterval + Time.time;
		transform.localScale = transform.localScale * radius;
	}


	public override void OnCollisionEnter(Collision myCollision)
	{
		for (int iter = 0; iter < myCollision.contacts.Length; iter++) {
			// blastChecker keeps an object from being added twice when it has several contacts or
			// collides more than once.
			if (!blastChecker.Contains (myCollision.contacts [iter].otherCollider.gameObject)) {
				blastChecker.Add (myCollision.contacts [iter].otherCollider.gameObject);

				CharacterBaseBehavior effectTarget = myCollision.contacts [iter].otherCollider.gameObject.GetComponent<CharacterBaseBehavior> ();
				if (effectTarget != null) {
					if ((effectTarget.playerOwner == unitType) && !(effectTarget is MinePlacement)) {
						defendList.Add (myCollision.contacts [iter].otherCollider.gameObject.GetComponent<CharacterBaseBehavior> ());
					}
				}
			}
		}
	}

	void OnCollisionExit(Collision collisionInfo) {
		defendList.Remove (collisionInfo.gameObject.GetComponent<CharacterBaseBehavior> ());
	}

	public override void Update()
	{
		base.Update ();
		if (Time.time > timeIntervalTracker) {
			for (int iter = 0; iter < defendList.Count; iter++) {
				if (defendList [iter] == null) {
					defendList.Remove (defendList [iter]);
				} else {
					DamageCalculator dmgCalc = defendList [iter].GetComponent<DamageCalculator> ();

					if (dmgCalc != null) {
						// The slow is half the target's current move speed, so 6 becomes a -3
						// modifier lasting abilityDuration.
						statMod.floatStatVal = -0.5f * defendList[iter].combatData.moveSpeed;
						// Each application gets a new list holding only this target's modifier.
						tempMod.statList = new List<PassiveAbility.StatModifier> ();
						tempMod.statList.Add (statMod);
						dmgCalc.apply_stat_modifier (tempMod);

						Debug.Log ("Dot applied: " + dot.ToString ());


						if (dot > 0) {
							dmgCalc.apply_damage (dot);
						} else if (dot == 0) {
							dmgCalc.apply_damage (1);
						}
					}
				}
			}
			// The next tick is scheduled from the current time.
			timeIntervalTracker = Time.time + timeInterval;
		}
	}
}
