/*
 * Spreads a burst over time: run_effect schedules numProjectiles spawns per muzzle and returns at
 * once, and each spawn_missiles call fires one projectile near a muzzle.
 */
using UnityEngine;
using System.Collections.Generic;

public class RainingLinearProjectiles : BaseAbilityEffect {
	public GameObject projectile;
	private BaseGeneral charScript;

	public int numProjectiles;
	public float delayBtwnShots;

	public string muzzlesName;
	private List<GameObject> muzzles;
	public float offsetRange;

	private float offsetMuzzle;
	private int spawnCtr;

	public override void install_effect(CharacterBaseBehavior baseCharacterBehavior) {
		charScript = baseCharacterBehavior.GetComponent<BaseGeneral> ();
	}

	public override void initialize_effect() {
		muzzles = charScript.find_muzzle (muzzlesName);
	}

	public override bool run_effect() {

		for (int i = 0; i < muzzles.Count; i++) {
			for (int j = 0; j < numProjectiles; j++) {
				// Each delay is drawn between 0 and delayBtwnShots, so 2 muzzles with
				// numProjectiles 3 give six shots at random times within that window.
				Invoke ("spawn_missiles", Random.Range (0.0f, delayBtwnShots));
			}
		}

		return true;
	}

	private void spawn_missiles()
	{
		// spawnCtr keeps counting across runs and wraps by the muzzle count, so two muzzles
		// alternate 0, 1, 0, 1; x and z then shift by up to offsetRange either way.
		GameObject muzzle = muzzles [spawnCtr++ % muzzles.Count];
		GameObject tempObj = Instantiate (projectile,
		                                              new Vector3 (muzzle.transform.position.x + Random.Range (-offsetRange, offsetRange), 
		             muzzle.transform.position.y, muzzle.transform.position.z + Random.Range (-offsetRange, offsetRange)),
		                                              muzzle.transform.rotation);
		tempObj.GetComponent<BaseWarhead> ().initialize_projectile (1, charScript, 1.0f);
	}
}
