/*
 * Plays the reward screen that appears after a scouting run and closes it again in reverse.
 * initialize copies the four resource totals and the portrait from a ScoutingUnitHandler and hides
 * the resource canvas. It then starts initialize_rewards, which fades in the black background,
 * slides in the portrait and the four resource panels, counts each number up, and pops in one icon
 * per found item. close_rewards runs close_screen, which undoes these steps and shows the resource
 * canvas again. isBusy is shared by both coroutines, so a close request made during either one is
 * dropped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ScoutingGetRewards : MonoBehaviour
{
    public PopupHandler blackBG;
    public Image fullPortrait;
    public TransformSlider portraitSlider;
    public TransformSlider oilObj, metalObj, currencyObj, coreObj;
    public TextMeshProUGUI oilNum, metalNum, currencyNum, coreNum;
    public ObjectScalePopper[] itemObj;
    public AudioSource victoryJingle, woosh, itemImpact;
    public TransformSlider missionCompleteText;

    public GameObject portraitParticles;
    public GameObject itemParticles;

    /// <summary>
    /// Set for the whole of either the opening or the closing sequence; close_rewards checks it so
    /// the two sequences never overlap.
    /// </summary>
    bool isBusy;

    int oilAmt;
    int metalAmt;
    int currencyAmt;
    int coreAmt;

    public void initialize(ScoutingUnitHandler scoutInfo)
    {
        oilAmt = scoutInfo.totalOilFound;
        metalAmt = scoutInfo.totalMetalFound;
        currencyAmt = scoutInfo.totalCurrencyFound;
        coreAmt = scoutInfo.totalCoresFound;

        fullPortrait.sprite = scoutInfo.fullImage;

        // Hides the resource canvas while the screen is up; close_screen turns it back on only
        // after the background fade has finished.
        UIScreenSwapper.ResourceCanvasSwitchModify(false);

        StartCoroutine(initialize_rewards(scoutInfo));
    }

    public void close_rewards()
    {
        if (!isBusy)
        {
            StartCoroutine(close_screen());
        }
    }

    IEnumerator initialize_rewards(ScoutingUnitHandler scoutInfo)
    {
        isBusy = true;
        blackBG.ActivateObject();

        // Gives the popup a frame before the fade flags are polled below.
        yield return new WaitForEndOfFrame();

        while(blackBG.fadingIn || blackBG.fadingOut)
        {
            yield return null;
        }

        portraitSlider.slide_in();
        missionCompleteText.slide_in();
        woosh.Play();

        yield return new WaitForEndOfFrame();

        while (portraitSlider.slideIn || portraitSlider.slideOut)
        {
            yield return null;
        }


        // Starts only after the portrait has stopped sliding.
        victoryJingle.Play();
        GameObject portraitStars = Instantiate(portraitParticles);
        portraitStars.transform.position = portraitSlider.transform.position;
        
        // Panels enter about 0.3 s apart, and each number counts up in its own coroutine so the
        // counters overlap.
        oilObj.slide_in();
        StartCoroutine(count_up_number(oilNum, oilAmt));
        yield return new WaitForSeconds(0.3f);
        metalObj.slide_in();
        StartCoroutine(count_up_number(metalNum, metalAmt));
        yield return new WaitForSeconds(0.3f);
        currencyObj.slide_in();
        StartCoroutine(count_up_number(currencyNum, currencyAmt));
        yield return new WaitForSeconds(0.3f);
        coreObj.slide_in();
        StartCoroutine(count_up_number(coreNum, coreAmt));
        yield return new WaitForSeconds(0.2f);
        // The icon slots in itemObj are filled in list order, with one pop, particle burst and
        // impact sound every 0.3 s.
        for (int i=0; i < scoutInfo.itemsFoundList.Count; i++)
        {
            itemObj[i].gameObject.SetActive(true);
            itemObj[i].GetComponent<Image>().sprite = scoutInfo.itemsFoundList[i];
            itemObj[i].start_pop(itemObj[i].gameObject, itemObj[i].transform.localScale, 1.1f, 0.3f);
            GameObject itemFlash = Instantiate(itemParticles);
            itemFlash.transform.position = itemObj[i].transform.position;
            itemImpact.Play();
            yield return new WaitForSeconds(0.3f);
        }

        // Emptying the list after it is shown means a later reward screen for this scout will not
        // show these sprites again.
        scoutInfo.itemsFoundList.Clear();

        isBusy = false;
        yield return null;
    }

    IEnumerator close_screen()
    {
        isBusy = true;
        // Only icons that were switched on are hidden, with a 0.05 s step between them.
        for (int i=0; i < itemObj.Length; i++)
        {
            if (itemObj[i].gameObject.activeSelf)
            {
                itemObj[i].gameObject.SetActive(false);
                yield return new WaitForSeconds(0.05f);
            }
        }

        // Panels leave in roughly the reverse of their entry order, 0.2 s apart.
        coreObj.slide_out();
        yield return new WaitForSeconds(0.2f);
        currencyObj.slide_out();
        yield return new WaitForSeconds(0.2f);
        missionCompleteText.slide_out();
        portraitSlider.slide_out();
        metalObj.slide_out();
        yield return new WaitForSeconds(0.2f);
        oilObj.slide_out();
        yield return new WaitForSeconds(0.2f);

        blackBG.DeactivateObject();

        while (blackBG.fadingIn || blackBG.fadingOut)
        {
            yield return null;
        }

        isBusy = false;

        UIScreenSwapper.ResourceCanvasSwitchModify(true);
    }

    IEnumerator count_up_number(TextMeshProUGUI textObj, int total)
    {
        // The step is about one hundredth of the total, rounded up. For example, 450 gives a step
        // of 5 and takes 90 frames, and 50 gives a step of 1 and takes 50 frames. With a total of
        // 0 or less, the loop is skipped.
        int increment = Mathf.CeilToInt(total / 100f);
        int currNum = 0;
        while (currNum < total)
        {
            currNum += increment;
            textObj.text = currNum.ToString();
            yield return new WaitForEndOfFrame();
        }

        // The final value is always written as the exact total once the loop ends.
        currNum = total;
        textObj.text = currNum.ToString();
        yield return null;
    }
}
