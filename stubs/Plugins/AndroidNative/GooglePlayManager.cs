// Stand-in for Stan's Assets Android Native GooglePlayManager and its results, written for this project.
// There is no Google Play here: the manager keeps achievement state in memory (unlocked ids, increment totals),
// raises ActionAchievementUpdated with a result for the id after each unlock or increment, and
// ShowAchievementsUI only counts that it was asked and logs a line.
using System;
using System.Collections.Generic;
using SA.Common.Pattern;
using UnityEngine;

public class GooglePlayManager : Singleton<GooglePlayManager>
{
    public static event Action<GooglePlayResult> ActionAchievementsLoaded = delegate { };
    public static event Action<GP_AchievementResult> ActionAchievementUpdated = delegate { };

    public readonly HashSet<string> UnlockedAchievements = new HashSet<string>();
    public readonly Dictionary<string, int> AchievementSteps = new Dictionary<string, int>();
    public int AchievementsUIRequests;

    public void ShowAchievementsUI()
    {
        AchievementsUIRequests++;
        Debug.Log("GooglePlayManager: achievements UI requested");
    }

    public void UnlockAchievementById(string achievementId)
    {
        UnlockedAchievements.Add(achievementId);
        ActionAchievementUpdated(new GP_AchievementResult(achievementId));
    }

    public void IncrementAchievementById(string achievementId, int numsteps)
    {
        int steps;
        AchievementSteps.TryGetValue(achievementId, out steps);
        AchievementSteps[achievementId] = steps + numsteps;
        ActionAchievementUpdated(new GP_AchievementResult(achievementId));
    }
}

public class GooglePlayResult
{
    public readonly string Response = "STATUS_OK";
    public bool IsSucceeded { get { return Response == "STATUS_OK"; } }
}

public class GP_AchievementResult : GooglePlayResult
{
    public readonly string achievementId;
    public GP_AchievementResult(string achievementId) { this.achievementId = achievementId; }
}
