using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;

public class SecretaryDialogueSystem : MonoBehaviour {

    //Current Text of Dialogue for Display
    public Text dialogueTextDisplay; 

    public SecretaryDialogueData dialogueData;
    public UnitDictionary unitDictionary;

    int dialogueTracker = 0;

    #region Dynamic Text Box Creation

    struct DynamicTextBox  //For text generation purposes
    {
        public RectTransform rectTransform; //Text box
        public float messageTextBoxWidth; //Space the message will take up
    }

    RectTransform boxController; //Main box for text boxes that pop up when secretary speaks

    float totalBoxSize; //Keeps track of the size of the entire box

    public Transform textBoxHolder; //To hold all the generated text boxes, the reference point of the box
    public Transform textGenPos; //Point to generate new messages
    public GameObject textBoxPrefab; //Template for Message Text Boxes - self destruct when finish displaying messages
    public Transform topBubbleObj; //Tip of the message box following the other textboxes - will need to make sprite size 0 when 0 messages
    #endregion

    #region Scrolling and Sliding Functionality
    bool showSecretary = false;
    public Transform offScreenPos; //Secretary is hidden
    public Transform onScreenPos; //Secretary is revealed
    #endregion

    #region Message Window Transparency/Reveal
    public Image secretaryPortrait;
    public Image[] bubbleImg; //List of images to fade out for window reveal/hide
    bool windowOff = true;
    public float fadeDuration; //Duration of the fadeout
    #endregion

    public void display_dialogue_text(string dialogueTag) //Called everytime the text needs to be changed via touch
    {
        if (!dialogueData.TextLoaded) //Need to load the dialogue with the current scene secretary - later scenes will be different
        {
			dialogueData.parse_dialogue_message (unitDictionary.get_unit_data (UserData.generals [UserData.mainDeckNum].equippedSaveData [0].tankID).myData.dialogueData);
        }
        add_message(dialogueData.get_dialogue_text(dialogueTag));
    }

    public void get_next_text()
    {

        if (GameData.messageList.Count > 0)
        {
            dialogueTracker = 0;
            display_dialogue_text(GameData.messageList[0].messageTag);
            GameData.messageList.RemoveAt(0);
        }
        else if (dialogueTracker > 5)
        {
            display_dialogue_text("ANNOYED");
        }
        else
        {
            display_dialogue_text("TAP");
            dialogueTracker++;
        }
    }

    #region Text Generation
    public void add_message(string textToAdd)
    {
        if (boxController == null) 
        {
            boxController = GetComponent<RectTransform>();
        }

        GameObject msgText = Instantiate<GameObject>(textBoxPrefab, textGenPos.position, Quaternion.identity); //Generate new text box from prefab at generation point
        msgText.GetComponent<Text>().text = textToAdd; //Set the text to intended value
        msgText.GetComponent<SecretaryTextMessage>().dialogueSystem = this; //Need this here for later, self destruction of object reference

        //Set box to parent so it inherits global position
        msgText.transform.parent = textBoxHolder;
        msgText.transform.localScale = new Vector3(1,1,1); //Need to force it back to 1 because the prefab isn't created in the exact dimensions needed to be parented

        Rect tempRect = calculate_box(boxController.rect, msgText.GetComponent<Text>().preferredHeight + 5); //Calculates the new box size and generation point
        //Make the new text box the child of the main full message box
        boxController.localPosition = tempRect.center; //Readjust the box center to appropriately fit all the text boxes
        boxController.sizeDelta = new Vector2(tempRect.width, tempRect.height); //Since Text boxes are vertically stacked, only height will need resizing
    }

    //Destroy the gameobject when done
    public void remove_message(Text textToRemove)
    {
        Rect tempRect = calculate_box(boxController.rect, -textToRemove.preferredHeight - 5); //removing message
        boxController.localPosition = tempRect.center; //Readjust the box center to appropriately fit all the text boxes
        boxController.sizeDelta = new Vector2(tempRect.width, tempRect.height); //Since Text boxes are vertically stacked

        Destroy(textToRemove.gameObject);
    }

    //Adjust the position of where to put new dynamically generated text box accordingly
    Rect calculate_box(Rect curRect, float newTextHeight)
    {
        Rect tempRect = curRect; //Get the rectangle size of the current Box Sprite

        tempRect.height += newTextHeight;

        //Readjust the starting y point of the sprite box, keep it in the correct local position
        Vector3 secPos = transform.localPosition;
        secPos.y += newTextHeight / 2f;
        tempRect.center = secPos;

        if(newTextHeight > 0)
        {
            //moving up
            textBoxHolder.transform.localPosition += Vector3.up * newTextHeight;
        }
        //Adjust Top Bubble - Keep in position with the box at all times
        topBubbleObj.transform.localPosition = ((Vector3)tempRect.center) + 1 * tempRect.height * Vector3.up / 2 + 1 * topBubbleObj.GetComponent<RectTransform>().rect.height * Vector3.up / 2;

        return tempRect;
    }

    #endregion

    #region Show/Hide Secretary Window
    public void display_secretary() //Display the window, find which secretary
    {
        if (!showSecretary) //First tap of the sequence - rebuild the dialogue of the general
        {
            Debug.Log(UserData.generals[UserData.mainDeckNum].equippedSaveData[0].tankID);
            secretaryPortrait.sprite = unitDictionary.get_unit_data(UserData.generals[UserData.mainDeckNum].equippedSaveData[0].tankID).TankPortraitXL;
            dialogueData.flush_dialogue();
        }

        get_next_text(); //Show a secretary message on the pop up window
    }

    public void touch_detected()
    {
        get_next_text();
    }
    #endregion

    // Use this for initialization
    void Start () {
        display_secretary(); //Show a dialogue paragraph at the beginning
    }
	
	// Update is called once per frame
	void Update () {
        if (windowOff)
        {
            if (textBoxHolder.childCount > 0)
            {
                StopAllCoroutines();
                StartCoroutine(fade_in_message_window());
            }
        } else
        {
            if (textBoxHolder.childCount == 0)
            {
                StopAllCoroutines();
                StartCoroutine(fade_out_message_window());
            }
        }
    }

    private IEnumerator fade_in_message_window()
    {
        windowOff = false;
        
        for (int i = 0; i < bubbleImg.Length; i++)
        {
            bubbleImg[i].enabled = true;
        }

        Color tempImgColor = bubbleImg[0].color;
        while (tempImgColor.a < 1.0f)
        {
            tempImgColor.a += Time.deltaTime / fadeDuration;
            for (int i = 0; i < bubbleImg.Length; i++)
            {
                bubbleImg[i].color = tempImgColor;
            }
            yield return null;
        }
    }

    private IEnumerator fade_out_message_window()
    {
        windowOff = true;

        Color tempImgColor = bubbleImg[0].color;
        while (tempImgColor.a > 0.0f)
        {
            tempImgColor.a -= Time.deltaTime / fadeDuration;
            for (int i = 0; i < bubbleImg.Length; i++)
            {
                bubbleImg[i].color = tempImgColor;
            }
            yield return null;
        }

        for (int i = 0; i < bubbleImg.Length; i++)
        {
            bubbleImg[i].enabled = false;
        }
    }
}
