/*
 * Works on any Graphic, so one component serves both text kinds. Each start restarts the fade from
 * initialAlpha, dropping a fade still running.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

// Fades a text's alpha (UI Text or TextMeshPro, any Graphic) from initialAlpha to targetAlpha over alphaModDuration.
public class TextAlphaModifier : MonoBehaviour {
    public Graphic text;
    public float initialAlpha = 0.0f;
    public float targetAlpha = 1.0f;
    public float alphaModDuration = 0.2f;

    public void start_alpha_mod_process() {
        // With no text assigned, uses the Graphic on this object.
        if (text == null) {
            text = GetComponent<Graphic>();
        }
        StopAllCoroutines();
        StartCoroutine(alpha_process());
    }

    IEnumerator alpha_process() {
        float t = 0.0f;
        while (true) {
            Color col = text.color;
            col.a = Mathf.Lerp(initialAlpha, targetAlpha, t);
            text.color = col;
            // Tested after the alpha is set, so the final frame writes targetAlpha; Lerp clamps t
            // above 1.
            if (t >= 1.0f) {
                yield break;
            }
            yield return null;
            // Zero or negative durations finish at once.
            t += alphaModDuration > 0 ? Time.deltaTime / alphaModDuration : 1.0f;
        }
    }
}
