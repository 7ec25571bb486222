/*
 * Ability that lasts abilityDuration seconds from initialize_ability; run_ability returns true
 * once that time has passed.
 */
using UnityEngine;

public class TimeBasedAbility : BaseAbility {
	public float abilityDuration;
	public int maxStackCount;
	private float abilityTimeTracker;

	public override void initialize_ability() {
		base.initialize_ability ();
		abilityTimeTracker = Time.time + abilityDuration;
	}

	public float get_remaining_ratio()
	{
		if (abilityTimeTracker > Time.time) {
			// Remaining time as a fraction of the duration: 10 seconds with 4 elapsed gives 0.6,
			// and 0 once over.
			return (abilityTimeTracker - Time.time) / abilityDuration;
		}

		return 0.0f;
	}

	public override bool run_ability()
	{
		if (abilityTimeTracker < Time.time) {
			return true;
		}
		return false;
	}

	public override void deactivate_ability() {
		base.deactivate_ability ();
	}
}
