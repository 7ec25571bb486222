/*
 * Spawns the assigned turret prefab at this object's position and rotation, returning the new
 * instance.
 */
using UnityEngine;

public class TurretPlacer : MonoBehaviour
{
    //turret prefab to instantiate
    public GameObject turretObj;

    public GameObject initialize_turret_start()
    {
        return Instantiate(turretObj, transform.position, gameObject.transform.rotation);
    }
}
