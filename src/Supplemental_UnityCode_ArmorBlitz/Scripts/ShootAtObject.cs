/*
 * Turns the muzzle toward the target each frame and spawns a projectile every fireRate seconds,
 * starting after one interval.
 */
using UnityEngine;

public class ShootAtObject : MonoBehaviour {

    public GameObject projectile;
    public GameObject muzzle;
    public Transform target;
    public float fireRate;
    public float projectileSpeed;
    public string animation;

	// Use this for initialization
	void Start () {
        InvokeRepeating("fire_bullet", fireRate, fireRate);
	}
	
	// Update is called once per frame
	void Update () {

        muzzle.transform.LookAt(target.position);
	}

    void fire_bullet()
    {
        Debug.Log("Shot made");
        GameObject shell = Instantiate(projectile, muzzle.transform.position, muzzle.transform.rotation);
        // Nudges the new shell forward once, by projectileSpeed scaled by the frame time.
        shell.transform.Translate(Vector3.forward * Time.deltaTime * projectileSpeed);
    }
}
