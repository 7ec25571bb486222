/*
 * Fades a CanvasGroup in or out over fadeTime seconds of unscaled time. ActivateObject and
 * DeactivateObject record the direction in curState, then hand CoroutineManager three things: a
 * starter that launches the matching fade coroutine, the StartState and EndState callbacks, and
 * fadeTime. StartState and EndState read curState to set the fading flags and snap alpha to the
 * start or end value. A finished fade-out also deactivates the object.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(CanvasGroup))]
public class PopupHandler : MonoBehaviour {
    // Amount of time for a fade to occur.
    public float fadeTime;

    public bool fadingIn;
    public bool fadingOut;

    /// <summary>
    /// StartState and EndState treat any value other than "FADEOUT" as a fade-in, including null
    /// before the first call.
    /// </summary>
    private string curState;
    public Coroutine curCoroutine;

    public void DeactivateObject()
    {
        // Set before queuing because the callbacks handed to CoroutineManager read it to pick
        // their branch.
        curState = "FADEOUT";

        CoroutineManager.AddNewCoroutine(new CoroutineManager.CC_CoroutineData.CC_Coroutine(DeactivateObjectStarter), new CoroutineManager.CC_CoroutineData.CC_VFuncCall(StartState), new CoroutineManager.CC_CoroutineData.CC_VFuncCall(EndState), fadeTime);
    }

    public Coroutine DeactivateObjectStarter()
    {
        return StartCoroutine(FadeScreenOut());
    }

    public void EndState()
    {
        CanvasGroup group = GetComponent<CanvasGroup>();

        if (curState == "FADEOUT")
        {
            fadingOut = false;
            group.alpha = 0;
            group.gameObject.SetActive(false);
        }

        else
        {
            fadingIn = false;
            group.alpha = 1;
        }
    }

    public void ActivateObject()
    {
        // Activated first because Unity cannot run coroutines on an inactive GameObject.
        gameObject.SetActive(true);
        curState = "FADEIN";

        CoroutineManager.AddNewCoroutine(new CoroutineManager.CC_CoroutineData.CC_Coroutine(ActivateObjectStarter), new CoroutineManager.CC_CoroutineData.CC_VFuncCall(StartState), new CoroutineManager.CC_CoroutineData.CC_VFuncCall(EndState), fadeTime);
    }

    public Coroutine ActivateObjectStarter()
    {
        return StartCoroutine(FadeScreenIn());
    }

    public void StartState()
    {
        CanvasGroup group = GetComponent<CanvasGroup>();

        if (curState == "FADEOUT")
        {
            fadingIn = false;
            fadingOut = true;

            group.alpha = 1;
        }

        else
        {
            fadingIn = true;
            fadingOut = false;

            group.alpha = 0;
        }
    }

    public IEnumerator FadeScreenOut()
    {
        float startTime = Time.unscaledTime;
        CanvasGroup menu = GetComponent<CanvasGroup>();

        menu.alpha = 1;

        // Unscaled time keeps the fade running while Time.timeScale is 0. With a fadeTime of 0 the
        // loop never runs.
        while (Time.unscaledTime < startTime + fadeTime)
        {
            float elapsed = (Time.unscaledTime - startTime);
            // With fadeTime 0.5 and 0.2 s elapsed, alpha is 1 - 0.4 = 0.6. The loop exits before
            // alpha reaches exactly 0, and EndState sets 0.
            float alpha = 1 - elapsed / fadeTime;

            menu.alpha = alpha;

            yield return null;
        }
    }

    public IEnumerator FadeScreenIn()
    {
        float startTime = Time.unscaledTime;
        CanvasGroup menu = GetComponent<CanvasGroup>();

        menu.alpha = 0;

        while (Time.unscaledTime < startTime + fadeTime)
        {
            float elapsed = (Time.unscaledTime - startTime);
            float alpha = elapsed / fadeTime;

            menu.alpha = alpha;

            yield return null;
        }
    }
}
