/*
 * Publishes a dialogue event ID and chapter number through static fields that OVDialogueListener
 * polls; each trigger writes its own values when it starts.
 */
using UnityEngine;

public class OVDialogueTrigger : MonoBehaviour 
{
    public static string dialogueMessage;
    public static int chapterNumber;

    public string dialogueEventID;
    public int chapterRefNum;

    public static void flush_dialogue_message()
    {
        dialogueMessage = string.Empty;
    }

    public static void set_dialogue_message(string msg)
    {
        dialogueMessage = msg;
    }

    public void initiate_eventID()
    {
        // All instances share these fields, so the last trigger to run Start wins.
        dialogueMessage = dialogueEventID;
        chapterNumber= chapterRefNum;
    }

    void Start()
    {
        initiate_eventID();
    }

}
