/*
 * Shows a reveal window for a newly obtained unit with its name, intro line, portrait, tier badge
 * and particles. Other code requests it by setting the static unitObtainedData; the next Update on
 * this component opens the window, fills it through initialize_new_card and clears the request.
 * The static screenActive flag, read through ScreenActive, stays true until tap_detected closes
 * the window after the scale popup animation has finished.
 */
using UnityEngine;
using System.Collections;
using TMPro;
using UnityEngine.UI;

public class NewCardObtainedScreen : MonoBehaviour 
{
    public TextMeshProUGUI unitName;
    public TextMeshProUGUI unitDialogue;
    public Image unitPortrait;
    public Image tierDisplay;
    public Sprite[] tierSpriteList;
    public TargetScaleModifier scaleModifier;

    public SecretaryDialogueData dialogueData;

    public GameObject particles;

    //for enabling the parent window for this prefab after initialization
    public GameObject windowActivator;


    /// <summary>
    /// Static, so it is shared by all instances and readable without a reference.
    /// </summary>
    private static bool screenActive = false;

    public static UnitData unitObtainedData=null;

    public static bool ScreenActive
    {
        get
        {
            return screenActive;
        }
    }

	// Use this for initialization
	public void initialize_new_card(UnitData unitData) 
    {
        screenActive = true;
        windowActivator.gameObject.SetActive(true);
        // Spawned at the origin, then parented to the window with unit local scale.
        GameObject particleObj = Instantiate(particles, Vector3.zero, Quaternion.identity);
        particleObj.transform.SetParent(windowActivator.transform);
        particleObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        unitName.text = unitData.myData.unitName;
        dialogueData.parse_dialogue_message(unitData.myData.dialogueData);
        unitDialogue.text = dialogueData.get_dialogue_text("#INTRO");
        unitPortrait.sprite = unitData.TankPortraitXL;
        // Rarity is 1-based: rarity 1 picks tierSpriteList[0], rarity 3 picks tierSpriteList[2].
        tierDisplay.sprite = tierSpriteList[unitData.myData.rarity-1];

        StartCoroutine(new_card_animation_sequence());
	}

    IEnumerator new_card_animation_sequence()
    {
        Debug.Log("Beginning card animation");
        scaleModifier.toggle_popup();

        yield return null;
    }
    // Update is called once per frame
    public void Update()
    {
        if(unitObtainedData!=null)
        {
            windowActivator.SetActive(true);
            initialize_new_card(unitObtainedData);
            unitObtainedData = null;
        }
    }

    public void tap_detected()
    {
        // Taps before the popup animation finishes are ignored.
        if (!scaleModifier.animationDone)
            return;

        scaleModifier.gameObject.SetActive(false);
        screenActive = false;
        windowActivator.SetActive(false);
    }
}
