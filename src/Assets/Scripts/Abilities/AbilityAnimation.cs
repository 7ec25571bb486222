/*
 * Plays an ability banner animation whenever the shared GameData.animationData flags one as
 * queued. Update polls that flag each frame and clears it. It then resets both movers to their
 * start points and copies the portrait, ability name and unit name into the UI and particle
 * material. Finally it restarts the run_animation coroutine. The coroutine slides the portrait and
 * description in opposite directions through three timed stages: it fades everything in, then
 * switches on particles, then fades out and hides the banner.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class AbilityAnimation : MonoBehaviour {
    /// <summary>
    /// Filled in through GameData.animationData; setting animationQueue to true is what triggers
    /// the next playback in Update.
    /// </summary>
    public struct AbilityAnimationData
    {
        public bool animationQueue; // Is this animation being queued?
        public Sprite unitPortrait;
        public string abilityName;
        public string unitName;
    }

    /// <summary>
    /// Root moved along the stage1Pos to stage4Pos path; descriptionMover receives the mirrored
    /// displacement.
    /// </summary>
    public GameObject spriteMover;
    public GameObject descriptionMover;
    public GameObject unitParticle;
    public Image characterPortrait;
    public Image backGround;
    public Transform stage1Pos;
    public float initStage1Vel;
    public float stage1TimeDuration;
    public Transform stage2Pos;
    public float initStage2Vel;
    public float stage2TimeDuration;
    public Transform stage3Pos;
    public float initStage3Vel;
    public float stage3TimeDuration;
    public Transform stage4Pos;
    public float initStage4Vel;
    public GameObject specialParticleAnimation;
    public Text abilityText;
    public Text unitNameText;
    private Vector3 originalTextPos;

	void Update () {
        if (GameData.animationData.animationQueue)
        {
            // Cleared at once so a single request plays only one time.
            GameData.animationData.animationQueue = false;
            spriteMover.transform.position = stage1Pos.transform.position;
            // A zero vector means the start position has not been recorded yet. The first queued
            // run records where the description mover starts, and later runs snap it back there
            // after the previous animation moved it away.
            if (originalTextPos.magnitude == 0.0f)
            {
                originalTextPos = descriptionMover.transform.position;
            }
            descriptionMover.transform.position = originalTextPos;
            characterPortrait.sprite = GameData.animationData.unitPortrait;
            unitParticle.GetComponent<ParticleSystemRenderer>().material.mainTexture = GameData.animationData.unitPortrait.texture;
            abilityText.text = GameData.animationData.abilityName;
            unitNameText.text = GameData.animationData.unitName;
            // Stops any running animation so that a new request restarts from stage 1. Otherwise
            // two coroutines would translate the same movers at once.
            StopAllCoroutines();
            StartCoroutine(run_animation());
        }
	}

    IEnumerator run_animation()
    {
        unitParticle.SetActive(false);
        specialParticleAnimation.SetActive(false);
        spriteMover.SetActive(true);
        descriptionMover.SetActive(true);
        backGround.gameObject.SetActive(true);

        // Color is a struct, so these are local copies; each one has to be assigned back to its
        // component for the alpha change to show.
        Color colorModifier = backGround.color;
        Color portraitColor = characterPortrait.color;
        Color unitNameColor = unitNameText.color;
        Color unitAbilityNameColor = abilityText.color;
        float alphaMod = 0.0f;
        colorModifier.a = alphaMod;
        portraitColor.a = alphaMod;
        unitNameColor.a = alphaMod;
        unitAbilityNameColor.a = alphaMod;
        backGround.color = colorModifier;
        characterPortrait.color = portraitColor;
        unitNameText.color = unitNameColor;
        abilityText.color = unitAbilityNameColor;

        float distToTravel = (stage1Pos.position - stage2Pos.position).magnitude;
        Vector3 curMovDir = (stage2Pos.position - stage1Pos.position).normalized;
        float moveVel = initStage1Vel;
        float timeDuration = stage1TimeDuration;
        // Solves d = v0·t + ½·a·t² for a, so the stage covers its distance in its duration
        // starting at the given velocity. For example, d = 10, v0 = 2 and t = 2 give a = (10 − 4)
        // / 2 = 3. A zero duration skips the loop.
        float acceleration = (distToTravel - moveVel * timeDuration) / (0.5f * timeDuration * timeDuration);
        while (timeDuration > 0.0f)
        {
            // Per-frame displacement v·dt + ½·a·dt², after which the velocity is advanced by a·dt.
            Vector3 finalMoveDir = ((moveVel * Time.deltaTime) + 0.5f * Time.deltaTime * Time.deltaTime * acceleration) * curMovDir;
            spriteMover.transform.Translate(finalMoveDir);
            // Mirrored movement, so the description slides in from the opposite side.
            descriptionMover.transform.Translate(-finalMoveDir);
            distToTravel -= finalMoveDir.magnitude;
            moveVel += acceleration * Time.deltaTime;
            // Alpha rises by 1/duration per second, so it reaches about 1 by the end of stage 1.
            alphaMod += (1.0f / stage1TimeDuration) * Time.deltaTime;
            colorModifier.a = alphaMod;
            colorModifier.a = alphaMod;
            portraitColor.a = alphaMod;
            unitNameColor.a = alphaMod;
            unitAbilityNameColor.a = alphaMod;
            backGround.color = colorModifier;
            characterPortrait.color = portraitColor;
            unitNameText.color = unitNameColor;
            abilityText.color = unitAbilityNameColor;
            timeDuration -= Time.deltaTime;
            yield return null;
        }

        distToTravel = (stage2Pos.position - stage3Pos.position).magnitude;
        curMovDir = (stage3Pos.position - stage2Pos.position).normalized;
        moveVel = initStage2Vel;
        timeDuration = stage2TimeDuration;
        acceleration = (distToTravel - moveVel * timeDuration) / (0.5f * timeDuration * timeDuration);
        while (timeDuration > 0.0f)
        {   
            Vector3 finalMoveDir = ((moveVel * Time.deltaTime) + 0.5f * Time.deltaTime * Time.deltaTime * acceleration) * curMovDir;
            // Particles switch on once stage 2 starts and stay on while the banner is active.
            specialParticleAnimation.SetActive(true);
            unitParticle.SetActive(true);
            spriteMover.transform.Translate(finalMoveDir);
            descriptionMover.transform.Translate(-finalMoveDir);
            distToTravel -= finalMoveDir.magnitude;
            moveVel += acceleration * Time.deltaTime;
            timeDuration -= Time.deltaTime;
            yield return null;
        }

        distToTravel = (stage3Pos.position - stage4Pos.position).magnitude;
        curMovDir = (stage4Pos.position - stage3Pos.position).normalized;
        moveVel = initStage3Vel;
        timeDuration = stage3TimeDuration;
        acceleration = (distToTravel - moveVel * timeDuration) / (0.5f * timeDuration * timeDuration);
        while (timeDuration > 0.0f)
        {
            Vector3 finalMoveDir = ((moveVel * Time.deltaTime) + 0.5f * Time.deltaTime * Time.deltaTime * acceleration) * curMovDir;
            spriteMover.transform.Translate(finalMoveDir);
            descriptionMover.transform.Translate(-finalMoveDir);
            distToTravel -= finalMoveDir.magnitude;
            moveVel += acceleration * Time.deltaTime;
            // Falls by 1/duration per second, taking the alpha from about 1 back toward 0 over
            // stage 3.
            alphaMod -= (1.0f / stage3TimeDuration) * Time.deltaTime;
            colorModifier.a = alphaMod;
            colorModifier.a = alphaMod;
            portraitColor.a = alphaMod;
            unitNameColor.a = alphaMod;
            unitAbilityNameColor.a = alphaMod;
            backGround.color = colorModifier;
            characterPortrait.color = portraitColor;
            unitNameText.color = unitNameColor;
            abilityText.color = unitAbilityNameColor;
            timeDuration -= Time.deltaTime;
            yield return null;
        }

        // After the fade-out, the banner objects are hidden until the next queued request.
        spriteMover.SetActive(false);
        descriptionMover.SetActive(false);
        backGround.gameObject.SetActive(false);
    }
}
