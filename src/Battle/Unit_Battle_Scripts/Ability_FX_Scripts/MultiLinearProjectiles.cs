/*
 * Fires one projectile from each muzzle named by muzzlesName in a single call, with a flash at
 * each. initialize_effect fills the muzzle list through the BaseGeneral cached by install_effect,
 * and run_effect uses that list.
 */
using UnityEngine;
using System.Collections.Generic;

public class MultiLinearProjectiles : BaseAbilityEffect {
	public GameObject projectile;
	public GameObject muzzlePoof;
	private BaseGeneral charScript;
	public string muzzlesName;
	public List<GameObject> muzzles;

	public string animationName;
	
	public override void install_effect(CharacterBaseBehavior baseCharacterBehavior) {
		charScript = baseCharacterBehavior.GetComponent<BaseGeneral> ();
	}

	public override void initialize_effect() {
		muzzles = charScript.find_muzzle (muzzlesName);
	}

	public override bool run_effect() {
		
		for (int i = 0; i < muzzles.Count; i++) {
			// The flash takes this component's rotation, while the projectile takes the muzzle's,
			// so each shot follows its muzzle's aim.
			Instantiate (muzzlePoof, muzzles [i].transform.position, transform.rotation);
			GameObject tempObj = Instantiate (projectile, muzzles[i].transform.position, muzzles[i].transform.rotation);
			tempObj.GetComponent<BaseWarhead> ().initialize_projectile (1, charScript, 1.0f);
		}

		return true;
	}
}
