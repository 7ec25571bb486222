/*
 * Runs a tap-driven dialogue scene: an event prefab is loaded from an asset bundle, its text asset
 * is parsed into per-line entries, and each entry is typed out with its speaker, portrait and
 * background. start_dialogue_system is the entry point; it disables combat, loads and parses the
 * event through load_event_data, slides the UI in and prints the first line. Each tap through
 * touch_detected either completes the line being typed or advances to the next, and after the last
 * line end_dialogue restores combat and slides the UI out. curEventProgress, dialogueRunning and
 * invokeCalled are shared between these steps, and deactivate_screen resets them 0.75 seconds
 * after the slide-out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine.UI;
using System;
using UnityEngine.SceneManagement;


public class DialogueSystem : MonoBehaviour 
{
    //struct data type for event dialogue
    //public struct of image data
    [System.Serializable]
    public struct ImageList
    {
        /// <summary>
        /// Pairs a background ID with its sprite; set_bg_image_by_id matches a dialogue line's cut
        /// scene ID against this ID.
        /// </summary>
        public string imageID;
        public Sprite bgImage;
    }
	 
    //event dialogue information loaded from Assetbundle
    //struct for dialogue data
    public struct EventDialogueData
    {
        /// <summary>
        /// One parsed line of dialogue; portrait, name and slot are filled from the event's
        /// character list by characterID, and stay default when no character matches.
        /// </summary>
        public string characterID;
        public string characterName;
        public string cutSceneID;
        public Sprite characterPortrait;
        public string textLine;
        /// <summary>
        /// Preferred display slot, passed to duelCharacterSystem.update_character together with the
        /// name and portrait.
        /// </summary>
        public int slotPref;
    }

    public EventCharacterID eventCharacterID;
    private string curEventID;

    public DuelCharDialogueSystem duelCharacterSystem;

    [HideInInspector]
    public bool dialogueBegan;
    /// <summary>
    /// Deactivated by start_dialogue_system and reactivated by end_dialogue; both skip it when
    /// null.
    /// </summary>
    [HideInInspector]
    //Objects to disable and enable when error pops up.
    public GameObject combatUI;

    //list of event dialogue data
    List<EventDialogueData> eventDialogueData;

    //dialogue scene reference
    public UnityEngine.UI.Image charDisplayData1;
    public UnityEngine.UI.Image charDisplayData2;

    public GameObject textBox;
    public Image backLayer;

    private string curTextLine;
    /// <summary>
    /// True while print_text is still typing the current line; touch_detected uses it to choose
    /// between finishing the line and advancing.
    /// </summary>
    private bool dialogueRunning = false;

    public TextMeshProUGUI textDisplay;

    public TextMeshProUGUI nameDisplay;

    /// <summary>
    /// Seconds between typed characters in print_text.
    /// </summary>
    public float timeDelay;

    //for dialogue
    private string eventIDSave;

    //function to check if such an event exists
    public bool check_event_exists(string eventID, int chapterNum)
    {
        // Loads the event prefab from the bundle named by the lowercased event ID under the
        // chapter's EventData folder; any non-null result counts as existing.
        GameObject temp = (GameObject)AssetBundleLoadManager.bundleManager.load_resource_obj(eventID.ToLower(),
                "Assets/Prefabs/InGameObject/EventData/Chapter " + chapterNum, eventID);
        if (temp != null)
            return true;

        return false;
    }

    public void load_event_data(string eventID, int chapterNum)
    {
        curEventID = eventID;
        //load the dialogue event data and text asset from asset bundle
        GameObject eventDataObj = (GameObject)AssetBundleLoadManager.bundleManager.load_resource_obj(eventID.ToLower(),
                "Assets/Prefabs/InGameObject/EventData/Chapter "
                + chapterNum, eventID);

        if (eventDataObj != null)
        {
            // print_text runs as a coroutine on this component, which Unity only starts while the
            // object is active.
            gameObject.SetActive(true);
            DialogueEventData tempData = eventDataObj.GetComponent<DialogueEventData>();
            
            //set image ID
            assign_image_list(tempData);

            // Only the first entry of dialogueNameList is used as the script.
            TextAsset tempAssetData = DialogueDictionary.curDialogueDictionary.get_text_asset_id(tempData.dialogueNameList[0]);

            //split each line to parse text file
            string[] data = tempAssetData.text.Split(new[] { '\n', '\r' });
            List<string> strList = new List<string>();
            int rowSize = data.Length;

            for (int row = 0; row < rowSize; row++)
            {
                int colSize = data[row].Length;
                if (colSize > 0)
                {
                    strList.Add(data[row]);
                }
            }

            int count = 0;
            //first line in the file gives the number of header lines that follow it
            int numberOfLines = Convert.ToInt32(strList[count++]);
            for (int l = 0; l < numberOfLines; l++)
                count++;
            //first set = header

            eventDialogueData = new List<EventDialogueData>();

            int countMax = strList.Count;
            // All remaining lines are consumed in groups of three, in the order cut scene ID,
            // character ID, text.
            while (count < countMax)
            {
                EventDialogueData temp;
                temp = default(EventDialogueData);
                //each entry consists of a cut scene ID, a character ID and a text line
                temp.cutSceneID = strList[count++];

                temp.characterID = strList[count++];

                temp.textLine = strList[count++];

                // Exact string match; on a miss the log prints the ID's length so trailing
                // characters become visible, and portrait and name stay null with slot 0.
                int charIndex = tempData.charList.FindIndex(x => x.charID == temp.characterID);

                if (charIndex >= 0)
                {
                    temp.characterPortrait = tempData.charList[charIndex].charImage;
                    temp.characterName = tempData.charList[charIndex].charName[0];
                    temp.slotPref = tempData.charList[charIndex].preferSlot;
                }
                else
                    Debug.Log(temp.characterID + " not found! " + temp.characterID.Length);

                eventDialogueData.Add(temp);

                
            }

            // Slides portraits and text box in and starts the background popup once the data is
            // parsed.
            transition_in();
        }
    }

    public void start_dialogue_system(string eventID, int chapterNum)
    {

        // When the event is missing nothing changes, so combat and UI keep their current state.
        if (check_event_exists(eventID, chapterNum))
        {
            if (combatInitializer != null)
                combatInitializer.enabled = false;

            // Cancels a deactivate_screen still pending from an earlier transition_out, which
            // would otherwise hide this object 0.75 seconds into the new dialogue, and clears the
            // guard so the next transition_out can schedule it again.
            CancelInvoke("deactivate_screen");
            invokeCalled = false;
            curEventProgress = 0;
            dialogueBegan = true;
            UIScreenSwapper.ResourceCanvasSwitchModify(false);
            
            load_event_data(eventID, chapterNum);
            eventIDSave = eventID;

            dialogueRunning = false;
            // curEventProgress is 0 here, so this starts typing the first entry.
            check_next_dialogue();

            if (combatUI != null)
                combatUI.SetActive(false);

           
        }
    }
    private string curCinematicID;
    public string CurCinematicID
    {
        get
        {
            return curCinematicID;
        }
    }

    public bool displaySmallPortrait;

    IEnumerator print_text(EventDialogueData dataToDisplay)
    {
        // The line's cut scene ID selects the background, and CurCinematicID exposes it while the
        // line is shown.
        curCinematicID = dataToDisplay.cutSceneID;
        set_bg_image_by_id(curCinematicID);
        dialogueRunning = true;
        curTextLine = dataToDisplay.textLine;
        float timeTracker = Time.time;
        // A single space as the speaker name clears both portraits before update_character is
        // called.
        if (dataToDisplay.characterName == " ")
        {
            charDisplayData1.sprite = emptyPortrait;
            charDisplayData2.sprite = emptyPortrait;
        }

        duelCharacterSystem.update_character(dataToDisplay.characterName, dataToDisplay.characterPortrait, dataToDisplay.slotPref);
        // For the NO_TEXT_DATA sentinel the name and text boxes keep their previous content; only
        // portrait and background change, and the line ends at once.
        if (dataToDisplay.textLine != "NO_TEXT_DATA")
        {
            nameDisplay.text = dataToDisplay.characterName;
            textDisplay.text = string.Empty;

            // Typewriter loop: at most one character per frame, and only once Time.time reaches
            // timeTracker. timeTracker starts at the current time, so the first character appears
            // on the first frame; with timeDelay 0.05 a 20-character line takes about one second.
            while (curTextLine.Length != textDisplay.text.Length)
            {

                if (timeTracker <= Time.time)
                {
                    textDisplay.text += curTextLine[textDisplay.text.Length];
                    timeTracker = Time.time + timeDelay;
                }
                yield return null;
            }

        }

        // Reached when typing completes or for sentinel lines; when a tap skips the line,
        // touch_detected stops this coroutine and clears the flag itself.
        dialogueRunning = false;
        
    }

    public bool autoDisable = true;
    //for next dialogue
    public void touch_detected()
    {
        // Taps are ignored while the background popup is fading or the text box is sliding, so a
        // line cannot be skipped or advanced mid-transition.
        if (bgImageDisplay.GetComponent<PopupHandler>().fadingIn || bgImageDisplay.GetComponent<PopupHandler>().fadingOut)
            return;

        if (!textBox.GetComponent<TransformSlider>().slideIn && !textBox.GetComponent<TransformSlider>().slideOut)
        {
            
            if (dialogueRunning)
            {
                // Stopping the coroutines ends print_text; the full line is then shown at once and
                // the next tap advances.
                StopAllCoroutines();
                textDisplay.text = curTextLine;
                dialogueRunning = false;
            }
            else
            {
                check_next_dialogue();
                
            }
        }
    }

    void check_next_dialogue()
    {
        if (curEventProgress < eventDialogueData.Count)
        {
            // Post-increment: curEventProgress then points at the entry the next tap will start.
            StartCoroutine(print_text(eventDialogueData[curEventProgress++]));
        }
        else//timer to close dialogue window
        {
            // After the last entry is shown, the next tap ends the dialogue.
            end_dialogue();
        }
    }

    void end_dialogue()
    {
        UserData.gamePaused = false;

        if (combatInitializer != null)
            combatInitializer.enabled = true;

        if (combatUI != null)
            combatUI.SetActive(true);

        transition_out();
        // The event bundle is unloaded only outside the Windows and macOS editors.
        if(Application.platform != RuntimePlatform.WindowsEditor &&
            Application.platform != RuntimePlatform.OSXEditor)
            AssetBundleLoadManager.bundleManager.unload_resource_obj(eventIDSave);

        if(eventIDSave == "STORY0_2POST")
        {
            UserData.characterSelectionStarted = true;
        }
    }

   [HideInInspector]
   public List<ImageList> imageIDList;
    public UnityEngine.UI.Image bgImageDisplay;

    void assign_image_list(DialogueEventData tempData)
    {
        // Rebuilt per event, so background IDs from an earlier event never match.
        imageIDList.Clear();
        for (int i = 0; i< tempData.eventBGData.Length; i++)
        {
            ImageList temp;
            temp = new ImageList();
            temp.imageID = tempData.eventBGData[i].backgroundID;
            temp.bgImage = tempData.eventBGData[i].backgroundSprite;
            imageIDList.Add(temp);
        }
    }

    void set_bg_image_by_id(string bgImageID)
    {
        int foundIndex = imageIDList.FindIndex(x => x.imageID == bgImageID);

        // A match makes the back layer opaque black; with no sprite yet shown it is set directly,
        // a different sprite is swapped with a fade, and the same sprite is left as it is.
        if(foundIndex >=0)
        {
            backLayer.color = new Color(0.0f, 0.0f, 0.0f, 1.0f);
            if(bgImageDisplay.sprite == null)
            {
                bgImageDisplay.sprite = imageIDList[foundIndex].bgImage;
                bgImageDisplay.gameObject.SetActive(true);
            }
            else if(bgImageDisplay.sprite != imageIDList[foundIndex].bgImage)
            {
                StartCoroutine(SwapImages(imageIDList[foundIndex].bgImage));
            }
        }
        else
        {
            // Without a match the background image is hidden, and the back layer is fully opaque
            // when the event has images or 85% opaque when it has none.
            if(imageIDList.Count>0)
            {
                Debug.Log("Image ID not found but there are other images");
                backLayer.color = new Color(0.0f, 0.0f, 0.0f, 1.0f);
            }
            else
            {
                Debug.Log("Image ID not found and imageList is empty");
                backLayer.color = new Color(0.0f, 0.0f, 0.0f, 0.85f);
            }
            
           bgImageDisplay.gameObject.SetActive(false);
        }
    }

    void transition_in()
    {
        charDisplayData1.gameObject.GetComponent<TransformSlider>().slide_in();
        charDisplayData2.gameObject.GetComponent<TransformSlider>().slide_in();

        textBox.GetComponent<TransformSlider>().slide_in();
        bgImageDisplay.GetComponent<PopupHandler>().ActivateObject();
    }

    void transition_out()
    {
        charDisplayData1.gameObject.GetComponent<TransformSlider>().slide_out();
        charDisplayData2.gameObject.GetComponent<TransformSlider>().slide_out();

        textBox.GetComponent<TransformSlider>().slide_out();

        if(bgImageDisplay.gameObject.activeSelf)
           bgImageDisplay.GetComponent<PopupHandler>().DeactivateObject();

        // The guard keeps repeated transition_out calls from queuing more than one
        // deactivate_screen.
        if(!invokeCalled)
        {
            Invoke("deactivate_screen", 0.75f);
            invokeCalled = true;
        }
    }

    private int curEventProgress;

    [HideInInspector]
    public CombatInitializer combatInitializer;

    private bool invokeCalled = false;

    public Sprite emptyPortrait;

    /// <summary>
    /// Invoked 0.75 seconds after transition_out; resets progress and flags for the next
    /// start_dialogue_system, and clearing the background sprite makes the next event's first
    /// background be assigned directly instead of swapped.
    /// </summary>
    void deactivate_screen()
    {
        charDisplayData1.sprite = emptyPortrait;
        charDisplayData2.sprite = emptyPortrait;
        gameObject.SetActive(false);
        dialogueBegan = false;
        curEventProgress = 0;
        bgImageDisplay.sprite = null;
        UIScreenSwapper.ResourceCanvasSwitchModify(true);
        invokeCalled = false;
    }

    IEnumerator SwapImages(Sprite newImage)
    {
        // When the image is visible, waits until its PopupHandler fade-out deactivates the object,
        // checking at the end of each frame, so the sprite changes only while hidden.
        if (bgImageDisplay.gameObject.activeSelf)
        {
            bgImageDisplay.gameObject.GetComponent<PopupHandler>().DeactivateObject();

            while (bgImageDisplay.gameObject.activeSelf)
            {
                yield return new WaitForEndOfFrame();
            }
        }

        bgImageDisplay.sprite = newImage;
        bgImageDisplay.gameObject.GetComponent<PopupHandler>().ActivateObject();
    }
}
