using UnityEngine;

// Marks the story scene's character set (DialogueSystem.eventCharacterID); each event's characters come from its DialogueEventData.
public class EventCharacterID : MonoBehaviour
{
}
