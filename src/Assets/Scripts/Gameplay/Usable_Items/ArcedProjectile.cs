/*
 * Ballistic shell that flies in an arc toward where the target stood at launch.
 * initialize_projectile splits projectileVelocity into horizontal and vertical speeds and works
 * out a constant vertical acceleration that brings the shell to ground level at that spot. Update
 * moves it each frame. It explodes through an AOEBlast either on touching a unit or when it nears
 * the ground, with a direct-hit roll only when it touches a unit of the target's side.
 */
using UnityEngine;

public class ArcedProjectile : DamageModel {

	public float errorCorrection;

	private int targetType;
	private Vector3 targetPosition;
	private float dropVal;

	private float yVel;
	private float xVel;
	private Vector3 xzMoveVector;

	private float distToTravel;
	private float yVelModRate;

	public override void initialize_projectile ( CharacterBaseBehavior targetIn, UnitData.TankCombatData combatData )
	{
		base.initialize_projectile (targetIn, combatData);
		targetType = target.playerOwner;
		targetPosition = target.transform.position;

		// Distance is measured from the shell's ground point to the target's position, so launch
		// height is left out.
		Vector3 posDif = targetPosition - new Vector3 (transform.position.x, 0f, transform.position.z);
		xzMoveVector = new Vector3 (posDif.x, 0f, posDif.z).normalized;
		Vector3 upVec = xzMoveVector;
		// upVec is the horizontal direction tilted by the barrel's vertical facing, so the angle
		// between the two vectors is the launch elevation.
		upVec.y = transform.forward.y;
		float moveAngle = Vector3.Angle(xzMoveVector, upVec.normalized);

		yVel = projectileVelocity * Mathf.Sin (moveAngle * Mathf.Deg2Rad) ;
		xVel = projectileVelocity * Mathf.Cos (moveAngle * Mathf.Deg2Rad);
		distToTravel = posDif.magnitude;

		float timeToReach = 1.0f * distToTravel / xVel;

		// Solves y0 + yVel*t + a*t*t/2 = 0 for the acceleration a. With height 2, yVel 4 and t 2:
		// a = 2*(-2 - 8)/4 = -5.
		yVelModRate = 2f*((-transform.position.y - yVel * timeToReach)/(timeToReach*timeToReach));
	}

	public override void OnCollisionEnter(Collision curCollision)
	{
		bool canDamage = true;
		CharacterBaseBehavior enemyTarget = curCollision.collider.gameObject.GetComponent<CharacterBaseBehavior> ();
		if (enemyTarget != null) {
			// Any unit on the original target's side counts, and target is switched to the unit
			// actually hit.
			if (enemyTarget.playerOwner == targetType) {
				target = enemyTarget;
				if (canDamage) {
					// Hit chance in percent; accuracy 90 against evasion 20 hits on 70% of rolls.
					float accCap = combatDataStore.accuracy - target.combatData.evasion;
					float rangeVal = Random.Range (0f, 100f);

					if (rangeVal < accCap) {
						// Armor is a percentage: damage 40 against armor 25 takes 30 hp.
						target.combatData.hp -= (int)(combatDataStore.damage * (1f - target.combatData.armor / 100f));
					}
				}
			}
		}
		GameObject curHitObj = Instantiate (hitEffect, transform.position, transform.rotation);
		// The blast is spawned with full damage even if the direct roll missed or the collider was
		// not a unit.
		curHitObj.GetComponent<AOEBlast>().initialize_blast(5f, combatDataStore.damage, target.playerOwner);
		Destroy (gameObject);
	}

	public override void Update()
	{
		// Facing points along the current velocity, so the shell tilts nose-down as yVel turns
		// negative.
		Vector3 lookPt = transform.position + xVel*xzMoveVector * Time.deltaTime + yVel*Vector3.up*Time.deltaTime;
		transform.LookAt(lookPt);

		transform.Translate (xVel * xzMoveVector * Time.deltaTime, Space.World );

		distToTravel -= xVel;




		transform.Translate (yVel * Vector3.up * Time.deltaTime, Space.World );
		// errorCorrection scales the computed acceleration, and a value of 1 keeps the solved arc.
		yVel += yVelModRate*Time.deltaTime*errorCorrection;


		if (transform.position.y <= 0.1f || xVel <= 0) {
			GameObject curHitObj = Instantiate (hitEffect, transform.position, transform.rotation);
			// A ground burst deals 30% of the damage, so 40 becomes 12.
			curHitObj.GetComponent<AOEBlast> ().initialize_blast (5f, (int)(combatDataStore.damage * 0.3f), target.playerOwner);
			Destroy(gameObject);
		}

	}
}
