/*
 * Drops a pod from height 30 onto a target point, shatters it on landing and then runs
 * spawnActionFunc, which the caller must set before starting InitializePod as a coroutine. It also
 * shows or hides a drop-zone marker that is created once and reused.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UnitDropPod : MonoBehaviour {

	public delegate void SpawnActionFunc();
	public SpawnActionFunc spawnActionFunc { get; set; }
	public string crashClip;

	[Tooltip("Can be either this object or another that will break apart")]
	public GameObject dropPodPrefab;
    public float dropSpeed;

	public GameObject[] explosionEffects;
    public GameObject dropZone;

    Vector3 spawn;
    Vector3 destination;

    GameObject pod;
    GameObject dropZoneIndicator;

    public IEnumerator InitializePod(Vector3 targetPos) {

        spawn = new Vector3(targetPos.x, 30, targetPos.z);
        destination = new Vector3(targetPos.x, 0, targetPos.z);

        pod = Instantiate(dropPodPrefab, spawn, Quaternion.identity);

		pod.GetComponent<Animation>().Play("idle");
        float t = 0;

        // The Lerp fraction is t * dropSpeed, so with dropSpeed 0.5 the pod reaches y 0.3
        // (fraction 0.99) after about 1.98 s, spinning 30 degrees per second.
        while (pod.transform.position.y > 0.3f) {
		    t += Time.deltaTime;
			pod.transform.position = Vector3.Lerp(spawn, destination, t * dropSpeed);
		    pod.transform.Rotate(new Vector3(0, 30, 0) * Time.deltaTime);
		    yield return null;
        }

		ObjectScaleModifier podDestroyScaler = pod.AddComponent<ObjectScaleModifier>();
		podDestroyScaler.scaleModifier = new Vector3(-0.3f, -0.3f, -0.3f);
		shatter_pod();

		spawnActionFunc();
        
        yield return null;
    }

	 void shatter_pod() {
	    pod.GetComponent<Animation>().Play(crashClip);
        
        // Spawns each effect at the landing point; shattering runs only if the pod carries
        // ObjectShatterExplode.
        foreach (GameObject explodeEffect in explosionEffects) {
            Instantiate(explodeEffect, pod.transform.position, Quaternion.identity);
        }

        ObjectShatterExplode objShatter = pod.GetComponent<ObjectShatterExplode>();
        if (objShatter != null) {
            objShatter.Shatter();
        }
	}
	     
    public void display_drop_zone()
    {
        if (dropZoneIndicator == null)
        {
            // Placed at a fixed point and rotated 90 degrees about x; later calls just reactivate
            // it.
            dropZoneIndicator = Instantiate(dropZone, new Vector3(0f, 1, 0f), Quaternion.identity);
            dropZoneIndicator.transform.eulerAngles = new Vector3(90, 0, 0);
        }else
        {
            dropZoneIndicator.gameObject.SetActive(true);
        }
    }

    public void turn_off_drop_zone()
    {
        if(dropZoneIndicator != null)
        {
            dropZoneIndicator.SetActive(false);
        }
    }

	void Update() {
 	
	}
}
