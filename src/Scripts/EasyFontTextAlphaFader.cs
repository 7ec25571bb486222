/*
 * initialize_fade shows the text at full alpha and starts the clock. Update keeps alpha at 1 for
 * fadeDelay, drops it linearly to 0 over fadeDuration, then hides the object.
 */
using UnityEngine;

//Shows an EasyFontTextMesh text (damage, miss, buff) and fades it out after fadeDelay over fadeDuration, then hides it.
public class EasyFontTextAlphaFader : MonoBehaviour
{
    public float fadeDelay = 0.5f;
    public float fadeDuration = 0.5f;

    private EasyFontTextMesh textMesh;
    private float timeTracker;
    private bool fading;

    public void initialize_fade()
    {
        // The mesh is only looked up here, so set_alpha relies on initialize_fade having run
        // first.
        textMesh = GetComponent<EasyFontTextMesh>();
        gameObject.SetActive(true);
        set_alpha(1f);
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
        // With the defaults, at 0.3 s the ratio clamps to 0 (alpha 1), at 0.75 s alpha is 0.5, and
        // at 1.0 s alpha is 0.
        float alpha = 1f - Mathf.Clamp01((timeTracker - fadeDelay) / fadeDuration);
        set_alpha(alpha);
        if (alpha <= 0f)
        {
            fading = false;
            gameObject.SetActive(false);
        }
    }

    private void set_alpha(float alpha)
    {
        // Alpha goes into the outline and both font gradient colours, so the whole text fades
        // together.
        Color color = textMesh.OutlineColor;
        color.a = alpha;
        textMesh.OutlineColor = color;
        color = textMesh.FontColorTop;
        color.a = alpha;
        textMesh.FontColorTop = color;
        color = textMesh.FontColorBottom;
        color.a = alpha;
        textMesh.FontColorBottom = color;
    }
}
