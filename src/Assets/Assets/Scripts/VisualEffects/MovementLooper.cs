using UnityEngine;

public class MovementLooper : MonoBehaviour {
    public Transform startPos;      //The start point
    public Transform endPos;        //The end point
    public Transform targetMoveObj; //The object to be moved
    public float duration;

    private Vector3 moveDir;        //The direction of the movement
    private float moveMagnitude;    //The distance travelled by the object that is supposed to be moved

    private float distTracker;      //How much distance has the object travelled from the starting point?

    // Use this for initialization
	void Start () {
        moveDir = endPos.position - startPos.position;
        moveMagnitude = moveDir.magnitude;
	}
	
	// Update is called once per frame
	void Update () {
        // Covers the whole start-to-end offset in duration seconds; a 10-unit gap with duration 2
        // moves 5 units per second.
        targetMoveObj.transform.position += moveDir * Time.deltaTime / duration;

        distTracker += moveDir.magnitude * Time.deltaTime / duration;
        // Overshoot is dropped: the object snaps to startPos and counting restarts from zero.
        if (moveMagnitude < distTracker)
        {
            targetMoveObj.transform.position = startPos.transform.position;
            distTracker = 0;
        }
    }
}
