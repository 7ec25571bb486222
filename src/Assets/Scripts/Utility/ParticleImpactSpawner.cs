using UnityEngine;

//Enabled when its object lands (the AI's drop meteor): spawns the impact effect there and removes the object a little later.
public class ParticleImpactSpawner : MonoBehaviour
{
    public GameObject impactEffect;
    public float destroyDelay = 2f;

    void OnEnable()
    {
        if (impactEffect != null)
        {
            Instantiate(impactEffect, transform.position, Quaternion.identity);
        }
        Destroy(gameObject, destroyDelay);
    }
}
