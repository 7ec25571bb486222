/*
 * Builds a combat scene and holds the combat back until the pre-fight animation ends. On Start a
 * coroutine gets the combat data (test data first, if assigned) and makes a copy. It then creates
 * the battle map and its environment, wires cameras, UI and dictionaries into the p1 player logic
 * and the p3 AI logic, initializes the combat script and starts the music. The steps must run in
 * that order, because each one reads curData or combatScript as set by the step before it. The
 * combat script stays disabled until Update sees the animation through: a tap or click after the
 * first sequence starts the second. When the second ends, combat is enabled and this component
 * switches itself off; autoTestMode skips the animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OfflineCombatTester : MonoBehaviour {

    /// <summary>
    /// After initialize_combat_data this points to the instantiated copy under this object, not to
    /// the source data.
    /// </summary>
    public static CombatData curData;
    public static float playerAvgDeck;
    public static string combatPackageName;
    public static CombatBaseScript combatScript;
    public static GameObject combatSceneObj;
    public static Camera uiCamAcc;
    /// <summary>
    /// Reset to 0 in load_ai_data on every combat setup.
    /// </summary>
    public static int combatState;
    public static int currentChapterToLoad = 0;

    public static bool autoTestMode = false;
    public static int  userToInvade;


    //For Testing Combat Only
    public CombatData _TESTCOMBATDATA;
    public DeckData _TESTPLAYERDECKDATA;
    //_________________________


    public string ___FILL_IN_CB_DATA_ONLY__;

    public GameObject battlePrefab;
    public GameObject environmentObj;
    public TempUserDataGenerator playerDataGenerator;
    public CanvasBattleLibrary canvasObjLibrary;
    public GameDataLibrary gameDataLibrary;
    public CombatResultScreen canvasResult;

    public Camera combatInfoCam;
    public Camera uiCam;
    public GameObject dropIndicator;
    public GameObject meteorDropPrefab;
    public CombatStartAnimationSequence combatPrepAnimation;

    //Testing Scenes
    public bool testScene;
    //________________________

    public ItemDictionary itemDictionary;
    public GameObject rangeDisplay;
    public GameObject generalInfoDisplay;

    public ExitCombatFunction exitCombat;

    public TutorialSystem tutorialSystem;
    public UnitDictionary unitDictionary;
    public Combat1Tutorial combat1Tutorial;

    //Audio Setup
    public CombatAudioController combatAudioController;

    /// <summary>
    /// Set by the coroutine once setup is done; until then Update returns at once.
    /// </summary>
    bool combatAnimationPlayTrigger = false;
    /// <summary>
    /// Ensures the second loading sequence is started only once, however many taps arrive.
    /// </summary>
    bool combatStartTriggered = false;


    void initialize_combat_data() {
        // Assigned test data also goes into CombatInitializer's statics, and player user data is
        // built from the test deck before the unit dictionary loads.
        if (_TESTCOMBATDATA != null) {
            curData = _TESTCOMBATDATA;

            CombatInitializer.curData = curData;
            CombatInitializer.currentChapterToLoad = curData.chapterNum;
            CombatInitializer.combatPackageName = curData.mapPackageName;

            //For Testing
            playerDataGenerator.playerDeckData = _TESTPLAYERDECKDATA;
            playerDataGenerator.create_user_data();

            unitDictionary.initialize_game_loading();
        }
        if (curData == null) {
            Debug.LogError("Please assign a CombatData into the Test Combat Data variable");
        }
        string tempName = curData.gameObject.name;
        // Works on a clone so the source data is not changed; the name is kept because Instantiate
        // appends "(Clone)".
        curData = Instantiate(curData.gameObject).GetComponent<CombatData>();
        curData.name = tempName;
        curData.transform.SetParent(this.transform);

        canvasResult.curCombatData = curData;
    }

    void initialize_battle_prefab() {



        //Load combat script from bundle if battlePrefab doesnt exist
        if (battlePrefab == null && autoTestMode == false) {
            Debug.Log("Loading " + curData.mapObjectName + " from " + curData.mapPackageName);
			battlePrefab = (GameObject) AssetBundleLoadManager.bundleManager.load_resource_obj(curData.mapPackageName, "Assets/Prefabs/InGameObject/CombatMap", curData.mapObjectName);
        }

        GameObject battlePrefabInstance = Instantiate(battlePrefab, Vector3.zero, Quaternion.identity); 
        Debug.Log(battlePrefab.name);
        battlePrefabInstance.transform.SetParent(transform);
        combatScript = battlePrefabInstance.GetComponent<CombatBaseScript>();
    }

    //function to load additional environment prefab that the battle needs (e.g. for prefight scene)
    void initialize_environment_prefab()
    {
        // Reads combatScript.environmentName, so this must run after initialize_battle_prefab; if
        // the bundle returns null, no environment is added.
        environmentObj = (GameObject) AssetBundleLoadManager.bundleManager.load_resource_obj( curData.mapPackageName, "Assets/Prefabs/prefab_mapterrain", combatScript.environmentName ); 

        if(environmentObj != null)
        {
            environmentObj = Instantiate(environmentObj);
            environmentObj.transform.SetParent(combatScript.transform);
        }
    }

    /// <summary>
    /// Hands cameras, result and UI objects to the combat script and tutorial, then leaves the
    /// combat script disabled until Update enables it after the pre-fight animation.
    /// </summary>
    void set_misc_variables() {

        combatScript.combatStatusUICam = combatInfoCam.gameObject;
        combatScript.combatResultUI = canvasResult;
        combatScript.combatUI = canvasObjLibrary.gameObject;
        combatScript.rangeFinder = rangeDisplay;

		tutorialSystem.combatScriptAcc = combatScript;
        tutorialSystem.enabled = true; 

        CombatInitializer.uiCamAcc = uiCam;
        CombatInitializer.combatSceneObj = this.transform.gameObject;

        //Disable combat script first
        combatScript.enabled = false;
    }

    void load_player_data() {
        // Player one's logic sits on combatScript.p1Logic; every reference it needs comes from the
        // UI library and data libraries assigned to this component.
        PlayerLogic pLogic = combatScript.p1Logic.gameObject.GetComponent<PlayerLogic>();
        pLogic.itemDictionary = itemDictionary;
        pLogic.playerGeneral = canvasObjLibrary.p1Info.generalStatus;
        pLogic.unitDictionary = gameDataLibrary.unitDictionary;
        pLogic.generalDictionary = gameDataLibrary.genDictionary;
        pLogic.combatInfoCam = combatInfoCam;
        pLogic.generalPortrait = canvasObjLibrary.p1Info.generalImage;
        pLogic.infoDisplay = canvasObjLibrary.p1Info.playerInfo;
        pLogic.infoDisplay.playerLogic = combatScript.p1Logic;
        pLogic.dropIndicator = dropIndicator;

        pLogic.abilitySlot0 = canvasObjLibrary.abilitySlot0;
        pLogic.abilitySlot1 = canvasObjLibrary.abilitySlot1;

        pLogic.cardSpawnPos = canvasObjLibrary.cardSpawnPos;
        pLogic.uiCam = uiCam;
        pLogic.generalHPBar = generalInfoDisplay;

        // In a test scene the player deck comes from curData's PlayerDeck, replacing any deck set
        // from _TESTPLAYERDECKDATA earlier in initialize_combat_data.
        if (testScene == true) {
            playerDataGenerator.playerDeckData = curData.PlayerDeck.GetComponent<DeckData>();
            playerDataGenerator.create_user_data();
        }
    }

    void load_ai_data() {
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
        combatState = 0;
        // The AI plays the enemy deck attached to the combat data copy.
        aiLogic.testDeckData = curData.EnemyDeck.GetComponent<DeckData>();

        //setup combat prep animation
        combatPrepAnimation.enemyGeneralID = curData.EnemyDeck.GetComponent<DeckData>().modifiedDeckData.genName;

    }
        
    //Function to start music
    void initialize_game_audio()
    {
        // The "INFINITE_LADDER" map plays audio reference 1; every other map plays 0.
        if(curData.mapName == "INFINITE_LADDER")
        {
            combatAudioController.play_ref_audio(1);
        }else{
            combatAudioController.play_ref_audio(0);
        }
    }

    IEnumerator initializer() {

        // Waits one second once if the bundle manager is not set yet, then goes on.
        if (AssetBundleLoadManager.bundleManager == null) {
            yield return new WaitForSeconds(1f);
        }

        initialize_combat_data();
        initialize_battle_prefab();
        initialize_environment_prefab();
        set_misc_variables();
        load_player_data();
        load_ai_data();

        exitCombat.combatScript = combatScript;

        combatScript.tutorialSystem = combat1Tutorial;

        // Called after the player, AI and tutorial references are in place, since the combat
        // script is set up with them attached.
        combatScript.initialize_combat_script();

        initialize_game_audio();

        combatAnimationPlayTrigger = true;
    }

    void Start() {
        StartCoroutine(initializer());
    }

    void Update() {
        if (combatAnimationPlayTrigger == false) return;

        // Enabled on every frame until the combat starts.
        combatPrepAnimation.enabled = true;

        //Combat Prepartion Animation
        if (autoTestMode == false) {
            if (combatPrepAnimation.loadingSequence1Ended == true && combatStartTriggered == false) {
                // Touch or a left-click release after the first sequence ends starts the second
                // sequence.
                if (Input.touchCount > 0 || Input.GetMouseButtonUp(0)) {
                    combatStartTriggered = true;
                    combatPrepAnimation.start_loading_sequence2();
                }
            }

            if (combatStartTriggered == true && combatPrepAnimation.loadingSequence2Ended == true) {

                // The lieutenant ability tutorial message is queued once, only in the first
                // tutorial battle while the tutorial is active.
                if (UserData.tutorialActive == true && UserData.lieutenantTutorialPlayed == false 
                        && UserData.combatNameRef == "0_Tutorial Battle_1") {
                    GlobalSystemMessage.add_message("COMBAT_TUTORIAL", "LIEUTENANT_ABILITY_TUTORIAL");
                    UserData.lieutenantTutorialPlayed = true; 
                }

                Destroy(combatPrepAnimation.gameObject);
                combatScript.enabled = true;
                // Disabling this component stops Update, so this handover happens once.
                this.enabled = false;
            }
        } else {
            // In autoTestMode the animation is hidden and combat starts on the first frame after
            // setup.
            combatPrepAnimation.gameObject.SetActive(false);
            combatScript.enabled = true;
            this.enabled = false;
        }
    }
}
