using UnityEngine;

//Spawns its particle effect where this object is (a card's drop effect).
public class ParticleEffectInstantiator : MonoBehaviour
{
    public GameObject particleEffect;

    /// <summary>
    /// Returns the new unparented copy; throws when particleEffect is unassigned.
    /// </summary>
    public GameObject instantiate_particle_effect()
    {
        return Instantiate(particleEffect, transform.position, transform.rotation);
    }
}
