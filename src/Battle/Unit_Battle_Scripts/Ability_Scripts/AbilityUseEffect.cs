/*
 * Spawns a one-off effect on the character, moved by an offset in its own local space, so the
 * offset turns with the character.
 */
using UnityEngine;

public class AbilityUseEffect : BaseAbilityEffect {
	public GameObject abilityInitialzeEffect;
	public Vector3 abilityEffectPosOffset;
	
	public override void initialize_effect()
	{
		GameObject tempObj = Instantiate(abilityInitialzeEffect, character.transform.position, character.transform.rotation);
		tempObj.transform.Translate(abilityEffectPosOffset);
	}
}
