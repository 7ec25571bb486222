using UnityEngine;
using System.Collections;

// Scales its object from initialScale to targetScale over scaleDuration; as a popup toggle it pops the
// object open (activating it) or shrinks it back and deactivates it.
public class TargetScaleModifier : MonoBehaviour {
    public Vector3 initialScale = Vector3.zero;
    public Vector3 targetScale = Vector3.one;
    public float scaleDuration = 0.2f;

    [HideInInspector]
    public bool animationDone = true;

    public void start_scale_animation() {
        StopAllCoroutines();
        StartCoroutine(scale_effect(initialScale, targetScale, false));
    }

    // Opens the popup when it is inactive, closes it when it is shown
    public void toggle_popup() {
        if (!gameObject.activeSelf) {
            gameObject.SetActive(true);
            StopAllCoroutines();
            StartCoroutine(scale_effect(initialScale, targetScale, false));
        }
        else {
            StopAllCoroutines();
            StartCoroutine(scale_effect(transform.localScale, initialScale, true));
        }
    }

    IEnumerator scale_effect(Vector3 from, Vector3 to, bool closeAtEnd) {
        animationDone = false;
        float t = 0.0f;
        transform.localScale = from;
        while (t < 1.0f) {
            yield return null;
            t += scaleDuration > 0 ? Time.deltaTime / scaleDuration : 1.0f;
            transform.localScale = Vector3.Lerp(from, to, t);
        }
        animationDone = true;
        if (closeAtEnd) {
            gameObject.SetActive(false);
        }
    }
}
