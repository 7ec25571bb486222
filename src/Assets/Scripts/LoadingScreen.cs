/*
 * Makes the loading screen visible with a randomly chosen background, icon and tip text.
 * LoadingScreenData components only hold those four values for the inspector to fill.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class LoadingScreenData : MonoBehaviour
{
    public Sprite background;
    public Sprite icon;
    public string tipTitle;
    public string sentenceTip;
}

public class LoadingScreen : MonoBehaviour
{
    public LoadingScreenData[] loadingScreenData;
    public GameObject loadingProgress;
    public GameObject blackBanner;

    public Image mainBGLoadingScreen;
    public Image tipIcon;
    public TextMeshProUGUI tipTitle;
    public TextMeshProUGUI tipSentence;
    private int screenIndex;

    public void initialize_loading_screen()
    {
        // The integer Random.Range excludes its maximum, so with three entries the index is 0, 1
        // or 2.
        screenIndex = Random.Range(0, loadingScreenData.Length);

        gameObject.SetActive(true);
        blackBanner.SetActive(true);

        mainBGLoadingScreen.sprite = loadingScreenData[screenIndex].background;
        tipIcon.sprite = loadingScreenData[screenIndex].icon;
        tipTitle.text = loadingScreenData[screenIndex].tipTitle;
        tipSentence.text = loadingScreenData[screenIndex].sentenceTip;
    }
}
