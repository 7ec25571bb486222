/*
 * Base projectile: it carries the shooter's combat data and flies straight along its local forward
 * axis at 20 units per second. A collision with the assigned target rolls against accuracy minus
 * evasion. The projectile is destroyed on reaching the target or five seconds after
 * initialize_projectile.
 */
using UnityEngine;

public class DamageModel : MonoBehaviour {

	[HideInInspector]
	public CharacterBaseBehavior target;
	public float projectileVelocity;
	public bool isLinear ;
	[HideInInspector]
	public GameObject hitEffect;
	[HideInInspector]
	public Vector3 movementDir;

	protected UnitData.TankCombatData combatDataStore;
	private float bulletTracker;

	public virtual void OnCollisionEnter(Collision curCollision)
	{
		bool canDamage = true;
		if (target != null && curCollision.collider.gameObject == target.gameObject) {
			if (canDamage) {
				float accCap = combatDataStore.accuracy - target.combatData.evasion;
				float rangeVal = Random.Range (0f, 100f);

				if (rangeVal < accCap) {
					// Armor 25 cuts damage 40 down to 30; the cast drops any fraction.
					target.combatData.hp -= (int)(combatDataStore.damage * (1f - target.combatData.armor / 100f));
					// The hit effect spawns only on a successful roll.
					Instantiate (hitEffect, transform.position, transform.rotation);
				}
				// A missed roll still uses up the projectile.
				Destroy (gameObject);
			}
		}
	}

	public virtual void initialize_projectile ( CharacterBaseBehavior targetIn, UnitData.TankCombatData combatData )
	{
		combatDataStore = combatData;
		target = targetIn;
		// Local forward; Update translates in self space, so the path follows the projectile's
		// rotation.
		movementDir = Vector3.forward;
		bulletTracker = Time.time + 5f;
	}

	public virtual void initialize_projectile ( Vector3 targetPos, UnitData.TankCombatData combatData )
	{

	}

	public virtual void Update()
	{
		transform.Translate(movementDir*20f*Time.deltaTime);
		if (bulletTracker < Time.time) {
			Destroy (gameObject);
		}
	}
}
