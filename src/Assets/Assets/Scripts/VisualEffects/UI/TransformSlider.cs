/*
 * Works in world space. Awake records the on-screen position, so the object must be there when it
 * wakes. slide_in always starts fully off-screen; slide_out starts wherever the object is, so it
 * can cut a slide in short.
 */
using UnityEngine;
using System.Collections;

// Slides its object in from originalPos + slideOffset to its original (on-screen) position, and back out.
public class TransformSlider : MonoBehaviour {
    public Vector3 slideOffset = new Vector3(-1000.0f, 0.0f, 0.0f);
    public float slideDuration = 0.3f;

    [HideInInspector]
    public bool slideIn;
    [HideInInspector]
    public bool slideOut;
    [HideInInspector]
    public Vector3 originalPos;

    void Awake() {
        originalPos = transform.position;
    }

    public void slide_in() {
        StopAllCoroutines();
        slideOut = false;
        slideIn = true;
        // With originalPos (200,0,0) and the default offset, this starts at (-800,0,0).
        StartCoroutine(slide_effect(originalPos + slideOffset, originalPos));
    }

    public void slide_out() {
        StopAllCoroutines();
        slideIn = false;
        slideOut = true;
        StartCoroutine(slide_effect(transform.position, originalPos + slideOffset));
    }

    IEnumerator slide_effect(Vector3 from, Vector3 to) {
        float t = 0.0f;
        while (true) {
            transform.position = Vector3.Lerp(from, to, t);
            if (t >= 1.0f) {
                break;
            }
            yield return null;
            t += slideDuration > 0 ? Time.deltaTime / slideDuration : 1.0f;
        }
        // Both flags clear when a slide ends, so neither set means the object is at rest.
        slideIn = false;
        slideOut = false;
    }
}
