/*
 * A single-button popup that shows a message. On confirm it hides itself and then invokes the
 * stored callback, which must be non-null.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupWindowSingle : MonoBehaviour {

    public Button confirmButton;
    private PopupCB confirmCB;

    public Text msgDisplay;

    public void InitWindow(string msg, PopupCB confirmCBIn)
    {
        gameObject.SetActive(true);
        msgDisplay.text = msg;

        confirmCB = confirmCBIn;
    }

    public void ConfirmOption()
    {
        gameObject.SetActive(false);
        confirmCB();
    }
}
