/*
 * Exposes the last started instance through CurInstance and forwards achievement unlocks and
 * increments to the GooglePlayManager singleton. initialize_achievement attaches the handlers for
 * loaded and updated results.
 */
using GooglePlayGames;
using UnityEngine;
using SA.Common.Pattern;

public class GPGAchievementManager : MonoBehaviour {
	
	/// <summary>
	/// Set in Start, so CurInstance is null until an instance has started.
	/// </summary>
	static GPGAchievementManager curInstance;
	public static GPGAchievementManager CurInstance 
	{
		get{ return curInstance; }
	}
		
	public void ClearBooleanAchievement(string achievementID, float clearProgress)
	{
		Singleton<GooglePlayManager>.Instance.UnlockAchievementById (achievementID);
	}
	public void IncrementAchievement(string achievementID, int numCtr)
	{
		Singleton<GooglePlayManager>.Instance.IncrementAchievementById(achievementID, numCtr);
	}
	void OnAchievementsLoaded (GooglePlayResult result) {
		// Unsubscribes first, so this handler runs for one load only.
		GooglePlayManager.ActionAchievementsLoaded -= OnAchievementsLoaded;
		if(result.IsSucceeded) {
			Debug.Log("Achievement loaded");
		}
	}
	void OnAchievementUpdated(GP_AchievementResult result) {
		if(result.IsSucceeded) {
			string achievementText = result.Response.ToString();
			string achievementID = result.achievementId;
		}
	}
	
	void initialize_achievement()
	{
		GooglePlayManager.ActionAchievementUpdated += OnAchievementUpdated;
		GooglePlayManager.ActionAchievementsLoaded += OnAchievementsLoaded;
		
	}

	// Use this for initialization
	void Start () {
		curInstance = this;
	}
}
