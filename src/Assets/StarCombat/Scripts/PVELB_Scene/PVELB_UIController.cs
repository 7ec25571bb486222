/*
 * Drives the leaderboard challenge screen. On enable it requests the player's standing and the
 * remaining season time, and waits until both replies are in. It then parses the standing into a
 * PVELB_PlayerData, writes it into the labels and buttons, and slides the windows in. load_ui also
 * sets the static enemyLevel and GameData.resourceToUse, which start_battle and BasePlayerLogic
 * read later when a battle is set up. Reset and reward collection use the same request-then-poll
 * pattern through static fields on WCFServerConnection.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using SimpleJSON;

public class PVELB_UIController : MonoBehaviour
{
	/// <summary>
	/// Set only in load_ui. BasePlayerLogic reads it to level the enemy general and units when the
	/// map is INFINITE_LADDER.
	/// </summary>
	public static int enemyLevel;
	public SceneObjectSwapperAccScript sceneObjAcc;

	public List<CombatData> combatData;
	public List<DeckData> deckDataList;

	public CombatPrepWindow combatPrepWindow;
	public TransformSlider[] windowAnimation;
	public PopupHandler fadeInAnimation;

	public GameObject notEnoughOilWindow;

	public TextMeshProUGUI levelDisplay;
	public TextMeshProUGUI scoreDisplay;
	public TextMeshProUGUI rankDisplay;
	public TextMeshProUGUI percentileDisplay;
	public TextMeshProUGUI enemyBossLevel;
	public TextMeshProUGUI oilReqDisplay;
	public TextMeshProUGUI remainingTimeDisplay;
	public TextMeshProUGUI buttonText;

	public Button collectRewardBtn;
	public Button resetButton;

	public GameObject rankWindow;
	public GameObject rewardWindow;

	public static int averageDeckTier;

	/// <summary>
	/// Shared by the player summary and the leaderboard rows. The row parser fills only the name,
	/// tank and ranking fields, so coreReward and lastResetDate stay at their defaults there.
	/// </summary>
	public struct PVELB_PlayerData
	{
		public string userName;

		public string tankID;
		public int tankLevel;

		public int userPt;
		public int userRank;
		public int curPlayerProgress;
		public int userPercentile;

		public int coreReward;

		public string lastResetDate;
	}

	IEnumerator fetch_data()
	{
		WCFServerConnection.PVELB_GetPlayerData();
		WCFServerConnection.PVELB_GetRemainingTime();
		// Keeps waiting while either the data string is still null or the remaining-time flag is
		// still true.
		while(WCFServerConnection.PVELB_retData == null || WCFServerConnection.PVELB_getRemainingTime)
		{
			yield return null;
		}

		JSONNode jsonDat = JSON.Parse(WCFServerConnection.PVELB_retData);

		PVELB_PlayerData pData = new PVELB_PlayerData();
		pData.userPt = jsonDat["userPt"].AsInt;
		pData.userRank = jsonDat["userRank"].AsInt;
		pData.curPlayerProgress = jsonDat["curPlayerProgress"].AsInt;
		pData.userPercentile = jsonDat["userPercentile"].AsInt;
		pData.lastResetDate = jsonDat["lastResetDate"].Value;

		// The reward count comes from the "coreCount" key, not from a key named after the field.
		pData.coreReward = jsonDat["coreCount"].AsInt;

		load_ui(pData);
	}

	IEnumerator reset_data()
	{
		WCFServerConnection.PVELB_ResetPlayerData();
		while(WCFServerConnection.PVELB_retData == null)
		{
			yield return null;
		}

		// Parses the same fields as fetch_data, so the screen is redrawn from the post-reset
		// state.
		JSONNode jsonDat = JSON.Parse(WCFServerConnection.PVELB_retData);

		PVELB_PlayerData pData = new PVELB_PlayerData();
		pData.userPt = jsonDat["userPt"].AsInt;
		pData.userRank = jsonDat["userRank"].AsInt;
		pData.curPlayerProgress = jsonDat["curPlayerProgress"].AsInt;
		pData.userPercentile = jsonDat["userPercentile"].AsInt;
		pData.lastResetDate = jsonDat["lastResetDate"].Value;

		pData.coreReward = jsonDat["coreCount"].AsInt;

		load_ui(pData);
	}

	void load_ui(PVELB_PlayerData pData)
	{
		levelDisplay.text = "Portal of Chaos #" + pData.curPlayerProgress.ToString();
		// Enemy level grows linearly with progress, e.g. progress 3 and an increment of 5 give
		// "Lv.15".
		enemyLevel = pData.curPlayerProgress * GameData.PVELB_LEVELINCREMENT;

		enemyBossLevel.text = "Lv." + enemyLevel.ToString();

		oilReqDisplay.text = "x" + GameData.PVELB_GetOilReq(pData.curPlayerProgress);
		// Stored for start_battle, which compares it against the player's oil.
		GameData.resourceToUse = GameData.PVELB_GetOilReq(pData.curPlayerProgress);

		scoreDisplay.text = "Current Score: " + pData.userPt.ToString();
		// A negative rank means the player is unranked, so the percentile is not shown.
		if(pData.userRank >= 0)
		{
			percentileDisplay.text = "Rank Percentile: " + pData.userPercentile.ToString() + "%";
			rankDisplay.text = "Rank No: " + pData.userRank.ToString();
		}else{
			percentileDisplay.text = "Rank Percentile: Unranked";
			rankDisplay.text = "Rank No: Unranked";
		}

		// Only days and hours of the remaining time are shown; minutes are dropped.
		remainingTimeDisplay.text = "Remaining Time: " + WCFServerConnection.PVELB_remainingTime.Days + "D " + WCFServerConnection.PVELB_remainingTime.Hours + "H";

		if(pData.coreReward <= 0)
		{
			collectRewardBtn.interactable = false;
		}else{
			collectRewardBtn.interactable = true;
		}

		// With no stored reset date, reset stays disabled. Otherwise it is allowed only when the
		// stored date string compares lower than today's date string.
		if(string.IsNullOrEmpty(pData.lastResetDate))
		{
			resetButton.interactable = false;
		}else{
			resetButton.interactable = string.Compare(pData.lastResetDate, GameData.GetDateStringRep()) < 0;
		}

		for(int ctr = 0; ctr < windowAnimation.Length; ctr++){
			windowAnimation[ctr].slide_in();
		}

		Debug.Log("Last reset date: " + pData.lastResetDate + "Current date: " + GameData.GetDateStringRep());
	}

	void OnEnable()
	{
		StartCoroutine(fetch_data());
	}

	public void close_screen()
	{
		for(int ctr = 0; ctr < windowAnimation.Length; ctr++){
			windowAnimation[ctr].slide_out();
		}
		StartCoroutine(DelayedClose());
	}

	IEnumerator DelayedClose()
	{
		// Only the first slider's flag is watched, and the object is deactivated once it finishes
		// sliding out.
		while(windowAnimation[0].slideOut)
		{
			yield return new WaitForEndOfFrame();
		}

		this.gameObject.SetActive(false);
	}

	public void start_battle()
	{
		// Uses the oil cost that load_ui stored, so the screen must have loaded before a battle
		// can start.
		if(UserData.oil.curResourceCount < GameData.resourceToUse)
		{
			notEnoughOilWindow.SetActive(true);
		}else{
			CombatInitializer.currentChapterToLoad = -1;
			// Random.Range with int bounds excludes the maximum, so any index from 0 to Count-1
			// can be chosen.
			CombatInitializer.curData = combatData[Random.Range(0, combatData.Count)];

			BattleStartButton.leaderboardBattle = true;

			CombatInitializer.combatPackageName = CombatInitializer.curData.mapPackageName; 

			// This screen is hidden before the prep window opens with the chosen combat data.
			this.gameObject.SetActive(false);
			combatPrepWindow.gameObject.SetActive(true);
			combatPrepWindow.initialize_battle_prep(CombatInitializer.curData);
		}
	}

	public void initialize_reset()
	{
		StartCoroutine(reset_data());
	}

	public void switch_window_display()
	{
		// The button text names the window that the next press will switch to.
		if(rankWindow.activeInHierarchy)
		{
			buttonText.text = "Leaderboard";
			rankWindow.SetActive(false);
			rewardWindow.SetActive(true);
		}else{
			buttonText.text = "Reward";
			rankWindow.SetActive(true);
			rewardWindow.SetActive(false);
		}
	}

	public void initialize_collect_rewards()
	{
		StartCoroutine(collect_reward());
	}

	IEnumerator collect_reward()
	{
		WCFServerConnection.PVELB_GetLeaderboardReward();

		Debug.Log("Current reward core: " + WCFServerConnection.PVELB_leaderBoardReward);

		// -1 means no reply yet; the loop ends when any other value arrives.
		while(WCFServerConnection.PVELB_leaderBoardReward == -1)
		{
			yield return null;
		}

		Debug.Log("Returned core: " + WCFServerConnection.PVELB_leaderBoardReward);

		// The returned amount is added as SUPPLY and the player data is then saved.
		UserData.add_resource(UserData.ResourceType.SUPPLY, WCFServerConnection.PVELB_leaderBoardReward);

		AmazonCognitoServices.SavePlayerData(true);
	}
}
