/*
 * Timed buff that raises damage, swaps in a special projectile and shows an aura until duration
 * runs out, then undoes all three. install_ability must run first, since it replaces the
 * powerUpEffect prefab field with a hidden instance parented to the character.
 */
using UnityEngine;

public class BasicAttackBuff : BaseAbility {
	public float attackModifier;
	public float duration;
	public GameObject specialProjectile;
	public GameObject powerUpEffect;
	private GameObject prevProjectile;

	private float abilityDurationTracker;
	private int attackModVal;

	public override void install_ability(CharacterBaseBehavior baseCharIn) {
		base.install_ability (baseCharIn);
		powerUpEffect = Instantiate (powerUpEffect, baseChar.transform.position, powerUpEffect.transform.rotation);
		powerUpEffect.transform.parent = baseChar.transform;
		powerUpEffect.SetActive (false);
	}

	public override void initialize_ability() {
		base.initialize_ability ();
		int originalAtkVal = baseChar.combatData.damage;
		// attackModifier is a percentage of current damage and attackModVal keeps the change: 40
		// at 150 gives 60 and +20, which deactivate_ability subtracts to return to 40.
		baseChar.combatData.damage = (int)(baseChar.combatData.damage * attackModifier / 100.0f);
		attackModVal = baseChar.combatData.damage - originalAtkVal;
		prevProjectile = baseChar.attackNode.projectile;
		baseChar.attackNode.projectile = specialProjectile;
		abilityDurationTracker = Time.time + duration;
		powerUpEffect.SetActive (true);
	}

	public override bool run_ability()
	{
		if (abilityDurationTracker < Time.time) {
			return true;
		}
		return false;
	}

	public override void deactivate_ability() {
		baseChar.combatData.damage -= attackModVal;
		baseChar.attackNode.projectile = prevProjectile;
		powerUpEffect.SetActive (false);

		// Stores in the inherited timeTracker the time abilityCD seconds after deactivation.
		timeTracker = Time.time + abilityCD;
	}
}
