using UnityEngine;

public class TransformForceRotation : MonoBehaviour {
    private Quaternion curRotation;

	// Use this for initialization
	void Start () {
        curRotation = transform.rotation;
	}
	
	// Update is called once per frame
	void Update () {
        transform.rotation = curRotation;
	}
}
