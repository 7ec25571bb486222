/*
 * Animates an experience gain on a bar. start_level_up_effect shows the gain text, stores the
 * level up count and the start and target ratios, and then starts a coroutine. Each frame the
 * coroutine fills the bar, wraps it to zero once per pending level up and stops at the target
 * ratio.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SmallCardLevelUpEffect : MonoBehaviour {

  public CustomBarModifier progressBar;

  private int levelUpCtr;
  private float curLevelRatio;
  private float targetLevelRatio;

  public GameObject levelUpEffect;

  public float barChangeRate;     // How fast the bar goes

  public GameObject levelUpText;
  public TextMeshProUGUI expGainDisplay;

  private IEnumerator experience_bar_progress() {

    // Runs while level ups remain or the bar is below target; with one level up, a start of 0.8
    // and a target of 0.3, it fills to 1.0, resets to 0, drops the count to 0, then fills to 0.3.
    while (levelUpCtr > 0 || curLevelRatio < targetLevelRatio) {

      // NOTE: Ratio will exceed 1.0f, but will be counted in
      // the code.
      curLevelRatio += barChangeRate * Time.deltaTime;

      if (curLevelRatio >= 1.0f && levelUpCtr > 0) {

        CustomLogData.add_new_log("Start level up animation effect!");

        expGainDisplay.gameObject.SetActive(false);
        levelUpText.SetActive(true);
        curLevelRatio = 0.0f;
        --levelUpCtr;
        if (levelUpEffect != null) {
          // Turning the effect off and then on restarts it for every level up.
          levelUpEffect.SetActive(false);
          levelUpEffect.SetActive(true);
        }
      }

      progressBar.update_bar(curLevelRatio);

      yield return null;
    }

    // The last frame can step past the target, so the ratio is clamped back.
    if (curLevelRatio > targetLevelRatio) {
      curLevelRatio = targetLevelRatio;
      progressBar.update_bar(curLevelRatio);
    }
  }

  public void start_level_up_effect(int levelUpCtrIn, float initRatio,
    float targetRatio, int expGain) {

    expGainDisplay.gameObject.SetActive(true);
    expGainDisplay.text = "+" + expGain.ToString();
    levelUpCtr = levelUpCtrIn;
    curLevelRatio = initRatio;
    progressBar.update_bar(initRatio);
    targetLevelRatio = targetRatio;
    gameObject.SetActive(true);

    StartCoroutine(experience_bar_progress());
  }
}
