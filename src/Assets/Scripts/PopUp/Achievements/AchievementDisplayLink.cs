/*
 * Builds one row for each achievement that has tiers, taken from AchievementData.achievementRTD,
 * the first time the panel opens. Later openings refresh the description, progress text, reward
 * and bar fill of those same rows. Every frame, each row's bar is hidden when its world height
 * lies above topBoundary or below bottomBoundary, and shown again once back inside. Rows index
 * achievementRTD by their achievement type, so each type's numeric value must equal its position
 * in that list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class AchievementDisplayLink : MonoBehaviour
{

    public AchievementDisplay achievementPrefab;
    public GridLayoutGroup spawnLocation;
    List<AchievementDisplay> displayList = new List<AchievementDisplay>();
    public Sprite oilSpriteRef;
    public Sprite metalSpriteRef;
    public Sprite currencySpriteRef;
    public Sprite coreSpriteRef;
    public RectTransform topBoundary;
    public RectTransform bottomBoundary;
    /// <summary>
    /// Set after the first build, so rows are created once; later calls only refresh the rows made
    /// then.
    /// </summary>
    bool initialized;

    void Update()
    {
        for (int i = 0; i < displayList.Count; i++)
        {
            check_out_of_bounds(displayList[i].bar.gameObject);
        }
    }

    void check_out_of_bounds(GameObject thing)
    {
        // Only the y of world positions is compared; a bar exactly on a boundary counts as inside
        // and stays visible.
        if (thing.transform.position.y > topBoundary.transform.position.y ||
            thing.transform.position.y < bottomBoundary.transform.position.y)
        {
            thing.SetActive(false);
        }
        else if (thing.activeInHierarchy == false)
        {
            // A bar is re-shown only when it is not active in the hierarchy, so in-range bars are
            // not reset every frame.
            thing.SetActive(true);
        }
    }

    public void custom_enable()
    {
        gameObject.SetActive(true);

        if (initialized == false)
        {
            display_achievements();
            initialized = true;
        }
        else
        {
            update_achievements();
        }
    }
    void update_achievements()
    {
        for (int i = 0; i < displayList.Count; i++)
        {
            int type = (int)displayList[i].type;
            displayList[i].description.text = AchievementData.achievementRTD[type].latestDescription();
            displayList[i].playersProgress.text = progress_sofar(type);
            displayList[i].rewardIcon.sprite = get_reward_icon(AchievementData.achievementRTD[type].latestRewardID());
            displayList[i].rewardCount.text = AchievementData.achievementRTD[type].latestRewardCount().ToString();
            // The casts give a fraction rather than integer division: 30 of 50 fills the bar to
            // 0.6, where integer math would give 0.
            displayList[i].bar.testVal = (float)AchievementData.achievementRTD[type].totalDataCount / (float)AchievementData.achievementRTD[(int)AchievementData.achievementRTD[type].achievementType].latestRequirement();

            if (displayList[i].playersProgress.text == "Completed")
            {
                // new Color() is fully transparent black, which hides the reward icon once the
                // achievement is completed.
                displayList[i].rewardIcon.color = new Color();
                displayList[i].rewardCount.text = string.Empty;
            }
        }
    }

    void display_achievements()
    {
        for (int i = 0; i < AchievementData.achievementRTD.Count; i++)
        {
            create_achievement(AchievementData.achievementRTD[i]);
        }
    }
    void create_achievement(AchievementData.Achievements inputData)
    {
        // Achievements with no tiers get no row and are left out of displayList.
        if (inputData.tierLevels > 0)
        {
            AchievementDisplay display = Instantiate(achievementPrefab);
            display.type = inputData.achievementType;
            display.title.text = inputData.title;
            display.description.text = inputData.latestDescription();
            display.icon.sprite = inputData.icon;
            display.playersProgress.text = progress_sofar((int)inputData.achievementType);
            display.rewardIcon.sprite = get_reward_icon(inputData.latestRewardID());
            // Setting transform.parent keeps the world transform, so local scale is reset to one
            // right after.
            display.gameObject.transform.parent = spawnLocation.gameObject.transform;
            display.gameObject.transform.localScale = new Vector3(1, 1, 1);
            display.rewardCount.text = inputData.latestRewardCount().ToString();
            display.bar.testVal = (float)inputData.totalDataCount / (float)inputData.latestRequirement();
            displayList.Add(display);

            if (display.playersProgress.text == "Completed")
            {
                display.rewardIcon.color = new Color();
                display.rewardCount.text = string.Empty;
            }
        }
    }

    int latest_achievement(int type)
    {
        return ((AchievementData.achievementRTD[type].playerProgress));
    }

    string progress_sofar(int type)//String formatting (xxx/xxx)
    {
        // Completed needs both the current requirement met and the last tier reached: with three
        // tiers and a count of 100 against a requirement of 100, the text reads Completed at
        // playerProgress 2 but 100/100 at playerProgress 1.
        if (AchievementData.achievementRTD[type].totalDataCount >= AchievementData.achievementRTD[type].latestRequirement() && AchievementData.achievementRTD[type].playerProgress >= AchievementData.achievementRTD[type].tierLevels-1)
        {
            return "Completed";
        }
        else
        {
            return AchievementData.achievementRTD[type].totalDataCount + "/" + AchievementData.achievementRTD[type].latestRequirement();
        }
    }

    Sprite get_reward_icon(string rewardID)
    {
        // Fixed resource names are checked first, then units before items; null comes back when
        // the ID matches none of them.
        if (rewardID == "OIL")
        {
            return oilSpriteRef;
        }
        else if (rewardID == "METAL")
        {
            return metalSpriteRef;
        }
        else if (rewardID == "CURRENCY")
        {
            return currencySpriteRef;
        }
        else if (rewardID == "CORES")
        {
            return coreSpriteRef;
        }
        else
        { 
            UnitData unitCheck = UnitDictionary.unitDictionaryRef.get_unit_data(rewardID);
            Item itemCheck = ItemDictionary.curItemDictionary.find_item_by_ID(rewardID);

            if (unitCheck != null)//possible that unit
            {
                return unitCheck.TankFaceSprite;
            }

            if (itemCheck != null)//possible that item
            {
                return itemCheck.itemSprite;
            }

            return null;//feedback that no item was retrieved
        }
    }
}
