/*
 * Spawns explosions at this object's position, either once or every timedDelay seconds after
 * initialDelay, and destroys each after linger seconds; it can also leave a crater sprite.
 */
using UnityEngine;

public class Exploder : MonoBehaviour
{
    public GameObject explosion;
    public bool once;
    public float initialDelay;
    public float timedDelay;
    public float linger;
    public SpriteRenderer impactCrater;

    void Start()
    {
        if (once)
        {
            Invoke("periodic_explosion", initialDelay);
        }
        else
        {
            InvokeRepeating("periodic_explosion", initialDelay, timedDelay);
        }

        // The crater is placed only once, at initialDelay, even when the explosions repeat.
        if (impactCrater != null)
        {
            Invoke("create_impact", initialDelay);
        }
    }

    void periodic_explosion()
    {
        GameObject exp = Instantiate(explosion, transform.position, Quaternion.identity);
        Destroy(exp, linger);
    }

    void create_impact()
    {
        Instantiate(impactCrater.gameObject, transform.position, impactCrater.transform.rotation);
    }
}
