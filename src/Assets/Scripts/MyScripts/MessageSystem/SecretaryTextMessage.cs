using UnityEngine;
using UnityEngine.UI;

// A secretary speech bubble: after it has been shown for displayDuration it asks its dialogue system to remove it.
public class SecretaryTextMessage : MonoBehaviour
{
    public SecretaryDialogueSystem dialogueSystem;
    public float displayDuration = 4f;

    void Start()
    {
        Invoke("remove_message", displayDuration);
    }

    void remove_message()
    {
        dialogueSystem.remove_message(GetComponent<Text>());
    }
}
