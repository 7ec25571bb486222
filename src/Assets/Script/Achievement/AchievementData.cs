using System;
using System.Collections.Generic;
using UnityEngine;

//Lifetime achievements: each type has tiers; when its tracked total reaches a tier's requirement,
//the tier's reward is mailed to the player and the next tier starts.
public static class AchievementData
{
    //Also the index of the type's entry in achievementRTD
    public enum AchieveType { TOTALBATTLES, PLAYERLEVEL, CHARACTERS, EQUIPS, UPGRADES, OIL, METAL, CURRENCY }

    [Serializable]
    public struct AchievementTier
    {
        public string description;
        public string rewardID;
        public int rewardCount;
        public int requirement;
    }

    [Serializable]
    public class Achievements
    {
        public string title;
        public Sprite icon;
        public AchieveType achievementType;
        public List<AchievementTier> tiers = new List<AchievementTier>();
        public int totalDataCount;      //the tracked total
        public int playerProgress;      //tiers cleared

        public int tierLevels { get { return tiers.Count; } }

        AchievementTier latest_tier()
        {
            return tiers[Math.Min(playerProgress, tierLevels - 1)];
        }

        public string latestDescription() { return latest_tier().description; }
        public string latestRewardID() { return latest_tier().rewardID; }
        public int latestRewardCount() { return latest_tier().rewardCount; }
        public int latestRequirement() { return latest_tier().requirement; }
    }

    //Run-time data: one entry per AchieveType, in its order
    public static List<Achievements> achievementRTD = new List<Achievements>();

    //After the player's data loads: each type's total from the lifetime data, the tiers it reached counted as cleared
    public static void load_progress()
    {
        int level = UserData.generals.Count > UserData.mainDeckNum ? UserData.generals[UserData.mainDeckNum].level : 0;
        int[] totals = { UserData.totalBattleVictory, level, UserData.totalUnitCollectionCount, UserData.totalItemCollectionCount,
            UserData.totalUpgradeCount, UserData.totalOilCollected, UserData.totalMetalCollected, UserData.totalCurrencyCollected };
        for (int i = 0; i < achievementRTD.Count && i < totals.Length; i++)
        {
            achievementRTD[i].totalDataCount = totals[i];
            achievementRTD[i].playerProgress = achievementRTD[i].tiers.FindAll(t => t.requirement <= totals[i]).Count;
        }
    }

    public static void update_achievement(AchieveType type, int value)
    {
        if ((int)type >= achievementRTD.Count)
        {
            return;
        }

        Achievements achievement = achievementRTD[(int)type];
        achievement.totalDataCount = value;

        while (achievement.playerProgress < achievement.tierLevels && value >= achievement.latestRequirement())
        {
            Debug.Log("Achievement cleared: " + achievement.title + " " + (achievement.playerProgress + 1));
            MailBox.receive_mail(achievement.title, achievement.latestDescription(), achievement.latestRewardID(), achievement.latestRewardCount(), false);
            achievement.playerProgress++;
        }
    }
}
