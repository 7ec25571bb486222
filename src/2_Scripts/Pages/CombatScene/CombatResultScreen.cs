/*
 * Shows the end-of-combat result and applies its consequences to the saved player data.
 * receive_combat_result runs its body once, guarded by triggered. On a win it gives experience at
 * full ratio and calls apply_rewards for credits, tile progress and a unit or item drop; on a loss
 * it gives 1% experience and clears the drop flags. apply_unit_experience levels the main-deck
 * general and each equipped tank through check_level_up and spawns one result card per tank.
 * SavePlayerDataProcess waits for the server save before revealing the drop panels chosen by
 * unitDropped and itemDropped, and switch_scene is the exit path out of combat.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

public class CombatResultScreen : MonoBehaviour
{
    /// <summary>
    /// receive_combat_result reads only win from this; credit and experience amounts come from
    /// curCombatData instead.
    /// </summary>
    public struct CombatResultData
    {
        public bool win;
		public int expGain;
        public int creditGain;
    }

	/// <summary>
	/// Set from outside; used as the analytics key and compared against a fixed battle name to
	/// queue the tutorial message.
	/// </summary>
	public static string battleName;
	/// <summary>
	/// Passed to curCombatData.GetEXP, so the experience awarded depends on the enemy general's
	/// level.
	/// </summary>
	public static int enemyGeneralLevel;

    public GameObject battleCanvas;
	public Color defeatedColor;
	public Color winColor;
    public GameObject backToMenuButton;
	public CombatAudioController combatSound;
	public AudioSource victorySound;
	public AudioSource defeatSound;

	public GameObject currencyDisplay;
	public Text coinGainText;

	public GameObject victoryDisplay;
	public GameObject defeatDisplay;
	[HideInInspector] public CombatBaseScript combatBaseScript;
	/// <summary>
	/// Set at the end of the first receive_combat_result call, so a repeated result report cannot
	/// award rewards or experience twice.
	/// </summary>
	private bool triggered;

	public CombatResultData combatResultTest;

	[HideInInspector] public CombatData curCombatData;

	public GameObject cardDisplay;
	public SmallCardDisplay cardReceivedDisplay;
	public Text unitNameDisplay;

	public GameObject itemDisplay;
	public Image itemDropDisplay;
	public Text itemNameDisplay;

	private bool tankObtained = false;
	private UserData.TankSaveData tankSaveDataHolder;

	public GeneralDictionary generalDictionary;
	public Image generalPortrait;
	public SmallCardLevelUpEffect generalLevelUpEffect;
	public Text generalLevelDisplay;
	
	
	public ImageAlphaModifier victoryAlphaMod;
	public TargetScaleModifier victoryScaleMod;
	
	public TargetScaleModifier defeatScaleMod;
	public ImageAlphaModifier defeatAlphaMod;
	
	/// <summary>
	/// Written by apply_rewards, or cleared on defeat, and read by SavePlayerDataProcess after the
	/// save; at most one of the two is true at a time.
	/// </summary>
	private bool unitDropped;
	private bool itemDropped;
	
    public GameObject cardResultHolder;
	public GameObject smallCardPrefab;
	public UnitDictionary unitDictionary;
	public ItemDictionary itemDictionary;
	public Button exitButton;
	public GameObject revealEffect;
	public CleanUpScene sceneCleaner;

	public void receive_combat_result(CombatResultData combatResult)
	{
		// Restores normal game speed before any result animation or sound starts.
		Time.timeScale = 1;

		PlayerLogic.friendTankData = null;
		combatSound.stop_current_audio ();
        if (!triggered)
        {
			// The portrait is looked up from the general in the main deck slot, the same general
			// that apply_unit_experience updates.
			generalPortrait.sprite = generalDictionary.get_general_data(UserData.generals[UserData.mainDeckNum].generalID).GeneralSprite;

            battleCanvas.SetActive(false);
			if (combatResult.win) {

				ArmorBlitzAnalytics.send_battle_clear_analytics (battleName, true);

				// Full experience on a win; for example, GetEXP returning 200 gives 200 here,
				// while the defeat path's 0.01 ratio gives (int)2.
				apply_unit_experience (1.0f);
				apply_rewards ();

				victorySound.Play();

				victoryDisplay.SetActive(true);
				victoryAlphaMod.start_alpha_mod_effect();
				victoryScaleMod.start_scale_animation();

				// Ladder wins add 2 blueprint resources and post a clear score, but they do not
				// increase totalBattleVictory, so the TOTALBATTLES achievement below does not
				// advance for them.
				if (curCombatData.mapName == "INFINITE_LADDER") {
					UserData.totalLeaderboardVictory++;
					UserData.blueprint.curResourceCount+=2;
					//Send score to the leader board
					WCFServerConnection.PVELB_UpdatePlayerData (new PVELB_UIController.PVELB_PlayerData {
						userName = UserData.userName,
						tankID = UserData.generals [UserData.mainDeckNum].equippedSaveData [0].tankID,
						tankLevel = UserData.generals [UserData.mainDeckNum].level,
						userPercentile = -1,
						userPt = GameData.PVELB_GetClearPt (PVELB_UIController.enemyLevel),
						userRank = -1,
						curPlayerProgress = 1});
				} else {
					UserData.totalBattleVictory++;
				}

				//achievement update
				AchievementData.update_achievement (AchievementData.AchieveType.TOTALBATTLES, UserData.totalBattleVictory);
			} else {
				
				ArmorBlitzAnalytics.send_battle_clear_analytics (battleName, false);

				// The drop panels are hidden here, and the flags are cleared below, so the save
				// coroutine keeps them hidden after a defeat.
				cardReceivedDisplay.gameObject.SetActive (false);

				itemDisplay.gameObject.SetActive (false);

				defeatSound.Play();
				
				defeatDisplay.SetActive(true);
				defeatAlphaMod.start_alpha_mod_effect();
				defeatScaleMod.start_scale_animation();

				apply_unit_experience (0.01f);

				UserData.totalBattleDefeated++;
				itemDropped = false;
				unitDropped = false;
			}

			// Started after all UserData changes for this result, so the save includes experience,
			// rewards and counters.
			StartCoroutine( SavePlayerDataProcess() );

			exitButton.enabled = true;

			CustomLogData.add_new_log ("DEFAULT: UserData save complete");

			triggered = true;
        }
    }

	public void apply_rewards(){

		UserData.add_resource (UserData.ResourceType.CURRENCY, curCombatData.creditGain);

		currencyDisplay.SetActive (true);

		coinGainText.text = "+" + curCombatData.creditGain;

		if (CombatInitializer.combatState == CombatInitializer.CombatState.NORMAL) {
			// FindIndex gives -1 when no entry matches the current tile; the index is read only on
			// the non-unlockAllTiles path, which expects an entry to exist.
			int clearProgressIndex = UserData.tileClearList.FindIndex (x => x.mapID == GameData.curTileID);

			// With all tiles unlocked, the post-battle dialogue is queued on every win and no
			// progress is recorded.
			if (GameData.unlockAllTiles) {
				Debug.Log ("Dialogue trigger" + curCombatData.postBattleEventID);
				OVDialogueTrigger.set_dialogue_message (curCombatData.postBattleEventID);

				OVDialogueTrigger.chapterNumber = CombatInitializer.currentChapterToLoad;
			} else {
				// Progress advances only past the stored value: stored 2 and curCombatIndex 3
				// records 3 and runs dialogue, mail, tutorial and analytics, while a replay at
				// index 1 skips all of them.
				if (UserData.tileClearList [clearProgressIndex].clearProgress < GameData.curCombatIndex) {
					// The entry is copied out, updated and written back into tileClearList, so the
					// list holds the new progress.
					UserData.MapSaveProgress prevProgress = UserData.tileClearList [clearProgressIndex];

					prevProgress.clearProgress = GameData.curCombatIndex;

					UserData.tileClearList [clearProgressIndex] = prevProgress;

					// An empty event ID queues no dialogue.
					if (curCombatData.postBattleEventID.Length > 0) {
						Debug.Log ("Trigger post battle event " + curCombatData.postBattleEventID);
						OVDialogueTrigger.set_dialogue_message (curCombatData.postBattleEventID);

						OVDialogueTrigger.chapterNumber = CombatInitializer.currentChapterToLoad;
					}

					//mail reward send
					if (curCombatData.gameObject.GetComponent<GlobalMailSender> () != null) {
						// Mail is sent only when the combat data object carries a
						// GlobalMailSender.
						curCombatData.gameObject.GetComponent<GlobalMailSender> ().send_mail ();	
					}

					if (battleName == "1 Zone_battle_0_1") {
						OVTutorialSystem.tutorialSystemMessage = "RES_COLLECT";
					}

					ArmorBlitzAnalytics.send_clear_progress_analytics (battleName);

					// City tiles send a progression tracking event only when their progress has
					// just reached exactly 2.
					if (UserData.tileClearList [clearProgressIndex].mapID.Contains ("city")) {
						if (UserData.tileClearList [clearProgressIndex].clearProgress == 2) {
							mixpanel.Value m_event = new mixpanel.Value ();
							m_event ["Tile ID"] = UserData.tileClearList [clearProgressIndex].mapID;
							AnalyticsScript.CurrentInstance.EventTracking ("City Progression", m_event);
						}
					}
				}
			}
		}

		if (curCombatData.dropData != null) {

			// A copy of the drop prefab is instantiated to produce an ID; the ID is tried first as
			// a unit, and if no unit matches it is treated as an item ID.
			CombatDrop dropData = Instantiate (curCombatData.dropData.gameObject).GetComponent<CombatDrop> ();

			string dropDataReceived = dropData.get_drop(); 

			UnitData receivedUnitData = UnitDictionary.unitDictionaryRef.get_unit_data (dropDataReceived);
			if (receivedUnitData != null) {
				// The dropped tank starts at level 1; the card below is given tankList.Count - 1,
				// the last collection entry after the add.
				tankSaveDataHolder = UserData.create_new_tank (dropDataReceived, 1);
				UserData.add_tank_to_collection (tankSaveDataHolder);

				tankObtained = true;

				cardReceivedDisplay.initialize_unit_card (UnitDictionary.unitDictionaryRef.get_unit_data (dropDataReceived), 
					1, 
					-1,
					UserData.tankList.Count - 1);

				unitNameDisplay.text = UnitDictionary.unitDictionaryRef.get_unit_data (dropDataReceived).myData.unitName;

                unitDropped = true;
                itemDropped = false;
			} else {
				// Every branch below adds one item created from the item's name.
				Item itemData = ItemDictionary.curItemDictionary.find_item_by_ID (dropDataReceived); 
				itemNameDisplay.text = itemData.itemName;

				itemDropDisplay.GetComponent<Image> ().sprite = itemData.itemSprite;

				if (itemData.itemType == Item.ItemType.OFFENSIVE) {
					UserData.add_item (UserData.create_new_item (itemData.name));
				} else if (itemData.itemType == Item.ItemType.DEFENSIVE) {
					UserData.add_item (UserData.create_new_item (itemData.name));
				} else if (itemData.itemType == Item.ItemType.MOBILITY) {
					UserData.add_item (UserData.create_new_item (itemData.name));
				}

                itemDropped = true;
                unitDropped = false;
            }
		} else {
			itemDropped = false;
			unitDropped = false;
		}
	}

	/// <summary>
	/// Spends experience level by level: with 250 experience at level 4 and thresholds of 100 and
	/// 120, it reaches level 5 with 150, then level 6 with 30. The loop stops at MAXLEVEL, where
	/// experience is zeroed, and rarity falls back to 3 when the unit ID is unknown.
	/// </summary>
	public bool check_level_up(ref UserData.TankSaveData tankSaveData){

        int raritystat = 3;
        UnitData curdata = UnitDictionary.unitDictionaryRef.get_unit_data(tankSaveData.tankID);
        if (curdata != null)
        {
            raritystat = curdata.myData.rarity;
        }

		bool leveledUp = false;
		while (tankSaveData.experience >= BaseUnitStat.get_exp_value(tankSaveData.level, raritystat)
			&& tankSaveData.level < GameData.MAXLEVEL) {
			//base leftover exp
			tankSaveData.experience -= BaseUnitStat.get_exp_value(tankSaveData.level, raritystat);
			tankSaveData.level++;
			if(tankSaveData.level == GameData.MAXLEVEL){
				tankSaveData.experience = 0;
			}
		}
		return leveledUp;
	}

	public void apply_unit_experience(float expRatio){
		UserData.TankSaveData tempSaveData = new UserData.TankSaveData ();

		// The general is progressed through a temporary TankSaveData so check_level_up can be
		// reused; the effect's fill ratios use rarity 3.
		tempSaveData.level = UserData.generals[UserData.mainDeckNum].level;

		int tempInitialExp = UserData.generals[UserData.mainDeckNum].experience;

		tempSaveData.experience = UserData.generals[UserData.mainDeckNum].experience + (int)(curCombatData.GetEXP(enemyGeneralLevel) * expRatio);

		UserData.GeneralData generalData = UserData.generals[UserData.mainDeckNum];

		// Below MAXLEVEL, the effect receives the levels gained, the bar fill before and after as
		// fractions of each level's threshold, and the amount gained.
		if(UserData.generals[UserData.mainDeckNum].level < GameData.MAXLEVEL){
            check_level_up(ref tempSaveData);

			generalLevelUpEffect.start_level_up_effect(tempSaveData.level - generalData.level,
				(float)tempInitialExp/(float)BaseUnitStat.get_exp_value(generalData.level, 3), 
				(float)tempSaveData.experience/(float)BaseUnitStat.get_exp_value(tempSaveData.level, 3),
				(int)(curCombatData.GetEXP(enemyGeneralLevel) * expRatio));
		
			//achievement update
			AchievementData.update_achievement(AchievementData.AchieveType.PLAYERLEVEL, tempSaveData.level);

		}else{
			// At MAXLEVEL the level-up effect is replaced by a label.
			generalLevelUpEffect.expGainDisplay.text = "Max Lv";
		}
		generalData.level = tempSaveData.level;

		generalLevelDisplay.text =  "Lv." + generalData.level;

		generalData.experience = tempSaveData.experience;

		// The modified copy has to be stored back, or UserData.generals would keep the old level
		// and experience.
		UserData.generals[UserData.mainDeckNum] = generalData;

		// This is the general's own list, so assigning equippedTanks[i] at the end of the loop
		// updates it in place.
		List<UserData.TankSaveData> equippedTanks =
			UserData.generals[UserData.mainDeckNum].equippedSaveData;

		for (int i = 0; i < equippedTanks.Count; i++) {
			
			UserData.TankSaveData tankSaveDataTemp = equippedTanks [i];
			if(equippedTanks[i].level < GameData.MAXLEVEL){
				UnitData data = UnitDictionary.unitDictionaryRef.get_unit_data (tankSaveDataTemp.tankID);
				// Fill fractions are taken before the gain and after levelling, each against its
				// own level's threshold, so the card can animate between them.
				float prevExp = (float)tankSaveDataTemp.experience/(float)BaseUnitStat.get_exp_value(tankSaveDataTemp.level, data.myData.rarity);
				// Each tank gains the same amount as the general.
				tankSaveDataTemp.experience += (int)(1f*curCombatData.GetEXP(enemyGeneralLevel)*expRatio);
				

				int initialLevel = tankSaveDataTemp.level;

                //Check If Tank is leveled up
                check_level_up(ref tankSaveDataTemp);

				float laterExp = (float)tankSaveDataTemp.experience/(float)BaseUnitStat.get_exp_value(tankSaveDataTemp.level, data.myData.rarity);

				GameObject smallCardObject =	GameObject.Instantiate (smallCardPrefab, cardResultHolder.transform.position, Quaternion.identity);
				smallCardObject.transform.SetParent (cardResultHolder.transform);


				smallCardObject.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
				
				smallCardObject.GetComponent<SmallCardDisplay>().initialize_unit_card(data, tankSaveDataTemp.level, tankSaveDataTemp.level - initialLevel,
					prevExp, laterExp, UserData.mainDeckNum, i, (int)(curCombatData.GetEXP(enemyGeneralLevel)*expRatio));
				// The result card is display-only: its timer and behaviour are disabled and the
				// equipped marker is hidden.
				smallCardObject.GetComponent<SmallCardDisplay>().disable_card_timer();
				smallCardObject.GetComponent<SmallCardDisplay>().enabled = false;
				smallCardObject.GetComponent<SmallCardDisplay>().equippedIndicator.SetActive(false);
			}else{
				GameObject smallCardObject =	GameObject.Instantiate (smallCardPrefab, cardResultHolder.transform.position, Quaternion.identity);
				smallCardObject.transform.parent = cardResultHolder.transform;
				smallCardObject.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
				
				// Tanks at MAXLEVEL get a card showing only their level, with no experience gain.
				smallCardObject.GetComponent<SmallCardDisplay>().initialize_unit_card(UnitDictionary.unitDictionaryRef.get_unit_data(tankSaveDataTemp.tankID), tankSaveDataTemp.level, UserData.mainDeckNum, i);
				
				Debug.Log ("Card timer disabled");
				smallCardObject.GetComponent<SmallCardDisplay>().equippedIndicator.SetActive(false);
			}
			
			equippedTanks[i] = tankSaveDataTemp;
		}
	}


	/// <summary>
	/// Requires the parent object to carry SceneObjectSwapperAccScript; combat is cleaned up before
	/// the swap.
	/// </summary>
	public void switch_scene(){

		Time.timeScale = 1;

		CustomLogData.add_new_log ("Default: Scene clean up complete");

		combatBaseScript.clean_up_combat ();
			
		transform.parent.GetComponent<SceneObjectSwapperAccScript> ().switch_to_ov_screen ();
	}


	/// <summary>
	/// Polls SaveInProgress once per frame, so the unit card and item panel appear only after the
	/// save has finished.
	/// </summary>
	IEnumerator SavePlayerDataProcess(){
		
		AmazonCognitoServices.SavePlayerData (true);

		while (WCFServerConnection.SaveInProgress) {
			yield return null;
		}

		cardDisplay.SetActive (unitDropped);

		if (unitDropped) {
			UserData.show_unit_animation (false);
		}

		itemDisplay.SetActive(itemDropped);
	}
}
