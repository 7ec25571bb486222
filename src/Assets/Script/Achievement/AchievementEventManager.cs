/*
 * Builds the scrolling list of event achievements and keeps each progress bar hidden while it lies
 * outside the visible area. Start takes the event definition and the player's progress from
 * AchievementEventNetworkManager's static properties, so that manager's request needs to have
 * finished first. DisplayUI then creates one prefab for every entry in every condition bucket and
 * fills in its text, icons and progress from those two objects. After that, Update checks each
 * stored display's bar against two boundary transforms every frame.
 */
using CyviTec;
using UnityEngine;
using System.Collections.Generic;

public class AchievementEventManager : MonoBehaviour
{
    public AchievementDisplay achievementPrefab;
    public GameObject grid;

    //List of all achievement entry in the event
    private List<AchievementDisplay> entryDisplayList;

    /// <summary>
    /// Static, so the values set by SetEventData, initialize_dummy_info or Start are shared by
    /// every instance of this component and by the static properties.
    /// </summary>
    private static GDEventInfo eventInfo;
    private static GDEventTracker eventTracker;

    public Transform topBoundary;
    public Transform botBoundary;

    public static GDEventInfo EventInfo
    {
        get
        {
            return eventInfo;
        }
    }

    public static GDEventTracker EventTracker
    {
        get
        {
            return eventTracker;
        }
    }

    public static void SetEventData(GDEventInfo infoIn, GDEventTracker eventTrackerIn)
    {
        eventInfo = infoIn;
        eventTracker = eventTrackerIn;
    }

    /// <summary>
    /// Fills the shared statics with the test data from FillTestData and with a tracker created
    /// from that same info.
    /// </summary>
    void initialize_dummy_info()
    {
        eventInfo = new GDEventInfo();
        eventInfo.FillTestData();
        eventTracker = eventInfo.CreatePlayerTracker();
        Debug.Log("Player info initialization complete!");
    }

    void DisplayUI()
    {
        //Iterate through the list of achievements
        foreach (var entry in eventInfo.clearConditionDictionary)
        {
            //Iterate through the list of entries within one achievement condition
            for (int i = 0; i < entry.Value.eventEntries.Count; ++i)
            {
                //Where the things gets set up
                AchievementDisplay curDisplay = Instantiate(achievementPrefab);

                // Kept so that Update can check each display's bar against the boundaries.
                entryDisplayList.Add(curDisplay);

                //Place the achievement inside the grid
                curDisplay.transform.SetParent(grid.transform);

                // SetParent keeps the world transform by default, which can change the local scale
                // under the grid, so the scale is set back to 1.
                curDisplay.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

                curDisplay.title.text = entry.Value.eventEntries[i].title;
                curDisplay.description.text = entry.Value.eventEntries[i].description;

                curDisplay.icon.sprite = IconDictionary.CurInstance.GetIcon(entry.Value.eventEntries[i].catImgID);

                curDisplay.rewardIcon.sprite = IconDictionary.CurInstance.GetIcon(entry.Value.eventEntries[i].rewardID);
                // A reward value of zero or less hides the count label and shows only the reward
                // icon.
                if (entry.Value.eventEntries[i].rewardValue > 0)
                {
                    curDisplay.rewardCount.text = entry.Value.eventEntries[i].rewardValue.ToString();
                }
                else
                {
                    curDisplay.rewardCount.gameObject.SetActive(false);
                }

                // Progress is found by matching the tracker bucket's conditionID to the entry's
                // conditionID.
                GDEventTrackerBucket playerProgress = eventTracker.progressEntries.Find(x => x.conditionID == entry.Value.eventEntries[i].conditionID);
                int conditionReq = entry.Value.eventEntries[i].incReq;
                int playerValue = playerProgress.curValue;

                // The float cast avoids integer division: a value of 3 against a requirement of 10
                // gives 0.3 rather than 0, and 15 against 10 gives 1.5.
                float value = (float)playerValue / conditionReq;

                curDisplay.bar.testVal = value;

                // Shows "3/10" while below the requirement and "Complete!" once the value reaches
                // or passes it.
                if (playerValue < conditionReq)
                {
                    curDisplay.playersProgress.text = playerValue.ToString() + "/" + conditionReq.ToString();
                }
                else
                {
                    curDisplay.playersProgress.text = "Complete!";
                }
            }
        }
    }

    // Use this for initialization
    void Start()
    {
        entryDisplayList = new List<AchievementDisplay>();

        // These overwrite anything set earlier through SetEventData, and DisplayUI reads both.
        eventInfo = AchievementEventNetworkManager.EventInfo;
        eventTracker = AchievementEventNetworkManager.EventTracker;
        DisplayUI();
    }

    // Update is called once per frame
    void Update()
    {
        for (int i = 0; i < entryDisplayList.Count; ++i)
        {
            checkOutOfBounds(entryDisplayList[i].bar.gameObject);
        }
    }

    void checkOutOfBounds(GameObject thing)
    {
        // Positions are compared on world y, so a bar above topBoundary or below botBoundary is
        // deactivated.
        if (thing.transform.position.y > topBoundary.position.y || thing.transform.position.y < botBoundary.position.y)
        {
            thing.SetActive(false);
        }
        else
        {
            // SetActive(true) is called only when the bar is not already active in the hierarchy.
            if (!thing.activeInHierarchy)
                thing.SetActive(true);
        }
    }
}
