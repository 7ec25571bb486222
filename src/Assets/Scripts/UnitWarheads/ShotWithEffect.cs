/*
 * Warhead that damages only its assigned target and then attaches an ability effect to it. When
 * the shot touches the target, the target's active ability may reject the hit. An accepted hit
 * applies damage through DamageCalculator, attaches the effect to targets without BaseGeneral,
 * applies any stat modifier, and destroys the shot.
 */
using UnityEngine;

public class ShotWithEffect : BaseWarhead {

	public BaseAbilityEffect effectObject;
	public ShotWithEffect() : base()
	{

	}

	public override void OnCollisionEnter(Collision curCollision)
	{
		bool canDamage = true;
		if (target != null) 
		{
			if (curCollision.collider.gameObject == target.gameObject)
			{
				if (target.unitAbility != null)
				{
					if (target.runAbility)
					{
						// The ability is asked only when it is present and runAbility is set;
						// otherwise the hit always counts.
						canDamage = target.unitAbility.valid_hit (this);
					}
				}

				if (canDamage)
				{
					target.GetComponent<DamageCalculator>().apply_damage(this);
					if (target.GetComponent<BaseGeneral>() == null)
					{
						Debug.Log ("No GeneralData Found");
						BaseAbilityEffect effObj = Instantiate (effectObject, target.transform.position, target.transform.rotation);
						// The effect is initialized, then installed on the target, then parented
						// so it follows the target.
						effObj.initialize_effect ();
						effObj.install_effect (target);
						effObj.transform.SetParent (target.transform);
					}

					// A null abilityID means there is no stat modifier to apply.
					if (statModificationData.abilityID != null) {
						target.GetComponent<DamageCalculator> ().apply_stat_modifier (statModificationData);
					}

					// Only an accepted hit destroys the shot, so a shot rejected by valid_hit
					// keeps existing.
					Destroy (gameObject);
				}

			}
		}
		
	}
}
