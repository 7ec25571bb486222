/*
 * Moves the object by moveDirection units per second, along world axes or along its own local
 * axes.
 */
using UnityEngine;

public class TransformModifier : MonoBehaviour {
    public Vector3 moveDirection;
    public bool globalTransform;

	// Update is called once per frame
	void Update () {
	    if(globalTransform) {
            transform.Translate(moveDirection * Time.deltaTime, Space.World);
        }
        else {
            transform.Translate(moveDirection * Time.deltaTime);
        }

    }
}
