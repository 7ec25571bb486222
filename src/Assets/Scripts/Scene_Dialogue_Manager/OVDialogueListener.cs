/*
 * Each frame, takes the pending static message from OVDialogueTrigger and starts the dialogue
 * system with it and its chapter number.
 */
using UnityEngine;

public class OVDialogueListener : MonoBehaviour 
{
    public DialogueSystem dialogueSystem;

	// Update is called once per frame
	void Update () 
    {
        if (OVDialogueTrigger.dialogueMessage!=null &&OVDialogueTrigger.dialogueMessage!= string.Empty)
        {
            if(!dialogueSystem.dialogueBegan)
            {
                dialogueSystem.start_dialogue_system(OVDialogueTrigger.dialogueMessage, OVDialogueTrigger.chapterNumber);
            }
            // The message is cleared even when dialogue is already running, so a message arriving
            // mid-dialogue is dropped, not queued.
            OVDialogueTrigger.dialogueMessage = string.Empty;

        }
	}
}
