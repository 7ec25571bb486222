/*
 * Spawns the projectile prefab, initializes it with a zero vector, the character and 1.0, and
 * always returns true.
 */
using UnityEngine;

public class InstantProjectileFire : BaseAbilityEffect
{
    public GameObject projectile;

    public override bool run_effect()
    {
        GameObject projectileOBJ = Instantiate(projectile);

        projectileOBJ.GetComponent<BaseWarhead>().initialize_projectile(Vector3.zero, character, 1.0f);

        return true;
    }
}
