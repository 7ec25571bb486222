/*
 * Routes popup requests to one of two windows. Calls with both confirm and reject callbacks go to
 * windowDisplay, and calls with one or no callback go to windowDisplaySingle.
 */
using UnityEngine;

public class PopupManager : MonoBehaviour
{

    private static PopupManager curInstance;

    public static PopupManager CurrentInstance
    {
        get { return curInstance; }
    }

    public PopupWindow windowDisplay;
    public PopupWindowSingle windowDisplaySingle;

    public void DisplayPopup(string msg, PopupCB confirmCB, PopupCB rejectCB)
    {
        windowDisplay.InitWindow(msg, confirmCB, rejectCB);
    }

    public void DisplayPopup(string msg, PopupCB confirmCB)
    {
        windowDisplaySingle.InitWindow(msg, confirmCB);
    }

    public void DisplayPopup(string msg)
    {
        // An empty delegate lets the window invoke its confirm callback without a null check.
        windowDisplaySingle.InitWindow(msg, delegate { });
    }

    public void DisplayPopup(string msg, PopupCB confirmCB, PopupCB rejectCB, GameObject content)
    {
        windowDisplay.InitWindow(msg, confirmCB, rejectCB, content);
    }

    void Start()
    {
        // CurrentInstance stays null until Start runs, and the last PopupManager to start replaces
        // any earlier one.
        curInstance = this;
    }

    void Update()
    {

    }
}
