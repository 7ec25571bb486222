/*
 * A two-button popup. InitWindow shows the window with a message and stores the confirm and cancel
 * callbacks. ConfirmOption or CancelOption hides it and then invokes the stored callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupWindow : MonoBehaviour {

    public Button confirmButton;
    private PopupCB confirmCB;

    public Button cencelWindow;
    private PopupCB cancelCB;

    public Text displayMsg;
    public GameObject contentHolder;

    public void InitWindow(string msg, PopupCB confirmCBIn, PopupCB cancelCBIn)
    {
        gameObject.SetActive(true);

        confirmCB = confirmCBIn;
        cancelCB = cancelCBIn;
        displayMsg.text = msg;
    }

    public void InitWindow(string msg, PopupCB confirmCBIn, PopupCB cancelCBIn, GameObject content)
    {
        InitWindow(msg, confirmCBIn, cancelCBIn);
        // Passing false for worldPositionStays keeps the content's local layout under
        // contentHolder.
        content.transform.SetParent(contentHolder.transform, false);
    }

    public void ConfirmOption()
    {
        // Hidden before the callback runs, so the callback can reopen this window through
        // InitWindow.
        gameObject.SetActive(false);
        confirmCB();
    }

    public void CancelOption()
    {
        gameObject.SetActive(false);
        cancelCB();
    }
}
