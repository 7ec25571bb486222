/*
 * Sets up a combat scene when it starts, then holds back play until the intro finishes. Start runs
 * a fixed chain: it picks the combat data and clones it, instantiates the map prefab and takes its
 * CombatBaseScript, and attaches the environment to that script. It then wires cameras and UI into
 * the combat script, the player logic and the AI logic, initialises the combat script and starts
 * music. On the INFINITE_LADDER map the AI deck is rebuilt from the player's equipped deck. Update
 * plays the intro, waits for a tap or click, then enables the combat script and disables itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class CombatInitializer : MonoBehaviour 
{
    public static int currentChapterToLoad;
    /// <summary>
    /// Combat to load; it may be set before the scene starts, is replaced by testCombatData when
    /// that is assigned, falls back to defaultCombat when null, and is then replaced by a clone in
    /// initialize_combat_data.
    /// </summary>
    public static CombatData curData;
    /// <summary>
    /// Mean rarity of the main general's equipped tanks, filled only on the ladder path of
    /// load_ai_data.
    /// </summary>
    public static float playerAvgDeck;
    public static string combatPackageName;

    public static CombatBaseScript combatScript;
    public static GameObject combatSceneObj;
    public static Camera uiCamAcc;

    /// <summary>
    /// When set, the map and environment come from AutomatedBattleTester, the AI uses testDeck, and
    /// Update skips the tap-to-start wait.
    /// </summary>
    public static bool autoTestMode;
    public static DeckData testDeck;

    [System.Serializable]
    public struct TankTierOrg
    {
        public List<string> lightTankList;
        public List<string> mediumTankList;
        public List<string> heavyTankList;
        public List<string> tdList;
        public List<string> artyList;
    }

    /// <summary>
    /// Indexed by tier; the ladder deck builder clamps the tier to 0..4 and may step to a
    /// neighbouring tier, so indices 0 to 4 are read.
    /// </summary>
    public List<TankTierOrg> tankTierList;
    public GameObject battlePrefab;
    public TempUserDataGenerator playerDataGenerator;
    public SimpleAILogic simpleAI;
    public CanvasBattleLibrary canvasObjLibrary;
    public GameDataLibrary gameDataLibrary;
    public CombatResultScreen canvasResult;
    public  Camera combatInfoCam;
    public  Camera uiCam;
    public  GameObject dropIndicator;
    public GameObject meteorDropPrefab;

    public CombatStartAnimationSequence combatPrepAnimation;

    public bool testScene = false;
    public CombatData testCombatData;
    public GameObject environmentObj;

    public ItemDictionary itemDictionary;

    public GameObject rangeDisplay;
    public GameObject generalInfoDisplay;
    public TutorialSystem tutorialSystem;
    public DeckData specialDeck;
    public UnitDictionary unitDictionary;

    public Combat1Tutorial combat1Tutorial;

    public CombatAudioController combatAudioController;

    //Combat state refers to the outcome of the battle. 0 = Ongoing. 1 = Player1 victory. 2 = Player2 victory.
    public enum CombatState { NORMAL = 0, LADDER }
    /// <summary>
    /// Set by load_ai_data: LADDER for the INFINITE_LADDER map, NORMAL otherwise and in auto test
    /// mode.
    /// </summary>
    public static CombatState combatState;
    public static int userToInvade;

    public CombatData defaultCombat;
    public DialogueSystem dialogueSystem;

    public GameObject pauseButton;

    public ExitCombatFunction exitCombat;
    /// <summary>
    /// An assigned testCombatData overrides whatever the static curData held and also regenerates
    /// user data and unit loading, so the scene can run on its own. The chosen data is then
    /// instantiated and the clone replaces curData, so later changes land on the clone. The name is
    /// restored because Instantiate appends "(Clone)". The clone sits beside this object under the
    /// same parent, and the result screen is pointed at it.
    /// </summary>
    private void initialize_combat_data()
    {
        if(testCombatData != null)
        {
            curData = testCombatData;
            currentChapterToLoad = curData.chapterNum;
            combatPackageName = curData.mapPackageName;
            playerDataGenerator.create_user_data();
            unitDictionary.initialize_game_loading();
        }

        if(curData == null)
        {
            curData = defaultCombat;
        }

        string previousName = curData.gameObject.name;
        curData = (Instantiate(curData.gameObject)).GetComponent<CombatData>();
        curData.name = previousName;
        curData.transform.SetParent(this.transform.parent);

        canvasResult.curCombatData = curData;
    }

    /// <summary>
    /// Needs curData from initialize_combat_data. Outside auto test mode, a battlePrefab already
    /// assigned in the Inspector is used as is; otherwise the map named by curData is loaded from
    /// its asset bundle. In auto test mode the map comes from AutomatedBattleTester. The clone's
    /// CombatBaseScript becomes the static combatScript that every later setup step uses.
    /// </summary>
    private void initialize_battle_prefab()
    {
        if(battlePrefab == null && !autoTestMode)
        {
            //Load Prefab from assetBundle
            Debug.Log("Loading " + curData.mapObjectName + " from " + curData.mapPackageName);
            battlePrefab = (GameObject)AssetBundleLoadManager.bundleManager.load_resource_obj(curData.mapPackageName, "Assets/Prefabs/InGameObject/CombatMap", curData.mapObjectName);
        }
        else if (autoTestMode) 
        {
            battlePrefab = AutomatedBattleTester.battleData;
        }

        // Placed at the world origin with no rotation, under the same parent as this object.
        GameObject battlePrefabClone = Instantiate(battlePrefab, Vector3.zero, Quaternion.identity);
        Debug.Log(battlePrefab.name);
        battlePrefabClone.transform.SetParent(this.transform.parent);
        combatScript = battlePrefabClone.GetComponent<CombatBaseScript>();
    }
    /// <summary>
    /// Must run after initialize_battle_prefab because the bundle lookup uses
    /// combatScript.environmentName. A null load leaves the map without an environment instead of
    /// failing. Otherwise the clone is parented to the combat script, so destroying the map also
    /// destroys it.
    /// </summary>
    private void initialize_environment_prefab()
    {
        if (!autoTestMode)
        {
            //Load environment prefab from asset bundle
            environmentObj = (GameObject)AssetBundleLoadManager.bundleManager.load_resource_obj(curData.mapPackageName, "Assets/Prefabs/prefab_mapterrain", combatScript.environmentName);
        }
        else 
        {
            environmentObj = AutomatedBattleTester.combatMap;
        }

        if (environmentObj != null)
        {
            environmentObj = Instantiate(environmentObj);
            environmentObj.transform.parent = combatScript.transform;
        }
    }
    /// <summary>
    /// Hands cameras, the result screen, the combat UI and the range display to the combat script
    /// and the tutorial system. Disabling the combat script at the end keeps its per-frame logic
    /// idle until Update enables it once the intro has finished.
    /// </summary>
    private void set_misc_variables()
    {
        combatScript.combatStatusUICam = combatInfoCam.gameObject;
        combatScript.combatResultUI = canvasResult;
        combatScript.combatUI = canvasObjLibrary.gameObject;
        combatScript.rangeFinder = rangeDisplay;
        tutorialSystem.combatScriptAcc = combatScript;
        tutorialSystem.enabled = true;

        uiCamAcc = uiCam;

        // The shared parent of this object, the map clone and the combat data clone.
        combatSceneObj = transform.parent.gameObject;

        combatScript.enabled = false;
    }

    /// <summary>
    /// Wires player one's PlayerLogic, found on combatScript.p1Logic, to the dictionaries, cameras
    /// and player one UI slots.
    /// </summary>
    private void load_player_data()
    {
        PlayerLogic playerLogic = combatScript.p1Logic.gameObject.GetComponent<PlayerLogic>();
        playerLogic.itemDictionary = itemDictionary;
        playerLogic.playerGeneral = canvasObjLibrary.p1Info.generalStatus;
        playerLogic.unitDictionary = gameDataLibrary.unitDictionary;
        playerLogic.generalDictionary = gameDataLibrary.genDictionary;
        playerLogic.combatInfoCam = combatInfoCam;
        playerLogic.generalPortrait = canvasObjLibrary.p1Info.generalImage;
        playerLogic.infoDisplay = canvasObjLibrary.p1Info.playerInfo;
        // Reads the infoDisplay assigned on the line above, so these two lines must stay in this
        // order.
        playerLogic.infoDisplay.playerLogic = combatScript.p1Logic;
        playerLogic.dropIndicator = dropIndicator;
        playerLogic.abilitySlot0 = canvasObjLibrary.abilitySlot0;
        playerLogic.abilitySlot1 = canvasObjLibrary.abilitySlot1;
        playerLogic.cardSpawnPos = canvasObjLibrary.cardSpawnPos;
        playerLogic.uiCam = uiCam;
       
        playerLogic.generalHPBar = generalInfoDisplay;

        // Test scenes take the player deck from the combat data and regenerate user data from it.
        if (testScene) 
        {
            playerDataGenerator.playerDeckData = curData.PlayerDeck.GetComponent<DeckData>();
            playerDataGenerator.create_user_data();
        }
    }

    /// <summary>
    /// Wires player three's SimpleAILogic, found on combatScript.p3Logic, much like the player. It
    /// then picks the AI deck: testDeck in auto test mode, a generated deck on the INFINITE_LADDER
    /// map, or the combat data's enemy deck otherwise.
    /// </summary>
    private void load_ai_data()
    {
        SimpleAILogic aiLogic = combatScript.p3Logic.gameObject.GetComponent<SimpleAILogic>();

        aiLogic.playerGeneral = canvasObjLibrary.p3Info.generalStatus;
        aiLogic.unitDictionary = gameDataLibrary.unitDictionary;
        aiLogic.generalDictionary = gameDataLibrary.genDictionary;
        aiLogic.combatInfoCam = combatInfoCam;
        aiLogic.generalPortrait = canvasObjLibrary.p3Info.generalImage;
        aiLogic.infoDisplay = canvasObjLibrary.p3Info.playerInfo;
        aiLogic.infoDisplay.playerLogic = combatScript.p3Logic;

        aiLogic.generalHPBar = generalInfoDisplay;
        aiLogic.meteorPrefab = meteorDropPrefab;

        if (autoTestMode)
        {
            combatState = CombatState.NORMAL;
            aiLogic.testDeckData = testDeck;
        }
        else
        {
            if (curData.mapName == "INFINITE_LADDER")
            {
                //Create enemy from player information
                playerAvgDeck = 0.0f;
                // The main general's equipped tanks; the average of their rarity is the target
                // strength for the generated deck.
                UserData.GeneralData m_general = UserData.generals[UserData.mainDeckNum];
                List<UserData.TankSaveData> playerDeck = m_general.equippedSaveData;

                // Example: rarities 2, 3 and 4 give playerAvgDeck = 9 / 3 = 3.
                for (int i = 0; i < playerDeck.Count; i++)
                {
                    UnitData tUnit = UnitDictionary.unitDictionaryRef.get_unit_data(playerDeck[i].tankID);
                    playerAvgDeck += tUnit.myData.rarity;
                }
                playerAvgDeck /= playerDeck.Count;

                DeckData enemyDeck = curData.EnemyDeck.GetComponent<DeckData>();
                // A new list drops any units the deck held, so the generated units are its only
                // entries.
                enemyDeck.modifiedDeckData.unitIDList = new List<DeckData.UnitEntry>();

                // Running sum of the tier indices picked so far.
                float indivDeckAvg = 0.0f;
                //Create enemy deck to get avg equal to player's, with some randomness
                for (int i = 0; i < 15; i++)
                {
                    // Sum of earlier picks over i + 1, so the slot about to be filled counts as
                    // zero; example: picks 2 and 1 at i = 2 give 3 / 3 = 1.
                    float avgDeckVal = indivDeckAvg / (i + 1);
                    int indivTankTier;

                    // While the running average is below the player's average, the next pick gets
                    // one extra tier; otherwise it does not, which pushes the average back toward
                    // the target.
                    if (avgDeckVal < playerAvgDeck)
                    {
                        // Worked example: playerAvgDeck 3 and enemyLevel 20 give 0.9 + 1.0 + 1.0 =
                        // 2.9, truncated to 2 and then lowered to index 1. The other branch gives
                        // 1.9, truncated to 1 and lowered to index 0. The enemy level adds one
                        // tier per 20 levels.
                        indivTankTier = (int)(0.3f * playerAvgDeck + 1.0 + PVELB_UIController.enemyLevel * 4f / 80f);
                    }
                    else
                    {
                        indivTankTier = (int)(0.3f * playerAvgDeck + PVELB_UIController.enemyLevel * 4f / 80f); 
                    }

                    //Limit the range
                    if (indivTankTier >= 5) indivTankTier = 5;

                    // Turns the 1-based tier into a list index; the cap above and the floor below
                    // keep it within 0..4.
                    indivTankTier--;
                    if (indivTankTier < 0) indivTankTier = 0;

                    //Depending on the index, choose from 5 parameters

                    if (i <= 2)
                    {
                        //Light Tank

                        //Make sure there actually is a light tank
                        if (tankTierList[indivTankTier].lightTankList != null && 
                            tankTierList[indivTankTier].lightTankList.Count > 0)
                        {
                            // Slots 0 to 2 are light tanks. Random.Range with int bounds excludes
                            // the maximum, so any element of the list can be picked.
                            DeckData.UnitEntry temp = new DeckData.UnitEntry
                            {
                                unitID = tankTierList[indivTankTier].lightTankList[Random.Range(0, tankTierList[indivTankTier].lightTankList.Count)],
                                unitCount = 1
                            };

                            enemyDeck.modifiedDeckData.unitIDList.Add(temp);
                        }
                        else
                        {
                            // If the tier has no light tanks, the next tier up is used. From index
                            // 4 that would be 5, so it steps back to 3 instead.
                            indivTankTier += 1;
                            if (indivTankTier >= 5)
                            {
                                indivTankTier -= 2;
                            }

                            DeckData.UnitEntry temp = new DeckData.UnitEntry
                            {
                                unitID = tankTierList[indivTankTier].lightTankList[Random.Range(0, tankTierList[indivTankTier].lightTankList.Count)],
                                unitCount = 1
                            };

                            enemyDeck.modifiedDeckData.unitIDList.Add(temp);
                        }
                    }   
                    else if (i <= (m_general.equippedSaveData.Count * 6.0f / 15.0f))
                    {
                        //Medium Tank

                        //Make sure there actually is a medium tank
                        if (tankTierList[indivTankTier].mediumTankList != null &&
                            tankTierList[indivTankTier].mediumTankList.Count > 0)
                        {
                            // Medium slots run from 3 up to equippedCount * 6 / 15. With 15
                            // equipped tanks that is slots 3 to 6. With 5 equipped the bound is 2,
                            // so no medium slots occur and heavy tanks start at slot 3.
                            DeckData.UnitEntry temp = new DeckData.UnitEntry
                            {
                                unitID = tankTierList[indivTankTier].mediumTankList[Random.Range(0, tankTierList[indivTankTier].mediumTankList.Count)],
                                unitCount = 1
                            };

                            enemyDeck.modifiedDeckData.unitIDList.Add(temp);
                        }
                        else
                        {
                            // Same tier fallback as the light tank branch.
                            indivTankTier += 1;
                            if (indivTankTier >= 5)
                            {
                                indivTankTier -= 2;
                            }

                            DeckData.UnitEntry temp = new DeckData.UnitEntry
                            {
                                unitID = tankTierList[indivTankTier].mediumTankList[Random.Range(0, tankTierList[indivTankTier].mediumTankList.Count)],
                                unitCount = 1
                            };

                            enemyDeck.modifiedDeckData.unitIDList.Add(temp);
                        }
                    }   
                    else if (i <= 10)
                    {
                        //Heavy Tank

                        //Make sure there actually is a heavy tank
                        if (tankTierList[indivTankTier].heavyTankList != null &&
                            tankTierList[indivTankTier].heavyTankList.Count > 0)
                        {
                            // Heavy tanks fill the slots after the medium range, up to slot 10.
                            DeckData.UnitEntry temp = new DeckData.UnitEntry
                            {
                                unitID = tankTierList[indivTankTier].heavyTankList[Random.Range(0, tankTierList[indivTankTier].heavyTankList.Count)],
                                unitCount = 1
                            };

                            enemyDeck.modifiedDeckData.unitIDList.Add(temp);
                        }
                        else
                        {
                            indivTankTier += 1;
                            if (indivTankTier >= 5)
                            {
                                indivTankTier -= 2;
                            }

                            DeckData.UnitEntry temp = new DeckData.UnitEntry
                            {
                                unitID = tankTierList[indivTankTier].heavyTankList[Random.Range(0, tankTierList[indivTankTier].heavyTankList.Count)],
                                unitCount = 1
                            };

                            enemyDeck.modifiedDeckData.unitIDList.Add(temp);
                        }
                    }
                    else if (i <= 13)
                    {
                        //TD Tank

                        //Make sure there actually is a TD tank
                        if (tankTierList[indivTankTier].tdList != null &&
                            tankTierList[indivTankTier].tdList.Count > 0)
                        {
                            // Tank destroyers fill slots 11 to 13.
                            DeckData.UnitEntry temp = new DeckData.UnitEntry
                            {
                                unitID = tankTierList[indivTankTier].tdList[Random.Range(0, tankTierList[indivTankTier].tdList.Count)],
                                unitCount = 1
                            };

                            enemyDeck.modifiedDeckData.unitIDList.Add(temp);
                        }
                        else
                        {
                            indivTankTier += 1;
                            if (indivTankTier >= 5)
                            {
                                indivTankTier -= 2;
                            }

                            DeckData.UnitEntry temp = new DeckData.UnitEntry
                            {
                                unitID = tankTierList[indivTankTier].tdList[Random.Range(0, tankTierList[indivTankTier].tdList.Count)],
                                unitCount = 1
                            };

                            enemyDeck.modifiedDeckData.unitIDList.Add(temp);
                        }
                    }
                    else
                    {
                        //Artillery

                        //Make sure there actually is an artillery tank
                        if (tankTierList[indivTankTier].artyList != null &&
                            tankTierList[indivTankTier].artyList.Count > 0)
                        {
                            // Only slot 14 reaches artillery.
                            DeckData.UnitEntry temp = new DeckData.UnitEntry
                            {
                                unitID = tankTierList[indivTankTier].artyList[Random.Range(0, tankTierList[indivTankTier].artyList.Count)],
                                unitCount = 1
                            };

                            enemyDeck.modifiedDeckData.unitIDList.Add(temp);
                        }
                        else
                        {
                            indivTankTier += 1;
                            if (indivTankTier >= 5)
                            {
                                indivTankTier -= 2;
                            }

                            DeckData.UnitEntry temp = new DeckData.UnitEntry
                            {
                                unitID = tankTierList[indivTankTier].artyList[Random.Range(0, tankTierList[indivTankTier].artyList.Count)],
                                unitCount = 1
                            };

                            enemyDeck.modifiedDeckData.unitIDList.Add(temp);
                        }
                    }

                    // The tier actually used, after any fallback, feeds the running average for
                    // the next slot.
                    indivDeckAvg += indivTankTier;
                }

                combatState = CombatState.LADDER;
                // The AI plays the generated deck.
                aiLogic.testDeckData = enemyDeck;

                //Copy enemy deck general to enemy general ID
                combatPrepAnimation.enemyGeneralID = curData.EnemyDeck.GetComponent<DeckData>().modifiedDeckData.genName;

                // Every slot adds exactly one entry with count 1, so a finished build logs 15.
                Debug.Log("Enemy count: " + enemyDeck.modifiedDeckData.unitIDList.Count);
            }
            else
            {
                combatState = CombatState.NORMAL;
                //Set enemy deck as AI deck
                aiLogic.testDeckData = curData.EnemyDeck.GetComponent<DeckData>();

                //Copy enemy deck general to enemy general ID
                combatPrepAnimation.enemyGeneralID = curData.EnemyDeck.GetComponent<DeckData>().modifiedDeckData.genName;
            }
        }
    }

    /// <summary>
    /// Reference track 1 plays on the ladder map and track 0 everywhere else.
    /// </summary>
    private void initialize_game_audio()
    {
        if(curData.mapName == "INFINITE_LADDER")
        {
            combatAudioController.play_ref_audio(1);
        }
        else
        {
            combatAudioController.play_ref_audio(0);
        }
    }

	// Use this for initialization
	void Start () 
    {
        // Order matters here. curData is needed to load the map, and the map's combatScript is
        // needed by every later step. The combat script is initialised only after the players, the
        // AI, the exit handler and the tutorial are wired.
        initialize_combat_data();
        initialize_battle_prefab();
        initialize_environment_prefab();
        set_misc_variables();
        load_player_data();
        load_ai_data();

        exitCombat.combatScript = combatScript;
        combatScript.tutorialSystem = combat1Tutorial;
        combatScript.initialize_combat_script();

        initialize_game_audio();
	}

    /// <summary>
    /// Flags that make the intro enable and the tap-to-start each happen only once.
    /// </summary>
    bool combatAnimationPlayTrigger;
    bool combatStartTriggered;
	
	// Update is called once per frame
	void Update () 
    {
        // On the first Update, which follows Start, the intro sequence is enabled once.
        if (!combatAnimationPlayTrigger)
        {
            combatAnimationPlayTrigger = true;
            combatPrepAnimation.enabled = true;
        }

        if (!autoTestMode)
        {
            // After the first intro part ends, any touch or a left mouse release starts the second
            // part. combatStartTriggered stops later taps from restarting it.
            if (combatPrepAnimation.loadingSequence1Ended && !combatStartTriggered)
            {
                if (Input.touchCount > 0 || Input.GetMouseButtonUp(0))
                {
                    combatStartTriggered = true;
                    combatPrepAnimation.start_loading_sequence2();
                }
            }

            // Once the second part ends, combat begins; disabling this component at the end means
            // this block runs only once.
            if (combatStartTriggered && combatPrepAnimation.loadingSequence2Ended)
            {
                //Destroy combat prepration objects
                if (UserData.tutorialActive && !UserData.lieutenantTutorialPlayed)
                {
                    // The lieutenant tutorial message is posted only for this battle, and the flag
                    // keeps it from being posted again.
                    if(UserData.combatNameRef == "0_Tutorial Battle_1")
                    {
                        GlobalSystemMessage.add_message("COMBAT_TUTORIAL", "LIEUTENANT_ABILITY_TUTORIAL");
                        UserData.lieutenantTutorialPlayed = true;
                    }
                }

                Destroy(combatPrepAnimation.gameObject);
                combatScript.enabled = true;

                // A battle event ID hands that dialogue and its chapter to OVDialogueTrigger and
                // pauses the game at the moment combat is enabled.
                if(curData.currentBattleEventID.Length > 0)
                {
                    OVDialogueTrigger.dialogueMessage = curData.currentBattleEventID;
					OVDialogueTrigger.chapterNumber = curData.chapterNum;
                    UserData.gamePaused = true;
                }

                this.enabled = false;
            }
        }
        else
        {
            // Auto test mode skips the wait: the intro is hidden and combat starts on the first
            // frame.
            combatPrepAnimation.gameObject.SetActive(false);
            combatScript.enabled = true;
            this.enabled = false;
        }
	}
}
