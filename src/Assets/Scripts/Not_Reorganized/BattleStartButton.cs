/*
 * Gatekeeps the start of a battle: a Button subclass whose pointer-up runs resource,
 * collection-size and unit checks in a fixed order and opens the popup for the first one that
 * fails. Its popup references are assigned from outside before use. When every check passes and
 * the leaderboard flag is set, it spends oil, saves and switches to the combat scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class BattleStartButton : Button
{

	public GameObject notEnoughOilDisplay;
	public GameObject notEnoughOilWindow;
	public GameObject unitDestroyedWindow;
	public GameObject collectionFullPopup;
	public GameObject itemFullPopup;
	[HideInInspector]public LoadingScreenData setLoadingScreen;
	/// <summary>
	/// Static flag shared with the prep window; it is cleared after a battle starts, so each
	/// leaderboard battle must set it again.
	/// </summary>
	public static bool leaderboardBattle = false;

	public SceneObjectSwapperAccScript sceneSwapper;
	public GameObject friendWindow;

    private bool battleAvailable;

	public GameObject repairUnitPopup;

	/// <summary>
	/// notEnoughOilDisplay must already be assigned before this runs, as it is toggled here.
	/// </summary>
	public void initialize_battle_start_button(){
		if (UserData.oil.curResourceCount < GameData.resourceToUse) {
			battleAvailable = false;
			notEnoughOilDisplay.SetActive (true);
			GetComponent<Button> ().interactable = false;
		} else {
			battleAvailable = true;
			notEnoughOilDisplay.SetActive (false);
			GetComponent<Button> ().interactable = true;
		}
	}

	/// <summary>
	/// True if any equipped tank in the main deck is not destroyed; an empty deck gives false.
	/// </summary>
	bool check_if_unit_available(){
		for (int i = 0; i < UserData.generals [UserData.mainDeckNum].equippedSaveData.Count; i++) {
			if (!UserData.generals [UserData.mainDeckNum].equippedSaveData [i].tankDestroyed) {
				return true;
			}
		}
		return false;
	}

	bool check_max_unit_collection(){
		if (UserData.tankList.Count < 50) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Counts all three item lists together, e.g. 30 + 40 + 30 = 100 counts as full.
	/// </summary>
	bool check_max_item_collection(){
		if (UserData.OffensiveItems.Count + UserData.DefensiveItems.Count + UserData.MobilityItems.Count < 100) {
			return false;
		}
		return true;
	}

	public override void OnPointerUp (PointerEventData eventData)
	{
		base.OnPointerUp (eventData);
        bool isUnitAvailable = check_if_unit_available();
		// Checks run in priority order and only the first failing one shows its popup.
		if (UserData.oil.curResourceCount < GameData.resourceToUse) {
			notEnoughOilWindow.SetActive (true);
		}else if(check_max_unit_collection()){
			collectionFullPopup.SetActive (true);
		}else if(check_max_item_collection()){
			itemFullPopup.SetActive (true);
		}else if (!isUnitAvailable){
			repairUnitPopup.SetActive (true);
		}else if (!leaderboardBattle){
			friendWindow.SetActive (true);
        }else{
			if (!AmazonCognitoServices.developerBuild) {
        		UserData.oil.curResourceCount -= GameData.resourceToUse;
			}
			leaderboardBattle = false;
			AmazonCognitoServices.SavePlayerData(true);
			sceneSwapper.switch_to_combat_scene();
		}
	}
}
