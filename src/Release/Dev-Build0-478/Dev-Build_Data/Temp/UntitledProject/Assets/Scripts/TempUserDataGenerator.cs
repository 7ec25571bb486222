/*
 * Seeds the static UserData store with a fresh starting profile, using resource values set in the
 * inspector and a DeckData asset. create_user_data resets the resources and every profile
 * collection, then builds one general from the deck's modified data, equipped with a new tank for
 * each listed unit. create_user_data_test first runs create_user_data, then replaces that
 * general's level and equipment with 15 randomly chosen units at a given level.
 */
using UnityEngine;
using System.Collections.Generic;

public class TempUserDataGenerator : MonoBehaviour
{
    public bool testScene = true;
    // copied info
    public UserData.ResourceTracker oil;
    public UserData.ResourceTracker steel;
    public UserData.ResourceTracker currency;
    public UserData.ResourceTracker gem;
    /// <summary>
    /// When true, each starting unit is also added to the owned tank list as its own separate
    /// create_new_tank result.
    /// </summary>
    public bool createList = false;
    // important info

    public DeckData playerDeckData;
    public UnitData[] unitDataList;

    public void create_user_data()
    {
        UserData.saveFileVer = 0;
        UserData.oil = oil;
        UserData.metal = steel;
        UserData.currency = currency;
        UserData.cores = gem;
        UserData.itemFailStacks = 0;
        // instantiate the default data
        UserData.maxCardLimit = playerDeckData.maxTankCost;
        UserData.GeneralData generalData = new UserData.GeneralData();
        UserData.tankList = new List<UserData.TankSaveData>();
        UserData.mainDeckNum = 0;
        UserData.tankCostLimit = 20;
        UserData.mailBoxData = new List<MailBoxData>();
        // Editing the generalData based on the beginning user profile 
        generalData.generalID = playerDeckData.modifiedDeckData.genName;
        Debug.Log(generalData.generalID);
        generalData.level = playerDeckData.modifiedDeckData.genLevel;
        // Clamps the general's level to at least 1, so a genLevel of 0 becomes 1. The tanks below
        // still receive the raw genLevel.
        if (generalData.level < 1)
        {
            generalData.level = 1;
        }

        generalData.equippedAbilityRef = new int[2];
        // -1 marks both ability slots as empty.
        generalData.equippedAbilityRef[0] = -1;
        generalData.equippedAbilityRef[1] = -1;
   
        generalData.equippedSaveData = new List<UserData.TankSaveData>();
        List<DeckData.UnitEntry> unitIDList = playerDeckData.modifiedDeckData.unitIDList;
        for (int i = 0; i < unitIDList.Count; i++)
        {
            generalData.equippedSaveData.Add(UserData.create_new_tank(unitIDList[i].unitID, playerDeckData.modifiedDeckData.genLevel));
            if (createList)
            {
                UserData.tankList.Add(UserData.create_new_tank(unitIDList[i].unitID, playerDeckData.modifiedDeckData.genLevel));
            }
        }
        // creates the factorySlots list
        UserData.factorySlots = new List<UserData.FactoryConstState>();
        // instantiate resource tiles
        UserData.tileResources = new List<UserData.TileResourceGain>();
        // instantiate general data
        UserData.generals = new List<UserData.GeneralData>();
        UserData.generals.Add(generalData);
        UserData.initialize_item_slots();
        UserData.tileClearList = new List<UserData.MapSaveProgress>();
        // Allocates MAX_SCOUTING_SLOT (5) default entries rather than an empty list.
        UserData.scoutingList = new UserData.ScoutSaveData[GameData.MAX_SCOUTING_SLOT];
    }

    // --------- THIS IS FOR TESTING PURPOSE
    public void create_user_data_test(int unitLevel)
    {
        create_user_data();
        // The edits go to tempGen and are stored back into generals[0] after the loop.
        UserData.GeneralData tempGen = UserData.generals[0];
        tempGen.level = unitLevel;
        tempGen.equippedSaveData = new List<UserData.TankSaveData>();
        for (int i = 0; i < 15; i++)
        {
            // With integer arguments Random.Range excludes the upper bound, so any index from 0 to
            // Length - 1 can be chosen and repeats are possible. unitDataList must not be empty.
            tempGen.equippedSaveData.Add(UserData.create_new_tank(unitDataList[UnityEngine.Random.Range(0, unitDataList.Length)].name, unitLevel));
        }
        UserData.generals[0] = tempGen;
    }
}
