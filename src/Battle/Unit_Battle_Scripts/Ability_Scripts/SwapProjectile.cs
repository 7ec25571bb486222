/*
 * Swaps in a special attack projectile and restores the saved one on deactivate_effect, so the two
 * calls must alternate.
 */
using UnityEngine;

public class SwapProjectile : BaseAbilityEffect {
	public GameObject specialProjectile;
	private GameObject prevProjectile;

	public override void initialize_effect() {
		prevProjectile = character.attackNode.projectile;
		character.attackNode.projectile = specialProjectile;
	}

	public override void deactivate_effect() {
		character.attackNode.projectile = prevProjectile;
	}
}
