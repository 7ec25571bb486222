/*
 * On a hit, disables the warhead's collider and swings it up to 60 degrees either way about Y.
 */
using UnityEngine;

public class ArmoredFortress : BaseAbilityEffect {

	public override bool hit_effect(BaseWarhead hitObj)
	{
		hitObj.GetComponent<Collider>().enabled = false;
		float randomDegree = Random.Range(-60.0f, 60.0f);
		hitObj.transform.Rotate(Vector3.up * randomDegree);
		return false;
	}
}
