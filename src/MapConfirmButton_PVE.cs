/*
 * Acts as one selectable battle entry on the map, filled either from PvE combat data with a
 * completed, current or locked state, or from another online player's data. Pressing enlarges it
 * by 5% and plays a sound; releasing shrinks it back and runs the click handler. The click handler
 * publishes the chosen combat through static fields on GameData, UserData and CombatInitializer
 * and opens the battle prep window. The buttonPressed flag lets only one click run per press.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MapConfirmButton : Button
{
    public CombatData curCombatData;
    public GameObject storyButton;
    public Image imageDisplay;
    public Sprite[] buttonColorChoices;
    public Text combatNameDisplay;
    public Text oilReqDisplay;
    public Text levelDisplay;
    public GameObject myCanvas;

    public CombatPrepWindow prepCanvas;
    private int battleMapIndex;
    private int onlinePlayerID; //ID of the enemy player (pvp only)
    public UIButtonSoundController buttonPressAudio;

    private UserData.GeneralData enemyUser;    //The enemy general data

    public void play_story()
    {
        

        // Hands the chapter and post-battle event ID to OVDialogueTrigger's static fields when an
        // event ID exists.
        if (curCombatData.postBattleEventID != null)
        {
            OVDialogueTrigger.chapterNumber = curCombatData.chapterNum;
            OVDialogueTrigger.dialogueMessage = curCombatData.postBattleEventID;
        }
    }

    //Initialize the map button by filling information based on the combat data
    public void initialize_button(CombatData inputData, int battleMapIndexIn, int color)
    {
        
        //0 - level completed
        //1 - current level
        //2 - locked
        battleMapIndex = battleMapIndexIn;
        curCombatData = inputData;
        imageDisplay.sprite = buttonColorChoices[color];

        if (color == 2)
        {
            // A locked entry is not interactable, which also makes the pointer handlers below
            // ignore it.
            interactable = false;
        }
        else
        {
            interactable = true;
        }

        combatNameDisplay.text = inputData.mapName;
        
        oilReqDisplay.text = GameData.resourceToUse.ToString();

        //Set the level visual
        if (inputData.EnemyDeck != null)
        {
            // The level comes from the DeckData on the enemy deck object; with no enemy deck, the
            // level text keeps its old content.
            levelDisplay.text = "Lv. " + inputData.EnemyDeck.GetComponent<DeckData>().modifiedDeckData.genLevel;
        }
        //End initialization


        //Show the story button if the color is 0 and there is a story
        if (color == 0 && curCombatData.postBattleEventID.Length > 1)
        {
            // A story replay is offered only on completed entries whose event ID is longer than
            // one character.
            storyButton.SetActive(true);
        }
        else
        {
            storyButton.SetActive(false);
        }
    }

    /// <summary>
    /// The PvP version shows the opponent's ID and level and keeps their numeric ID and general
    /// data; battleMapIndex, the interactable state and the sprite keep their old values.
    /// </summary>
    public void initialize_button(WCFServerConnection.OtherUserData pvpUserData, CombatData inputCombatData)
    {
        curCombatData = inputCombatData;

        combatNameDisplay.text = pvpUserData.s_PlayerID;
        oilReqDisplay.text = GameData.resourceToUse.ToString();
        levelDisplay.text = "Lv." + pvpUserData.generalData.level.ToString();

        onlinePlayerID = pvpUserData.i_playerID;
        enemyUser = pvpUserData.generalData;
    }
    /// <summary>
    /// True while the button is enlarged, so the 1.05 scale-up is undone exactly once, whether by
    /// pointer up or by the click handler.
    /// </summary>
    private bool buttonExpand;
    public bool buttonPressed;
    public override void OnPointerDown(PointerEventData eventData)
    {
        if (this.interactable)
        {
            transform.localScale = transform.localScale * 1.05f;
            buttonExpand = true;

            if (buttonPressAudio == null)
            {
                buttonPressAudio = gameObject.GetComponent<UIButtonSoundController>();
            }

            if (buttonPressAudio != null)
            {
                buttonPressAudio.buttonDownAudioEffect.Play();
            }
        }

    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        if(buttonExpand)
        {
            transform.localScale = transform.localScale / 1.05f;
            buttonExpand = false;
            buttonPressed = false;
            // buttonPressed is reset before this call so the release can start a battle; the click
            // that the event system sends after pointer up then finds buttonPressed true and does
            // nothing.
            this.OnPointerClick(eventData);
        }
        
        
    }

    //Trigger the loading of resources necessary to initialize combat and switch scene to combat
    public override void OnPointerClick(PointerEventData eventData)
    {
        if(!buttonPressed && this.interactable)
        {
            base.OnPointerClick(eventData);

            GlobalMessageObjectDisabler.g_globalMessage = "BATTLE_START";

            //Global indicator of which map we're in
            GameData.curCombatIndex = battleMapIndex;


            if (buttonExpand)
            {
                transform.localScale = transform.localScale / 1.05f;
                buttonExpand = false;
            }

            

            // The selected combat is passed on through static fields rather than arguments, so
            // these must be set before the prep window uses them.
            UserData.combatNameRef = curCombatData.name;
            CombatInitializer.currentChapterToLoad = curCombatData.chapterNum;
            UserData.miscTriggerMessage = "BATTLE_SELECT_END";

           
            BattleStartButton.leaderboardBattle = false;
            prepCanvas.gameObject.SetActive(true);
            prepCanvas.initialize_battle_prep(curCombatData);

            CombatInitializer.curData = curCombatData;

            Debug.Log((curCombatData).name);
            int divIndex = curCombatData.mapPackageName.IndexOf('/');
            // Keeps the text after the first '/', so "maps/desert" becomes "desert"; with no '/',
            // IndexOf gives -1 and the whole name is kept.
            CombatInitializer.combatPackageName = curCombatData.mapPackageName.Substring(divIndex + 1);

            // Blocks further clicks until the next pointer up clears the flag.
            buttonPressed = true;
        }
        
    }

}
