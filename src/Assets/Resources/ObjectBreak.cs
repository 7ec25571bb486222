/*
 * Breaks an object apart by detaching every child, giving each timed removal, shrinking and a
 * physics body, then flinging it with random impulse.
 */
using UnityEngine;

public class ObjectShatterExplode : MonoBehaviour {

	public GameObject objectToExplode;
	public void Shatter () {
		// Child 0 is always taken because SetParent(null) removes it from the list, so the loop
		// ends once none remain.
		while (objectToExplode.transform.childCount > 0)
		{
			GameObject explody = objectToExplode.transform.GetChild (0).gameObject;
			explody.transform.SetParent (null);

			ObjectTimeKill killComponent = explody.AddComponent<ObjectTimeKill>();
			killComponent.timeBeforeDeath = 5f;
			ObjectScaleModifier scaleModifier = explody.AddComponent<ObjectScaleModifier>();
			scaleModifier.scaleModifier = new Vector3 (-0.4f,-0.4f,-0.4f);
			Rigidbody explodyRB = explody.gameObject.AddComponent<Rigidbody> ();
			// AddComponent gives null if a Rigidbody already exists, so the existing one is
			// reused.
			if (explodyRB == null) {
				explodyRB = explody.gameObject.GetComponent<Rigidbody> ();
			}

			explodyRB.AddForce (new Vector3 (Random.Range(-8, 8), Random.Range(4f, 8f), Random.Range (-8, 8)), ForceMode.Impulse);
			explodyRB.AddTorque (explody.transform.position * 3, ForceMode.Impulse);
		}

	}


}
