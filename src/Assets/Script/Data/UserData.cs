/*
 * Holds the player's game state in static fields and moves it between memory, a local settings
 * file, JSON save strings and a compact binary form used for invasions. load_save_file_JSON
 * rebuilds tanks, generals with their decks, resources, tiles, factory slots, items, mail,
 * scouting and lifetime counters from a SimpleJSON tree. convert_save_file_S_JSON writes the same
 * keys back, so the two must change together. Gameplay helpers add tanks and items, roll item
 * attributes and apply capped resource changes, calling out to achievement, mailbox and cloud save
 * code. Some state needs a setup call before use: the three item lists, the tile dictionary and
 * the scouting array all start out null.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;
using System.IO;

public class UserData {
    /// <summary>
    /// Number of item slots every tank gets. create_new_tank, add_tanks and the loaders size the
    /// items array with it, but convert_save_file_S_JSON addresses slots 0, 1 and 2 by hand, so
    /// that writer matches it only while it is 3.
    /// </summary>
    public static int NUMITEMS = 3;

    //General
    public static bool maginotCleared = false;
    /// <summary>
    /// Kept as the raw string from the save and written back unchanged; a null value is saved as
    /// "NULL" and marks the save as having nulls, which stops the TempData.txt copy.
    /// </summary>
    public static string lastLoginTime = string.Empty;
    /// <summary>
    /// Holds no value of its own: reads and writes go straight through to
    /// OVTutorialSystem.tutorialSystemMessage, so both names always see the same text.
    /// </summary>
    public static string miscTriggerMessage { get { return OVTutorialSystem.tutorialSystemMessage; } set { OVTutorialSystem.tutorialSystemMessage = value; } }
    /// <summary>
    /// Written into each save under userEmail, but load_save_file_JSON never assigns it; only
    /// get_user_email reads the saved value back out of a raw save.
    /// </summary>
    public static string userEmail = "player@mail.example";
    public static string userName = string.Empty;
    public static bool gameStartSignal = false;
    /// <summary>
    /// Starts at -1, and nothing in this class assigns it.
    /// </summary>
    public static int playerID = -1;
    public static string combatNameRef = string.Empty;
    public static bool tutorialActive = true;

    /// <summary>
    /// Of the flags below, detailedData, clickDropEnabled, enableDeveloperProgress and
    /// enableBarView are the ones load_user_option and save_user_option keep in setting.txt; the
    /// rest are runtime state only.
    /// </summary>
    public static bool detailedData = false;
    public static bool gamePaused = false;
    public static bool clickDropEnabled = false;
    public static bool resetData = false;
    public static bool loggedIn = false;
    public static bool enableDeveloperProgress = false;
    public static bool enableBarView = false;

    public enum LanguageSupported : int { ENG = 0, KOR = 1, CHI = 2, JAP = 3 };
    public static LanguageSupported curLanguage = LanguageSupported.ENG;
    public static bool userDataLoaded = false;

    //Unit, Item and General Structures
    public struct ItemAttribute
    {
        /// <summary>
        /// One of GameData.ATTRIBUTE_ID_LIST. The roll helpers keep each ID at most once per item
        /// and raise stackCount on a repeat roll instead of adding a second entry.
        /// </summary>
        public string attributeID;
        public int stackCount;
    }

    /// <summary>
    /// One item instance, held in a tank slot or in one of the three inventory lists; being a
    /// struct, it is copied whenever read from a list or array.
    /// </summary>
    public struct ItemData
    {
        /// <summary>
        /// The value "000000" marks an empty slot throughout this class; the loaders and the saver
        /// test for it before touching the other fields, which stay at their defaults for empty
        /// slots.
        /// </summary>
        public string itemID;
        /// <summary>
        /// Also the cap on distinct attributes: the roll helpers add a new attribute ID only while
        /// the list is shorter than this value.
        /// </summary>
        public int itemRarity;
        public int upgradeCount;
        /// <summary>
        /// Null in empty slots made by create_new_tank, add_tanks or the loaders' empty marker, so
        /// code reading Count checks itemID first.
        /// </summary>
        public List<ItemAttribute> itemAttributes;
    }

    /// <summary>
    /// One tank. The same struct is used in tankList, inside a general's deck, in scouting slots
    /// and for invasion data, where only tankID and level are filled.
    /// </summary>
    public struct TankSaveData
    {
        public string tankID;
        public int level;
        public int experience;
        public bool tankDestroyed;
        /// <summary>
        /// The project's CustomTimeStruct, which the JSON code splits into separate year, month,
        /// day, hour, minute and second keys.
        /// </summary>
        public CustomTimer.CustomTimeStruct repairFinishedTime;
        /// <summary>
        /// Length NUMITEMS when created here. Being an array, plain copies of the struct share it;
        /// create_duplicate_copy is the path that clones it.
        /// </summary>
        public ItemData[] items;
    }

    /// <summary>
    /// Purchased charges for one ability of a general, listed in GeneralData.abilityStorage and
    /// saved as abilityID plus currentChargeCount.
    /// </summary>
    public struct GeneralAbilityStorageData
    {
        public string abilityID;
        public int currentChargeCount;
    }

    /// <summary>
    /// A general and its deck. Because generals is a List of this struct, changing a scalar field
    /// needs a copy, change and write back (see replace_player_deck), while adding to
    /// equippedSaveData works in place because the list is a reference.
    /// </summary>
    public struct GeneralData
    {
        public string generalID;
        public int level;
        public int experience;
        public List<TankSaveData> equippedSaveData;
        /// <summary>
        /// Two ability references; the saver writes entries 0 and 1 and the loader always allocates
        /// exactly two.
        /// </summary>
        public int[] equippedAbilityRef;
        public List<GeneralAbilityStorageData> abilityStorage;  //charges bought for the general's abilities
    }

    //Scouting
    public struct ScoutSaveData
    {
        /// <summary>
        /// Tank, item and date details are saved and loaded only when state is above 2; for lower
        /// states only the state number survives a save.
        /// </summary>
        public int state;
        public TankSaveData tankData;
        public CustomTimer.CustomTimeStruct dateDeployed;
        public CustomTimer.CustomTimeStruct dateReturn;
        /// <summary>
        /// Resets one slot to state 0 with a blank tank and both dates set to the current UTC time;
        /// the blank tank has a null items array until save_scouting_data fills it.
        /// </summary>
        public void initialize_data()
        {
            state = 0;
            tankData = new TankSaveData();
            dateDeployed = new CustomTimer.CustomTimeStruct(DateTime.UtcNow);
            dateReturn = new CustomTimer.CustomTimeStruct(DateTime.UtcNow);
        }
    }

    /// <summary>
    /// Written into each save and then raised by one in convert_save_file_S_JSON;
    /// load_save_file_JSON reads it back and uses 0 when the key is absent.
    /// </summary>
    public static int saveFileVer = 0;
    public static int maxCardLimit = 10;
	public static int tankCostLimit = 60;
    /// <summary>
    /// Null until load_scouting_data runs, which always sizes it to GameData.MAX_SCOUTING_SLOT;
    /// save_scouting_data reads its Length, so it needs that load first.
    /// </summary>
    public static ScoutSaveData[] scoutingList;

    /// <summary>
    /// The player's free tanks, those not equipped to any general. add_tank_to_collection caps it
    /// at 50, and equip_tanks and unequip_tanks move entries between here and a deck.
    /// </summary>
    public static List<TankSaveData> tankList = new List<TankSaveData>();
    /// <summary>
    /// Tank IDs obtained at least once, in first-seen order. CheckTankObtained adds to it, and the
    /// save writes it as tank_history with a count.
    /// </summary>
    protected static List<string> tankObtainedHistory = new List<string>();
    public static List<string> TankObtainedHistory { get { return tankObtainedHistory; } }
    /// <summary>
    /// Index into generals of the deck replace_player_deck rewrites; saved and loaded under the key
    /// spelled "mainDecNum".
    /// </summary>
    public static int mainDeckNum = 0;
    public static List<GeneralData> generals = new List<GeneralData>();
    /// <summary>
    /// The last tank passed through add_tank_to_collection within its cap, kept so
    /// show_unit_animation can run the display step later.
    /// </summary>
    static TankSaveData lastObtainedTank;

    //Resource Tracker
    [System.Serializable]
    public struct ResourceTracker {
        /// <summary>
        /// Current amount of one resource; add_resource keeps it at or below maxResourceCount only
        /// when a positive cap is set.
        /// </summary>
        public int curResourceCount;
        /// <summary>
        /// Zero or less means no cap in add_resource. Only curResourceCount is saved and loaded by
        /// this class, so the cap has to be set elsewhere.
        /// </summary>
        public int maxResourceCount;
    }
    /// <summary>
    /// SUPPLY is stored in the field named cores, and its JSON keys use the word Supply.
    /// </summary>
    public enum ResourceType : int { OIL = 0, METAL = 1, CURRENCY = 2, SUPPLY = 3, BLUEPRINT = 4 };
    /// <summary>
    /// Struct fields, so add_resource copies one out, changes the copy and assigns it back;
    /// changing a copy alone would not touch these.
    /// </summary>
    public static ResourceTracker oil, metal, currency, cores, blueprint;

    //Enemy Progress Tracker
    public struct CardCollectionData
    {
        /// <summary>
        /// One list per tank class.
        /// </summary>
        public List<TankSaveData> lightTank;
        public List<TankSaveData> mediumTank;
        public List<TankSaveData> heavyTank;
        public List<TankSaveData> tankDestroyers;
        public List<TankSaveData> artillery;
    }
    /// <summary>
    /// Instance fields, unlike the rest of the class; no code in this class reads or writes them.
    /// </summary>
    public CardCollectionData observedTankList;
    public CardCollectionData collectedTankList;

    //Tile Progress Tracker
    public struct MapSaveProgress {
        /// <summary>
        /// clearProgress starts at 0 when save_new_tile adds a map.
        /// </summary>
        public string mapID;
        public int clearProgress;
    }
    /// <summary>
    /// Saved list of map progress. load_save_file_JSON rebuilds it but not tileClearDictionary, so
    /// initialize_tile_clear_dictionary must run after a load.
    /// </summary>
    public static List<MapSaveProgress> tileClearList = new List<MapSaveProgress>();
    /// <summary>
    /// Null until initialize_tile_clear_dictionary. It holds struct copies, so later changes to
    /// tileClearList entries do not show in it.
    /// </summary>
    public static Dictionary<string, MapSaveProgress> tileClearDictionary;

    //Invasion Implementation
    public struct Invader
    {
        /// <summary>
        /// receive_invasion fills invadedName and invadedGeneral only; tileName is left for the
        /// caller.
        /// </summary>
        public string tileName;
        public string invadedName;
        public GeneralData invadedGeneral;
    }
    public static List<Invader> invaders = new List<Invader>();

    //Factory Implementation
    public struct FactoryConstState
    {
        /// <summary>
        /// slotState and constType are saved as their integer values and cast back on load, so the
        /// enum numbering must stay stable across versions of the save.
        /// </summary>
        public ConstructionSlot.SlotState slotState;
        public ConstructionWindow.ConstructionType constType;
        public CustomTimer.CustomTimeStruct startTime;
        public CustomTimer.CustomTimeStruct endTime;
        /// <summary>
        /// Saves without this field load it as the current UTC time.
        /// </summary>
        public CustomTimer.CustomTimeStruct adAvailableTime;
        /// <summary>
        /// Null when the slot holds no tank; saved as an empty string and read back as null.
        /// </summary>
        public string droppedTank;
    }
    /// <summary>
    /// Saved and loaded under numberOfFactorySlots and factorySlotList, one entry per slot in list
    /// order.
    /// </summary>
    public static List<FactoryConstState> factorySlots = new List<FactoryConstState>();

    //Tile Resource Implementation
    public struct TileResourceGain
    {
        /// <summary>
        /// Identifies the tile by name; the start and end times are saved field by field.
        /// </summary>
        public string tileName;
        public CustomTimer.CustomTimeStruct startTime;
        public CustomTimer.CustomTimeStruct endTime;
    }
    public static List<TileResourceGain> tileResources = new List<TileResourceGain>();

    //Item Implementation
    static List<ItemData> offensiveItems = null;
    /// <summary>
    /// These and offensiveItems start null; initialize_item_slots or load_save_file_JSON must
    /// create them before add_item, fetch_item, item_count or the save run.
    /// </summary>
    static List<ItemData> defensiveItems = null;
    static List<ItemData> mobilityItems = null;
    /// <summary>
    /// The properties hand out the live lists, so a caller that adds or removes entries changes the
    /// player's inventory directly.
    /// </summary>
    public static List<ItemData> OffensiveItems { get { return offensiveItems; } }
    public static List<ItemData> DefensiveItems { get { return defensiveItems; } }
    public static List<ItemData> MobilityItems { get { return mobilityItems; } }
    /// <summary>
    /// Saved and loaded as a plain number; nothing in this class changes it.
    /// </summary>
    public static int itemFailStacks = 0;

    //Credits Implementation
    public static List<string> playedEvents = new List<string>();

    //Tutorial Structure Implementation
    public static bool tutorialPlayed = false;
    /// <summary>
    /// None of the tutorial booleans are part of the JSON save built by convert_save_file_S_JSON.
    /// </summary>
    public static bool dragDropTutorialPlayed = false;
    public static bool lieutenantTutorialPlayed = false;
    public static bool lieutenantTutorialEnd = false;
    public static bool unitAbilityTutorialPlayed = false;
    public static bool unitAbilityTutorialEnd = false;
    public static bool characterSelectionStarted = false;
    public static bool characterSelectionComplete = false;

    //Achievements
    public static List<string> clearedAchievementList = new List<string>();
    /// <summary>
    /// Built from clearedAchievementList by set_achievement_cleared_dictionary, with each ID as
    /// both key and value, for lookups by ID.
    /// </summary>
    public static Dictionary<string, string> clearedIDDictionary = new Dictionary<string,string>();
    public static List<string> clearedAchivementTemp = new List<string>();

    //MailBox
    public static List<MailBoxData> mailBoxData = new List<MailBoxData>();

    //Lifetime Statistics
    public static int totalTilesDefeated = 0;
    /// <summary>
    /// These totals are saved by save_life_time_data and restored by load_life_time_data, except
    /// totalLeaderboardVictory, which neither method touches.
    /// </summary>
    public static int totalBattleVictory = 0;
    public static int totalBattleDefeated = 0;
    public static int totalLeaderboardVictory = 0;
    public static int totalInvCount = 0;
    public static int totalConstructionCount = 0;
    public static int totalUpgradeCount = 0;

    /// <summary>
    /// Collected totals grow by the part of a positive amount that fit under the cap in
    /// add_resource.
    /// </summary>
    public static int totalOilCollected = 0;
    public static int totalMetalCollected = 0;
    public static int totalCurrencyCollected = 0;
    public static int totalCoreCollected = 0;
    public static int totalBlueprintCollected = 0;

    /// <summary>
    /// add_resource adds zero or negative amounts here unchanged, so spending moves these totals
    /// below zero; spending 30 oil adds -30 to totalOilUsed.
    /// </summary>
    public static int totalOilUsed = 0;
    public static int totalMetalUsed = 0;
    public static int totalCurrencyUsed = 0;
    public static int totalCoreUsed = 0;
    public static int totalBlueprintUsed = 0;

    /// <summary>
    /// totalUnitCollectionCount rises in add_tank_to_collection and totalItemCollectionCount in
    /// add_item; the save stores them as totalUnitsCollected and totalItemsCollected.
    /// </summary>
    public static int totalUnitCollectionCount = 0;
    public static int totalItemCollectionCount = 0;
    public static int totalDaysPlayedCount = 0;
    public static int totalBossDefeated = 0;

    //Daily Statistics
    public static int dailyAchievementClearCount = 0;
    /// <summary>
    /// The daily counters are not written by the JSON save in this class.
    /// </summary>
    public static int dailyBattleCount = 0;
    public static int dailyInvCount = 0;
    public static int dailyConstructionCount = 0;
    public static int dailyUpgradeCount = 0;

    /// <summary>
    /// Reads setting.txt from the persistent data folder as tag and value line pairs, or creates
    /// the file with defaults when it does not exist. Unrecognized lines are skipped, so the four
    /// tags can appear in any order.
    /// </summary>
    public static void load_user_option()
    {
        string path = Application.persistentDataPath + "/setting.txt";

        if (System.IO.File.Exists(path))
        {
            using (StreamReader reader = File.OpenText(path))
            {
                // Counts loop passes; each pass consumes either a recognized tag with its value
                // line or one unrecognized line, and reading stops after 20 passes.
                int lineCtr = 0;
                string valRead = reader.ReadLine();

                // Stops at the "#" terminator, at a blank line or at the pass cap. At end of file
                // ReadLine returns null, which matches neither text test, so the counter ends the
                // loop then.
                while (valRead != "#" && valRead != string.Empty && lineCtr < 20)
                {
                    if (valRead == "#DETAILEDDATA")
                    {
                        // The line after a tag is its value; anything other than exactly "true"
                        // turns the option off.
                        valRead = reader.ReadLine();

                        if (valRead == "true")
                        {
                            detailedData = true;
                        }
                        else
                        {
                            detailedData = false;
                        }
                    }

                    if (valRead == "#CLICKDROP")
                    {
                        valRead = reader.ReadLine();

                        if (valRead == "true")
                        {
                            clickDropEnabled = true;
                        }
                        else
                        {
                            clickDropEnabled = false;
                        }
                    }

                    if (valRead == "#DEVELOPER")
                    {
                        valRead = reader.ReadLine();

                        if (valRead == "true")
                        {
                            enableDeveloperProgress = true;
                        }
                        else
                        {
                            enableDeveloperProgress = false;
                        }
                    }

                    if (valRead == "#BARVIEW")
                    {
                        valRead = reader.ReadLine();

                        if (valRead == "true")
                        {
                            enableBarView = true;
                        }
                        else
                        {
                            enableBarView = false;
                        }
                    }

                    // After a tag match valRead holds the value line, which matches no tag, so
                    // this read moves on to the next tag.
                    lineCtr++;
                    valRead = reader.ReadLine();
                }
            }
        }
        else
        {
            // First run: write the default settings, ending with the "#" terminator the reader
            // stops at.
            using (StreamWriter writer = File.CreateText(path))
            {
				writer.WriteLine("#DETAILEDDATA");
				writer.WriteLine("true");
                // Only detailedData and clickDropEnabled are set in memory here; the #DEVELOPER
                // and #BARVIEW defaults written to the file take effect from the next
                // load_user_option call.
                detailedData = true;

				writer.WriteLine("#CLICKDROP");
				writer.WriteLine("false");

                writer.WriteLine("#DEVELOPER");
                writer.WriteLine("true");

                writer.WriteLine("#BARVIEW");
                writer.WriteLine("true");

                writer.WriteLine("#");
                clickDropEnabled = false;
            }
        }
    }

    /// <summary>
    /// Rewrites setting.txt from the current flags in the tag and value layout load_user_option
    /// reads, replacing the whole file each time.
    /// </summary>
    public static void save_user_option()
    {
        string path = Application.persistentDataPath + "/setting.txt";

        using (StreamWriter writer = File.CreateText(path))
        {
			writer.WriteLine("#DETAILEDDATA");
			if (detailedData)
			{
				writer.WriteLine("true");
			}
			else
			{
				writer.WriteLine("false");
			}

			writer.WriteLine("#CLICKDROP");
			if (clickDropEnabled)
			{
				writer.WriteLine("true");
			}
			else
			{
				writer.WriteLine("false");
			}

            writer.WriteLine("#DEVELOPER");
            if (enableDeveloperProgress)
            {
                writer.WriteLine("true");
            }
            else
            {
                writer.WriteLine("false");
            }

            writer.WriteLine("#BARVIEW");
            if (enableBarView)
            {
                writer.WriteLine("true");
            }
            else
            {
                writer.WriteLine("false");
            }

            writer.WriteLine("#");
        }
    }

    /// <summary>
    /// Returns true if tankID is already in the history. Otherwise returns false and, when
    /// addTankToHistory is set, records it, so a first call with true returns false and a repeat
    /// call returns true.
    /// </summary>
    public static bool CheckTankObtained(string tankID, bool addTankToHistory)
    {
        if (tankObtainedHistory.Contains(tankID))
        {
            return true;
        }
        else if (addTankToHistory && !tankObtainedHistory.Contains(tankID))
        {
            tankObtainedHistory.Add(tankID);
        }

        return false;
    }

    /// <summary>
    /// Rebuilds the main deck from newDeck: each unitID entry is expanded into unitCount fresh
    /// level 1 tanks, so entries (A, 2) and (B, 1) give tanks A, A, B. The old deck tanks are
    /// dropped, not returned to tankList.
    /// </summary>
    public static void replace_player_deck(DeckData newDeck)
    {
        List<TankSaveData> newTankDataList = new List<TankSaveData>();

        for (int ctrA = 0; ctrA < newDeck.modifiedDeckData.unitIDList.Count; ctrA++)
        {
            for (int ctrB = 0; ctrB < newDeck.modifiedDeckData.unitIDList[ctrA].unitCount; ctrB++)
            {
                newTankDataList.Add(create_new_tank(newDeck.modifiedDeckData.unitIDList[ctrA].unitID, 1));
            }
        }

        // generals holds structs, so the entry is copied out, changed and written back; assigning
        // a field on generals[mainDeckNum] directly would not compile.
        GeneralData data = generals[mainDeckNum];
        data.equippedSaveData = newTankDataList;
        data.generalID = newDeck.modifiedDeckData.genName;
        data.level = newDeck.modifiedDeckData.genLevel;
        generals[mainDeckNum] = data;
    }

    /// <summary>
    /// Builds a tank with zero experience, not destroyed, repair time set to now and NUMITEMS empty
    /// slots; it does not add the tank to any list.
    /// </summary>
    public static TankSaveData create_new_tank(string inputID, int level)
    {
		TankSaveData newTank = new TankSaveData();

        newTank.tankID = inputID;
        newTank.level = level;
        newTank.tankDestroyed = false;
        // Repair time is the current UTC time rather than the all-zero default a bare struct would
        // hold.
        newTank.repairFinishedTime = CustomTimer.convert_to_my_structure(DateTime.UtcNow);

        newTank.items = new ItemData[NUMITEMS];
        for (int i = 0; i < NUMITEMS; i++)
        {
            // Only itemID is set; the other fields of each empty slot, including itemAttributes,
            // stay at their defaults.
            newTank.items[i].itemID = "000000";
        }

        return newTank;
    }

    /// <summary>
    /// Copies every field and clones the items array so slot changes on the copy leave the source
    /// alone. Array.Clone is shallow: each ItemData is copied, but its itemAttributes list is still
    /// shared with the source.
    /// </summary>
    public static TankSaveData create_duplicate_copy(TankSaveData input)
    {
        return new TankSaveData
        {
            level = input.level,
            repairFinishedTime = input.repairFinishedTime,
            tankDestroyed = input.tankDestroyed,
            tankID = input.tankID,
            experience = input.experience,
            items = (ItemData[])input.items.Clone()
        };
    }

    /// <summary>
    /// Short form with no display override, no animation and no save.
    /// </summary>
    public static void add_tank_to_collection(TankSaveData inputTankData) { add_tank_to_collection(inputTankData, false, false, false); }

    /// <summary>
    /// Adds the tank to tankList while it holds fewer than 50, raising the unit total and its
    /// achievement; at 50 or more it goes to the mailbox instead. A cloud save follows whenever
    /// saveRequired is set, in either case.
    /// </summary>
    public static void add_tank_to_collection(TankSaveData inputTankData, bool overrideDisplay, bool showAnimation, bool saveRequired)
    {
        if (tankList.Count < 50)
        {
            tankList.Add(inputTankData);
            totalUnitCollectionCount++;
            AchievementData.update_achievement(AchievementData.AchieveType.CHARACTERS, totalUnitCollectionCount);
            lastObtainedTank = inputTankData;

            if (showAnimation)
            {
                // Setting unitObtainedData shows the new card screen for a tank not seen before,
                // or for any tank when overrideDisplay is set. This call also records the ID in
                // the history, which only happens when showAnimation is true.
                if (!CheckTankObtained(inputTankData.tankID, true) || overrideDisplay)
                {
                    NewCardObtainedScreen.unitObtainedData = UnitDictionary.unitDictionaryRef.get_unit_data(inputTankData.tankID);
                }
            }
        }
        else
        {
            // Overflow path: the tank is not added, and the mailbox receives only its ID and
            // level, so experience and items are not carried over.
            MailBox.receive_mail("Tank Collection Overflow", string.Empty, inputTankData.tankID, inputTankData.level, saveRequired);
        }

        if (saveRequired)
        {
            AmazonCognitoServices.SavePlayerData(true);
        }
    }

    /// <summary>
    /// The display step of add_tank_to_collection, run later for lastObtainedTank; it also records
    /// that tank in the history.
    /// </summary>
    public static void show_unit_animation(bool overrideNewUnitChecker)
    {
        if (!CheckTankObtained(lastObtainedTank.tankID, true) || overrideNewUnitChecker)
        {
            NewCardObtainedScreen.unitObtainedData = UnitDictionary.unitDictionaryRef.get_unit_data(lastObtainedTank.tankID);
        }
    }

    /// <summary>
    /// Returns independent copies of up to numOfEntries tanks starting at startingVal, clipped at
    /// the list end: start 8 and count 5 on a list of 10 yields indexes 8 and 9. A start at or past
    /// the end yields an empty list.
    /// </summary>
    public static List<TankSaveData> get_tank_list_copy(List<TankSaveData> inputList, int startingVal, int numOfEntries)
    {
        List<TankSaveData> returnList = new List<TankSaveData>();

        for (int i = startingVal; i < (startingVal+numOfEntries) && i < inputList.Count; i++ )
        {
            returnList.Add(create_duplicate_copy(inputList[i]));
        }

        return returnList;
    }

    /// <summary>
    /// Unlike add_tank_to_collection, adds straight to tankList with no cap, counters, achievements
    /// or history, and leaves repairFinishedTime at its zero default.
    /// </summary>
    public static void add_tanks(string tankID)
    {
		TankSaveData newTank = new TankSaveData();

        newTank.tankID = tankID;
        newTank.level = 1;
        newTank.tankDestroyed = false;
        newTank.experience = 0;

        newTank.items = new ItemData[NUMITEMS];
        for (int i = 0; i < NUMITEMS; i++)
        {
            newTank.items[i].itemID = "000000";
        }

        tankList.Add(newTank);
    }

    /// <summary>
    /// Same as the one-argument form, with the level given.
    /// </summary>
    public static void add_tanks(string tankID, int level)
    {
		TankSaveData newTank = new TankSaveData();

        newTank.tankID = tankID;
        newTank.level = level;
        newTank.tankDestroyed = false;
        newTank.experience = 0;

        newTank.items = new ItemData[NUMITEMS];
        for (int i = 0; i < NUMITEMS; i++)
        {
            newTank.items[i].itemID = "000000";
        }

        tankList.Add(newTank);
    }

    /// <summary>
    /// Moves the tank at tankToEquip from tankList to the end of the deck at deckRef; later
    /// tankList entries shift down one index. No deck size limit is checked here.
    /// </summary>
    public static void equip_tanks(int tankToEquip, int deckRef)
    {
        generals[deckRef].equippedSaveData.Add(tankList[tankToEquip]);
        tankList.RemoveAt(tankToEquip);
    }

    /// <summary>
    /// Reverse of equip_tanks: the deck tank is appended to the end of tankList, not returned to
    /// its old position.
    /// </summary>
    public static void unequip_tanks(int tankRef, int deckRef)
    {
        tankList.Add(generals[deckRef].equippedSaveData[tankRef]);
        generals[deckRef].equippedSaveData.RemoveAt(tankRef);
    }
    
    /// <summary>
    /// Number of attribute rolls an item gets. With a per-tier value of 2, a tier 3 item with 1
    /// upgrade gets (3 - 1) * 2 + 1 = 5 rolls, and a tier 1 item with no upgrades gets 0.
    /// </summary>
    public static int calc_attribute_count(int tier, int upgrade)
    {
        return ((tier - 1) * GameData.ATTRIBUTE_PER_TIER) + upgrade;
    }

    /// <summary>
    /// Resets an item to its template: itemID becomes the template's itemName, upgrades go to 0 and
    /// rarity to the template tier. Existing attributes are kept as they are.
    /// </summary>
    public static ItemData convert_different_item(ItemData itemData)
    {
		Item itemTemplate = ItemDictionary.curItemDictionary.find_item_by_ID(itemData.itemID);
        itemData.itemID = itemTemplate.itemName;
        itemData.upgradeCount = 0;
        itemData.itemRarity = itemTemplate.itemTier;
		return itemData;
    }

    /// <summary>
    /// Rolls one attribute onto the item and counts one upgrade. The ref parameter is what lets the
    /// raised upgradeCount reach the caller's copy; the attribute list itself is shared either way.
    /// </summary>
    public static void add_item_attribute(ref ItemData itemRef)
    {
        int attributeCount = itemRef.itemAttributes.Count;

        if (attributeCount < itemRef.itemRarity) //if has space for more attributes
        {
            // Unity's integer Random.Range excludes its upper bound, so every index of
            // ATTRIBUTE_ID_LIST can be picked and none past it.
            string attributeID = GameData.ATTRIBUTE_ID_LIST[UnityEngine.Random.Range(0, GameData.ATTRIBUTE_ID_LIST.Length)];
            int index = itemRef.itemAttributes.FindIndex(x => x.attributeID == attributeID);

            // A repeat roll of an existing ID raises its stackCount instead of adding a second
            // entry, so the distinct count can stay below the cap.
            if (index >= 0) //Check if Attribute already exists on Item
            {
                ItemAttribute check = itemRef.itemAttributes[index];
                check.stackCount += 1;
                itemRef.itemAttributes[index] = check;
            }
            else
            {
                ItemAttribute itemAttribute = new ItemAttribute();
                itemAttribute.attributeID = attributeID;
                itemAttribute.stackCount = 1;
                itemRef.itemAttributes.Add(itemAttribute);
            }
        }
        else //Does not have enough space and MUST merge the attributes
        {
            // Once the cap is reached the roll ignores ATTRIBUTE_ID_LIST and stacks onto a random
            // existing entry; with rarity 2 and attributes X and Y, it adds to X or Y.
            int randRef = UnityEngine.Random.Range(0, itemRef.itemAttributes.Count);
            ItemAttribute check = itemRef.itemAttributes[randRef]; //Stack onto a random existing attribute
            check.stackCount += 1;
            itemRef.itemAttributes[randRef] = check;
        }

        itemRef.upgradeCount++;
    }

    /// <summary>
    /// Builds a fresh ItemData from a template and rolls calc_attribute_count(tier, 0) attributes
    /// by the same rules as add_item_attribute. The itemID is the template object's name. The item
    /// is returned, not added to any inventory list.
    /// </summary>
    public static ItemData create_new_item(Item item)
    {
        int attribCount = 0;
        ItemData newItem = new ItemData { itemID = item.name, itemAttributes = new List<ItemAttribute>(), itemRarity = item.itemTier, upgradeCount = 0 };
        // upgradeCount is 0 here, so the roll count comes from the tier alone, and tier 1 or lower
        // gives no rolls.
        attribCount = calc_attribute_count(item.itemTier, newItem.upgradeCount);

        for (int i = 0; i < attribCount; i++)
        {
            int attribSize = newItem.itemAttributes.Count;

            if (attribSize < item.itemTier)
            {
                string attributeID = GameData.ATTRIBUTE_ID_LIST[UnityEngine.Random.Range(0, GameData.ATTRIBUTE_ID_LIST.Length)];
                int index = newItem.itemAttributes.FindIndex(x => x.attributeID == attributeID);

                if (index >= 0) //Check if Attribute already exists on Item
                {
                    ItemAttribute check = newItem.itemAttributes[index];
                    check.stackCount += 1;
                    newItem.itemAttributes[index] = check;
                }
                else
                {
                    ItemAttribute itemAttribute = new ItemAttribute();
                    itemAttribute.attributeID = attributeID;
                    itemAttribute.stackCount = 1;
                    newItem.itemAttributes.Add(itemAttribute);
                }
            }
            else
            {
                int randRef = UnityEngine.Random.Range(0, newItem.itemAttributes.Count);
                ItemAttribute check = newItem.itemAttributes[randRef]; //Stack onto a random existing attribute
                check.stackCount += 1;
                newItem.itemAttributes[randRef] = check;
            }
        }

        // Reports the current item total to achievements without changing it; the total is raised
        // only in add_item.
        AchievementData.update_achievement(AchievementData.AchieveType.EQUIPS, totalItemCollectionCount);

        return newItem;
    }

    /// <summary>
    /// Looks the template up by ID in ItemDictionary and builds a fresh item from it.
    /// </summary>
    public static ItemData create_new_item(string itemName)
    {
		return create_new_item(ItemDictionary.curItemDictionary.find_item_by_ID(itemName));
    }

    /// <summary>
    /// Files the item into the inventory list matching its template's itemType and raises the
    /// lifetime item count. The count rises even when the type matches none of the three lists. The
    /// target list must already exist.
    /// </summary>
    public static void add_item(ItemData itemToAdd)
    {
        Item itemTemplate = ItemDictionary.curItemDictionary.find_item_by_ID(itemToAdd.itemID);
        totalItemCollectionCount++;

        if (itemTemplate.itemType == Item.ItemType.OFFENSIVE)
        {
            offensiveItems.Add(itemToAdd);
        }
        else if (itemTemplate.itemType == Item.ItemType.DEFENSIVE)
        {
            defensiveItems.Add(itemToAdd);
        }
        else if (itemTemplate.itemType == Item.ItemType.MOBILITY)
        {
            mobilityItems.Add(itemToAdd);
        }
    }

    /// <summary>
    /// Same as the two-argument form, then saves to the cloud when save is set; returns the
    /// overflow either way.
    /// </summary>
    public static int add_resource(ResourceType resType, int resourceToAdd, bool save)
    {
        int overflow = add_resource(resType, resourceToAdd);
        if (save) { AmazonCognitoServices.SavePlayerData(true); }
        return overflow;
    }

    /// <summary>
    /// Applies a change to one resource and returns the part that did not fit under its cap. Oil at
    /// 900 with cap 1000 plus 250 ends at 1000, returns 150, and totalOilCollected grows by 100. A
    /// value outside the five enum names falls to blueprint.
    /// </summary>
    public static int add_resource(ResourceType resType, int resourceToAdd)
    {
		ResourceTracker resourceRef;

        if (resType == ResourceType.OIL)
        {
            resourceRef = oil;
        } else if (resType == ResourceType.METAL) {
            resourceRef = metal;
        } else if (resType == ResourceType.CURRENCY) {
            resourceRef = currency;
        } else if (resType == ResourceType.SUPPLY) {
            resourceRef = cores;
        } else  {
            resourceRef = blueprint;
        }

        int returnValue = 0;

        // A cap of zero or less means unlimited. A negative amount is applied as it is, with no
        // lower bound in this method.
        if (resourceRef.maxResourceCount > 0)
        {
            resourceRef.curResourceCount += resourceToAdd;
            if (resourceRef.curResourceCount > resourceRef.maxResourceCount)
            {
                returnValue = resourceRef.curResourceCount - resourceRef.maxResourceCount;
                resourceRef.curResourceCount = resourceRef.maxResourceCount;
            }
        }
        else
        {
            resourceRef.curResourceCount += resourceToAdd;
        }

        if (resType == ResourceType.OIL)
        {
            // Positive amounts count as collected minus the overflow; zero and negative amounts go
            // to the used total unchanged.
            if (resourceToAdd > 0)
            {
                totalOilCollected += resourceToAdd - returnValue;
                AchievementData.update_achievement(AchievementData.AchieveType.OIL, totalOilCollected);
            }
            else { totalOilUsed += resourceToAdd; }
            // Writes the changed copy back to the static field; without this the change would be
            // lost.
            oil = resourceRef;
        }else if (resType == ResourceType.METAL) {
            if (resourceToAdd > 0)
            {
                totalMetalCollected += resourceToAdd - returnValue;
                AchievementData.update_achievement(AchievementData.AchieveType.METAL, totalMetalCollected);
            }
            else { totalMetalUsed += resourceToAdd; }
            metal = resourceRef;
        }else if (resType == ResourceType.CURRENCY){
            if (resourceToAdd > 0)
            {
                totalCurrencyCollected += resourceToAdd - returnValue;
                AchievementData.update_achievement(AchievementData.AchieveType.CURRENCY, totalCurrencyCollected);
            }
            else { totalCurrencyUsed += resourceToAdd; }
            currency = resourceRef;
        }else if (resType == ResourceType.SUPPLY){
            // Supply and blueprint changes update their totals but report no achievement.
            if (resourceToAdd > 0) { totalCoreCollected += resourceToAdd - returnValue; }
            else { totalCoreUsed += resourceToAdd; }
            cores = resourceRef;
        }else{
            if (resourceToAdd > 0) { totalBlueprintCollected += resourceToAdd - returnValue; }
            else { totalBlueprintUsed += resourceToAdd; }
            blueprint = resourceRef;
        }

        return returnValue;
    }

    /// <summary>
    /// Packs a player name and a general's deck into bytes: name, generalID, level, tank count,
    /// then each tank's ID and level. BinaryWriter writes strings length-prefixed and ints as four
    /// bytes, the layout receive_invasion and convert_general_data read back.
    /// </summary>
    public static byte[] send_invasion(string invaderName, GeneralData invaderGeneral)
    {
        using (MemoryStream dataStream = new MemoryStream())
        {
            using (BinaryWriter streamWriter = new BinaryWriter(dataStream))
            {
                streamWriter.Write(invaderName);
                streamWriter.Write(invaderGeneral.generalID);
                streamWriter.Write(invaderGeneral.level);
                // The count comes before the tanks so readers know how many ID and level pairs
                // follow.
                streamWriter.Write(invaderGeneral.equippedSaveData.Count);
                foreach (TankSaveData tank in invaderGeneral.equippedSaveData)
                {
                    streamWriter.Write(tank.tankID);
                    streamWriter.Write(tank.level);
                }
            }

            // ToArray is called after the writer's using block, which flushes the writer; a
            // MemoryStream still returns its contents through ToArray after it is closed.
            return dataStream.ToArray();
        }
    }

    /// <summary>
    /// Reverse of send_invasion: fills invadedName and the general's ID, level and tanks, with only
    /// ID and level set on each tank and other fields left at defaults.
    /// </summary>
    public static Invader receive_invasion(byte[] data)
    {
        Invader invaderData = new Invader();

        using (MemoryStream dataStream = new MemoryStream(data))
        using (BinaryReader streamReader = new BinaryReader(dataStream))
        {
            GeneralData generalInfo = new GeneralData();
            generalInfo.equippedSaveData = new List<TankSaveData>();

            invaderData.invadedName = streamReader.ReadString();
            generalInfo.generalID = streamReader.ReadString();
            generalInfo.level = streamReader.ReadInt32();
            int numEquipped = streamReader.ReadInt32();
            // Stops at the stated count or when the stream is used up, whichever comes first, so a
            // count larger than the data yields fewer tanks.
            for (int ctr = 0; ctr < numEquipped && dataStream.Position < dataStream.Length; ctr++)
            {
                TankSaveData tankData = new TankSaveData();
                tankData.tankID = streamReader.ReadString();
                tankData.level = streamReader.ReadInt32();

                generalInfo.equippedSaveData.Add(tankData);
            }

            invaderData.invadedGeneral = generalInfo;
        }

        return invaderData;
    }

    /// <summary>
    /// Reads the same layout as receive_invasion, but the leading string becomes the other user's
    /// s_PlayerID and the general goes into dataRet.generalData; the result is written through
    /// dataRet rather than returned.
    /// </summary>
    public static void convert_general_data(ref WCFServerConnection.OtherUserData dataRet, byte[] data)
    {
        using (MemoryStream dataStream = new MemoryStream(data))
        using (BinaryReader streamReader = new BinaryReader(dataStream))
        {
            GeneralData generalInfo = new GeneralData();
            generalInfo.equippedSaveData = new List<TankSaveData>();

            dataRet.s_PlayerID = streamReader.ReadString();
            generalInfo.generalID = streamReader.ReadString();
            generalInfo.level = streamReader.ReadInt32();
            int numEquipped = streamReader.ReadInt32();
            for (int ctr = 0; ctr < numEquipped && dataStream.Position < dataStream.Length; ctr++)
            {
                TankSaveData tankData = new TankSaveData();
                tankData.tankID = streamReader.ReadString();
                tankData.level = streamReader.ReadInt32();

                generalInfo.equippedSaveData.Add(tankData);
            }

            dataRet.generalData = generalInfo;
        }
    }

    //2.0 Item System Implementation
    public static void paste_item_list(int itemType, List<ItemData> itemList)
    {
        // Stores the given list itself, not a copy: 0 is offensive, 1 defensive and any other
        // value mobility. Later changes to the caller's list show up here.
        if (itemType == 0)
        {
            offensiveItems = itemList;
        }
        else if (itemType == 1)
        {
            defensiveItems = itemList;
        }
        else
        {
            mobilityItems = itemList;
        }
    }

    /// <summary>
    /// Replaces all three inventory lists with empty ones, dropping any items they held.
    /// </summary>
    public static void initialize_item_slots()
    {
        offensiveItems = new List<ItemData>();
        defensiveItems = new List<ItemData>();
        mobilityItems = new List<ItemData>();
    }

    /// <summary>
    /// Type 0 is offensive, 1 defensive and anything else mobility. The struct comes back as a
    /// copy, so scalar edits to it need writing back through replace_item or the list.
    /// </summary>
    public static ItemData fetch_item(int itemType, int itemSlot)
    {
        if (itemType == 0)
        {
            return offensiveItems[itemSlot];
        }
        else if (itemType == 1)
        {
            return defensiveItems[itemSlot];
        }
        else
        {
            return mobilityItems[itemSlot];
        }
    }

    /// <summary>
    /// Unlike the other helpers, only 2 selects mobility; any other type removes nothing.
    /// </summary>
    public static void remove_item(int itemType, int itemRef)
    {
        if (itemType == 0)
        {
            offensiveItems.RemoveAt(itemRef);
        }
        else if (itemType == 1)
        {
            defensiveItems.RemoveAt(itemRef);
        }
        else if (itemType == 2)
        {
            mobilityItems.RemoveAt(itemRef);
        }
    }

    /// <summary>
    /// Same type mapping as fetch_item: 0, 1, then anything else as mobility.
    /// </summary>
    public static int item_count(int itemType)
    {
        if (itemType == 0)
        {
            return offensiveItems.Count;
        }
        else if (itemType == 1)
        {
            return defensiveItems.Count;
        }
        else
        {
            return mobilityItems.Count;
        }
    }

    /// <summary>
    /// Removes the old item, files the new one through add_item by its template type, and returns
    /// the last index of the itemType list. That index points at the new item only when its
    /// template type matches itemType. add_item also raises the lifetime item total.
    /// </summary>
    public static int replace_item(int itemType, int itemSlot, ItemData newItem)
    {
        remove_item(itemType, itemSlot);
        add_item(newItem);

        if (itemType == 0)
        {
            return offensiveItems.Count - 1;
        }
        else if (itemType == 1)
        {
            return defensiveItems.Count - 1;
        }
        else
        {
            return mobilityItems.Count - 1;
        }
    }

    /// <summary>
    /// Copies every cleared ID into clearedIDDictionary as key and value; indexer assignment
    /// overwrites repeats instead of throwing, and entries already present are kept.
    /// </summary>
    public static void set_achievement_cleared_dictionary()
    {
        for (int i = 0; i < clearedAchievementList.Count; i++)
        {
            clearedIDDictionary[clearedAchievementList[i]] = clearedAchievementList[i];
        }
    }

    /// <summary>
    /// Rebuilds the lookup from tileClearList; with duplicate mapIDs the first entry wins.
    /// </summary>
    public static void initialize_tile_clear_dictionary()
    {
        tileClearDictionary = new Dictionary<string, MapSaveProgress>();
        for (int i = 0; i < tileClearList.Count; i++)
        {
            if (!tileClearDictionary.ContainsKey(tileClearList[i].mapID))
            {
                tileClearDictionary[tileClearList[i].mapID] = tileClearList[i];
            }
        }
    }

    /// <summary>
    /// Adds a map with progress 0 to both the list and the dictionary unless the dictionary already
    /// has it, keeping the two in step. The dictionary starts null, so
    /// initialize_tile_clear_dictionary must run first.
    /// </summary>
    public static void save_new_tile(string mapIDToSave)
    {
        if (!tileClearDictionary.ContainsKey(mapIDToSave))
        {
            tileClearList.Add(new MapSaveProgress { mapID = mapIDToSave, clearProgress = 0 });
            tileClearDictionary[tileClearList[tileClearList.Count 
                - 1].mapID] = tileClearList[tileClearList.Count - 1];
        }
    }

    /// <summary>
    /// Reads mailbox entry ctr from a parsed save and appends it to mailBoxData. DateTime's
    /// constructor rejects out-of-range parts, so an entry whose date keys are absent, and so read
    /// as 0, throws here.
    /// </summary>
    public static void read_mail_box(JSONNode saveFileNode, int ctr)
    {
        int tempYear = saveFileNode["MailBox"][ctr]["ExpDate"]["Year"].AsInt;
        int tempMonth = saveFileNode["MailBox"][ctr]["ExpDate"]["Month"].AsInt;
        int tempDate = saveFileNode["MailBox"][ctr]["ExpDate"]["Date"].AsInt;
        int tempHour = saveFileNode["MailBox"][ctr]["ExpDate"]["Hour"].AsInt;
        int tempMinute = saveFileNode["MailBox"][ctr]["ExpDate"]["Minute"].AsInt;
        int tempSecond = saveFileNode["MailBox"][ctr]["ExpDate"]["Second"].AsInt;

        MailBoxData newMailBox = new MailBoxData
        {
            msgTitle = saveFileNode["MailBox"][ctr]["Title"].Value,
            msgContent = saveFileNode["MailBox"][ctr]["Content"].Value,

            expDate = new DateTime(tempYear, tempMonth, tempDate, tempHour, tempMinute, tempSecond),

            itemContent = saveFileNode["MailBox"][ctr]["Item"].Value,
            itemQuantity = saveFileNode["MailBox"][ctr]["Quantity"].Value,
            itemType = saveFileNode["MailBox"][ctr]["ItemType"].AsInt,
        };

        mailBoxData.Add(newMailBox);
    }

    /// <summary>
    /// Writes mailBoxData under MailBox with its count in MailBoxCtr, using the key names
    /// read_mail_box expects; the Date key holds the day of the month.
    /// </summary>
    public static void save_mail_box(ref JSONNode saveFileNode)
    {
        saveFileNode["MailBoxCtr"] = mailBoxData.Count.ToString();

        for (int i = 0; i < mailBoxData.Count; i++)
        {
            // Assigning at index -1 appends a new element to a SimpleJSON array; the following
            // lines then address it as index i, which lines up while the array starts empty and
            // grows by one each pass.
            saveFileNode["MailBox"][-1]["Title"] = mailBoxData[i].msgTitle;
            saveFileNode["MailBox"][i]["Content"] = mailBoxData[i].msgContent;
            saveFileNode["MailBox"][i]["ExpDate"]["Year"] = mailBoxData[i].expDate.Year.ToString();
            saveFileNode["MailBox"][i]["ExpDate"]["Month"] = mailBoxData[i].expDate.Month.ToString();
            saveFileNode["MailBox"][i]["ExpDate"]["Date"] = mailBoxData[i].expDate.Day.ToString();
            saveFileNode["MailBox"][i]["ExpDate"]["Hour"] = mailBoxData[i].expDate.Hour.ToString();
            saveFileNode["MailBox"][i]["ExpDate"]["Minute"] = mailBoxData[i].expDate.Minute.ToString();
            saveFileNode["MailBox"][i]["ExpDate"]["Second"] = mailBoxData[i].expDate.Second.ToString();
            saveFileNode["MailBox"][i]["Item"] = mailBoxData[i].itemContent;
            saveFileNode["MailBox"][i]["Quantity"] = mailBoxData[i].itemQuantity;
            saveFileNode["MailBox"][i]["ItemType"] = mailBoxData[i].itemType.ToString();
        }
    }

    /// <summary>
    /// Writes each scouting slot's state, and the tank, item and date details only for states above
    /// 2. Null item arrays are filled in place with empty markers, which works because scoutingList
    /// is an array of structs rather than a list.
    /// </summary>
    private static void save_scouting_data(ref JSONNode saveFileNode)
    {
		saveFileNode["ScoutingCtr"] = scoutingList.Length.ToString();
        int listCounter = scoutingList.Length;
        for (int i = 0; i < listCounter; i++)
        {
            // The state append runs for every slot, so array positions stay aligned with i even
            // for slots that store nothing else.
            saveFileNode["Scouting"][-1]["State"] = scoutingList[i].state.ToString();
            if (scoutingList[i].state > 2)
            {
                saveFileNode["Scouting"][i]["tankID"] = scoutingList[i].tankData.tankID;
                saveFileNode["Scouting"][i]["level"] = scoutingList[i].tankData.level.ToString();
                saveFileNode["Scouting"][i]["experience"] = scoutingList[i].tankData.experience.ToString();
                saveFileNode["Scouting"][i]["tankDestroyed"] = scoutingList[i].tankData.tankDestroyed.ToString();
                saveFileNode["Scouting"][i]["tankRepairTime"]["year"] = scoutingList[i].tankData.repairFinishedTime.year.ToString();
                saveFileNode["Scouting"][i]["tankRepairTime"]["month"] = scoutingList[i].tankData.repairFinishedTime.month.ToString();
                saveFileNode["Scouting"][i]["tankRepairTime"]["day"] = scoutingList[i].tankData.repairFinishedTime.day.ToString();
                saveFileNode["Scouting"][i]["tankRepairTime"]["hour"] = scoutingList[i].tankData.repairFinishedTime.hour.ToString();
                saveFileNode["Scouting"][i]["tankRepairTime"]["minute"] = scoutingList[i].tankData.repairFinishedTime.minute.ToString();
                saveFileNode["Scouting"][i]["tankRepairTime"]["second"] = scoutingList[i].tankData.repairFinishedTime.second.ToString();

                if (scoutingList[i].tankData.items == null)
                {
                    scoutingList[i].tankData.items = new ItemData[NUMITEMS];
                    for (int ctrC = 0; ctrC < NUMITEMS; ctrC++)
                    {
						scoutingList[i].tankData.items[ctrC] = new ItemData { itemID = "000000" };
                    }
                }

                for (int ctrB = 0; ctrB < NUMITEMS; ctrB++)
                {
                    // Filled slots become objects under "itemSlot2.0" plus the slot number, giving
                    // itemSlot2.00 to itemSlot2.02 for three slots; empty ones become the bare
                    // "000000" string.
                    if (scoutingList[i].tankData.items[ctrB].itemID != "000000")
                    {
                        saveFileNode["Scouting"][i]["itemSlot2.0" + ctrB]["itemID"] = scoutingList[i].tankData.items[ctrB].itemID;
                        saveFileNode["Scouting"][i]["itemSlot2.0" + ctrB]["itemRarity"] = scoutingList[i].tankData.items[ctrB].itemRarity.ToString();
                        saveFileNode["Scouting"][i]["itemSlot2.0" + ctrB]["upgradeCount"] = scoutingList[i].tankData.items[ctrB].upgradeCount.ToString();
                        // A null attribute list is replaced in place so that its Count can be read
                        // below.
                        if (scoutingList[i].tankData.items[ctrB].itemAttributes == null)
                        {
                            scoutingList[i].tankData.items[ctrB].itemAttributes = new List<ItemAttribute>();
                        }
                        int attribCounter = scoutingList[i].tankData.items[ctrB].itemAttributes.Count;
                        for (int ctrA = 0; ctrA < attribCounter; ctrA++)
                        {
                            saveFileNode["Scouting"][i]["itemSlot2.0" + ctrB]["itemAttributes"][-1]["attributeID"] 
                                = scoutingList[i].tankData.items[ctrB].itemAttributes[ctrA].attributeID;
                            saveFileNode["Scouting"][i]["itemSlot2.0" + ctrB]["itemAttributes"][ctrA]["stackCount"] 
                                = scoutingList[i].tankData.items[ctrB].itemAttributes[ctrA].stackCount.ToString();
                        }
                    }
                    else
                    {
                        saveFileNode["Scouting"][i]["itemSlot2.0" + ctrB.ToString()] = "000000";
                    }
                }

                saveFileNode["Scouting"][i]["DeployDate"]["Year"] = scoutingList[i].dateDeployed.year.ToString();
                saveFileNode["Scouting"][i]["DeployDate"]["Month"] = scoutingList[i].dateDeployed.month.ToString();
                saveFileNode["Scouting"][i]["DeployDate"]["Date"] = scoutingList[i].dateDeployed.day.ToString();
                saveFileNode["Scouting"][i]["DeployDate"]["Hour"] = scoutingList[i].dateDeployed.hour.ToString();
                saveFileNode["Scouting"][i]["DeployDate"]["Minute"] = scoutingList[i].dateDeployed.minute.ToString();
                saveFileNode["Scouting"][i]["DeployDate"]["Second"] = scoutingList[i].dateDeployed.second.ToString();

                saveFileNode["Scouting"][i]["ReturnDate"]["Year"] = scoutingList[i].dateReturn.year.ToString();
                saveFileNode["Scouting"][i]["ReturnDate"]["Month"] = scoutingList[i].dateReturn.month.ToString();
                saveFileNode["Scouting"][i]["ReturnDate"]["Date"] = scoutingList[i].dateReturn.day.ToString();
                saveFileNode["Scouting"][i]["ReturnDate"]["Hour"] = scoutingList[i].dateReturn.hour.ToString();
                saveFileNode["Scouting"][i]["ReturnDate"]["Minute"] = scoutingList[i].dateReturn.minute.ToString();
                saveFileNode["Scouting"][i]["ReturnDate"]["Second"] = scoutingList[i].dateReturn.second.ToString();
            }
        }
    }

    /// <summary>
    /// Rebuilds scoutingList at GameData.MAX_SCOUTING_SLOT entries; saved entries past that size
    /// are ignored and slots without saved data keep default values. With no ScoutingCtr key the
    /// array is just created with defaults.
    /// </summary>
    private static void load_scouting_data(JSONNode inputNode)
    {
        if (!string.IsNullOrEmpty(inputNode["ScoutingCtr"]))
        {
            int listCounter = inputNode["ScoutingCtr"].AsInt;
            scoutingList = new ScoutSaveData[GameData.MAX_SCOUTING_SLOT];
            for (int i = 0; i < listCounter && i < scoutingList.Length; i++)
            {
                scoutingList[i].state = inputNode["Scouting"][i]["State"].AsInt;
                // Mirrors save_scouting_data: details exist only for states above 2.
                if (scoutingList[i].state > 2)
                {
                    scoutingList[i].tankData.tankID = inputNode["Scouting"][i]["tankID"];
                    scoutingList[i].tankData.level = inputNode["Scouting"][i]["level"].AsInt;
                    scoutingList[i].tankData.experience = inputNode["Scouting"][i]["experience"].AsInt;
                    scoutingList[i].tankData.tankDestroyed = inputNode["Scouting"][i]["tankDestroyed"].AsBool;
                    CustomTimer.CustomTimeStruct tempStruct;
                    tempStruct.year = inputNode["Scouting"][i]["tankRepairTime"]["year"].AsInt;
                    tempStruct.month = inputNode["Scouting"][i]["tankRepairTime"]["month"].AsInt;
                    tempStruct.day = inputNode["Scouting"][i]["tankRepairTime"]["day"].AsInt;
                    tempStruct.hour = inputNode["Scouting"][i]["tankRepairTime"]["hour"].AsInt;
                    tempStruct.minute = inputNode["Scouting"][i]["tankRepairTime"]["minute"].AsInt;
                    tempStruct.second = inputNode["Scouting"][i]["tankRepairTime"]["second"].AsInt;
                    scoutingList[i].tankData.repairFinishedTime = tempStruct;

                    scoutingList[i].tankData.items = new ItemData[NUMITEMS];
                    for (int ctrB = 0; ctrB < NUMITEMS; ctrB++)
                    {
                        ItemData item;
                        // A slot counts as filled only with a non-empty itemID other than
                        // "000000"; otherwise it gets the empty marker.
                        if (!string.IsNullOrEmpty(inputNode["Scouting"][i]["itemSlot2.0" + ctrB]["itemID"]) 
                            && inputNode["Scouting"][i]["itemSlot2.0" + ctrB]["itemID"].Value != "000000")
                        {
                            item = new ItemData { 
                                itemID = inputNode["Scouting"][i]["itemSlot2.0" + ctrB]["itemID"].Value, 
                                itemRarity = inputNode["Scouting"][i]["itemSlot2.0" + ctrB]["itemRarity"].AsInt, 
                                upgradeCount = inputNode["Scouting"][i]["itemSlot2.0" + ctrB]["upgradeCount"].AsInt,
                                itemAttributes = new List<ItemAttribute>()
                            };

                            int attribCount = UserData.calc_attribute_count(item.itemRarity, item.upgradeCount);
                            // Attributes are read until the first index whose attributeID is
                            // absent or empty, since the save stores no attribute count.
                            for (int ctrA = 0; !string.IsNullOrEmpty(inputNode["Scouting"][i]["itemSlot2.0" + ctrB]["itemAttributes"][ctrA]["attributeID"]); ctrA++)
                            {
                                ItemAttribute itemAttribute = new ItemAttribute 
                                { attributeID = inputNode["Scouting"][i]["itemSlot2.0" + ctrB]["itemAttributes"][ctrA]["attributeID"].Value,
                                  stackCount = inputNode["Scouting"][i]["itemSlot2.0" + ctrB]["itemAttributes"][ctrA]["stackCount"].AsInt};
                                item.itemAttributes.Add(itemAttribute);
                            }
                        }
                        else
                        {
                            item = new ItemData { itemID = "000000" };
                        }
                        scoutingList[i].tankData.items[ctrB] = item;
                    }

                    scoutingList[i].dateDeployed.year = inputNode["Scouting"][i]["DeployDate"]["Year"].AsInt;
                    scoutingList[i].dateDeployed.month = inputNode["Scouting"][i]["DeployDate"]["Month"].AsInt;
                    scoutingList[i].dateDeployed.day = inputNode["Scouting"][i]["DeployDate"]["Date"].AsInt;
                    scoutingList[i].dateDeployed.hour = inputNode["Scouting"][i]["DeployDate"]["Hour"].AsInt;
                    scoutingList[i].dateDeployed.minute = inputNode["Scouting"][i]["DeployDate"]["Minute"].AsInt;
                    scoutingList[i].dateDeployed.second = inputNode["Scouting"][i]["DeployDate"]["Second"].AsInt;

                    scoutingList[i].dateReturn.year = inputNode["Scouting"][i]["ReturnDate"]["Year"].AsInt;
                    scoutingList[i].dateReturn.month = inputNode["Scouting"][i]["ReturnDate"]["Month"].AsInt;
                    scoutingList[i].dateReturn.day = inputNode["Scouting"][i]["ReturnDate"]["Date"].AsInt;
                    scoutingList[i].dateReturn.hour = inputNode["Scouting"][i]["ReturnDate"]["Hour"].AsInt;
                    scoutingList[i].dateReturn.minute = inputNode["Scouting"][i]["ReturnDate"]["Minute"].AsInt;
                    scoutingList[i].dateReturn.second = inputNode["Scouting"][i]["ReturnDate"]["Second"].AsInt;
                }
            }
        }
        else
        {
            scoutingList = new ScoutSaveData[GameData.MAX_SCOUTING_SLOT];
        }
    }

    /// <summary>
    /// Writes the lifetime totals. Core totals go under the Supply key names and unit and item
    /// totals under totalUnitsCollected and totalItemsCollected, the names load_life_time_data
    /// reads.
    /// </summary>
    private static void save_life_time_data(ref JSONNode inputNode)
    {
        inputNode["totalTilesDefeated"] = totalTilesDefeated.ToString();
        inputNode["totalBattleVictory"] = totalBattleVictory.ToString();
        inputNode["totalBattleDefeated"] = totalBattleDefeated.ToString();
		inputNode["totalInvCount"] = totalInvCount.ToString();
		inputNode["totalConstructionCount"] = totalConstructionCount.ToString();
		inputNode["totalUpgradeCount"] = totalUpgradeCount.ToString();

		inputNode["totalOilCollected"] = totalOilCollected.ToString();
		inputNode["totalMetalCollected"] = totalMetalCollected.ToString();
		inputNode["totalCurrencyCollected"] = totalCurrencyCollected.ToString();
		inputNode["totalSupplyCollected"] = totalCoreCollected.ToString();
		inputNode["totalBlueprintCollected"] = totalBlueprintCollected.ToString();

		inputNode["totalOilUsed"] = totalOilUsed.ToString();
		inputNode["totalMetalUsed"] = totalMetalUsed.ToString();
		inputNode["totalCurrencyUsed"] = totalCurrencyUsed.ToString();
		inputNode["totalSupplyUsed"] = totalCoreUsed.ToString();
		inputNode["totalBlueprintUsed"] = totalBlueprintUsed.ToString();

		inputNode["totalUnitsCollected"] = totalUnitCollectionCount.ToString();
		inputNode["totalItemsCollected"] = totalItemCollectionCount.ToString();
		inputNode["totalDaysPlayedCount"] = totalDaysPlayedCount.ToString();
        inputNode["totalBossesDefeated"] = totalBossDefeated.ToString();
	}

	/// <summary>
	/// Writes the history count, then appends each ID in order; a null history is replaced by an
	/// empty list first, so the count written is 0.
	/// </summary>
	private static void save_tank_obtained_history(ref JSONNode inputNode)
	{
		if (tankObtainedHistory == null)
		{
			tankObtainedHistory = new List<string>();
		}
		inputNode["tank_history_count"] = tankObtainedHistory.Count.ToString();
		for (int ctr = 0; ctr < tankObtainedHistory.Count; ctr++)
		{
			inputNode["tank_history"][-1] = tankObtainedHistory[ctr];
		}
	}

    /// <summary>
    /// Restores each lifetime total from its key, using 0 when the key is absent or empty, so saves
    /// made before a counter existed load it as zero.
    /// </summary>
    private static void load_life_time_data(JSONNode inputNode)
    {
        if (string.IsNullOrEmpty(inputNode["totalTilesDefeated"].Value))
        {
            totalTilesDefeated = 0;
        }
        else
        {
            totalTilesDefeated = inputNode["totalTilesDefeated"].AsInt;
        }

        if (string.IsNullOrEmpty(inputNode["totalBattleVictory"].Value))
        {
            totalBattleVictory = 0;
        }
        else
        {
            totalBattleVictory = inputNode["totalBattleVictory"].AsInt;
        }

        if (string.IsNullOrEmpty(inputNode["totalBattleDefeated"].Value))
        {
            totalBattleDefeated = 0;
        }
        else
        {
            totalBattleDefeated = inputNode["totalBattleDefeated"].AsInt;
        }

        if (string.IsNullOrEmpty(inputNode["totalInvCount"].Value))
        {
            totalInvCount = 0;
        }
        else
        {
            totalInvCount = inputNode["totalInvCount"].AsInt;
        }

        if (string.IsNullOrEmpty(inputNode["totalConstructionCount"].Value))
        {
            totalConstructionCount = 0;
        }
        else
        {
            totalConstructionCount = inputNode["totalConstructionCount"].AsInt;
        }

        if (string.IsNullOrEmpty(inputNode["totalUpgradeCount"].Value))
        {
            totalUpgradeCount = 0;
        }
        else
        {
            totalUpgradeCount = inputNode["totalUpgradeCount"].AsInt;
        }

        if (string.IsNullOrEmpty(inputNode["totalOilCollected"].Value))
        {
            totalOilCollected = 0;
        }
        else
        {
            totalOilCollected = inputNode["totalOilCollected"].AsInt;
        }

        if (string.IsNullOrEmpty(inputNode["totalMetalCollected"].Value))
        {
            totalMetalCollected = 0;
        }
        else
        {
            totalMetalCollected = inputNode["totalMetalCollected"].AsInt;
        }

        if (string.IsNullOrEmpty(inputNode["totalCurrencyCollected"].Value))
        {
            totalCurrencyCollected = 0;
        }
        else
        {
            totalCurrencyCollected = inputNode["totalCurrencyCollected"].AsInt;
        }

        if (string.IsNullOrEmpty(inputNode["totalSupplyCollected"].Value))
        {
            totalCoreCollected = 0;
        }
        else
        {
            totalCoreCollected = inputNode["totalSupplyCollected"].AsInt;
        }

        if (string.IsNullOrEmpty(inputNode["totalBlueprintCollected"].Value))
        {
            totalBlueprintCollected = 0;
        }
        else
        {
            totalBlueprintCollected = inputNode["totalBlueprintCollected"].AsInt;
        }

        if (string.IsNullOrEmpty(inputNode["totalOilUsed"].Value))
        {
            totalOilUsed = 0;
        }
        else
        {
            totalOilUsed = inputNode["totalOilUsed"].AsInt;
        }

        if (string.IsNullOrEmpty(inputNode["totalMetalUsed"].Value))
        {
            totalMetalUsed = 0;
        }
        else
        {
            totalMetalUsed = inputNode["totalMetalUsed"].AsInt;
        }

        if (string.IsNullOrEmpty(inputNode["totalCurrencyUsed"].Value))
        {
            totalCurrencyUsed = 0;
        }
        else
        {
            totalCurrencyUsed = inputNode["totalCurrencyUsed"].AsInt;
        }

        if (string.IsNullOrEmpty(inputNode["totalSupplyUsed"].Value))
        {
            totalCoreUsed = 0;
        }
        else
        {
            totalCoreUsed = inputNode["totalSupplyUsed"].AsInt;
        }

        if (string.IsNullOrEmpty(inputNode["totalBlueprintUsed"].Value))
        {
            totalBlueprintUsed = 0;
        }
        else
        {
            totalBlueprintUsed = inputNode["totalBlueprintUsed"].AsInt;
        }

        if (string.IsNullOrEmpty(inputNode["totalUnitsCollected"].Value))
        {
            totalUnitCollectionCount = 0;
        }
        else
        {
            totalUnitCollectionCount = inputNode["totalUnitsCollected"].AsInt;
        }

        if (string.IsNullOrEmpty(inputNode["totalItemsCollected"].Value))
        {
            totalItemCollectionCount = 0;
        }
        else
        {
            totalItemCollectionCount = inputNode["totalItemsCollected"].AsInt;
        }

        if (string.IsNullOrEmpty(inputNode["totalDaysPlayedCount"].Value))
        {
            totalDaysPlayedCount = 0;
        }
        else
        {
            totalDaysPlayedCount = inputNode["totalDaysPlayedCount"].AsInt;
        }

        if (string.IsNullOrEmpty(inputNode["totalBossesDefeated"].Value))
        {
            totalBossDefeated = 0;
        }
        else
        {
            totalBossDefeated = inputNode["totalBossesDefeated"].AsInt;
        }
    }

	/// <summary>
	/// Replaces the history with the saved IDs, reading tank_history_count entries; with no count
	/// key the history stays empty.
	/// </summary>
	private static void load_tank_obtained_history(JSONNode inputNode)
	{
		tankObtainedHistory = new List<string>();
		if (!string.IsNullOrEmpty(inputNode["tank_history_count"]))
		{
			int count = inputNode["tank_history_count"].AsInt;
			for (int ctr = 0; ctr < count; ctr++)
			{
				tankObtainedHistory.Add(inputNode["tank_history"][ctr].Value);
			}
		}
	}

    /// <summary>
    /// Parses the raw save only to return its userEmail value.
    /// </summary>
    public static string get_user_email(string s_jsonRaw)
    {
        JSONNode saveFileNode = JSON.Parse(s_jsonRaw);
        return saveFileNode["userEmail"].Value;
    }

    /// <summary>
    /// Returns the saved version number, or -1 when the input is null or empty or has no
    /// saveFileVer key, so a caller can compare versions before calling load_save_file_JSON.
    /// </summary>
    public static int get_user_save_ver(string s_jsonRaw)
    {
        if (!string.IsNullOrEmpty(s_jsonRaw))
        {
            JSONNode saveFileNode = JSON.Parse(s_jsonRaw);
            if (!string.IsNullOrEmpty(saveFileNode["saveFileVer"]))
            {
                return saveFileNode["saveFileVer"].AsInt;
            }
            else
            {
                return -1;
            }
        }
        else
        {
            return -1;
        }
    }
    //Save & Load Methods
    public static void load_save_file_JSON(string s_jsonRaw)
    {
        // Replaces the in-memory state with a JSON save made by convert_save_file_S_JSON. Most
        // list sizes come from stored count keys, and absent numbers read as 0. Items are checked
        // against ItemDictionary.curItemDictionary, so it must be ready before this runs.
        JSONNode saveFileNode = JSON.Parse(s_jsonRaw);

        if (string.IsNullOrEmpty(saveFileNode["saveFileVer"].Value))
        {
            saveFileVer = 0;
        }
        else
        {
            saveFileVer = saveFileNode["saveFileVer"].AsInt;
        }
        // userEmail is not read back here; get_user_email is the method that extracts it from a
        // raw save.
        lastLoginTime = saveFileNode["lastLoginTime"].Value;
        userName = saveFileNode["userName"].Value;

        // In the Windows editor the saved name is replaced by "Tester".
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            userName = "Tester";
        }

        maxCardLimit = saveFileNode["maxCardLimit"].AsInt;
        tankCostLimit = saveFileNode["tankCostLimit"].AsInt;
        // The key is spelled mainDecNum, matching what the saver writes.
        mainDeckNum = saveFileNode["mainDecNum"].AsInt;

        // The three inventory lists are created before tanks are read, because items with a
        // repeated subtype found on a tank are moved into them through add_item.
        offensiveItems = new List<ItemData>();
        defensiveItems = new List<ItemData>();
        mobilityItems = new List<ItemData>();

        itemFailStacks = saveFileNode["itemFailStacks"].AsInt;

        // tankListSize decides how many entries are read; entries past it in the file are ignored.
        int listCounter = saveFileNode["tankListSize"].AsInt;
        tankList = new List<TankSaveData>();

        for (int ctr = 0; ctr < listCounter; ctr++)
        {
            TankSaveData newTank = new TankSaveData();
            newTank.tankID = saveFileNode["tankList"][ctr]["tankID"].Value;

            // When GameData.forceUnitLevel is set, every tank and general loads at
            // GameData.targetUnitLevel instead of its saved level.
            if (!GameData.forceUnitLevel)
            {
                newTank.level = saveFileNode["tankList"][ctr]["level"].AsInt;
            }
            else
            {
                newTank.level = GameData.targetUnitLevel;
            }
            newTank.experience = saveFileNode["tankList"][ctr]["experience"].AsInt;
            newTank.tankDestroyed = saveFileNode["tankList"][ctr]["tankDestroyed"].AsBool;
            newTank.repairFinishedTime.year = saveFileNode["tankList"][ctr]["tankRepairTime"]["year"].AsInt;
            newTank.repairFinishedTime.month = saveFileNode["tankList"][ctr]["tankRepairTime"]["month"].AsInt;
            newTank.repairFinishedTime.day = saveFileNode["tankList"][ctr]["tankRepairTime"]["day"].AsInt;
            newTank.repairFinishedTime.hour = saveFileNode["tankList"][ctr]["tankRepairTime"]["hour"].AsInt;
            newTank.repairFinishedTime.minute = saveFileNode["tankList"][ctr]["tankRepairTime"]["minute"].AsInt;
            newTank.repairFinishedTime.second = saveFileNode["tankList"][ctr]["tankRepairTime"]["second"].AsInt;

            newTank.items = new ItemData[UserData.NUMITEMS];
			// Collects the itemSubType of each item kept on this tank, so a second item of the
			// same subtype on the same tank can be detected.
			List<string> tagList = new List<string>();
            for (int ctrB = 0; ctrB < newTank.items.Length; ctrB++)
            {
                ItemData item;
				// Same filled-slot test as the scouting loader: a non-empty itemID other than
				// "000000".
				if (!string.IsNullOrEmpty(saveFileNode["tankList"][ctr]["itemSlot2.0"+ ctrB]["itemID"])
                    && saveFileNode["tankList"][ctr]["itemSlot2.0" + ctrB]["itemID"].Value != "000000")
				{
					item = new ItemData
					{
						itemID = saveFileNode["tankList"][ctr]["itemSlot2.0" + ctrB]["itemID"].Value,
						itemRarity = saveFileNode["tankList"][ctr]["itemSlot2.0" + ctrB]["itemRarity"].AsInt,
						upgradeCount = saveFileNode["tankList"][ctr]["itemSlot2.0" + ctrB]["upgradeCount"].AsInt,
						itemAttributes = new List<ItemAttribute>()
					};

					for (int ctrA = 0; !string.IsNullOrEmpty(saveFileNode["tankList"][ctr]["itemSlot2.0" + ctrB]["itemAttributes"][ctrA]["attributeID"]); ctrA++)
					{
						ItemAttribute itemAttribute = new ItemAttribute
						{
							attributeID = saveFileNode["tankList"][ctr]["itemSlot2.0" + ctrB]["itemAttributes"][ctrA]["attributeID"].Value,
							stackCount = saveFileNode["tankList"][ctr]["itemSlot2.0" + ctrB]["itemAttributes"][ctrA]["stackCount"].AsInt
						};
						item.itemAttributes.Add(itemAttribute);
					}
				}
				else
				{
					item = new ItemData { itemID = "000000" };
				}

				Item itemTemplate = ItemDictionary.curItemDictionary.find_item_by_ID(item.itemID);
				// Keeps the item if its template is unknown or its subtype is new for this tank. A
				// repeat subtype is moved to the inventory and the slot emptied, so two items of
				// one subtype in slots 0 and 1 leave slot 1 empty.
				if (itemTemplate == null || !tagList.Contains(itemTemplate.itemSubType))
                {
                    newTank.items[ctrB] = item;
					if (itemTemplate != null)
					{
						tagList.Add(itemTemplate.itemSubType);
					}
                }
				else
                {
					if (itemTemplate != null)
					{
						newTank.items[ctrB] = new ItemData { itemID = "000000" };
						// add_item raises totalItemCollectionCount, but load_life_time_data runs
						// later in this method and sets that total back to the saved value.
						UserData.add_item(item);
					}
					else
					{
						newTank.items[ctrB] = new ItemData { itemID = "000000" };
					}
                }
            }

            tankList.Add(newTank);
        }

        // Decks are read in saved order, so mainDeckNum still points at the same deck.
        generals = new List<GeneralData>();
        int deckCount = saveFileNode["deckCount"].AsInt;

        for (int ctr = 0; ctr < deckCount; ctr++)
        {
            GeneralData newDeck = new GeneralData();
            newDeck.generalID = saveFileNode["deckList"][ctr]["generalID"].Value;

            if (!GameData.forceUnitLevel)
            {
                newDeck.level = saveFileNode["deckList"][ctr]["level"].AsInt;
            }
            else
            {
                newDeck.level = GameData.targetUnitLevel;
            }
            newDeck.experience = saveFileNode["deckList"][ctr]["experience"].AsInt;
            int numTanks = saveFileNode["deckList"][ctr]["numberOfTanks"].AsInt;

            newDeck.equippedSaveData = new List<TankSaveData>();

            for (int i = 0; i < numTanks; i++)
            {
                TankSaveData newEquippedTank = new TankSaveData();

                newEquippedTank.tankID = saveFileNode["deckList"][ctr]["deckTankList"][i]["tankID"].Value;

                if (!GameData.forceUnitLevel)
                {
                    newEquippedTank.level = saveFileNode["deckList"][ctr]["deckTankList"][i]["level"].AsInt;
                }
                else
                {
                    newEquippedTank.level = GameData.targetUnitLevel;
                }

                newEquippedTank.experience = saveFileNode["deckList"][ctr]["deckTankList"][i]["experience"].AsInt;
                newEquippedTank.tankDestroyed = saveFileNode["deckList"][ctr]["deckTankList"][i]["tankDestroyed"].AsBool;
                newEquippedTank.repairFinishedTime.year = saveFileNode["deckList"][ctr]["deckTankList"][i]["tankRepairTime"]["year"].AsInt;
                newEquippedTank.repairFinishedTime.month = saveFileNode["deckList"][ctr]["deckTankList"][i]["tankRepairTime"]["month"].AsInt;
                newEquippedTank.repairFinishedTime.day = saveFileNode["deckList"][ctr]["deckTankList"][i]["tankRepairTime"]["day"].AsInt;
                newEquippedTank.repairFinishedTime.hour = saveFileNode["deckList"][ctr]["deckTankList"][i]["tankRepairTime"]["hour"].AsInt;
                newEquippedTank.repairFinishedTime.minute = saveFileNode["deckList"][ctr]["deckTankList"][i]["tankRepairTime"]["minute"].AsInt;
                newEquippedTank.repairFinishedTime.second = saveFileNode["deckList"][ctr]["deckTankList"][i]["tankRepairTime"]["second"].AsInt;

                newEquippedTank.items = new ItemData[UserData.NUMITEMS];
				List<string> tagList = new List<string>();
                for (int j = 0; j < newEquippedTank.items.Length; j++)
                {
					// A non-empty plain itemSlot value is the 1.0 form holding just an item ID. It
					// becomes a new item with freshly rolled attributes through create_new_item,
					// or an empty slot if the ID is unknown, and bypasses the subtype check below.
					if (!string.IsNullOrEmpty(saveFileNode["deckList"][ctr]["deckTankList"][i]["itemSlot" + j].Value))
					{
						//1.0 item retrieval
						string itemString = saveFileNode["deckList"][ctr]["deckTankList"][i]["itemSlot" + j].Value;
						if (ItemDictionary.curItemDictionary.find_item_by_ID(itemString) != null)
						{
							//Good item retrieved
							newEquippedTank.items[j] = UserData.create_new_item(ItemDictionary.curItemDictionary.find_item_by_ID(itemString));
						}
						else
						{
							//Bad item retrieval, place in 000000
							newEquippedTank.items[j] = new ItemData { itemID = "000000" };
						}
					}
					else
					{
						//Load 2.0 item system
						ItemData item;
						// Same filled-slot test and attribute read as for tankList entries.
						if (!string.IsNullOrEmpty(saveFileNode["deckList"][ctr]["deckTankList"][i]["itemSlot2.0" + j]["itemID"])
							&& saveFileNode["deckList"][ctr]["deckTankList"][i]["itemSlot2.0" + j]["itemID"].Value != "000000")
						{
							item = new ItemData
							{
								itemID = saveFileNode["deckList"][ctr]["deckTankList"][i]["itemSlot2.0" + j]["itemID"].Value,
								itemRarity = saveFileNode["deckList"][ctr]["deckTankList"][i]["itemSlot2.0" + j]["itemRarity"].AsInt,
								upgradeCount = saveFileNode["deckList"][ctr]["deckTankList"][i]["itemSlot2.0" + j]["upgradeCount"].AsInt,
								itemAttributes = new List<ItemAttribute>()
							};

							int attribCount = UserData.calc_attribute_count(item.itemRarity, item.upgradeCount);
							for (int ctrA = 0; !string.IsNullOrEmpty(saveFileNode["deckList"][ctr]["deckTankList"][i]["itemSlot2.0" + j]["itemAttributes"][ctrA]["attributeID"]); ctrA++)
							{
								ItemAttribute itemAttribute = new ItemAttribute
								{
									attributeID = saveFileNode["deckList"][ctr]["deckTankList"][i]["itemSlot2.0" + j]["itemAttributes"][ctrA]["attributeID"].Value,
									stackCount = saveFileNode["deckList"][ctr]["deckTankList"][i]["itemSlot2.0" + j]["itemAttributes"][ctrA]["stackCount"].AsInt
								};
								item.itemAttributes.Add(itemAttribute);
							}

						}
						else
						{
							item = new ItemData { itemID = "000000" };
						}

						// Same subtype rule as for tankList: a repeat subtype on this tank goes to
						// the inventory and leaves the slot empty.
						Item itemTemplate = ItemDictionary.curItemDictionary.find_item_by_ID(item.itemID);
						if (itemTemplate == null || !tagList.Contains(itemTemplate.itemSubType))
						{
							newEquippedTank.items[j] = item;
							if (itemTemplate != null)
							{
								tagList.Add(itemTemplate.itemSubType);
							}
						}
						else
						{
							if (itemTemplate != null)
							{
								newEquippedTank.items[j] = new ItemData { itemID = "000000" };
								UserData.add_item(item);
							}
							else
							{
								newEquippedTank.items[j] = new ItemData { itemID = "000000" };
							}
						}
					}
                }

                newDeck.equippedSaveData.Add(newEquippedTank);
            }
            
            // Exactly two ability references are loaded, matching the two the saver writes.
            newDeck.equippedAbilityRef = new int[2];
            newDeck.equippedAbilityRef[0] = saveFileNode["deckList"][ctr]["abilityRef0"].AsInt;
            newDeck.equippedAbilityRef[1] = saveFileNode["deckList"][ctr]["abilityRef1"].AsInt;
            newDeck.abilityStorage = new List<GeneralAbilityStorageData>();
            // Stored charges are read until an entry lacks an abilityID.
            for (int aIndex = 0; !string.IsNullOrEmpty(saveFileNode["deckList"][ctr]["abilityStorage"][aIndex]["abilityID"]); aIndex++)
            {
                newDeck.abilityStorage.Add(new GeneralAbilityStorageData {
                    abilityID = saveFileNode["deckList"][ctr]["abilityStorage"][aIndex]["abilityID"].Value,
                    currentChargeCount = saveFileNode["deckList"][ctr]["abilityStorage"][aIndex]["currentChargeCount"].AsInt });
            }
            generals.Add(newDeck);
        }

        // Absent resource counts get starting values: 500 oil, 500 metal, 1000 currency, 50 supply
        // and 0 blueprints. Caps are not part of the save and are left as they were.
        if (string.IsNullOrEmpty(saveFileNode["curOilCount"].Value))
        {
            oil.curResourceCount = 500;
        }else{
            oil.curResourceCount = saveFileNode["curOilCount"].AsInt;
        }

        if (string.IsNullOrEmpty(saveFileNode["curMetalCount"].Value))
        {
            metal.curResourceCount = 500;
        }
        else
        {
            metal.curResourceCount = saveFileNode["curMetalCount"].AsInt;
        }

        if (string.IsNullOrEmpty(saveFileNode["curCurrencyCount"].Value))
        {
            currency.curResourceCount = 1000;
        }
        else
        {
            currency.curResourceCount = saveFileNode["curCurrencyCount"].AsInt;
        }

        if (string.IsNullOrEmpty(saveFileNode["curSupplyCount"].Value))
        {
            cores.curResourceCount = 50;
        }
        else
        {
            cores.curResourceCount = saveFileNode["curSupplyCount"].AsInt;
        }

        if (string.IsNullOrEmpty(saveFileNode["curBlueprintCount"].Value))
        {
            blueprint.curResourceCount = 0;
        }
        else
        {
            blueprint.curResourceCount = saveFileNode["curBlueprintCount"].AsInt;
        }

        // tileClearDictionary is not rebuilt here; initialize_tile_clear_dictionary has to run
        // after loading.
        tileClearList = new List<MapSaveProgress>();
        int numTilesCleared =  saveFileNode["numberOfTilesCleared"].AsInt;

        for ( int ctr = 0; ctr < numTilesCleared; ctr++)
        {
            MapSaveProgress mapData = new MapSaveProgress();
            mapData.mapID = saveFileNode["tileClearData"][ctr]["mapID"].Value;
            mapData.clearProgress = saveFileNode["tileClearData"][ctr]["clearProgress"].AsInt;
            tileClearList.Add(mapData);
        }

        factorySlots = new List<FactoryConstState>();
        int numFactorySlot = saveFileNode["numberOfFactorySlots"].AsInt;

        for (int ctr = 0; ctr < numFactorySlot; ctr++)
        {
            FactoryConstState constData = new FactoryConstState();
            // Enums are stored as integers and cast back without range checks.
            constData.slotState = (ConstructionSlot.SlotState)saveFileNode["factorySlotList"][ctr]["slotState"].AsInt;
            constData.constType = (ConstructionWindow.ConstructionType)saveFileNode["factorySlotList"][ctr]["constructionType"].AsInt;
            constData.startTime.year = saveFileNode["factorySlotList"][ctr]["startTime"]["year"].AsInt;
            constData.startTime.month = saveFileNode["factorySlotList"][ctr]["startTime"]["month"].AsInt;
            constData.startTime.day = saveFileNode["factorySlotList"][ctr]["startTime"]["day"].AsInt;
            constData.startTime.hour = saveFileNode["factorySlotList"][ctr]["startTime"]["hour"].AsInt;
            constData.startTime.minute = saveFileNode["factorySlotList"][ctr]["startTime"]["minute"].AsInt;
            constData.startTime.second = saveFileNode["factorySlotList"][ctr]["startTime"]["second"].AsInt;
            constData.endTime.year = saveFileNode["factorySlotList"][ctr]["endTime"]["year"].AsInt;
            constData.endTime.month = saveFileNode["factorySlotList"][ctr]["endTime"]["month"].AsInt;
            constData.endTime.day = saveFileNode["factorySlotList"][ctr]["endTime"]["day"].AsInt;
            constData.endTime.hour = saveFileNode["factorySlotList"][ctr]["endTime"]["hour"].AsInt;
            constData.endTime.minute = saveFileNode["factorySlotList"][ctr]["endTime"]["minute"].AsInt;
            constData.endTime.second = saveFileNode["factorySlotList"][ctr]["endTime"]["second"].AsInt;
            // Saves without adAvailableTime give the slot the current UTC time.
            if (!string.IsNullOrEmpty(saveFileNode["factorySlotList"][ctr]["adAvailableTime"]["year"]))
            {
                constData.adAvailableTime.year = saveFileNode["factorySlotList"][ctr]["adAvailableTime"]["year"].AsInt;
                constData.adAvailableTime.month = saveFileNode["factorySlotList"][ctr]["adAvailableTime"]["month"].AsInt;
                constData.adAvailableTime.day = saveFileNode["factorySlotList"][ctr]["adAvailableTime"]["day"].AsInt;
                constData.adAvailableTime.hour = saveFileNode["factorySlotList"][ctr]["adAvailableTime"]["hour"].AsInt;
                constData.adAvailableTime.minute = saveFileNode["factorySlotList"][ctr]["adAvailableTime"]["minute"].AsInt;
                constData.adAvailableTime.second = saveFileNode["factorySlotList"][ctr]["adAvailableTime"]["second"].AsInt;
            }
            else
            {
                constData.adAvailableTime = CustomTimer.convert_to_my_structure(DateTime.UtcNow);
            }
            // An empty droppedTank string becomes null, the value the saver maps back to an empty
            // string.
            if (!string.IsNullOrEmpty(saveFileNode["factorySlotList"][ctr]["droppedTank"].Value))
            {
                constData.droppedTank = saveFileNode["factorySlotList"][ctr]["droppedTank"].Value;
            }else{
                constData.droppedTank = null;
            }
            factorySlots.Add(constData);
        }

        tileResources = new List<TileResourceGain>();
        int numTileResources = saveFileNode["numberOfTileResources"].AsInt;

        for (int ctr = 0; ctr < numTileResources; ctr++)
        {
            TileResourceGain tileData = new TileResourceGain();
            tileData.tileName = saveFileNode["tileResources"][ctr]["tileName"].Value;
            tileData.startTime.year = saveFileNode["tileResources"][ctr]["startTime"]["year"].AsInt;
            tileData.startTime.month = saveFileNode["tileResources"][ctr]["startTime"]["month"].AsInt;
            tileData.startTime.day = saveFileNode["tileResources"][ctr]["startTime"]["day"].AsInt;
            tileData.startTime.hour = saveFileNode["tileResources"][ctr]["startTime"]["hour"].AsInt;
            tileData.startTime.minute = saveFileNode["tileResources"][ctr]["startTime"]["minute"].AsInt;
            tileData.startTime.second = saveFileNode["tileResources"][ctr]["startTime"]["second"].AsInt;
            tileData.endTime.year = saveFileNode["tileResources"][ctr]["endTime"]["year"].AsInt;
            tileData.endTime.month = saveFileNode["tileResources"][ctr]["endTime"]["month"].AsInt;
            tileData.endTime.day = saveFileNode["tileResources"][ctr]["endTime"]["day"].AsInt;
            tileData.endTime.hour = saveFileNode["tileResources"][ctr]["endTime"]["hour"].AsInt;
            tileData.endTime.minute = saveFileNode["tileResources"][ctr]["endTime"]["minute"].AsInt;
            tileData.endTime.second = saveFileNode["tileResources"][ctr]["endTime"]["second"].AsInt;
            
            tileResources.Add(tileData);
        }

        //Load Current Items
        int offItemCount = saveFileNode["offItemCount"].AsInt;

        // Each entry comes either from the 1.0 offensiveItems string list, rebuilt with fresh
        // attributes through create_new_item and dropped if the ID is unknown, or from
        // offensiveItems2.0 with its saved attributes. The current saver writes only the 2.0 form.
        for (int ctr = 0; ctr < offItemCount; ctr++)
        {
            if (!string.IsNullOrEmpty(saveFileNode["offensiveItems"][ctr]))
            {
                string itemName = saveFileNode["offensiveItems"][ctr].Value;
                if (ItemDictionary.curItemDictionary.find_item_by_ID(itemName) != null)
                {
                    ItemData carryItem = UserData.create_new_item(ItemDictionary.curItemDictionary.find_item_by_ID(itemName));
                    offensiveItems.Add(carryItem);
                }
            }
            else
            {
                ItemData itemCarry = new ItemData
                {
                    itemID = saveFileNode["offensiveItems2.0"][ctr]["itemID"].Value,
                    itemRarity = saveFileNode["offensiveItems2.0"][ctr]["itemRarity"].AsInt,
                    upgradeCount = saveFileNode["offensiveItems2.0"][ctr]["upgradeCount"].AsInt,
                    itemAttributes = new List<ItemAttribute>()
                };

                int attribCount = 0;
                int sCtr = 0;
                // Reads attributes until an attributeID is absent or empty.
                while (!string.IsNullOrEmpty(saveFileNode["offensiveItems2.0"][ctr]["itemAttributes"][sCtr]["attributeID"]))
                {
                    ItemAttribute itemAttribute = new ItemAttribute
                    {
                        attributeID = saveFileNode["offensiveItems2.0"][ctr]["itemAttributes"][sCtr]["attributeID"].Value,
                        stackCount = saveFileNode["offensiveItems2.0"][ctr]["itemAttributes"][sCtr]["stackCount"].AsInt
                    };
                    itemCarry.itemAttributes.Add(itemAttribute);

                    sCtr++;
                    attribCount++;
                }

                offensiveItems.Add(itemCarry);
            }
        }

        int defItemCount = saveFileNode["defItemCount"].AsInt;

        // Same two-form reading as the offensive list, for defensive items.
        for (int ctr = 0; ctr < defItemCount; ctr++)
        {
            if (!string.IsNullOrEmpty(saveFileNode["defensiveItems"][ctr]))
            {
                string itemName = saveFileNode["defensiveItems"][ctr].Value;
                if (ItemDictionary.curItemDictionary.find_item_by_ID(itemName) != null)
                {
                    ItemData carryItem = UserData.create_new_item(ItemDictionary.curItemDictionary.find_item_by_ID(itemName));
                    defensiveItems.Add(carryItem);
                }
            }
            else
            {
                ItemData itemCarry = new ItemData
                {
                    itemID = saveFileNode["defensiveItems2.0"][ctr]["itemID"].Value,
                    itemRarity = saveFileNode["defensiveItems2.0"][ctr]["itemRarity"].AsInt,
                    upgradeCount = saveFileNode["defensiveItems2.0"][ctr]["upgradeCount"].AsInt,
                    itemAttributes = new List<ItemAttribute>()
                };

                int attribCount = 0;
                int sCtr = 0;
                while (!string.IsNullOrEmpty(saveFileNode["defensiveItems2.0"][ctr]["itemAttributes"][sCtr]["attributeID"]))
                {
                    ItemAttribute itemAttRef = new ItemAttribute
                    {
                        attributeID = saveFileNode["defensiveItems2.0"][ctr]["itemAttributes"][sCtr]["attributeID"].Value,
                        stackCount = saveFileNode["defensiveItems2.0"][ctr]["itemAttributes"][sCtr]["stackCount"].AsInt
                    };
                    itemCarry.itemAttributes.Add(itemAttRef);

                    sCtr++;
                    attribCount++;
                }

                defensiveItems.Add(itemCarry);
            }
        }

        int mobItemCount = saveFileNode["mobItemCount"].AsInt;

        // Same two-form reading as the offensive list, for mobility items.
        for (int ctr = 0; ctr < mobItemCount; ctr++)
        {
            if (!string.IsNullOrEmpty(saveFileNode["mobilityItems"][ctr]))
            {
                string itemName = saveFileNode["mobilityItems"][ctr].Value;
                if (ItemDictionary.curItemDictionary.find_item_by_ID(itemName) != null)
                {
                    ItemData carryItem = UserData.create_new_item(ItemDictionary.curItemDictionary.find_item_by_ID(itemName));
                    mobilityItems.Add(carryItem);
                }
            }
            else
            {
                ItemData itemCarry = new ItemData
                {
                    itemID = saveFileNode["mobilityItems2.0"][ctr]["itemID"].Value,
                    itemRarity = saveFileNode["mobilityItems2.0"][ctr]["itemRarity"].AsInt,
                    upgradeCount = saveFileNode["mobilityItems2.0"][ctr]["upgradeCount"].AsInt,
                    itemAttributes = new List<ItemAttribute>()
                };

                int attribCount = 0;
                int sCtr = 0;
                while (!string.IsNullOrEmpty(saveFileNode["mobilityItems2.0"][ctr]["itemAttributes"][sCtr]["attributeID"]))
                {
                    ItemAttribute itemAttRef = new ItemAttribute
                    {
                        attributeID = saveFileNode["mobilityItems2.0"][ctr]["itemAttributes"][sCtr]["attributeID"].Value,
                        stackCount = saveFileNode["mobilityItems2.0"][ctr]["itemAttributes"][sCtr]["stackCount"].AsInt
                    };
                    itemCarry.itemAttributes.Add(itemAttRef);

                    sCtr++;
                    attribCount++;
                }

                mobilityItems.Add(itemCarry);
            }
        }

        int mailListCounter = saveFileNode["MailBoxCtr"].AsInt;
        // mailBoxData is replaced, then each saved entry is read in order through read_mail_box.
        mailBoxData = new List<MailBoxData>();

        for (int ctr = 0; ctr < mailListCounter; ctr++)
        {
            read_mail_box(saveFileNode, ctr);
        }

        // These run last, so load_life_time_data fixes the final lifetime totals, including
        // totalItemCollectionCount raised by add_item earlier in this method.
        load_tank_obtained_history(saveFileNode);
        load_life_time_data(saveFileNode);
        load_scouting_data(saveFileNode);
    }

    /// <summary>
    /// Serializes the saved state into a JSON string and returns it, using the keys
    /// load_save_file_JSON reads. Any null ID or name is written as a placeholder and sets hasNull;
    /// only a save without nulls is also copied to TempData.txt.
    /// </summary>
    public static string convert_save_file_S_JSON()
    {
        JSONNode saveFileNode = new JSONClass();
        bool hasNull = false;

        // The current version is written, then the in-memory value is raised: a value of 4 writes
        // "4" and leaves 5 for the next save.
        saveFileNode["saveFileVer"] = saveFileVer.ToString();
        saveFileVer++;

        if (lastLoginTime == null) { hasNull = true; saveFileNode["lastLoginTime"] = "NULL"; } else { saveFileNode["lastLoginTime"] = lastLoginTime; }
        if (userName == null) { hasNull = true; saveFileNode["userName"] = "NULL"; } else { saveFileNode["userName"] = userName; }
        if (userEmail == null) { hasNull = true; saveFileNode["userEmail"] = "NULL"; } else { saveFileNode["userEmail"] = userEmail; }
        saveFileNode["maxCardLimit"] = maxCardLimit.ToString();
        saveFileNode["tankCostLimit"] = tankCostLimit.ToString();
        saveFileNode["mainDecNum"] = mainDeckNum.ToString();
        saveFileNode["itemFailStacks"] = itemFailStacks.ToString();

        saveFileNode["tankListSize"] = tankList.Count.ToString();

        for (int ctr = 0; ctr < tankList.Count; ctr++)
        {
            // A null tankID is saved as "NULL" and sets hasNull; either branch appends the new
            // tank entry that the lines below fill at index ctr.
            if (tankList[ctr].tankID == null)
            {
                hasNull = true;
                saveFileNode["tankList"][-1]["tankID"] = "NULL";
            }
            else
            {
                saveFileNode["tankList"][-1]["tankID"] = tankList[ctr].tankID;
            }
            saveFileNode["tankList"][ctr]["level"] = tankList[ctr].level.ToString();
            saveFileNode["tankList"][ctr]["experience"] = tankList[ctr].experience.ToString();
            saveFileNode["tankList"][ctr]["tankDestroyed"] = tankList[ctr].tankDestroyed.ToString();
            saveFileNode["tankList"][ctr]["tankRepairTime"]["year"] = tankList[ctr].repairFinishedTime.year.ToString();
            saveFileNode["tankList"][ctr]["tankRepairTime"]["month"] = tankList[ctr].repairFinishedTime.month.ToString();
            saveFileNode["tankList"][ctr]["tankRepairTime"]["day"] = tankList[ctr].repairFinishedTime.day.ToString();
            saveFileNode["tankList"][ctr]["tankRepairTime"]["hour"] = tankList[ctr].repairFinishedTime.hour.ToString();
            saveFileNode["tankList"][ctr]["tankRepairTime"]["minute"] = tankList[ctr].repairFinishedTime.minute.ToString();
            saveFileNode["tankList"][ctr]["tankRepairTime"]["second"] = tankList[ctr].repairFinishedTime.second.ToString();

            // Slots 0, 1 and 2 are written by hand, so every tank must have at least three item
            // entries, and slots above 2 are not saved if NUMITEMS grows.
            if (tankList[ctr].items[0].itemID != "000000")
            {
                saveFileNode["tankList"][ctr]["itemSlot2.00"]["itemID"] = tankList[ctr].items[0].itemID;
                saveFileNode["tankList"][ctr]["itemSlot2.00"]["itemRarity"] = tankList[ctr].items[0].itemRarity.ToString();
                saveFileNode["tankList"][ctr]["itemSlot2.00"]["upgradeCount"] = tankList[ctr].items[0].upgradeCount.ToString();

                // A filled slot's itemAttributes must be non-null here, as create_new_item and the
                // loaders make it.
                int attribCount = tankList[ctr].items[0].itemAttributes.Count;
                for (int ctrA = 0; ctrA < attribCount; ctrA++)
                {
                    saveFileNode["tankList"][ctr]["itemSlot2.00"]["itemAttributes"][-1]["attributeID"] = tankList[ctr].items[0].itemAttributes[ctrA].attributeID;
                    saveFileNode["tankList"][ctr]["itemSlot2.00"]["itemAttributes"][ctrA]["stackCount"] = tankList[ctr].items[0].itemAttributes[ctrA].stackCount.ToString();
                }
            }
            else
            {
                // Empty slots are stored as the bare "000000" string; the loader's filled-slot
                // test finds no usable itemID there and gives the slot the empty marker.
                saveFileNode["tankList"][ctr]["itemSlot2.00"] = "000000";
            }

            if (tankList[ctr].items[1].itemID != "000000")
            {
                saveFileNode["tankList"][ctr]["itemSlot2.01"]["itemID"] = tankList[ctr].items[1].itemID;
                saveFileNode["tankList"][ctr]["itemSlot2.01"]["itemRarity"] = tankList[ctr].items[1].itemRarity.ToString();
                saveFileNode["tankList"][ctr]["itemSlot2.01"]["upgradeCount"] = tankList[ctr].items[1].upgradeCount.ToString();

                int attribCount = tankList[ctr].items[1].itemAttributes.Count;
                for (int ctrA = 0; ctrA < attribCount; ctrA++)
                {
                    saveFileNode["tankList"][ctr]["itemSlot2.01"]["itemAttributes"][-1]["attributeID"] = tankList[ctr].items[1].itemAttributes[ctrA].attributeID;
                    saveFileNode["tankList"][ctr]["itemSlot2.01"]["itemAttributes"][ctrA]["stackCount"] = tankList[ctr].items[1].itemAttributes[ctrA].stackCount.ToString();
                }
            }
            else
            {
                saveFileNode["tankList"][ctr]["itemSlot2.01"] = "000000";
            }

            if (tankList[ctr].items[2].itemID != "000000")
            {
                saveFileNode["tankList"][ctr]["itemSlot2.02"]["itemID"] = tankList[ctr].items[2].itemID;
                saveFileNode["tankList"][ctr]["itemSlot2.02"]["itemRarity"] = tankList[ctr].items[2].itemRarity.ToString();
                saveFileNode["tankList"][ctr]["itemSlot2.02"]["upgradeCount"] = tankList[ctr].items[2].upgradeCount.ToString();

                int attribCount = tankList[ctr].items[2].itemAttributes.Count;
                for (int ctrA = 0; ctrA < attribCount; ctrA++)
                {
                    saveFileNode["tankList"][ctr]["itemSlot2.02"]["itemAttributes"][-1]["attributeID"] = tankList[ctr].items[2].itemAttributes[ctrA].attributeID;
                    saveFileNode["tankList"][ctr]["itemSlot2.02"]["itemAttributes"][ctrA]["stackCount"] = tankList[ctr].items[2].itemAttributes[ctrA].stackCount.ToString();
                }
            }
            else
            {
                saveFileNode["tankList"][ctr]["itemSlot2.02"] = "000000";
            }
        }

        //Deck Data Save
        saveFileNode["deckCount"] = generals.Count.ToString();
        for (int i = 0; i < generals.Count; i++)
        {

            if (generals[i].generalID == null)
            {
                hasNull = true;
                // A null generalID is saved as "000000" rather than "NULL".
                saveFileNode["deckList"][-1]["generalID"] = "000000";
            }
            else
            {
                saveFileNode["deckList"][-1]["generalID"] = generals[i].generalID;
            }
            saveFileNode["deckList"][i]["level"] = generals[i].level.ToString();
            saveFileNode["deckList"][i]["experience"] = generals[i].experience.ToString();

            // numberOfTanks tells the loader how many deckTankList entries to read.
            saveFileNode["deckList"][i]["numberOfTanks"] = generals[i].equippedSaveData.Count.ToString();
            for (int tIndex = 0; tIndex < generals[i].equippedSaveData.Count; tIndex++)
            {
                if (generals[i].equippedSaveData[tIndex].tankID == null)
                {
                    hasNull = true;
                    saveFileNode["deckList"][i]["deckTankList"][-1]["tankID"] = "NULL";
                }
                else
                {
                    saveFileNode["deckList"][i]["deckTankList"][-1]["tankID"] = generals[i].equippedSaveData[tIndex].tankID;
                }
                saveFileNode["deckList"][i]["deckTankList"][tIndex]["level"] = generals[i].equippedSaveData[tIndex].level.ToString();
                saveFileNode["deckList"][i]["deckTankList"][tIndex]["experience"] = generals[i].equippedSaveData[tIndex].experience.ToString();
                saveFileNode["deckList"][i]["deckTankList"][tIndex]["tankDestroyed"] = generals[i].equippedSaveData[tIndex].tankDestroyed.ToString();
                saveFileNode["deckList"][i]["deckTankList"][tIndex]["tankRepairTime"]["year"] = generals[i].equippedSaveData[tIndex].repairFinishedTime.year.ToString();
                saveFileNode["deckList"][i]["deckTankList"][tIndex]["tankRepairTime"]["month"] = generals[i].equippedSaveData[tIndex].repairFinishedTime.month.ToString();
                saveFileNode["deckList"][i]["deckTankList"][tIndex]["tankRepairTime"]["day"] = generals[i].equippedSaveData[tIndex].repairFinishedTime.day.ToString();
                saveFileNode["deckList"][i]["deckTankList"][tIndex]["tankRepairTime"]["hour"] = generals[i].equippedSaveData[tIndex].repairFinishedTime.hour.ToString();
                saveFileNode["deckList"][i]["deckTankList"][tIndex]["tankRepairTime"]["minute"] = generals[i].equippedSaveData[tIndex].repairFinishedTime.minute.ToString();
                saveFileNode["deckList"][i]["deckTankList"][tIndex]["tankRepairTime"]["second"] = generals[i].equippedSaveData[tIndex].repairFinishedTime.second.ToString();


                if (generals[i].equippedSaveData[tIndex].items[0].itemID != "000000")
                {
                    saveFileNode["deckList"][i]["deckTankList"][tIndex]["itemSlot2.00"]["itemID"] = generals[i].equippedSaveData[tIndex].items[0].itemID;
                    saveFileNode["deckList"][i]["deckTankList"][tIndex]["itemSlot2.00"]["itemRarity"] = generals[i].equippedSaveData[tIndex].items[0].itemRarity.ToString();
                    saveFileNode["deckList"][i]["deckTankList"][tIndex]["itemSlot2.00"]["upgradeCount"] = generals[i].equippedSaveData[tIndex].items[0].upgradeCount.ToString();

                    int attribCount = generals[i].equippedSaveData[tIndex].items[0].itemAttributes.Count;
                    for (int ctrA = 0; ctrA < attribCount; ctrA++)
                    {
                        saveFileNode["deckList"][i]["deckTankList"][tIndex]["itemSlot2.00"]["itemAttributes"][-1]["attributeID"] = generals[i].equippedSaveData[tIndex].items[0].itemAttributes[ctrA].attributeID;
                        saveFileNode["deckList"][i]["deckTankList"][tIndex]["itemSlot2.00"]["itemAttributes"][ctrA]["stackCount"] = generals[i].equippedSaveData[tIndex].items[0].itemAttributes[ctrA].stackCount.ToString();
                    }
                }
                else
                {
                    saveFileNode["deckList"][i]["deckTankList"][tIndex]["itemSlot2.00"] = "000000";
                }

                if (generals[i].equippedSaveData[tIndex].items[1].itemID != "000000")
                {
                    saveFileNode["deckList"][i]["deckTankList"][tIndex]["itemSlot2.01"]["itemID"] = generals[i].equippedSaveData[tIndex].items[1].itemID;
                    saveFileNode["deckList"][i]["deckTankList"][tIndex]["itemSlot2.01"]["itemRarity"] = generals[i].equippedSaveData[tIndex].items[1].itemRarity.ToString();
                    saveFileNode["deckList"][i]["deckTankList"][tIndex]["itemSlot2.01"]["upgradeCount"] = generals[i].equippedSaveData[tIndex].items[1].upgradeCount.ToString();

                    int attribCount = generals[i].equippedSaveData[tIndex].items[1].itemAttributes.Count;
                    for (int ctrA = 0; ctrA < attribCount; ctrA++)
                    {
                        saveFileNode["deckList"][i]["deckTankList"][tIndex]["itemSlot2.01"]["itemAttributes"][-1]["attributeID"] = generals[i].equippedSaveData[tIndex].items[1].itemAttributes[ctrA].attributeID;
                        saveFileNode["deckList"][i]["deckTankList"][tIndex]["itemSlot2.01"]["itemAttributes"][ctrA]["stackCount"] = generals[i].equippedSaveData[tIndex].items[1].itemAttributes[ctrA].stackCount.ToString();
                    }
                }
                else
                {
                    saveFileNode["deckList"][i]["deckTankList"][tIndex]["itemSlot2.01"] = "000000";
                }

                if (generals[i].equippedSaveData[tIndex].items[2].itemID != "000000")
                {
                    saveFileNode["deckList"][i]["deckTankList"][tIndex]["itemSlot2.02"]["itemID"] = generals[i].equippedSaveData[tIndex].items[2].itemID;
                    saveFileNode["deckList"][i]["deckTankList"][tIndex]["itemSlot2.02"]["itemRarity"] = generals[i].equippedSaveData[tIndex].items[2].itemRarity.ToString();
                    saveFileNode["deckList"][i]["deckTankList"][tIndex]["itemSlot2.02"]["upgradeCount"] = generals[i].equippedSaveData[tIndex].items[2].upgradeCount.ToString();

                    int attribCount = generals[i].equippedSaveData[tIndex].items[2].itemAttributes.Count;
                    for (int ctrA = 0; ctrA < attribCount; ctrA++)
                    {
                        saveFileNode["deckList"][i]["deckTankList"][tIndex]["itemSlot2.02"]["itemAttributes"][-1]["attributeID"] = generals[i].equippedSaveData[tIndex].items[2].itemAttributes[ctrA].attributeID;
                        saveFileNode["deckList"][i]["deckTankList"][tIndex]["itemSlot2.02"]["itemAttributes"][ctrA]["stackCount"] = generals[i].equippedSaveData[tIndex].items[2].itemAttributes[ctrA].stackCount.ToString();
                    }
                }
                else
                {
                    saveFileNode["deckList"][i]["deckTankList"][tIndex]["itemSlot2.02"] = "000000";
                }

            }
            // equippedAbilityRef needs at least two entries here; a null abilityStorage is
            // skipped, so it saves no charges.
            saveFileNode["deckList"][i]["abilityRef0"] = generals[i].equippedAbilityRef[0].ToString();
            saveFileNode["deckList"][i]["abilityRef1"] = generals[i].equippedAbilityRef[1].ToString();
            for (int aIndex = 0; generals[i].abilityStorage != null && aIndex < generals[i].abilityStorage.Count; aIndex++)
            {
                saveFileNode["deckList"][i]["abilityStorage"][-1]["abilityID"] = generals[i].abilityStorage[aIndex].abilityID;
                saveFileNode["deckList"][i]["abilityStorage"][aIndex]["currentChargeCount"] = generals[i].abilityStorage[aIndex].currentChargeCount.ToString();
            }
        }

        //Resource Save Code
        saveFileNode["curOilCount"] = oil.curResourceCount.ToString();
        // Only current counts are written; caps are not part of the save.
        saveFileNode["curMetalCount"] = metal.curResourceCount.ToString();
        saveFileNode["curCurrencyCount"] = currency.curResourceCount.ToString();
        saveFileNode["curSupplyCount"] = cores.curResourceCount.ToString();
        saveFileNode["curBlueprintCount"] = blueprint.curResourceCount.ToString();

        //Write tileClearData
        saveFileNode["numberOfTilesCleared"] = tileClearList.Count.ToString();

        // A null mapID is saved as "NULL" and sets hasNull; clearProgress is written the same way
        // in both branches.
        for (int i = 0; i < tileClearList.Count; i++)
        {
            if (tileClearList[i].mapID == null)
            {
                hasNull = true;
                saveFileNode["tileClearData"][-1]["mapID"] = "NULL";
                saveFileNode["tileClearData"][i]["clearProgress"] = tileClearList[i].clearProgress.ToString();
            }
            else
            {
                saveFileNode["tileClearData"][-1]["mapID"] = tileClearList[i].mapID;
                saveFileNode["tileClearData"][i]["clearProgress"] = tileClearList[i].clearProgress.ToString();
            }
        }

        //Save factorySlotList
        saveFileNode["numberOfFactorySlots"] = factorySlots.Count.ToString();
        for (int i = 0; i < factorySlots.Count; i++)
        {
            // Enums go out as their integer values, which the loader casts back.
            saveFileNode["factorySlotList"][-1]["slotState"] = ((int)factorySlots[i].slotState).ToString();
            saveFileNode["factorySlotList"][i]["constructionType"] = ((int)factorySlots[i].constType).ToString();
            saveFileNode["factorySlotList"][i]["startTime"]["year"] = factorySlots[i].startTime.year.ToString();
            saveFileNode["factorySlotList"][i]["startTime"]["month"] = factorySlots[i].startTime.month.ToString();
            saveFileNode["factorySlotList"][i]["startTime"]["day"] = factorySlots[i].startTime.day.ToString();
            saveFileNode["factorySlotList"][i]["startTime"]["hour"] = factorySlots[i].startTime.hour.ToString();
            saveFileNode["factorySlotList"][i]["startTime"]["minute"] = factorySlots[i].startTime.minute.ToString();
            saveFileNode["factorySlotList"][i]["startTime"]["second"] = factorySlots[i].startTime.second.ToString();
            saveFileNode["factorySlotList"][i]["endTime"]["year"] = factorySlots[i].endTime.year.ToString();
            saveFileNode["factorySlotList"][i]["endTime"]["month"] = factorySlots[i].endTime.month.ToString();
            saveFileNode["factorySlotList"][i]["endTime"]["day"] = factorySlots[i].endTime.day.ToString();
            saveFileNode["factorySlotList"][i]["endTime"]["hour"] = factorySlots[i].endTime.hour.ToString();
            saveFileNode["factorySlotList"][i]["endTime"]["minute"] = factorySlots[i].endTime.minute.ToString();
            saveFileNode["factorySlotList"][i]["endTime"]["second"] = factorySlots[i].endTime.second.ToString();
            saveFileNode["factorySlotList"][i]["adAvailableTime"]["year"] = factorySlots[i].adAvailableTime.year.ToString();
            saveFileNode["factorySlotList"][i]["adAvailableTime"]["month"] = factorySlots[i].adAvailableTime.month.ToString();
            saveFileNode["factorySlotList"][i]["adAvailableTime"]["day"] = factorySlots[i].adAvailableTime.day.ToString();
            saveFileNode["factorySlotList"][i]["adAvailableTime"]["hour"] = factorySlots[i].adAvailableTime.hour.ToString();
            saveFileNode["factorySlotList"][i]["adAvailableTime"]["minute"] = factorySlots[i].adAvailableTime.minute.ToString();
            saveFileNode["factorySlotList"][i]["adAvailableTime"]["second"] = factorySlots[i].adAvailableTime.second.ToString();
            if (factorySlots[i].droppedTank != null)
            {
                saveFileNode["factorySlotList"][i]["droppedTank"] = factorySlots[i].droppedTank;
            }
            else
            {
                // No dropped tank is saved as an empty string, which the loader turns back into
                // null.
                saveFileNode["factorySlotList"][i]["droppedTank"] = string.Empty;
            }
        }

        //Save tileresources
        saveFileNode["numberOfTileResources"] = tileResources.Count.ToString();
        for (int i = 0; i < tileResources.Count; i++)
        {
            // tileName is written as it is, with no null placeholder or hasNull check.
            saveFileNode["tileResources"][-1]["tileName"] = tileResources[i].tileName;
            saveFileNode["tileResources"][i]["startTime"]["year"] = tileResources[i].startTime.year.ToString();
            saveFileNode["tileResources"][i]["startTime"]["month"] = tileResources[i].startTime.month.ToString();
            saveFileNode["tileResources"][i]["startTime"]["day"] = tileResources[i].startTime.day.ToString();
            saveFileNode["tileResources"][i]["startTime"]["hour"] = tileResources[i].startTime.hour.ToString();
            saveFileNode["tileResources"][i]["startTime"]["minute"] = tileResources[i].startTime.minute.ToString();
            saveFileNode["tileResources"][i]["startTime"]["second"] = tileResources[i].startTime.second.ToString();
            saveFileNode["tileResources"][i]["endTime"]["year"] = tileResources[i].endTime.year.ToString();
            saveFileNode["tileResources"][i]["endTime"]["month"] = tileResources[i].endTime.month.ToString();
            saveFileNode["tileResources"][i]["endTime"]["day"] = tileResources[i].endTime.day.ToString();
            saveFileNode["tileResources"][i]["endTime"]["hour"] = tileResources[i].endTime.hour.ToString();
            saveFileNode["tileResources"][i]["endTime"]["minute"] = tileResources[i].endTime.minute.ToString();
            saveFileNode["tileResources"][i]["endTime"]["second"] = tileResources[i].endTime.second.ToString();
        }

        //Save Items
        saveFileNode["offItemCount"] = offensiveItems.Count.ToString();

        int ctrItem = offensiveItems.Count;
        for (int ctr = 0; ctr < offensiveItems.Count; ctr++)
        {
            // Only the 2.0 object form is written for inventory items; count, ID, rarity and
            // upgrades first, then the attributes.
            saveFileNode["offensiveItems2.0"][-1]["itemID"] = offensiveItems[ctr].itemID;
            saveFileNode["offensiveItems2.0"][ctr]["itemRarity"] = offensiveItems[ctr].itemRarity.ToString();
            saveFileNode["offensiveItems2.0"][ctr]["upgradeCount"] = offensiveItems[ctr].upgradeCount.ToString();

            int attribCount = offensiveItems[ctr].itemAttributes.Count;
            for (int i = 0; i < attribCount; i++)
            {
                // Attribute entries are written straight at index i; each index starts one past
                // the current end, so the first write at it creates the element.
                saveFileNode["offensiveItems2.0"][ctr]["itemAttributes"][i]["attributeID"] = offensiveItems[ctr].itemAttributes[i].attributeID;
                saveFileNode["offensiveItems2.0"][ctr]["itemAttributes"][i]["stackCount"] = offensiveItems[ctr].itemAttributes[i].stackCount.ToString();
            }
        }

        saveFileNode["defItemCount"] = defensiveItems.Count.ToString();

        ctrItem = defensiveItems.Count;
        for (int ctr = 0; ctr < ctrItem; ctr++)
        {
            // Same layout as the offensive list, under defensiveItems2.0.
            saveFileNode["defensiveItems2.0"][-1]["itemID"] = defensiveItems[ctr].itemID;
            saveFileNode["defensiveItems2.0"][ctr]["itemRarity"] = defensiveItems[ctr].itemRarity.ToString();
            saveFileNode["defensiveItems2.0"][ctr]["upgradeCount"] = defensiveItems[ctr].upgradeCount.ToString();

            int attribCount = defensiveItems[ctr].itemAttributes.Count;
            for (int i = 0; i < attribCount; i++)
            {
                saveFileNode["defensiveItems2.0"][ctr]["itemAttributes"][i]["attributeID"] = defensiveItems[ctr].itemAttributes[i].attributeID;
                saveFileNode["defensiveItems2.0"][ctr]["itemAttributes"][i]["stackCount"] = defensiveItems[ctr].itemAttributes[i].stackCount.ToString();
            }

        }

        saveFileNode["mobItemCount"] = mobilityItems.Count.ToString();

        ctrItem = mobilityItems.Count;
        for (int ctr = 0; ctr < mobilityItems.Count; ctr++)
        {
            // Same layout as the offensive list, under mobilityItems2.0.
            saveFileNode["mobilityItems2.0"][-1]["itemID"] = mobilityItems[ctr].itemID;
            saveFileNode["mobilityItems2.0"][ctr]["itemRarity"] = mobilityItems[ctr].itemRarity.ToString();
            saveFileNode["mobilityItems2.0"][ctr]["upgradeCount"] = mobilityItems[ctr].upgradeCount.ToString();

            int attribCount = mobilityItems[ctr].itemAttributes.Count;
            for (int i = 0; i < attribCount; i++)
            {
                saveFileNode["mobilityItems2.0"][ctr]["itemAttributes"][i]["attributeID"] = mobilityItems[ctr].itemAttributes[i].attributeID;
                saveFileNode["mobilityItems2.0"][ctr]["itemAttributes"][i]["stackCount"] = mobilityItems[ctr].itemAttributes[i].stackCount.ToString();
            }

        }

        //Tank History, Mail Box and Lifetime Stat Save
        save_tank_obtained_history(ref saveFileNode);
        // These helpers add mail, lifetime totals and scouting slots to the same node;
        // save_scouting_data needs scoutingList to exist.
        save_mail_box(ref saveFileNode);
        save_life_time_data(ref saveFileNode);
        save_scouting_data(ref saveFileNode);

        string result = string.Empty;

        try
        {
            // If serialization throws, the error is logged and the method returns an empty string.
            result = saveFileNode.ToString();
        }
        catch (System.Exception e)
        {
            Debug.Log(e);
        }

        // Only saves without null placeholders are also written to TempData.txt. The session time
        // keys are added after result was taken, so they appear in that file but not in the
        // returned string.
        if (!hasNull)
        {
            // TimeSpan.Hours, Minutes and Seconds are components, not totals: a session of 26
            // hours and 5 minutes stores 2, 5 and its leftover seconds.
            saveFileNode["curSessionTimeH"] = DateTime.UtcNow.Subtract(AmazonCognitoServices.curTime).Hours.ToString();
            saveFileNode["curSessionTimeM"] = DateTime.UtcNow.Subtract(AmazonCognitoServices.curTime).Minutes.ToString();
            saveFileNode["curSessionTimeS"] = DateTime.UtcNow.Subtract(AmazonCognitoServices.curTime).Seconds.ToString();

            // Overwrites TempData.txt in the persistent data folder with the full node, session
            // keys included.
            System.IO.File.WriteAllText(Application.persistentDataPath + "/TempData.txt", saveFileNode.ToString());
        }

        // Logged on every call, whether or not the file was written or serialization succeeded.
        Debug.Log("Player file saved");

        return result;
    }

}
