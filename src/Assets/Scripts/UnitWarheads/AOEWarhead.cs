/*
 * Warhead that bursts on reaching ground level rather than on impact. initialize_projectile aims
 * the propulsion component at the target's position and records the target's side. Update then
 * spawns an AOEBlast with projectileData's radius and damage once the warhead drops to 0.1 or
 * lower.
 */
using UnityEngine;

public class AOEWarhead : BaseWarhead {

	public AOEWarhead() : base()
	{

	}

	public override void initialize_projectile ( CharacterBaseBehavior targetIn, CharacterBaseBehavior owner, float damageModifier )
	{
		propulsionScript = GetComponent<BasePropulsion>();
		// The propulsion aims at the position at launch, so a target that moves afterward is not
		// followed.
		propulsionScript.initialize_propulsion (targetIn.transform.position);

		combatDataStore = owner.combatData;

		target = targetIn;
		targetRef = target.playerOwner;

		set_projectile_data (owner, damageModifier);
	}


	/// <summary>
	/// Collisions are ignored, so the warhead detonates only through the height check in Update.
	/// </summary>
	public override void OnCollisionEnter(Collision curCollision)
	{
	}

	void Update()
	{
		if (transform.position.y <= 0.1f) {
			GameObject curHitObj = Instantiate (hitEffect, transform.position, Quaternion.identity);
			if (transform.position.y < 0f) {
				// Lifts a burst spawned below ground back to 0.05 above the ground plane.
				curHitObj.transform.position = new Vector3 (transform.position.x, 0.05f, transform.position.z);
			}
			if (CombatBaseScript.combatObj != null) {
				curHitObj.transform.SetParent (CombatBaseScript.combatObj.transform.parent);
			}

			curHitObj.GetComponent<AOEBlast> ().initialize_blast (projectileData.blastRadius, (int)projectileData.damage, targetRef);

			Destroy (gameObject);
		}

	}
}
