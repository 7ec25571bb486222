/*
 * Wraps whichever of an Animator or a legacy Animation component the object has, preferring the
 * Animator. Callers can then set speed, query states and play clips without knowing which is
 * present.
 */
using UnityEngine;

public class CharacterAnimator : MonoBehaviour {
    public Animator animatorRef;
    public Animation animationRef;

	// Use this for initialization
	void Start () {
        animatorRef = GetComponent<Animator>();
        animationRef = GetComponent<Animation>();

        // Start throws if neither component exists, so the later else branches use animationRef
        // without a null check.
        if (animatorRef == null)
        {
            if (animationRef == null)
            {
                throw new System.ArgumentNullException("Animation component for " + gameObject.name + " cannot be null");
            }
        }
	}

    public void change_move_speed(float speed)
    {
        if(animatorRef != null)
        {
            animatorRef.SetFloat("animationSpeed", speed);
        }
        else if(animationRef != null)
        {
            // Only the legacy path needs a clip named moveloop; the Animator path sets an
            // animationSpeed float parameter instead.
            if(animationRef["moveloop"] == null)
            {
                Debug.Log("Moveloop animation clip does not exist!");
                return;
            }

            animationRef["moveloop"].speed = speed;
        }
        else
        {
            Debug.LogError(gameObject.name + ": Both animation and animator is null!");
        }
    }

    public bool compare_state(string clip)
    {
        if(animatorRef != null)
        {
            Debug.Log(animatorRef.GetCurrentAnimatorStateInfo(0).IsName(clip));
            return animatorRef.GetCurrentAnimatorStateInfo(0).IsName(clip);
        }
        else
        {
            return animationRef.IsPlaying(clip);
        }
    }

    public bool is_playing()
    {
        if(animatorRef != null)
        {
            // Checks layer 0 only. A normalizedTime up to 1 means the current state has not
            // finished its first loop, and a transition in progress also counts as playing.
            return (animatorRef.GetCurrentAnimatorStateInfo(0).normalizedTime <= 1 || animatorRef.IsInTransition(0));
        }
        else
        {
            return animationRef.isPlaying;
        }
    }

    public void play_animation_clip(string clipName, WrapMode wrapMode, float crossFadeTime)
    {
        if (animatorRef != null)
        {
            // The Animator path ignores wrapMode and crossFadeTime and switches state directly.
            animatorRef.Play(clipName);
        }
        else if (animationRef != null)
        {
            animationRef[clipName].wrapMode = wrapMode;
            animationRef.CrossFade(clipName, crossFadeTime);
        }
    }
}
