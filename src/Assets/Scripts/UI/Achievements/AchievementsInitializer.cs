/*
 * Fills the achievements window from server data and keeps it updated each frame.
 * InitializeAchievementWindow asks the network manager for achievement info and passes
 * AchievementDataHandler as the callback, which rebuilds one display per achievement in the grid.
 * Update then hides progress bars that move past the boundary transforms and refreshes the
 * countdown to the next UTC day. The static CurrentInitializer is set in Start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;

public class AchievementsInitializer : MonoBehaviour
{

    private static AchievementsInitializer achievementsInitializer;
    public static AchievementsInitializer CurrentInitializer { get { return achievementsInitializer; } }

    public TimeSpanDisplay dailyResetTimer;
    public AchievementDisplay achievementPrefab;
    public GridLayoutGroup dailyAchievementGrid;
    public Sprite oilSprite;
    public Sprite currencySprite;
    public Sprite blueprintSprite;
    public Sprite coreSprite;

    List<AchievementDisplay> achievementList = new List<AchievementDisplay>();

    /// <summary>
    /// End of the current UTC day, recomputed each frame.
    /// </summary>
    DateTime tomorrow;

    public RectTransform topBoundary;
    public RectTransform bottomBoundary;

    private void Start()
    {
        achievementsInitializer = this;
    }

    public void InitializeAchievementWindow()
    {
        AchievementsNetworkManager.CurrentManager.GetPlayerAchievementsInfo(AchievementDataHandler);
    }
    
    private void AchievementDataHandler(JSONNode jsonData)
    {
        //Remove existing panels
        for (int i = 0; i < dailyAchievementGrid.transform.childCount; i++)
        {
            Destroy(dailyAchievementGrid.transform.GetChild(i).gameObject);
        }
        achievementList.Clear();

        //process
        foreach (JSONNode achievement in jsonData["achievements"].AsArray)
        {
            AchievementDisplay achievementDisplay = Instantiate(achievementPrefab);
            achievementDisplay.title.text = achievement["title"];
            achievementDisplay.description.text = achievement["description"];
            // Every entry gets the same fallback icon from IconDictionary.
            achievementDisplay.icon.sprite = IconDictionary.CurInstance.GetIcon("achievement_fallback");
            achievementDisplay.gameObject.transform.SetParent(dailyAchievementGrid.gameObject.transform);
            // Resets the scale after reparenting, since keeping the world position under the grid
            // can change the local scale.
            achievementDisplay.gameObject.transform.localScale = new Vector3(1, 1, 1);

            int completed = achievement["completed"].AsInt;
            int required = achievement["required"].AsInt;

            if (isCompleted(completed, required))
            {
                achievementDisplay.playersProgress.text = "Completed";
                // The default Color is fully transparent, which hides the reward icon on completed
                // entries.
                achievementDisplay.rewardIcon.color = new Color();
                achievementDisplay.rewardCount.text = String.Empty;

                achievementDisplay.bar.testVal = 1;
            }
            else
            {
                achievementDisplay.playersProgress.text = getProgressText(completed, required);
                achievementDisplay.rewardIcon.sprite = getRewardSprite(achievement["reward"]);
                achievementDisplay.rewardCount.text = achievement["rewardAmount"];

                // The float cast keeps the fraction, e.g. 3 of 10 gives 0.3 instead of integer 0;
                // this branch runs only when completed is below required.
                achievementDisplay.bar.testVal = ((float) completed / required);
            }

            achievementList.Add(achievementDisplay);
        }
    }

    bool isCompleted(int completed, int required)
    {
        return (completed >= required);
    }

    /// <summary>
    /// Maps a reward ID to a sprite: the four resource names first, then a unit with that ID, then
    /// an item, and null if none match.
    /// </summary>
    Sprite getRewardSprite(string rewardID)
    {
        switch (rewardID)
        {
            case "OIL":
                return oilSprite;

            case "BLUEPRINT":
                return blueprintSprite;

            case "CURRENCY":
                return currencySprite;

            case "CORES":
                return coreSprite;

            default:
                // try to find id in unit dictionary
                UnitData unit = UnitDictionary.unitDictionaryRef.get_unit_data(rewardID);
                if (unit != null)
                {
                    return unit.TankFaceSprite;
                }

                // try to find id ind item dictionary
                Item item = ItemDictionary.curItemDictionary.find_item_by_ID(rewardID);
                if (item != null)
                {
                    return item.itemSprite;
                }

                return null;
        }
    }

    string getProgressText(int completed, int required)
    {
        return completed + "/" + required;
    }

    private void Update()
    {
        // Re-evaluated every frame so that bar visibility follows the current grid positions.
        for (int i = 0; i < achievementList.Count; i++)
        {
            checkOutOfBounds(achievementList[i].bar.gameObject);
        }

        // Midnight of the next UTC day minus one tick; e.g. at 15:30 UTC the timer shows about 8 h
        // 30 m.
        tomorrow = CustomTimeManager.CurInstance.GetUTCTime().Date.AddDays(1).AddTicks(-1);
        dailyResetTimer.update_time(tomorrow - CustomTimeManager.CurInstance.GetUTCTime());
    }

    /// <summary>
    /// Hides an object whose world y is above topBoundary or below bottomBoundary, and shows it
    /// again once it is back between them.
    /// </summary>
    void checkOutOfBounds(GameObject thing)
    {
        if (thing.transform.position.y > topBoundary.transform.position.y ||
            thing.transform.position.y < bottomBoundary.transform.position.y)
        {
            thing.SetActive(false);
        }
        else
        {
            if (thing.activeInHierarchy == false)
            {
                thing.SetActive(true);
            }
        }
    }
}
