using UnityEngine;
using UnityEngine.UI;
using TMPro;

// A friend's row: name, tank and level. In the friend list it can delete the friend (after FriendWindow's popup);
// in the battle rental (FriendTankRentWindow) choosing it brings the friend's tank into the battle.
public class FriendDisplay : MonoBehaviour
{
    public TextMeshProUGUI userName;
    public TextMeshProUGUI tankLevel;
    public TextMeshProUGUI lastLogin;
    public Image tankPortrait;

    private FriendWindow.LocalUserFriendData friendData;
    private FriendWindow friendWindow;
    private FriendTankRentWindow rentWindow;

    void show_friend(FriendWindow.LocalUserFriendData data)
    {
        friendData = data;
        userName.text = data.userID;
        tankLevel.text = "Lv. " + data.tankLevel;
        if (lastLogin != null)
        {
            lastLogin.text = data.lastLoginTime;
        }
        tankPortrait.sprite = UnitDictionary.unitDictionaryRef.get_unit_data(data.tankID).TankFaceSprite;
    }

    public void initialize_friend_display(FriendWindow.LocalUserFriendData data, FriendWindow window)
    {
        friendWindow = window;
        show_friend(data);
    }

    public void initialize_friend_battle_display(FriendWindow.LocalUserFriendData data, FriendTankRentWindow window)
    {
        rentWindow = window;
        show_friend(data);
    }

    // Friend list: asks for confirmation, which calls send_friend_delete_req.
    public void delete_friend()
    {
        friendWindow.delete_popup(this);
    }

    public void send_friend_delete_req()
    {
        WCFServerConnection.DeleteFriendRequest(friendData.userID);
        friendWindow.friendList.Remove(friendData);
        FriendWindow.listModified = true;
        Destroy(gameObject);
    }

    // Battle rental: the friend's tank joins the player's deck for this battle.
    public void select_friend_tank()
    {
        PlayerLogic.friendTankData = UserData.create_new_tank(friendData.tankID, friendData.tankLevel);
        rentWindow.start_battle_sequence();
    }
}
