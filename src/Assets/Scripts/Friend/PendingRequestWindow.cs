/*
 * Rebuilds the pending friend request list from FriendWindow.friendReqList, with one prefab
 * instance per request, and removes requests from that shared list by position.
 */
using System.Collections.Generic;
using UnityEngine;

public class PendingRequestWindow : MonoBehaviour
{
    public GameObject pendingReqWinPrefab;
    public GameObject displayHolder;
    public FriendWindow friendWindow;

    void delete_existing_window()
    {
        // Destroy takes effect at the end of the frame, so childCount stays the same while this
        // loop runs.
        for (int i = 0; i < displayHolder.transform.childCount; i++)
        {
            Destroy(displayHolder.transform.GetChild(i).gameObject);
        }
    }

    public void initialize_request_window()
    {
        List<FriendWindow.LocalUserFriendData> localList = friendWindow.friendReqList;
        int localListCount = localList.Count;
        delete_existing_window();

        for (int i = 0; i < localListCount; i++)
        {
            GameObject pendingReqObj = Instantiate(pendingReqWinPrefab);
            pendingReqObj.transform.SetParent(displayHolder.transform);
            pendingReqObj.transform.localPosition = new Vector3(0, 0, 0);
            pendingReqObj.transform.localScale = new Vector3(1, 1, 1);
            pendingReqObj.GetComponent<PendingRequestDisplay>().intialize_pending_fr_req_display(localList[i], this, i);
        }
    }

    /// <summary>
    /// slotRef is the index given to the display when the window was built; removing it shifts
    /// every later request down by one.
    /// </summary>
    public void remove_slot(int slotRef)
    {
        friendWindow.friendReqList.RemoveAt(slotRef);
    }
}
