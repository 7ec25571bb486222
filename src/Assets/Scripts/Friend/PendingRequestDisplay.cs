/*
 * Each row keeps the request and the slot index its window gave it. Either answer tells the
 * server, marks FriendWindow's list as changed and has the window drop the slot and rebuild. Only
 * confirming adds the requester to the friend list.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

// A pending friend request's row: confirm or reject it on the server, then the request window is rebuilt.
public class PendingRequestDisplay : MonoBehaviour
{
    public TextMeshProUGUI userName;
    public TextMeshProUGUI tankLevel;
    public Image tankPortrait;

    private FriendWindow.LocalUserFriendData requestData;
    private PendingRequestWindow requestWindow;
    private int slotRef;

    public void intialize_pending_fr_req_display(FriendWindow.LocalUserFriendData data, PendingRequestWindow window, int slot)
    {
        requestData = data;
        requestWindow = window;
        slotRef = slot;
        userName.text = data.userID;
        tankLevel.text = "Lv. " + data.tankLevel;
        tankPortrait.sprite = UnitDictionary.unitDictionaryRef.get_unit_data(data.tankID).TankFaceSprite;
    }

    public void confirm_request()
    {
        WCFServerConnection.ConfirmFriendRequest(requestData.userID);
        // The requester goes straight into the local list, so FriendListWindow's next rebuild
        // makes a row for them.
        requestWindow.friendWindow.friendList.Add(requestData);
        close_request();
    }

    public void reject_request()
    {
        WCFServerConnection.RejectFriendRequest(requestData.userID);
        close_request();
    }

    void close_request()
    {
        FriendWindow.listModified = true;
        // The slot is removed before the rebuild, so the answered request gets no row in the
        // rebuilt window.
        requestWindow.remove_slot(slotRef);
        requestWindow.initialize_request_window();
    }
}
