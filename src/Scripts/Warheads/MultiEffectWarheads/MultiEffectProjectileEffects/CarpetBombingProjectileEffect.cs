/*
 * A projectile effect that, once attached to the firing unit, releases fireCount salvos, one every
 * fireTime seconds. Each salvo fires one projectile per muzzle at a point placed relative to the
 * unit. initialize_projectile_effect must run first. It parents the effect to the owner and
 * precomputes the muzzle positions and rotations that run_time_constraints reuses on every salvo.
 */
using UnityEngine;

public class CarpetBombingProjectileEffect : BaseProjectileEffect
{
    public GameObject projectile;
    public float fireTime;

    public int fireCount;
    public int muzzleCount;

    public Vector3 firstMuzzlePosition;
    public Vector3 sequentialMuzzleOffset;
    public Vector3 initialMuzzleRotation;
    public Vector3 muzzleRotationOffset;
    private Vector3[] muzzlePos;
    private Quaternion[] muzzleRotations;
    public Vector3 initialFirePositionOffset;
    public Vector3 instantOffset;
    public Vector3 sequentialOffset;
    private float fireTimeTracker;
    private int fireCountTracker;

    public override void run_time_constraints()
    {
        base.run_time_constraints();

        // Once the owning unit is gone, no further salvos fire.
        if (owner.HitData.owner != null)
        {
            if (fireCountTracker > 0 && fireTimeTracker < Time.time)
            {
                // The aim point is in the owner's local space and moves by sequentialOffset per
                // salvo: with fireCount 3, the salvos add 0, 1 and 2 offsets.
                Vector3 tempPositionModifier = initialFirePositionOffset + sequentialOffset * (fireCount - fireCountTracker);

                for (int x = 0; x < muzzleCount; x++)
                {
                    GameObject bullet = Instantiate(projectile, owner.HitData.owner.transform.TransformPoint(muzzlePos[x]), owner.HitData.owner.transform.rotation * muzzleRotations[x]);
                    // Uses the position overload, so these projectiles carry no unit target and
                    // aim at the owner's opposing side.
                    bullet.GetComponent<BaseWarhead>().initialize_projectile(owner.HitData.owner.transform.TransformPoint(tempPositionModifier), owner.HitData.owner, 1.0f);
                    // Each muzzle's aim point moves by the same step as the muzzle spacing, so the
                    // spread of impacts follows the muzzle layout.
                    tempPositionModifier += sequentialMuzzleOffset;
                }
                fireCountTracker--;
                fireTimeTracker = Time.time + fireTime;
            }
        }
    }

    public override void initialize_projectile_effect(MultiEffectWarhead ownerWarhead)
    {
        base.initialize_projectile_effect(ownerWarhead);
        // Setting the timer to now lets the first salvo fire on the next check after this moment,
        // because the comparison is strict.
        fireTimeTracker = Time.time;
        fireCountTracker = fireCount;
        transform.parent = owner.HitData.owner.transform;

        muzzlePos = new Vector3[muzzleCount];
        muzzleRotations = new Quaternion[muzzleCount];

        Vector3 currentMuzzlePos = firstMuzzlePosition;
        Vector3 currentMuzzleRotation = initialMuzzleRotation;

        for (int x = 0; x < muzzleCount; x++)
        {
            muzzlePos[x] = currentMuzzlePos;
            currentMuzzlePos += sequentialMuzzleOffset;
            // Rotations are built in the owner's local frame and combined with the owner's current
            // rotation when firing.
            muzzleRotations[x] = Quaternion.LookRotation(currentMuzzleRotation);
            currentMuzzleRotation += muzzleRotationOffset;
        }


    }

}
