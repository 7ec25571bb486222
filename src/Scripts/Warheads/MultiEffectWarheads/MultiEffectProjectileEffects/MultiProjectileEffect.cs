/*
 * Fires fireCount projectiles from the effect's position, one every fireTime seconds. Each shot is
 * turned by a random yaw within plus or minus degreeOffset. The shots use the team-ref overload,
 * so they carry the owning warhead's target side rather than a unit target. Initialization parents
 * the effect to the firing unit so that it moves with that unit.
 */
using UnityEngine;

public class MultiProjectileEffect : BaseProjectileEffect
{
    public GameObject projectile;
    public float fireTime;

    public int fireCount;
    public float degreeOffset;
    public GameObject creationEffect;
    public bool childToParent;

    private float fireTimeTracker;
    private int fireCountTracker;

    public override void run_time_constraints()
    {
        base.run_time_constraints();

        if (owner.HitData.owner != null)
        {
            if (fireCountTracker > 0 && fireTimeTracker < Time.time)
            {
                float randomDeg = UnityEngine.Random.Range(-degreeOffset, degreeOffset);
                GameObject bullet = Instantiate(projectile, transform.position, transform.rotation);
                        // The side to hit comes from the owning warhead's hitData.targetRef.
                        bullet.GetComponent<BaseWarhead>().initialize_projectile(owner.HitData.targetRef, owner.HitData.owner, 1.0f);
                
                // Rotate defaults to the bullet's own axes and runs after the projectile has been
                // initialized.
                bullet.transform.Rotate(Vector3.up * randomDeg);
                fireTimeTracker = Time.time + fireTime;
                fireCountTracker--;
            }
        }
    }

    public override void initialize_projectile_effect(MultiEffectWarhead ownerWarhead)
    {
        base.initialize_projectile_effect(ownerWarhead);
        fireTimeTracker = Time.time;
        fireCountTracker = fireCount;
        transform.parent = owner.HitData.owner.transform;

    }
}
