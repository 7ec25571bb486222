using UnityEngine;
using System.Collections;

// Moves and scales its object (local position and scale) from the start values to the end values over timeDuration.
public class AdvTransformModifier : MonoBehaviour {
    public Vector3 startPosition;
    public Vector3 endPosition;
    public Vector3 startScale = Vector3.one;
    public Vector3 endScale = Vector3.one;
    public float timeDuration = 0.3f;

    public void start_movement_animation() {
        StopAllCoroutines();
        StartCoroutine(movement_animation());
    }

    IEnumerator movement_animation() {
        float t = 0.0f;
        while (true) {
            transform.localPosition = Vector3.Lerp(startPosition, endPosition, t);
            transform.localScale = Vector3.Lerp(startScale, endScale, t);
            if (t >= 1.0f) {
                yield break;
            }
            yield return null;
            t += timeDuration > 0 ? Time.deltaTime / timeDuration : 1.0f;
        }
    }
}
