/*
 * Update maps the time since initialize_visual onto a triangular alpha curve written to the
 * material's _TintColor, then stops.
 */
using UnityEngine;

//A unit's range circle: initialize_visual shows it, fading its tint in and out again over fadeDuration.
public class TextureAlphaModifier : MonoBehaviour
{
    public float maxAlpha = 0.5f;
    public float fadeDuration = 1.5f;
    private float timeTracker;
    private bool fading;

    public void initialize_visual()
    {
        timeTracker = 0f;
        fading = true;
    }

    void Update()
    {
        if (!fading)
        {
            return;
        }
        timeTracker += Time.deltaTime;
        float ratio = Mathf.Clamp01(timeTracker / fadeDuration);
        // The last frame still writes the tint below, which leaves the alpha at exactly zero.
        if (ratio >= 1f)
        {
            fading = false;
        }
        Material material = GetComponent<Renderer>().material;
        Color tint = material.GetColor("_TintColor");
        // With maxAlpha 0.5: ratio 0.25 gives 0.25, ratio 0.5 peaks at 0.5, and ratio 1 gives 0.
        tint.a = maxAlpha * (1f - Mathf.Abs(2f * ratio - 1f));
        material.SetColor("_TintColor", tint);
    }
}
