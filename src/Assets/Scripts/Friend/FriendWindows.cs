/*
 * Fetches the user's friends and pending friend requests from the server, parses the JSON reply
 * into two lists, then opens the friend list window. initialize_friend_data starts the
 * get_friend_data coroutine only while the static listModified flag is set, and the coroutine
 * waits on WCFServerConnection before parsing. Deleting a friend takes two calls: delete_popup
 * stores the target display and shows the popup, then confirm_friend_delete sends that display's
 * delete request.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FriendWindow : MonoBehaviour
{
    /// <summary>
    /// One friend or request entry; request entries leave lastLoginTime empty, and the parser never
    /// sets lastUsedTime.
    /// </summary>
    public struct LocalUserFriendData //For fetching friends list and request list
    {
        public string userID;
        public string tankID;
        public int tankLevel;
        public string lastLoginTime;
        public int lastUsedTime;
    }

    public FriendListWindow friendListWindow;
    public FriendSearchWindow friendSearchWindow;
    public PendingRequestWindow pendingReqWindow;
    public GameObject friendDeletePopup;
    /// <summary>
    /// Static, so it is shared by every FriendWindow; setting it true makes the next
    /// initialize_friend_data call fetch again.
    /// </summary>
    public static bool listModified = true;

    public List<LocalUserFriendData> friendList;
    public List<LocalUserFriendData> friendReqList;
    FriendDisplay display;

    // Start is called before the first frame update
    void Start()
    {
        listModified = true;
        initialize_friend_data();
    }

    public void parse_fr_json_data(string input)
    {
        friendList = new List<LocalUserFriendData>();
        friendReqList = new List<LocalUserFriendData>();
        SimpleJSON.JSONNode node = SimpleJSON.JSON.Parse(input);
        int ctr = 0;
        // Reads entries by index until the first one whose userID is null or empty.
        while (!string.IsNullOrEmpty(node["friendList"][ctr]["userID"]))
        {
            friendList.Add(
               new LocalUserFriendData
               {
                   userID = node["friendList"][ctr]["userID"].Value,
                   tankID = node["friendList"][ctr]["tankID"].Value,
                   tankLevel = node["friendList"][ctr]["tankLevel"].AsInt,
                   lastLoginTime = node["friendList"][ctr]["timeStamp"].Value
               }
               );

            ctr++;
        }

        ctr = 0;
        while (!string.IsNullOrEmpty(node["friendReqList"][ctr]["userID"]))
        {
            friendReqList.Add(
               new LocalUserFriendData
               {
                   userID = node["friendReqList"][ctr]["userID"].Value,
                   tankID = node["friendReqList"][ctr]["tankID"].Value,
                   tankLevel = node["friendReqList"][ctr]["tankLevel"].AsInt
               }
               );

            ctr++;
        }
    }



    IEnumerator get_friend_data()
    {
        WCFServerConnection.GetUserFriendData();
        // Polls once per frame until the connection reports that the request has finished.
        while (WCFServerConnection.gettingFrData)
        {
            yield return null;
        }

        parse_fr_json_data(WCFServerConnection.curUserFriendData);        
        friendListWindow.gameObject.SetActive(true);
        friendListWindow.initialize_display_window();
    }
    
    public void initialize_friend_data()
    {
        if (listModified == true)
        {
            Debug.Log("Refreshing friends list.");
            StartCoroutine(get_friend_data());
            // Cleared right after starting the coroutine so repeated calls don't start a second
            // fetch.
            listModified = false;
        }
    }       
    		
	public void delete_popup(FriendDisplay displayRef)
    {
        display = displayRef;
        friendDeletePopup.SetActive(true);
    }
    
    public void confirm_friend_delete()
    {
        display.send_friend_delete_req();
        friendDeletePopup.SetActive(false);
    }
}
