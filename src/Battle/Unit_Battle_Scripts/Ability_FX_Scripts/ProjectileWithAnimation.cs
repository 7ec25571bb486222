/*
 * Queues a list of animations on the character and fires a shot from each named muzzle.
 * install_effect caches BaseGeneral and sets the state to IDLE; initialize_effect queues the
 * animations and finds the muzzles that run_effect fires from.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProjectileWithAnimation : BaseAbilityEffect {
	public GameObject projectile;
	public GameObject muzzlePoof;
	private BaseGeneral charScript;
	public string muzzlesName;
	private List<GameObject> muzzles;

	public List<string> animations;

	private enum State
	{
		IDLE,
		AIM,
		FIRE,
		END
	}

	private State currentState;

	public override void install_effect(CharacterBaseBehavior baseCharacterBehavior) {
		charScript = baseCharacterBehavior.GetComponent<BaseGeneral> ();
		currentState = State.IDLE;
	}

	public override void initialize_effect() {
		// Animations are queued only when the list is non-empty, its first entry is set and the
		// state is IDLE; PlayQueued starts each after the one before it.
		if (animations.Count > 0 && animations [0] != null && currentState == State.IDLE) {
			for (int i = 0; i < animations.Count; i++) {
				charScript.GetComponent<Animation> ().PlayQueued (animations [i]);
			}
		}
		muzzles = charScript.find_muzzle (muzzlesName);
	}

	public override bool run_effect() {

		for (int i = 0; i < muzzles.Count; i++) {
			if (muzzlePoof != null) {
				Instantiate (muzzlePoof, muzzles [i].transform.position, transform.rotation);
			}

			if (projectile != null) {
				GameObject tempObj = Instantiate (projectile, muzzles [i].transform.position, muzzles [i].transform.rotation);
				tempObj.GetComponent<BaseWarhead> ().initialize_projectile (1, charScript, 1.0f);
				// Parenting to the character makes the projectile move with the unit after
				// spawning.
				tempObj.transform.SetParent (charScript.transform);
			}
		}

		return true;
	}
}
