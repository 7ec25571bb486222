/*
 * Unity component holding one public, inspector-assignable CharacterBaseBehavior reference.
 */
using UnityEngine;

public class TurretObjReference : MonoBehaviour {

	public CharacterBaseBehavior turretObjReference;
	public TurretObjReference(){}
}
