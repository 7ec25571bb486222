/*
 * Plays a two-part pre-battle intro on UI elements. Start loads the player's and the enemy's
 * full-body sprites from the general dictionary, then a coroutine runs the intro in timed steps:
 * each step fires modifier components and a sound, then waits by counting down frame time. When
 * the intro ends it sets loadingSequence1Ended. Other code must call start_loading_sequence2 to
 * play the outro, which zooms and fades the same elements out in reverse order and then sets
 * loadingSequence2Ended. Nothing in this class reads either flag, so they exist only for outside
 * polling.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class CombatStartAnimationSequence : MonoBehaviour
{
    public AdvTransformModifier topBorderTransform;
    public AdvTransformModifier bottomBorderTransform;

    public AdvTransformModifier playerGeneralTransform;
    public AdvTransformModifier enemyGeneralTransform;

    public TargetScaleModifier logoScaleMod;
    public ImageAlphaModifier logoAlphaMod;

    public TargetScaleModifier vsScaleMod;
    public ImageAlphaModifier vsAlphaMod;

    public TargetScaleModifier battleScaleMod;
    public TextAlphaModifier battleAlphaMod;

    public GeneralDictionary generalDictionary;
    public Image playerPortrait;
    public Image enemyPortrait;
    /// <summary>
    /// Must be set before Start runs, because Start uses it to look up the enemy sprite.
    /// </summary>
    [HideInInspector]
    public string enemyGeneralID;

    public GameObject vsParticleEffect;
    
    [HideInInspector]
    public bool loadingSequence1Ended = false;
    [HideInInspector]
    public bool loadingSequence2Ended = false;

    public AudioSource windowSlideInSound;
    public AudioSource characterSlideInSound;
    public AudioSource logoImpactSound;
    public AudioSource vsImpactSound;
    public AudioSource pressToStartImpactSound;

    public TargetScaleModifier battleStartZoomOut;
    public TextAlphaModifier battleStartFadeOut;

    public TargetScaleModifier vsZoomOut;
    public ImageAlphaModifier vsFadeOut;

    public TargetScaleModifier logoZoomOut;
    public ImageAlphaModifier logoFadeOut;

    public AdvTransformModifier playerCharacterZoomOut;
    public AdvTransformModifier enemyCharacterZoomout;

    public AdvTransformModifier bottomBorderZoomOut;
    public AdvTransformModifier topBorderZoomOut;
    public ImageAlphaModifier backgroundFadeOut;

    public AudioSource characterSlideOutSound;
    public AudioSource pressStartFadeOutSound;
    public AudioSource vsFadeOutSound;
    public AudioSource logoFadeOutSound;

    public Combat1Tutorial combat1Tutorial;
    
	// Use this for initialization
	void Start () 
    {
        try
        {
            // Uses the general at index mainDeckNum of the player's list. Any exception is caught
            // and logged, so the enemy portrait and the animation still go ahead.
            playerPortrait.sprite = generalDictionary.get_general_data(UserData.generals[UserData.mainDeckNum].generalID).GeneralFullBodySprite;
        }
        catch (System.Exception e)
        {
            Debug.Log(e.StackTrace);
            // The checks run in lookup order, and only the first one that matches logs an error.
            if (UserData.generals == null)
            {
                Debug.LogError("Player data not assigned!");
            }
            else if (UserData.generals[UserData.mainDeckNum].generalID == null)
            {
                Debug.LogError("GeneralID is null");
            }
            else if (generalDictionary.get_general_data(UserData.generals[UserData.mainDeckNum].generalID) == null)
            {
                Debug.LogError("Failed to get general data");
            }
        }
        // This lookup is not wrapped in a try block, so an exception here ends Start before the
        // coroutine is started.
        enemyPortrait.sprite = generalDictionary.get_general_data(enemyGeneralID).GeneralFullBodySprite;
        StartCoroutine(battle_start_animation_effect());
	}
    
    private IEnumerator battle_start_animation_effect()
    {
        //First sequence, window slide in
        float timeDuration = topBorderTransform.timeDuration;
        topBorderTransform.start_movement_animation();
        bottomBorderTransform.start_movement_animation();
        windowSlideInSound.Play();
        
        while (timeDuration > 0.0f)
        {
            // Counts real frame time down to zero. For example, 0.15 s at 60 fps (about 0.0167 s
            // per frame) takes 9 frames. The loop can overrun by up to one frame.
            timeDuration -= Time.deltaTime;
            yield return null;
        }
        
        //Second sequence, generals slide in
        timeDuration = playerGeneralTransform.timeDuration;
        playerGeneralTransform.start_movement_animation();
        enemyGeneralTransform.start_movement_animation();
        characterSlideInSound.Play();
        
        while (timeDuration > 0.0f)
        {
            timeDuration -= Time.deltaTime;
            yield return null;
        }

        //Third sequence, Logo particle animation
        timeDuration = 0.15f;
        logoScaleMod.start_scale_animation();
        logoAlphaMod.start_alpha_mod_effect();
        logoImpactSound.Play();
        while (timeDuration > 0.0f)
        {
            timeDuration -= Time.deltaTime;
            yield return null;
        }
        
        //Fourth sequence, VS Particle animation
        timeDuration = 0.15f;
        vsAlphaMod.start_alpha_mod_effect();
        vsScaleMod.start_scale_animation();
        vsImpactSound.Play();
        while (timeDuration > 0.0f)
        {
            timeDuration -= Time.deltaTime;
            yield return null;
        }
        
        //Fifth sequence, begin battle prompt
        battleAlphaMod.start_alpha_mod_process();
        battleScaleMod.start_scale_animation();
        pressToStartImpactSound.Play();
        timeDuration = 0.25f;
        while (timeDuration > 0)
        {
            timeDuration -= Time.deltaTime;
            yield return null;
        }

        loadingSequence1Ended = true;
    }

    /// <summary>
    /// Each call starts a new coroutine, so calling it twice runs two outros at once.
    /// </summary>
    public void start_loading_sequence2()
    {
        StartCoroutine(run_loading_sequence2());
    }

    //Enlarges the particle while fading away
    //Fades scene to black
    public IEnumerator run_loading_sequence2()
    {
        // Turns the particle effect on before the first zoom-out, so it plays through the whole
        // outro.
        vsParticleEffect.SetActive(true);

        float timeDuration = 0.15f;
        battleStartZoomOut.start_scale_animation();
        battleStartFadeOut.start_alpha_mod_process();
        pressStartFadeOutSound.Play();
        while (timeDuration > 0.0f)
        {
            timeDuration -= Time.deltaTime;
            yield return null;
        }

        timeDuration = 0.15f;
        vsZoomOut.start_scale_animation();
        vsFadeOut.start_alpha_mod_effect();
        vsFadeOutSound.Play();
        while (timeDuration > 0.0f)
        {
            timeDuration -= Time.deltaTime;
            yield return null;
        }

        timeDuration = 0.15f;
        logoZoomOut.start_scale_animation();
        logoFadeOut.start_alpha_mod_effect();
        logoFadeOutSound.Play();
        while (timeDuration > 0.0f)
        {
            timeDuration -= Time.deltaTime;
            yield return null;
        }

        // The character step waits for the player zoom-out's own duration, like the intro's
        // slide-in step.
        timeDuration = playerCharacterZoomOut.timeDuration;
        playerCharacterZoomOut.start_movement_animation();
        enemyCharacterZoomout.start_movement_animation();
        characterSlideOutSound.Play();
        while (timeDuration > 0.0f)
        {
            timeDuration -= Time.deltaTime;
            yield return null;
        }

        timeDuration = 0.25f;
        // The background fade is the only step with no sound. After its 0.25 s wait the outro is
        // marked finished.
        backgroundFadeOut.start_alpha_mod_effect();
        while (timeDuration > 0.0f)
        {
            timeDuration -= Time.deltaTime;
            yield return null;
        }

        loadingSequence2Ended = true;
    }
}
