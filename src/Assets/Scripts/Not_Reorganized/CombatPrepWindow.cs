/*
 * Fills the pre-battle window with the player's main-deck general, portrait and level, the enemy
 * general from the combat data, the oil cost, the stage name, ability slots and a row of unit
 * cards. initialize_battle_prep is the entry point: it first hands the shared popup objects to the
 * BattleStartButton, then builds the display. The main deck is always read through
 * UserData.generals[UserData.mainDeckNum]. The unit cards are built once per window instance
 * unless display_player_deck is called directly. Closing slides the panels out and deactivates the
 * window only after the unit panel stops moving.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;

public class CombatPrepWindow : MonoBehaviour {
	public BattleStartButton battleStartButton;
	public GeneralDictionary generalDictionary;
	public Image generalPortraitDisplay;
	public TextMeshProUGUI playerLevelDisplay;
	public TextMeshProUGUI playerGeneralName;
	public Image enemyGeneralPortrait;
	public TextMeshProUGUI enemyGeneralName;
	public TextMeshProUGUI enemyGeneralLevel;
	public TextMeshProUGUI oilReqDisplay;
	public GameObject notEnoughOilDisplay;
	public GameObject notEnoughOilWindow;
	public GameObject cardPrefab;
	public GameObject collectionFullPopup;
	public GameObject itemFullPopup;
	public GameObject friendWindow;

	public TextMeshProUGUI stageName;

	/// <summary>
	/// Cached by initialize_battle_prep and used by update_ability_window; must be set before that
	/// is called.
	/// </summary>
	private GeneralData playerGenData;

	private bool playerDeckInitialized;
    
	public SceneObjectSwapperAccScript sceneSwapperAcc;

	/// <summary>
	/// Last general passed to initialize_ability_display, reused by update_ability_display.
	/// </summary>
	private GeneralData saveGenData;
	public AbilityEquipButton[] abilityEquipButtons;

	public UnitDictionary unitDictionary;

	public GameObject playerUnitDisplay;
	public GameObject cardHolder;

	public void initialize_battle_prep(CombatData combatInfo){
		battleStartButton.friendWindow = friendWindow;
		// The oil display is assigned before initialize_battle_start_button, because that call
		// toggles it.
		battleStartButton.notEnoughOilWindow = notEnoughOilWindow;
		battleStartButton.notEnoughOilDisplay = notEnoughOilDisplay;
		battleStartButton.initialize_battle_start_button ();
		battleStartButton.sceneSwapper = sceneSwapperAcc;
		battleStartButton.collectionFullPopup = collectionFullPopup;
		battleStartButton.itemFullPopup = itemFullPopup;

		playerUnitDisplay.GetComponent<TransformSlider> ().slide_in ();
		generalPortraitDisplay.sprite = generalDictionary.get_general_data (UserData.generals [UserData.mainDeckNum].generalID).GeneralFullBodySprite;
		generalPortraitDisplay.GetComponent<TransformSlider> ().slide_in ();
		playerLevelDisplay.text = "Lv." + UserData.generals [UserData.mainDeckNum].level.ToString ();
		playerGenData = generalDictionary.get_general_data (UserData.generals [UserData.mainDeckNum].generalID);
		playerGeneralName.text = playerGenData.generalName;
        string tmpGen;
        // Enemy portrait, name and level are only refreshed when the combat data has an enemy
        // deck.
        if (combatInfo.EnemyDeck != null) {
            tmpGen = combatInfo.EnemyDeck.GetComponent<DeckData> ().modifiedDeckData.genName;

            enemyGeneralPortrait.sprite = generalDictionary.get_general_data (tmpGen).GeneralFullBodySprite;
            enemyGeneralPortrait.GetComponent<TransformSlider> ().slide_in ();
            enemyGeneralName.text = generalDictionary.get_general_data (tmpGen).generalName;
            if (!BattleStartButton.leaderboardBattle) {
                enemyGeneralLevel.text = "Lv." + combatInfo.EnemyDeck.GetComponent<DeckData> ().modifiedDeckData.genLevel;
            } else {
                // Leaderboard battles take the level from the leaderboard controller instead of
                // the deck.
                enemyGeneralLevel.text = "Lv." + PVELB_UIController.enemyLevel;
            }

        }

		oilReqDisplay.text = "x" + GameData.resourceToUse;
		// The internal name INFINITE_LADDER is shown to the player under a display title.
		if (combatInfo.mapName != "INFINITE_LADDER") {
			stageName.text = combatInfo.mapName;
		} else {
			stageName.text = "Portal of Chaos";
		}

		if (!playerDeckInitialized) {
			display_player_deck ();
		}

		initialize_ability_display (playerGenData);
	}

	public void update_ability_display(){
		initialize_ability_display (saveGenData);
	}

	public void initialize_ability_display(GeneralData genData){
		saveGenData = genData;
		// A missing ability array is replaced with three -2 entries and written back into
		// UserData.generals.
		if (UserData.generals [UserData.mainDeckNum].equippedAbilityRef == null) {
			int[] equippedAbilities = new int[]{ -2, -2, -2 };
			UserData.GeneralData tmp = UserData.generals [UserData.mainDeckNum];
			tmp.equippedAbilityRef = equippedAbilities;
			UserData.generals [UserData.mainDeckNum] = tmp;
		}

		// Only the first two slots are shown; an index of 0 or more selects from
		// genData.abilityList, -1 shows an empty button, and other values such as -2 leave the
		// button as it is.
		for (int i = 0; i < 2; i++) {
			if (UserData.generals [UserData.mainDeckNum].equippedAbilityRef [i] >= 0) {
				AimActivationAbility tmpAbility = genData.abilityList [UserData.generals [UserData.mainDeckNum].equippedAbilityRef [i]].GetComponent<AimActivationAbility> ();
				abilityEquipButtons [i].initialize_skill_display (tmpAbility);
			} else if (UserData.generals [UserData.mainDeckNum].equippedAbilityRef [i] == -1) {
				abilityEquipButtons [i].set_empty_button ();
				if(i == 1){
					// The second empty slot is shown or hidden by the first unlock flag.
					abilityEquipButtons[i].gameObject.SetActive(AbilityEquipWindow.buttonUnlock[0]);
				}
			}
		}
	}

	public void update_ability_window(){
		initialize_ability_display (playerGenData);
	}

	void delete_existing_card(){
		for (int i = 0; i < cardHolder.transform.childCount; i++) {
			Destroy (cardHolder.transform.GetChild (i).gameObject);
		}
	}

	public void display_player_deck(){

		// Falls back to the static dictionary reference when none was assigned.
		if (unitDictionary == null) {
			unitDictionary = UnitDictionary.unitDictionaryRef;
		}

		delete_existing_card ();
		List<UserData.TankSaveData> deckData = UserData.generals [UserData.mainDeckNum].equippedSaveData;
		for (int i = 0; i < deckData.Count; i++) {
			GameObject tmpObj = Instantiate (cardPrefab, Vector3.zero, Quaternion.identity);
			tmpObj.GetComponent<SmallCardDisplay> ().initialize_unit_card (unitDictionary.get_unit_data (deckData [i].tankID), deckData [i].level, UserData.mainDeckNum, i);
			tmpObj.GetComponent<SmallCardDisplay> ().equippedIndicator.SetActive (false);
			tmpObj.transform.SetParent (cardHolder.transform);
			tmpObj.transform.position = Vector3.zero;
			// Cards are shrunk to 30 percent in x and y to fit the holder.
			tmpObj.transform.localScale = new Vector3 (.3f, .3f, 1f);
		}
		playerDeckInitialized = true;

	}

	public void disable_window(){
		StartCoroutine (combat_prep_slideout ());
	}

	IEnumerator combat_prep_slideout()
	{
		generalPortraitDisplay.GetComponent<TransformSlider> ().slide_out ();
		enemyGeneralPortrait.GetComponent<TransformSlider> ().slide_out (); 
		playerUnitDisplay.GetComponent<TransformSlider> ().slide_out ();

		// Waits on the unit panel slider alone; the portrait sliders are not waited on.
		while (playerUnitDisplay.GetComponent<TransformSlider> ().slideIn || playerUnitDisplay.GetComponent<TransformSlider> ().slideOut) {
			yield return new WaitForEndOfFrame ();
		}
		this.gameObject.SetActive (false);
	}

}
