/*
 * Shows queued notifications one at a time by sliding a panel in, holding it, then sliding it out.
 * Update sees pending items and starts DisplayQueue. DisplayQueue fills the image and texts for
 * each item and runs slide_in, linger and slide_out in order, while the busy flag blocks a second
 * run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using TMPro;

public class UIAnimatorQueue : MonoBehaviour
{
    public class UIAnimationObject
    {
        public UIAnimationObject(Sprite spriteIn, string titleIn, string descIn)
        {
            sprite = spriteIn;
            title = titleIn;
            description = descIn;
        }


        public Sprite sprite;
        public String title;
        public String description;



    }
    public float lingerTime;
    public float speed;
    public GameObject objectToMove;
    public Transform slideStartLocation, slideDestinationLocation, slideOutLocation;

    public Image imageRef;
    public TextMeshProUGUI titleRef;
    public TextMeshProUGUI descRef;

    // the queue that holds the animation data waiting to be displayed.
    public static Queue<UIAnimationObject> animationQueue;
    public PopupHandler fader;

    public ParticleSystem particleEffect;
    public AudioSource soundEffect;

    /// <summary>
    /// Set on the first line of DisplayQueue, before its first yield, so Update cannot start a
    /// second run.
    /// </summary>
    private bool busy = false;



    void Start()
    {
        animationQueue = new Queue<UIAnimationObject>();
    }
	
	void Update ()
    {
        if (animationQueue.Count > 0 && !busy)
        {
            StartCoroutine(DisplayQueue());
        }

    }

    /// <summary>
    /// The queue is created in Start, so this needs Start to have run first. Items added during a
    /// run are shown by that same run.
    /// </summary>
    public static void AddToQueue(UIAnimationObject animObject)
    {
        animationQueue.Enqueue(animObject);
    }

    void reset_position()
    {
        objectToMove.transform.localScale = new Vector3(1,1,1);
        objectToMove.transform.localPosition = slideStartLocation.localPosition;
    }

    IEnumerator slide_in()
    {
        float t = 0;
        while ((objectToMove.transform.localPosition - slideDestinationLocation.localPosition).magnitude > 0.1)
        {
            // Lerp clamps t at 1. With speed 2 at 60 frames per second, t rises about 0.033 a
            // frame, so the panel arrives after about 30 frames.
            t += Time.deltaTime * speed;
            objectToMove.transform.localPosition = Vector3.Lerp(slideStartLocation.localPosition, slideDestinationLocation.localPosition, t);
            yield return 0;
        }
        particleEffect.Play(true);
        soundEffect.Play();
    }

    IEnumerator linger()
    {
        float t = 0;
        float stopTime = Time.time + lingerTime;
        while (Time.time < stopTime)
        {
            t += Time.deltaTime * speed;
            // Dividing by 100 makes this a slow drift. With speed 2 and lingerTime 3, t reaches
            // about 6, so the panel moves only 6% of the way toward the exit.
            objectToMove.transform.localPosition = Vector3.Lerp(slideDestinationLocation.localPosition, slideOutLocation.localPosition, t/100);
            // Any touch ends the hold early.
            if (Input.touches.Length > 0)
            {
					break;
            }
            yield return 0;
        }
        yield return null;
    }

    IEnumerator slide_out()
    {
        float t = 0;
        while ((objectToMove.transform.localPosition - slideOutLocation.localPosition).magnitude > 0.1)
        {
            t += Time.deltaTime * speed;
            // Lerping from the current position with a growing t eases the exit, which ends within
            // 0.1 of the target.
            objectToMove.transform.localPosition = Vector3.Lerp(objectToMove.transform.localPosition, slideOutLocation.localPosition, t);
            yield return 0;
        }
    }

    IEnumerator DisplayQueue()
    {
        busy = true;
        fader.ActivateObject();
        while (animationQueue.Count > 0)
        {
            // The previous item ended at the slide-out point, so this restores the start position
            // and scale.
            reset_position();
            UIAnimationObject animObject = animationQueue.Dequeue();
            imageRef.sprite = animObject.sprite;
            titleRef.text = animObject.title;
            descRef.text = animObject.description;
            yield return slide_in();
            yield return linger();
            yield return slide_out();
            yield return new WaitForSeconds(.2f);
            
        }
        fader.DeactivateObject();
        busy = false;

    }
}
