/*
 * Area blast that damages and stuns units on one side. initialize_blast fixes the damage, the side
 * to hit and the size without calling the base initializer. Each colliding object is then
 * processed at most once: matching units take damage, and those without a BaseGeneral component
 * also get a stun effect attached.
 */
using UnityEngine;

public class AOEStun : AOEBlast {

	private int damage;

	public float stunDuration;
	public GameObject stunEffect;



	public override void initialize_blast ( float radius, int damageValIn, int unitTypeIn )
	{
		// Truncates toward zero: 45 damage with a multiplier of 1.5 gives 67.
		damage = (int)(damageValIn*damageValMultiplier);

		unitType = unitTypeIn;
		transform.localScale = transform.localScale * radius;
	}


	public override void OnCollisionEnter(Collision myCollision)
	{
		for (int iter = 0; iter < myCollision.contacts.Length; iter++) {
			if (!blastChecker.Contains (myCollision.contacts [iter].otherCollider.gameObject)) {
				blastChecker.Add (myCollision.contacts [iter].otherCollider.gameObject);

				CharacterBaseBehavior effectTarget = myCollision.contacts [iter].otherCollider.gameObject.GetComponent<CharacterBaseBehavior> ();
				if (effectTarget != null) {
					// unitType holds the side to hit, not the blast owner's side.
					if (effectTarget.playerOwner == unitType) {
						DamageCalculator dmgCalc = effectTarget.GetComponent<DamageCalculator> ();
						if (dmgCalc != null) {
							dmgCalc.apply_damage (damage);
						}

						// Units carrying BaseGeneral take the damage but are never stunned.
						if (effectTarget.GetComponent<BaseGeneral> () == null) {
							GameObject stunEffObj = Instantiate (stunEffect, effectTarget.gameObject.transform.position, Quaternion.identity);
							// Parenting makes the stun effect follow the unit as it moves.
							stunEffObj.transform.SetParent (effectTarget.gameObject.transform);
							stunEffObj.GetComponent<StunEffect> ().install_effect (effectTarget);
							stunEffObj.GetComponent<StunEffect> ().duration = stunDuration;
							stunEffObj.GetComponent<StunEffect> ().initialize_effect ();
						}
					}
				}
			}
		}
	}
}
