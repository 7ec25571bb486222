/*
 * When enabled, fetches the player's friend list from the server and keeps only friends whose tank
 * level is less than 15 above the first general's level. It then shows one card per remaining
 * friend or, if none remain, starts the battle at once. Starting the battle spends oil outside
 * developer builds, records the battle name, switches to the combat scene and hides this window,
 * so the next enable fetches again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FriendTankRentWindow : MonoBehaviour
{
    public GameObject friendCardPrefab;

    public SceneObjectSwapperAccScript sceneSwapper;

    List<FriendWindow.LocalUserFriendData> friendList;
    public GameObject cardPrefabHolder;

    public GameObject windowDisplay;

    public void parse_fr_json_data(string input)
    {
        // The list is replaced before the empty check, so empty input leaves an empty list and
        // get_friend_data goes straight to the battle.
        friendList = new List<FriendWindow.LocalUserFriendData>();
        if (string.IsNullOrEmpty(input))
        {
            return;
        }

        SimpleJSON.JSONNode node = SimpleJSON.JSON.Parse(input);
        int ctr = 0;
        // Entries are read by index until the first one with an empty userID, so any entries after
        // a blank one are never read.
        while (!string.IsNullOrEmpty(node["friendList"][ctr]["userID"]))
        {
            // Tanks more than 14 levels above the player's first general are skipped: with a
            // general at level 10, a level 24 tank is kept (24 - 10 = 14) and a level 25 tank is
            // not; lower-level tanks always pass.
            if (node["friendList"][ctr]["tankLevel"].AsInt - UserData.generals[0].level < 15)
            {
                friendList.Add(
                    new FriendWindow.LocalUserFriendData
                    {
                        userID = node["friendList"][ctr]["userID"].Value,
                        tankID = node["friendList"][ctr]["tankID"].Value,
                        tankLevel = node["friendList"][ctr]["tankLevel"].AsInt,
                        lastLoginTime = node["friendList"][ctr]["timeStamp"].Value,
                        lastUsedTime = node["friendList"][ctr]["lastUsedTimeStamp"].AsInt
                    }
                    );
            }

            ctr++;
        }
    }


    IEnumerator get_friend_data()
    {
        WCFServerConnection.GetUserFriendData();
        // Polls once per frame until the connection clears gettingFrData; only then is
        // curUserFriendData read.
        while (WCFServerConnection.gettingFrData)
        {
            yield return null;
        }

        parse_fr_json_data(WCFServerConnection.curUserFriendData);   
        
        if(friendList != null && friendList.Count > 0)
        {
            windowDisplay.SetActive(true);
            display_friend_ui();
        }
        else
        {
            start_battle_sequence();
        }
    }
    
    public void start_battle_sequence()
    {        
        if (AmazonCognitoServices.developerBuild == false)
        {
            UserData.oil.curResourceCount -= GameData.resourceToUse;
        }

        CombatResultScreen.battleName = CombatInitializer.curData.name;
        sceneSwapper.switch_to_combat_scene();
        gameObject.SetActive(false);
    }

    public void skip_friend_select()
    {
        // Clears PlayerLogic.friendTankData before starting, so a skip leaves no friend tank set
        // from an earlier choice.
        PlayerLogic.friendTankData = null;
        start_battle_sequence();
    }

    void clear_display()
    {
        for (int i = 0; i < cardPrefabHolder.transform.childCount; i++)//Just to make sure that we destroy all children in the UI box
        {
            // Destroy is deferred to the end of the frame, so childCount does not shrink while the
            // loop runs and every index stays valid.
            Destroy(cardPrefabHolder.transform.GetChild(i).gameObject);
        }
    }

    void display_friend_ui()
    {
        clear_display();

        for (int i = 0; i < friendList.Count; i++)
        {
            GameObject newCard = Instantiate(friendCardPrefab);
            newCard.transform.SetParent(cardPrefabHolder.transform);
            newCard.GetComponent<FriendDisplay>().initialize_friend_battle_display(friendList[i], this); //Initialize Data
            // SetParent keeps the world transform by default, which can change the card's local
            // scale under a scaled parent, so it is reset to one here.
            newCard.transform.localScale = new Vector3(1, 1, 1);
        }
    }

    void OnEnable()
    {
        // Runs on each enable, so every opening of the window fetches and filters the list anew.
        StartCoroutine(get_friend_data());
    }
}
