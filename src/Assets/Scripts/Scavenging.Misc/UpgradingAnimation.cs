/*
 * Plays the sequence in which spare cards fly into the main card and its XP bar fills.
 * initialize_cards stores the start and end bar ratios and levels, shows the portrait and level,
 * and starts SpawnCards. SpawnCards turns on one card slot per consumed tank, and each slot runs
 * FlyToCenter. The first card to arrive starts MoveXPBar, and barMoving keeps it from starting
 * twice. speed_up handles taps: an early tap starts the bar at once, and a tap after XPBarMoved is
 * set hides the panel and has the UpgradeScreen rebuild itself.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

using TMPro;
using System.Collections.Generic;

public class UpgradingAnimation : MonoBehaviour {
    public float cardAcceleration;
    public float shakeMagnitude;
    public ObjectScalePopper popper;
    private float startRatio;
    List<UserData.TankSaveData> killList = new List<UserData.TankSaveData>();

    private float endRatio;
    private int startLevel;
    private int endLevel;

    private bool XPBarMoved;

    public GameObject particleCardSpawn;
    public GameObject particleStars;
    public GameObject particleLevelup;
    public AudioSource sfxLevel;

    public Image mainPortrait;

    //List of all cards being upgraded
    public List<GameObject> cards;

    //Center object
    public GameObject centerPiece;

    //Progress Bar for experience
    public CustomBarModifier bar;

    public TextMeshProUGUI levelText;

    public GameObject levelUp;

    //For control coroutine double calling
    private bool barMoving;
    private Vector3 originalScale;

    private int tapCount;
    public UpgradeScreen upgradeScreen;


    public void initialize_cards (UserData.TankSaveData mainCard, List<UserData.TankSaveData> list, float startRatioIn, float endRatioIn, int startLevelIn, int endLevelIn) {
        startRatio = startRatioIn;
        endRatio = endRatioIn;
        startLevel = startLevelIn;
        endLevel = endLevelIn;
        barMoving = false;
        particleLevelup.SetActive(false);
        levelUp.SetActive(false);

        UnitData tempUnitData = UnitDictionary.unitDictionaryRef.get_unit_data(mainCard.tankID);
        levelText.text = "Lv. " + mainCard.level;
        mainPortrait.sprite = tempUnitData.TankPortraitXL;
        originalScale = mainPortrait.transform.localScale;

        bar.update_bar(startRatio);
        XPBarMoved = false;
        // The object is activated before StartCoroutine, because Unity cannot start a coroutine on
        // an inactive GameObject.
        gameObject.SetActive(true);
        StartCoroutine(SpawnCards(list));
    }

    //Determines next course of action
    public void speed_up() {
        // MoveXPBar also increments tapCount when it finishes. So whether the bar was started by a
        // tap or by a card, the next tap after the bar is done closes the panel. Taps while the
        // bar is still moving do nothing.
        if (tapCount == 0) {
            if (!barMoving) {
                barMoving = true;
                StartCoroutine(MoveXPBar());
            }
            tapCount++;
        } else if (tapCount > 0 && XPBarMoved) {
            tapCount = 0;
            gameObject.SetActive(false);
            upgradeScreen.reinitialize_screen();
        }
    }

    //Spawns the cards one after another
    private IEnumerator SpawnCards (List<UserData.TankSaveData> list) {
        int i = 0;
        for (; i < list.Count; i++) {
            // cards needs at least list.Count slots. Unused slots are hidden by the second loop.
            cards[i].SetActive(true);
            cards[i].GetComponent<UpgradeSmallDisplay>().initialize_card(list[i]);
            Instantiate(particleCardSpawn, cards[i].transform.position, Quaternion.identity);
            popper.start_pop(cards[i], cards[i].transform.localScale, 1.4f, 0.5f);
            StartCoroutine(FlyToCenter(cards[i]));
            // The 0.1 second wait staggers the spawns.
            yield return new WaitForSeconds(0.1f);
        }
        for (int j = i; j < cards.Count; j++) {
            cards[j].SetActive(false);
        }
        yield return null;
    }

    private IEnumerator MoveXPBar () {
        // t is the fill rate in bar lengths per second, so an empty bar fills in 2 seconds.
        float t = 0.5f;
        float currentRatio = startRatio;
        int currentLevel = startLevel;

        // Example: start 0.4, end 0.2, levels 3 to 4. The ratio climbs to 1 after 1.2 s, wraps to
        // 0 with the level set to 4, then runs until 0.2 after another 0.4 s. The loop also stops
        // at MAXLEVEL.
        while ((currentRatio < endRatio || currentLevel < endLevel) && !XPBarMoved && currentLevel < GameData.MAXLEVEL) {
            
            currentRatio += t * Time.deltaTime;
            //Level Up
            if (currentRatio >= 1) {
                // On a wrap the level jumps straight to endLevel, so a gain of several levels
                // shows as one wrap.
                currentRatio = 0;
                currentLevel = endLevel;
                sfxLevel.Play();
                levelUp.SetActive(true);
                particleLevelup.SetActive(true);
                popper.start_pop(levelText.gameObject, levelText.gameObject.transform.localScale, 1.3f, 0.5f);
                popper.start_pop(bar.gameObject, bar.gameObject.transform.localScale, 1.3f, 0.5f);
                popper.start_pop(levelUp, levelUp.transform.localScale, 3f, 0.5f);
                levelText.text = "Lv. " + endLevel;
            }
            bar.update_bar(currentRatio);
            yield return new WaitForEndOfFrame();
        }
        tapCount++;
        XPBarMoved = true;
        yield return null;
    }

    //Individual card fly in
    private IEnumerator FlyToCenter (GameObject subject) {
        float t = 0.3f;
        // The int overload of Random.Range excludes its maximum, so each offset component is -1 or
        // 0.
        float delay = UnityEngine.Random.Range(0f, 0.5f);
        Vector3 originalPos = subject.transform.position;
        Vector3 offset = new Vector3((float)UnityEngine.Random.Range(-1, 1), (float)UnityEngine.Random.Range(-1, 1), 0);
        yield return new WaitForSeconds(delay);

        // The card fades over 3 unscaled seconds while it flies, and its sound starts 2.4 s in.
        StartCoroutine(FadeScreenOut(3, subject.GetComponent<CanvasGroup>()));
        subject.GetComponent<AudioSource>().PlayDelayed(2.4f);


        // Only x is tested: the card stops once it is within 0.2 of the target's x.
        while (subject.transform.position.x <= centerPiece.transform.position.x + offset.x - 0.2f || subject.transform.position.x >= centerPiece.transform.position.x + offset.x + 0.2f) {
            t += Time.deltaTime * (Time.timeScale / 3);
            // The lerp factor is t raised to cardAcceleration, and t grows each frame from 0.3.
            // With an exponent of 2, the first frame moves 0.09 of the remaining distance.
            // Mathf.Lerp clamps the factor, so once t reaches 1 the card lands on the target.
            subject.transform.position = Vector3.Lerp(subject.transform.position, centerPiece.transform.position + offset, Mathf.Pow(t, cardAcceleration));
            yield return 0;
        }
        Instantiate(particleStars, subject.transform.position, Quaternion.identity);
        subject.SetActive(false);

        StartCoroutine(Shake(centerPiece, .3f));

        popper.start_pop(mainPortrait.gameObject, originalScale, 1.1f, 0.5f);

        // Whichever card arrives first starts the bar, unless a tap already did.
        if (!barMoving) {
            barMoving = true;
            StartCoroutine(MoveXPBar());
        }
        // The position is restored after hiding, so the slot is back in place for the next run.
        subject.transform.position = originalPos;
        yield return null;
    }

    private IEnumerator Shake(GameObject thing, float time) {
        float elapsed = 0;
        Vector3 originalPos = thing.gameObject.transform.position;

        while (elapsed < time) {
            elapsed += Time.deltaTime;
            float percentComplete = elapsed / time;
            // The damper stays 1 for the first 75% of the time, then falls linearly to 0. At 87.5%
            // it is 0.5.
            float damper = 1 - Mathf.Clamp(4 * percentComplete - 3, 0, 1);

            float x = UnityEngine.Random.value * 2 - 1;
            float y = UnityEngine.Random.value * 2 - 1;
            x *= shakeMagnitude * damper;
            y *= shakeMagnitude * damper;

            thing.gameObject.transform.position = new Vector3(originalPos.x + x, originalPos.y + y, originalPos.z);

            yield return null;
        }

        thing.gameObject.transform.position = originalPos;
    }

    private IEnumerator FadeScreenOut(float fadeTime, CanvasGroup menu) {
        float startTime = Time.unscaledTime;
        float alpha = 1;

        while (alpha >= 0) {
            float elapsed = Time.unscaledTime - startTime;
            // The fade is quadratic: at half of fadeTime, alpha is 0.75. The loop ends on the
            // first frame with alpha below 0.
            alpha = 1 - Mathf.Pow(elapsed / fadeTime, 2);
            menu.alpha = alpha;
            yield return null;
        }
        menu.gameObject.SetActive(false);
        // Alpha is reset to 1 so the card shows fully when it is reactivated.
        menu.alpha = 1;
    }
}
