/*
 * Fades once per frame on a coroutine. Each start stops the running fade and begins again at
 * initialAlpha, whatever alpha the image shows then; the colour's RGB is kept.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

// Fades an Image's alpha from initialAlpha to targetAlpha over alphaModDuration.
public class ImageAlphaModifier : MonoBehaviour {
    public Image image;
    public float initialAlpha = 0.0f;
    public float targetAlpha = 1.0f;
    public float alphaModDuration = 0.2f;

    public void start_alpha_mod_effect() {
        // With no Image assigned, uses one on this object.
        if (image == null) {
            image = GetComponent<Image>();
        }
        StopAllCoroutines();
        StartCoroutine(alpha_effect());
    }

    IEnumerator alpha_effect() {
        float t = 0.0f;
        while (true) {
            Color col = image.color;
            col.a = Mathf.Lerp(initialAlpha, targetAlpha, t);
            image.color = col;
            // Mathf.Lerp clamps t, so an overshoot still ends exactly on targetAlpha.
            if (t >= 1.0f) {
                yield break;
            }
            yield return null;
            // A duration of zero or less ends in one step; 0.2 s at 60 fps takes about 12 frames.
            t += alphaModDuration > 0 ? Time.deltaTime / alphaModDuration : 1.0f;
        }
    }
}
