/*
 * Shows a string, floats it upward, fades it out, then clears it and restores the text's starting
 * colour and position. Each frame moves the text toward a point floatDist higher, by fraction t of
 * the elapsed time, so with floatDist 2 and t 0.25 it rises 0.5. Once t passes 1 the fraction is
 * capped at a full step, and the inner loop holds t still while alpha falls to zero. After that
 * the outer loop runs until t reaches fadeTime.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TMPro;

public class TextFloater : MonoBehaviour {
    public TextMeshProUGUI words;
    [Tooltip("Bigger means less distance")]
    public float fadeTime;
    public float fadeSpeed;
    public float floatDist;

    public void move_text(string input) {
        words.text = input;
        StartCoroutine(MoveResourceNumber(input));
    }

    IEnumerator MoveResourceNumber(string input) {

        float t = 0;
        Vector3 originalPos = words.gameObject.transform.position;
        Color originalCol = words.color;
        // The restore after this loop only runs if the coroutine finishes, so the position and
        // colour it resets to are the ones captured above.
        while (t < fadeTime) {
            t += Time.deltaTime;

            Vector3 currentPos = words.gameObject.transform.position;
            words.gameObject.transform.position = Vector3.Lerp (currentPos, new Vector3 (currentPos.x, currentPos.y + floatDist, currentPos.z), t);

            while (t > 1 && words.color.a > 0) {
                Color temp = words.color;
                temp.a -= fadeSpeed * Time.deltaTime;
                words.color = temp;

                yield return new WaitForEndOfFrame ();
            }
            yield return new WaitForEndOfFrame ();
        }
        words.text = string.Empty;
        words.color = originalCol;
        words.gameObject.transform.position = originalPos;
        yield return null;
    }
}
