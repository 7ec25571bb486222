/*
 * Shows errors in a window: any code can store a formatted message through the static setter, and
 * a non-empty message opens the window.
 */
using UnityEngine;
using TMPro;

public class ErrorCodeReceiver : MonoBehaviour 
{

    public static string errorCodeMsg;
    public GameObject errorWindow;

    public TextMeshProUGUI errorMessageDisp;

    public static void set_error_message(int errCode, string msg)
    {
        // For example, code 404 with "Not found" is stored as "404: Not found".
        errorCodeMsg = errCode.ToString() + ": " + msg;
    }

    void Update()
    {
        // Nothing here clears the message, so once set, the window is reactivated and its text
        // rewritten every frame.
        if (errorCodeMsg != null && errorCodeMsg.Length > 0)
        {
            errorWindow.SetActive(true);
            errorMessageDisp.text = "Error Code: " + errorCodeMsg;
        }
    }
}
