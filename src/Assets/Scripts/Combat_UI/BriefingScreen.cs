/*
 * Shows a window of combat buttons, built either from a map tile's combat names or from a set of
 * other users' general data against one combat. The tile path first activates the window and runs
 * a coroutine that grows it from the tile's position to a fixed anchor. It then turns off map
 * dragging, shows the main deck's first tank portrait and colours each button by its index
 * relative to the tile's progress. Closing runs the reverse animation back to the position stored
 * on opening, then deactivates this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using System.Linq;

public class BriefingScreen : MonoBehaviour {
    public MapConfirmButton[] mapConfirmButtons;
    public Image secretaryImage;
    public UnitDictionary unitDictionary;
    public CombatPrepWindow combatPrepWindow;
    public MapMovementControl mapControl;

    public GameObject animationEndPosition;
    public GameObject animationWindowHolder;
    public float duration;

    
	private Vector3 endPosition;

    /// <summary>
    /// Loads one CombatData per name from the "combat_data" bundle, keeping the order of the names,
    /// so an empty name list gives an empty array.
    /// </summary>
    private CombatData[] get_combat_data(int chapterRef, string[] combatName)
    {
        CombatData[] cdArray = new CombatData[combatName.Length];

        for (int i = 0; i < combatName.Length; i++)
        {
            cdArray[i] = ((GameObject)AssetBundleLoadManager.bundleManager.load_resource_obj("combat_data", "Assets/Prefabs/InGameObject/CombatData", combatName[i])).GetComponent<CombatData>();
        }

        return cdArray;
    }

    //Initializes the briefing screen
    public void initialize_briefing_screen(TileData tileReference, int tilePregress, string tileName)
    {
        // Both parent and self are activated before StartCoroutine, since Unity cannot start a
        // coroutine on an inactive GameObject.
        transform.parent.gameObject.SetActive(true);
        gameObject.SetActive(true);
        StartCoroutine(window_open_effect(tileReference.transform.position));
        List<CombatData> combatDataList = new List<CombatData>();
        combatDataList = new List<CombatData>(get_combat_data(tileReference.tileChapter - 1, tileReference.combatDataNameList.ToArray()));

        initialize_briefing_screen(combatDataList, tilePregress, tileName, tileReference.gameObject);
    }

    /// <summary>
    /// Buttons are indexed directly by combat index, so mapConfirmButtons must have at least
    /// combatList.Count entries.
    /// </summary>
    public void initialize_briefing_screen(List<CombatData> combatList, int tileProgress, string tileName, GameObject tileObject)
    {
        
        mapControl.enabled = false;


        // Falls back to the shared static dictionary when no reference was assigned in the
        // inspector.
        if (unitDictionary == null)
        {
            unitDictionary = UnitDictionary.unitDictionaryRef;
        }

        

        if(unitDictionary == null)
        {
            UnityEngine.Debug.Log("Null unit dictionary!");
        }

        secretaryImage.sprite = unitDictionary.get_unit_data(UserData.generals[UserData.mainDeckNum].equippedSaveData[0].tankID).TankPortraitXL;
        secretaryImage.GetComponent<TransformSlider>().slide_in();

        // Hides every button first so buttons from an earlier, longer list do not stay visible.
        for (int i = 0; i < mapConfirmButtons.Length; i++)
        {
            mapConfirmButtons[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < combatList.Count; i++)
        {
            //Set the color of the button depending on the progress
            int colorType;
            // With tileProgress 2 and four combats, the types come out as 0, 0, 1, 2.
            if (i < tileProgress)
            {
                colorType = 0;
            }

            else if (i == tileProgress)
            {
                colorType = 1;
            }

            else
            {
                colorType = 2;
            }


            mapConfirmButtons[i].gameObject.SetActive(true);
            // The number passed is 1-based, so the first combat is labelled 1.
            mapConfirmButtons[i].initialize_button(combatList[i], i + 1, colorType);
            mapConfirmButtons[i].prepCanvas = combatPrepWindow;

        }
    }

    /// <summary>
    /// Shows one button per entry in genData, all sharing the same combat data; this path runs no
    /// animation and leaves map control and the portrait unchanged.
    /// </summary>
    public void initialize_briefing_screen(WCFServerConnection.OtherUserData[] genData, CombatData inputCombatData)
    {
        //disable all
        for (int i = 0; i < mapConfirmButtons.Length; i++)
        {
            mapConfirmButtons[i].gameObject.SetActive(false);
        }

        UnityEngine.Debug.Log(genData.Length);
        //set buttons
        for (int i = 0; i < genData.Length; i++)
        {
            mapConfirmButtons[i].gameObject.SetActive(true);
            mapConfirmButtons[i].initialize_button(genData[i], inputCombatData);
        }
    }

    /// <summary>
    /// Scale rises linearly from 0 and position moves by (anchor - start)/duration per second, so
    /// both reach their targets near the end time; with duration 0.5, scale grows by 2 per second.
    /// Frames rarely end exactly on time, so the last two lines snap to the exact final scale and
    /// position. startPos is kept in endPosition for the close animation.
    /// </summary>
    IEnumerator window_open_effect(Vector3 startPos)
    {
        float scale = 0.0f;
        endPosition = startPos;

        animationWindowHolder.transform.localScale = Vector3.zero;
        float animationEndTime = Time.time + duration;

        animationWindowHolder.transform.position = startPos;
        Vector3 moveDir = animationEndPosition.transform.position - startPos;
        moveDir /= duration;

        while (Time.time < animationEndTime)
        {
            scale += (1.0f / duration) * Time.deltaTime;
            animationWindowHolder.transform.localScale = new Vector3(1, 1, 1) * scale;
            animationWindowHolder.transform.position += (moveDir) * Time.deltaTime;
            yield return null;
        }
        animationWindowHolder.transform.localScale = new Vector3(1, 1, 1);
        animationWindowHolder.transform.position = animationEndPosition.transform.position;

        

    }

    public void window_disable_effect()
    {
        // The portrait jumps straight back to the slider's stored original position instead of
        // animating.
        secretaryImage.transform.position = secretaryImage.GetComponent<TransformSlider>().originalPos;
        StartCoroutine(window_close_effect());
    }
    /// <summary>
    /// Shrinks from scale 1 and moves from the current position toward the stored endPosition over
    /// duration, with no final snap before the object is deactivated.
    /// </summary>
    IEnumerator window_close_effect()
    {
        float scale = 1.0f;
        float animationEndTime = Time.time + duration;
        Vector3 moveDir = endPosition - animationWindowHolder.transform.position;
        moveDir /= duration;

        

        while (Time.time < animationEndTime)
        {
            scale -= (1.0f / duration) * Time.deltaTime;
            animationWindowHolder.transform.localScale = new Vector3(1, 1, 1) * scale;
            animationWindowHolder.transform.position += (moveDir) * Time.deltaTime; ;
            yield return null;
        }

        gameObject.SetActive(false);


    }

}
