/*
 * Shakes a camera on demand: code sets the static SHAKEON flag, and the next Update of an instance
 * with a camTransform clears it and starts a coroutine that offsets the camera randomly on x and z
 * each frame for shakeTime seconds, then puts it back at its starting position.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ScreenShakeListener : MonoBehaviour {
    public Transform camTransform;

    public float shakeMagnitude;
    public float shakeTime;

    public static bool SHAKEON = false;

	// Update is called once per frame
	void Update () {
		if(camTransform != null)
		{
	        if (SHAKEON)
			{ // We need to be able to activate the shake, have it shake, and stop shaking
	            shake_begin();
	            SHAKEON = false;
	        }
		}
            
        
	}

    public void shake_begin() {
        StartCoroutine(shake());
    }


    IEnumerator shake() {

        float elapsed = 0f;
        Vector3 originalPos = camTransform.position;

        while (elapsed < shakeTime)
        {
            elapsed += Time.deltaTime;

            float percentComplete = elapsed / shakeTime;
            // Full strength until 75% of shakeTime, then fades linearly to zero; at 87.5%,
            // 4*0.875-3 = 0.5 gives damper 0.5.
            float damper = 1f - Mathf.Clamp(4f * percentComplete - 3f, 0f, 1f);

            // map value to [-1, 1]
            float x = Random.value * 2.0f - 1.0f;
            float z = Random.value * 2.0f - 1.0f;
            x *= shakeMagnitude * damper;
            z *= shakeMagnitude * damper;

            Vector3 currPos = new Vector3 (originalPos.x, originalPos.y, originalPos.z);
            currPos.x += x;
            currPos.z += z ;

            camTransform.position = currPos;

            yield return null;
        }
        camTransform.position = originalPos;
    }

}
