/*
 * Turns the buff fields into one stat modifier record and hands it to an area buff on the same
 * object if there is one, or else to the character's modifier tracker. The ID, duration, stack
 * count and icon come from a TimeBasedAbility on the same object, so one must be present. A stat
 * enters the list only when its buff field is nonzero, as a change to add rather than a new total.
 */
using UnityEngine;
using System.Collections.Generic;

public class AbilityEffectAttackBuff : BaseAbilityEffect {
	public float attackBuff;
	private int attackModVal;
	public float attackSpeedBuff;
	private float attackSpeedModVal;
	public int accuracyBuff;
	public float rangeBuff;
	private float rangeMod;
	public int penetrationBuff;

	public override void initialize_effect()
	{
		TimeBasedAbility buffTimer = GetComponent<TimeBasedAbility> ();

		PassiveAbility.StatModData tempMod;
		tempMod = new PassiveAbility.StatModData ();
		tempMod.abilityID = buffTimer.abilityID;
		tempMod.abilityDuration = buffTimer.abilityDuration;
		tempMod.stackCount = buffTimer.maxStackCount;
		tempMod.spriteRef = buffTimer.buffIconDisplay;
		tempMod.statList = new List<PassiveAbility.StatModifier> ();


		if (attackBuff != 0.0f) {
			int originalAtkVal = character.combatData.damage;
			// Damage is scaled as a percentage and then put back, keeping only the change: damage
			// 40 with attackBuff 150 gives 60, a modifier of +20.
			character.combatData.damage = (int)(character.combatData.damage * attackBuff / 100.0f);
			attackModVal = character.combatData.damage - originalAtkVal;
			character.combatData.damage = originalAtkVal;

			tempMod.statList.Add (new PassiveAbility.StatModifier (){ int32StatVal = attackModVal, statIdentifier = PassiveAbility.StatIdentifier.DAMAGE });
		}

		if (attackSpeedBuff != 0.0f) {
			// attackSpeedBuff divides the reload time: reload 2 with a buff of 2 gives 1, a
			// modifier of -1.
			float tempData = character.combatData.reloadTime * (1.0f / attackSpeedBuff);
			attackSpeedModVal = tempData - character.combatData.reloadTime;
			tempMod.statList.Add (new PassiveAbility.StatModifier (){ floatStatVal = attackSpeedModVal, statIdentifier = PassiveAbility.StatIdentifier.FIREDELAY });
		}

		if (accuracyBuff != 0.0f) {
			tempMod.statList.Add (new PassiveAbility.StatModifier (){ int32StatVal = accuracyBuff, statIdentifier = PassiveAbility.StatIdentifier.ACCURACY });
		}

		if (rangeBuff != 0.0f) {
			float tempRange = character.combatData.range;
			// rangeBuff is a multiplier: range 10 with a buff of 1.5 gives a modifier of +5.
			rangeMod = tempRange * rangeBuff - tempRange;
			Debug.Log(rangeMod);
			tempMod.statList.Add (new PassiveAbility.StatModifier (){ floatStatVal = rangeMod, statIdentifier = PassiveAbility.StatIdentifier.RANGE });
		}

		if (penetrationBuff != 0.0f) {
			tempMod.statList.Add (new PassiveAbility.StatModifier (){ floatStatVal = penetrationBuff, statIdentifier = PassiveAbility.StatIdentifier.ARMORPEN });
		}

		AOEBuffAbilityEffect aoeEffect = GetComponent<AOEBuffAbilityEffect> ();

		if (aoeEffect == null) {
			character.statModifiedTracker.add_modifier (tempMod);
		} else {
			aoeEffect.add_new_modifier (tempMod);
		}
	}

	public override void deactivate_effect() {
	}
}
