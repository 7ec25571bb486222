using UnityEngine;

// Deactivates its object once the global message (e.g. "BATTLE_START") equals disableMessage.
public class GlobalMessageObjectDisabler : MonoBehaviour
{
    public static string g_globalMessage;

    public string disableMessage;

    void Update()
    {
        if (g_globalMessage == disableMessage)
        {
            gameObject.SetActive(false);
        }
    }
}
