/*
 * Marks one target and sends the owner's living units that touch this object toward it.
 * initialize_special_effect scales the object by effectRadius and places an icon over the stored
 * target. OnCollisionEnter handles each touching object at most once. Update sinks the object
 * slowly and destroys it once duration runs out.
 */
using UnityEngine;
using System.Collections.Generic;

public class TargetUnit : BaseHitEffect {
	public float effectRadius;
	public GameObject targetIndicator;
	public GameObject attackerIndicator;
	private AudioSource myAudio;

	public float duration = 1f;

	private List<GameObject> blastChecker = new List<GameObject> ();

	public override void initialize_special_effect(HitEffectData hitEffect)
	{
		base.initialize_special_effect (hitEffect);
		// Scales relative to the prefab's own scale, so an effectRadius of 3 makes a unit-scale
		// prefab three units wide.
		transform.localScale = transform.localScale * effectRadius;

		GameObject targetObj =  Instantiate (targetIndicator);
		targetObj.GetComponent<TargetedIcon> ().initialize_indicator (hitEffectStore.target.gameObject);

		myAudio = GetComponent<AudioSource> ();
	

	}
		

	public override void OnCollisionEnter(Collision curCollision)
	{
		for (int iter = 0; iter < curCollision.contacts.Length; iter++) {
			// blastChecker holds every object already handled, so a unit resting in the collider
			// is retargeted only once.
			if (!blastChecker.Contains (curCollision.contacts [iter].otherCollider.gameObject)) {
				blastChecker.Add (curCollision.contacts [iter].otherCollider.gameObject);

				CharacterBaseBehavior charScript = curCollision.contacts [iter].otherCollider.gameObject.GetComponent<CharacterBaseBehavior> ();

				if (charScript != null) {
					if (charScript.combatData.hp > 0) {
							// Only living units owned by the effect's owner are redirected; other
							// units pass through with no effect.
							if (charScript.playerOwner == hitEffectStore.ownerRef) {
								if (hitEffectStore.target != null) {
									GameObject attackerObj = Instantiate (attackerIndicator);
									attackerObj.GetComponent<TargetedIcon> ().initialize_indicator (charScript.gameObject);
									// The sound is played only if it is not already playing, so
									// several units arriving together give one sound.
									if (!myAudio.isPlaying) {
										myAudio.Play();
									}
									charScript.targetLockedOn = hitEffectStore.target;
									charScript.modify_state (CharacterBaseBehavior.CharacterState.MOVE_TO_TARGET);
								} else {
									// Once the target is gone, the next friendly contact removes
									// the whole effect.
									Destroy (gameObject);
								}
							}
					}
				}
			}
		}
			
	}

	public override void Update()
	{
		// Sinks 0.1 units per second in local space.
		transform.Translate (0.1f * Vector3.down * Time.deltaTime);
		duration -= Time.deltaTime;
		if (duration <= 0) {
			Destroy (gameObject);
		}

	}
}
