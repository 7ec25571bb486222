/*
 * Shows a lasting aura on the character while the effect is active, and spawns one-off instant
 * effects at its position when it starts.
 */
using UnityEngine;

public class SelfBuffVisual : BaseAbilityEffect {
	public GameObject powerUpEffect;
	public GameObject[] instantEffect;

	public override void install_effect(CharacterBaseBehavior baseCharacterBehavior) {
		base.install_effect (baseCharacterBehavior);

		if (powerUpEffect != null) {
			// The prefab field is replaced with its instance, so later calls show and hide that
			// one copy, which follows the character as its child.
			powerUpEffect = Instantiate (powerUpEffect, character.transform.position, powerUpEffect.transform.rotation);
			powerUpEffect.transform.parent = character.transform;
			powerUpEffect.SetActive (false);
		}
	}

	public override void initialize_effect() {
		base.initialize_effect ();

		if (powerUpEffect != null) {
			powerUpEffect.SetActive (true);
		}

		for (int i = 0; i < instantEffect.Length; i++) {
			Instantiate (instantEffect [i], character.transform.position, Quaternion.identity);
		}
	}

	public override void deactivate_effect() {
		if (powerUpEffect != null) {
			powerUpEffect.SetActive (false);
		}
	}
}
