/*
 * Starts a coroutine that, while the character has a locked target, refreshes the muzzle list,
 * advances two counters and waits missileCooldown seconds per pass.
 */
using System.Collections;
using System.Collections.Generic; 
using UnityEngine;

public class HomingMissileEffect : BaseAbilityEffect {

    public GameObject projectile;
    public float missileCooldown;
    public int missileCount;
    public int muzzleCount;
    public Vector3 initialFirePosition;
    List<GameObject> muzzles = new List<GameObject>();

    public override bool run_effect() {
        StartCoroutine(fire_missiles());

        return true;
    }

    IEnumerator fire_missiles() {
        int missileTracker = 0;
        int muzzleTracker = 0;

        while (character.targetLockedOn != null) {
            muzzles = character.attackNode.additionalMuzzle;

            missileTracker++;
            // The test reads the value before the increment, so with muzzleCount 2 the counter
            // runs 1, 2, 0, 1, 2, 0 across passes.
            if (muzzleTracker++ >= muzzleCount) {
                muzzleTracker = 0;
            }

            yield return new WaitForSeconds(missileCooldown);
        }
    }
}
