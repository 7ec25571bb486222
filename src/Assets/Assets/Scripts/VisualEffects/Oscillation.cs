/*
 * Pulses the object's scale equally on every axis around its starting size. The change is
 * oscillationValue times sin(curAngle), so a value of 0.2 at 90 degrees adds 0.2. The angle
 * advances osciallationSpeed degrees per second.
 */
using UnityEngine;
using UnityEngine.UI;

public class Oscillation : MonoBehaviour {
    public float oscillationValue;
    public float osciallationSpeed;

    private Vector3 curScale;
    private Vector3 initialScale;
    private float curAngle;

    // Use this for initialization
	void Start () {
        curScale = transform.localScale;
        initialScale = curScale;
    }
	
	// Update is called once per frame
	void Update () {
        curScale = initialScale + (oscillationValue * Mathf.Sin(curAngle*Mathf.Deg2Rad) * new Vector3(1, 1, 1));
        transform.localScale = curScale;

        curAngle += osciallationSpeed * Time.deltaTime;
        // Wrapping keeps the angle within one turn without changing the sine.
        if(curAngle > 360) {
            curAngle -= 360;
        }
	}
}
