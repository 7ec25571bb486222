using UnityEngine;

public class MoveToTargetKill : MonoBehaviour {
    public GameObject destTarget;   //The target to be moved towards
    public float moveSpeed;             //The speed of the movement
	
	// Update is called once per frame
	void Update ()
    {
        Vector3 dirToMove = destTarget.transform.position - transform.position;
        transform.position += dirToMove.normalized * moveSpeed * Time.deltaTime;
        if(dirToMove.magnitude < moveSpeed * Time.deltaTime * 2.0f) {
        Destroy(gameObject);
        }
    }
}
