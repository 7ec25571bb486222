/*
 * Freezes the character by clearing updateReady for duration seconds, then restores it and
 * destroys this object. initialize_effect arms it once; until then durationTracker is 0, so Update
 * ends the effect at once.
 */
using UnityEngine;

public class StunEffect : BaseAbilityEffect {
	public float duration;
	private float durationTracker;
	private bool targetFound;
	private bool initialized;
	
	public override void initialize_effect()
	{
		if (!initialized) {
			targetFound = true;
			initialized = true;
		}
	}
	
	void Update()
	{
		if (targetFound) {
			character.updateReady = false;
			durationTracker = Time.time + duration;
			targetFound = false;
		}
		
		if (Time.time > durationTracker)
		{
			character.updateReady = true;
			Destroy(gameObject);
		}
	}
}
