using UnityEngine;
using UnityEngine.UI;

// The friend search tab: sends a friend request to the player name typed in.
public class FriendSearchWindow : MonoBehaviour
{
    public InputField searchInput;

    public void send_friend_request()
    {
        string friendName = searchInput.text.Trim();
        if (friendName.Length == 0 || friendName == UserData.userName)
        {
            return;
        }
        WCFServerConnection.SendFriendRequest(friendName);
        searchInput.text = string.Empty;
    }
}
