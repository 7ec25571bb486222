using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OVLoadingSequence : MonoBehaviour {

    public SceneObjectSwapperAccScript sceneSwapper;        //The accessory to load from

    public GameObject mainCanvas;       //The main hud canvas to load
    public Text loadingProgress;          //The text display to show the percent of loading complete (0-100)
    public Camera sceneCam;             //The camera to load

    public UnitDictionary unitDictionary;           //Unit dictionary

    public GeneralDictionary generalDictionary;     //General Dictionary to load most recent General sprites

    public GameObject optionsWindow;
    public GameObject resourceWindow;
    public TempUserDataGenerator newPlayerData;         //Makes a new player's data (starting deck and resources)
    public UserNameCreationWindow nameCreationWindow;   //Where a new player names their character
    


    void Start ()
    {
        StartCoroutine(load_sequence());
    }

    //Behind the loading screen: the dictionaries, then the session (options were loaded by the first scene;
    //server, sign-in, login, save). A new player gets the starting data and the name creation window.
    //Then the canvas and camera come on, the loading screen goes and the overworld starts.
    IEnumerator load_sequence()
    {
        UserData.gameStartSignal = false;
        unitDictionary.initialize_game_loading();

        StartCoroutine(AmazonCognitoServices.start_session());
        while (!AmazonCognitoServices.sessionReady)
        {
            loadingProgress.text = AmazonCognitoServices.loadProgress + "%";
            yield return null;
        }
        loadingProgress.text = "100%";

        if (AmazonCognitoServices.newPlayer)
        {
            newPlayerData.create_user_data();
            nameCreationWindow.gameObject.SetActive(true);
        }
        AchievementData.load_progress();
        generalDictionary.get_general_data(UserData.generals[UserData.mainDeckNum].generalID);

        optionsWindow.SetActive(false);
        resourceWindow.SetActive(true);
        UIScreenSwapper.ResourceCanvasSwitchModify(!AmazonCognitoServices.newPlayer);
        mainCanvas.SetActive(true);
        sceneCam.enabled = true;
        sceneSwapper.loading_screen_switch(false);
        UserData.gameStartSignal = true;
    }
}
