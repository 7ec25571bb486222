/*
 * Fires one projectile from the character's attack muzzle at a chosen ground point and plays the
 * cheer animation. custom_initialization must set the point before run_effect, or the shot aims at
 * the zero vector.
 */
using UnityEngine;

[RequireComponent(typeof(AimActivationAbility))]
public class PointGroundAttack : BaseAbilityEffect {
	private GameObject muzzle;
	public GameObject projectile;
	public float blastRadius;

	private Vector3 targetPos;
	private int phaseCtr;
	private bool animationPhase;

	public override void install_effect(CharacterBaseBehavior baseCharacterBehavior)
	{
		base.install_effect (baseCharacterBehavior);
		muzzle = character.attackNode.muzzle;
	}

	public void custom_initialization(Vector3 targetPosSet)
	{
		targetPos = targetPosSet;
	}

	public override bool run_effect(){
		GameObject tempObj = Instantiate(projectile, muzzle.transform.position, muzzle.transform.rotation);
		// Setting y to 0 aims the shot at ground level below the chosen point.
		targetPos.y = 0.0f;
		tempObj.GetComponent<BaseWarhead>().initialize_projectile(targetPos, character, 1.0f);

		character.GetComponent<Animation>().Play("cheer");

		return true;
	}
}
