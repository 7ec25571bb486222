/*
 * Sweeps a shine across a material by writing a rising offset to its _TileOffset property each
 * frame, then resetting it and pausing delay seconds before the next sweep.
 */
using UnityEngine;

public class ShineAnimator : MonoBehaviour
{

    public Renderer curRenderer;
    public float animationDuration;
    public float accelerationVal;
    public float delay = 10f;
    float curAnimationProgress;
    float accelerationTracker;
    float animationSpd;
    float delayTracker;
    Material curMat;

    // Use this for initialization
    void Start ()
    {
        // Covers the 3-unit reset range, -1 to 2, in animationDuration seconds before
        // acceleration; a duration of 1.5 gives 2 per second.
        animationSpd = 3f/animationDuration;
        if(curRenderer == null) curMat = GetComponent<UnityEngine.UI.Image>().materialForRendering;
        else curMat = curRenderer.materials[0];
    }

    // Update is called once per frame
    void Update ()
    {
        if(delayTracker <= 0)
        {
            curMat.SetFloat("_TileOffset", curAnimationProgress);
            curAnimationProgress += (animationSpd + accelerationTracker) * Time.deltaTime;
            accelerationTracker += accelerationVal * Time.deltaTime;
            if(curAnimationProgress >= 2)
            {
                curAnimationProgress = -1;
                // Resets acceleration so each sweep starts again at base speed.
                accelerationTracker = 0;
                delayTracker = delay;
            }
        }
        else
        {
            delayTracker -= Time.deltaTime;
        }
    }
}
