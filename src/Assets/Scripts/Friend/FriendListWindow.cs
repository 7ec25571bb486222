/*
 * initialize_display_window rebuilds the tab from scratch: it destroys the old rows, instantiates
 * a prefab row for each entry of friendWindow.friendList and shows the count.
 */
using UnityEngine;
using TMPro;

// The friend list tab: a FriendDisplay row per friend of FriendWindow's list.
public class FriendListWindow : MonoBehaviour
{
    public FriendWindow friendWindow;
    public GameObject friendDisplayPrefab;
    public GameObject displayHolder;
    public TextMeshProUGUI friendCount;

    public void initialize_display_window()
    {
        // Destroy is deferred until the end of the frame, so childCount stays fixed while this
        // loop indexes the children.
        for (int i = 0; i < displayHolder.transform.childCount; i++)
        {
            Destroy(displayHolder.transform.GetChild(i).gameObject);
        }

        for (int i = 0; i < friendWindow.friendList.Count; i++)
        {
            GameObject friendObj = Instantiate(friendDisplayPrefab);
            friendObj.transform.SetParent(displayHolder.transform);
            // SetParent keeps the world scale by default, so the local scale is reset to show the
            // row at the prefab's size.
            friendObj.transform.localScale = new Vector3(1, 1, 1);
            friendObj.GetComponent<FriendDisplay>().initialize_friend_display(friendWindow.friendList[i], friendWindow);
        }

        if (friendCount != null)
        {
            friendCount.text = "Friends: " + friendWindow.friendList.Count;
        }
    }
}
