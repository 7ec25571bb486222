/*
 * Bobs the object along axisRef around its starting position. The offset is amplitude times the
 * sine of a counter that grows by speed degrees per second. Amplitude 2 at 30 degrees gives an
 * offset of 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class SinCurveTransform : MonoBehaviour {
    public float amplitude;
    public float maximumDegree;
    public float speed;
    public Vector3 axisRef;

    private float degreeCtr;
    private Vector3 initPos;

    // Use this for initialization
    void Start () {
        initPos = transform.localPosition;
        degreeCtr = 0;
    }
	
	// Update is called once per frame
	void Update () {
        degreeCtr += speed * Time.deltaTime;
        // The counter wraps at maximumDegree, so the wave restarts at that angle and not at 360.
        if(degreeCtr > maximumDegree) {
            degreeCtr -= maximumDegree;
        }
        // The base is reset first so that offsets replace one another and do not add up. The
        // offset is then applied in world space.
        transform.localPosition = initPos;
        transform.position += amplitude * Mathf.Sin(Mathf.Deg2Rad * degreeCtr) * axisRef;
    }
}
