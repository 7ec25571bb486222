/*
 * Runs one resource collector on a tile. An 8-hour timer fills a store of oil, metal or currency
 * at a steady rate, and until the store is full each frame refreshes the count, progress bar,
 * remaining time and tile sprite. Collecting moves the count into the player's resources, then
 * restarts the timer set back by the share that was added. A static latest end time is shared by
 * every collector and schedules one push notification for when all are full.
 * initialize_fill_progress must run before Update, because Update reads the timer it creates.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using TMPro;

public class ResourceData : MonoBehaviour
{
    public enum ResourceType
    {
        OIL,
        METAL,
        CURRENCY,
        NONE
    };

    private ResourceType myResourceType;

    /// <summary>
    /// Start and end of the current fill cycle; it is replaced on initialization and on every
    /// collection.
    /// </summary>
    private CustomTimer timeTracker;
    private int resourceCount;

    public CustomBarModifier barProgress;
    public TimeSpanDisplay timeSpanDisplay;

    public Image resourceIcon;
    public Sprite oilResIcon;
    public Sprite metalResIcon;
    public Sprite curResIcon;

    /// <summary>
    /// The latest end time seen across all collectors. It starts at the UTC time the class is first
    /// used and is only ever moved later.
    /// </summary>
    public static System.DateTime maxTimeStamp = System.DateTime.UtcNow;
    public static bool allResourceFull = true;

    public GameObject oilResParticle;
    public GameObject metalResParticle;
    public GameObject curResParticle;

    public TextMeshProUGUI resourceCountText;

    int dataIndex;

    /// <summary>
    /// Set once the timer has ended. It stops the per-frame refresh until a collection clears it.
    /// </summary>
    bool resourceMaxed;

    bool initialized;

    /// <summary>
    /// Fraction of the 8-hour cycle that has passed since timeRef: 2 hours gives 0.25. Nothing here
    /// clamps the result, but update_resource only calls this while the timer is still running.
    /// </summary>
    float get_resource_ratio(System.DateTime timeRef)
    {
        System.TimeSpan timePassed = System.DateTime.UtcNow - timeRef;
        System.TimeSpan maxTimePassed = new System.TimeSpan(8, 0, 0);

        return 1.0f * (float)timePassed.TotalSeconds / (float)maxTimePassed.TotalSeconds;
    }

    public void update_resource()
    {
        // While the timer runs, the count is the elapsed fraction of capacity cut down to a whole
        // number. The bar shows that whole count over capacity, so it moves in whole-unit steps.
        if (!timeTracker.check_time_ended())
        {
            timeSpanDisplay.timer_display_switch(true);
            gameObject.transform.GetChild(0).gameObject.GetComponent<Image>().sprite = gameObject.transform.parent.parent.GetComponent<TileController>().regResourceDisplay;

            timeSpanDisplay.update_time(timeTracker.SystemTimeEnd - System.DateTime.UtcNow);
            float resourceRatio = get_resource_ratio(timeTracker.SystemTimeStart);

            if (myResourceType == ResourceType.OIL)
            {
                // For example, 0.25 of a capacity of 400 gives 100.
                resourceCount = (int)(resourceRatio * GameData.MAX_OIL_WELL_STORAGE);

                barProgress.update_bar(resourceCount / (float)GameData.MAX_OIL_WELL_STORAGE);
            }

            else if (myResourceType == ResourceType.METAL)
            {
                resourceCount = (int)(resourceRatio * GameData.MAX_METAL_WELL_STORAGE);

                barProgress.update_bar(resourceCount / (float)GameData.MAX_METAL_WELL_STORAGE);
            }

            else if (myResourceType == ResourceType.CURRENCY)
            {
                resourceCount = (int)(resourceRatio * GameData.MAX_CURRENCY_WELL_STORAGE);

                barProgress.update_bar(resourceCount / (float)GameData.MAX_CURRENCY_WELL_STORAGE);
            }
        }

        else
        {
            // Once the timer has ended, the count is set to capacity, the bar is filled, the timer
            // display is hidden and the full sprite is used.
            timeSpanDisplay.timer_display_switch(false);
            gameObject.transform.GetChild(0).gameObject.GetComponent<Image>().sprite = gameObject.transform.parent.parent.GetComponent<TileController>().fullResourceDisplay;

            if (myResourceType == ResourceType.OIL)
            {
                resourceCount = GameData.MAX_OIL_WELL_STORAGE;

                barProgress.update_bar(1.0f);
            }

            else if (myResourceType == ResourceType.METAL)
            {
                resourceCount = GameData.MAX_METAL_WELL_STORAGE;

                barProgress.update_bar(1.0f);
            }

            else if (myResourceType == ResourceType.CURRENCY)
            {
                resourceCount = GameData.MAX_CURRENCY_WELL_STORAGE;

                barProgress.update_bar(1.0f);
            }

            resourceMaxed = true;
        }
    }

    /// <summary>
    /// Sets the type and icon, builds the timer from the saved start and end, and refreshes once so
    /// resourceMaxed is current before the notification check.
    /// </summary>
    public void initialize_fill_progress(UserData.TileResourceGain myTracker, int resourceDataIndex, ResourceType resType)
    {
        myResourceType = resType;

        if (resType == ResourceType.OIL)
        {
            resourceIcon.sprite = oilResIcon;
        }

        else if (resType == ResourceType.METAL)
        {
            resourceIcon.sprite = metalResIcon;
        }
        else if (resType == ResourceType.CURRENCY)
        {
            resourceIcon.sprite = curResIcon;
        }

        dataIndex = resourceDataIndex;
        timeTracker = new CustomTimer(myTracker.startTime, myTracker.endTime);

        update_resource();

        // Only a collector that is still filling can push the shared end time later. When it does,
        // allResourceFull is cleared and the notification is moved to the new time.
        if (!resourceMaxed)
        {
            if (maxTimeStamp < timeTracker.SystemTimeEnd)
            {
                maxTimeStamp = timeTracker.SystemTimeEnd;
                allResourceFull = false;

                PushNotificationSystem.set_notification("RESOURCE_FULL", maxTimeStamp, "General, all of your resource collectors are full!");
            }
        }
    }

    /// <summary>
    /// Raises the player's maximum storage for oil or metal; the currency branch changes nothing.
    /// </summary>
    public void increase_max_resource()
    {
        if (myResourceType == ResourceType.OIL)
        {
            UserData.oil.maxResourceCount += GameData.MAX_OIL_INCREASE;
        }

        else if (myResourceType == ResourceType.METAL)
        {
            UserData.metal.maxResourceCount += GameData.MAX_METAL_INCREASE;
        }

        else if (myResourceType == ResourceType.CURRENCY)
        {

        }
    }

    /// <summary>
    /// Does nothing when the count is zero. Otherwise it restarts the timer, adds the count to the
    /// player's resources, stores the new times and saves the player data.
    /// </summary>
    public void retrieve_resources()
    {
        if (resourceCount > 0)
        {
            // This record is edited and written back to the same index after the branches.
            UserData.TileResourceGain myGainData = UserData.tileResources[dataIndex];

            timeTracker = new CustomTimer(System.DateTime.UtcNow, System.DateTime.UtcNow + new System.TimeSpan(8, 0, 0));
            myGainData.startTime = timeTracker.TimeStart;
            myGainData.endTime = timeTracker.TimeEnd;

            int addedAmount = 0;

            if (myResourceType == ResourceType.OIL)
            {
                // add_resource returns how much was actually added; the difference is shown as a
                // floating number.
                addedAmount = UserData.add_resource(UserData.ResourceType.OIL, resourceCount);

                int restAmount = resourceCount - addedAmount;

                // The new cycle is set back by the added amount's share of capacity. Adding 100 of
                // a 400 capacity gives 0.25, which is 7200 seconds, so the cycle started two hours
                // ago and ends six hours from now.
                float resRatio = (float)addedAmount / (float)GameData.MAX_OIL_WELL_STORAGE;
                float resTimePassed = resRatio * 8.0f * 60.0f * 60.0f;
                timeTracker = new CustomTimer(System.DateTime.UtcNow - new System.TimeSpan(0, 0, (int)resTimePassed), System.DateTime.UtcNow + new System.TimeSpan(8, 0, 0) - new System.TimeSpan(0, 0, (int)resTimePassed));
                myGainData.startTime = timeTracker.TimeStart;
                myGainData.endTime = timeTracker.TimeEnd;

                Debug.Log("Resource ratio: " + resRatio);

                if (restAmount > 0)
                {
                    spawn_res_particles(restAmount, oilResParticle);
                }
            }

            else if (myResourceType == ResourceType.METAL)
            {
                addedAmount = UserData.add_resource(UserData.ResourceType.METAL, resourceCount);

                int restAmount = resourceCount - addedAmount;

                float resRatio = (float)addedAmount / (float)GameData.MAX_METAL_WELL_STORAGE;
                float resTimePassed = resRatio * 8.0f * 60.0f * 60.0f;
                timeTracker = new CustomTimer(System.DateTime.UtcNow - new System.TimeSpan(0, 0, (int)resTimePassed), System.DateTime.UtcNow + new System.TimeSpan(8, 0, 0) - new System.TimeSpan(0, 0, (int)resTimePassed));
                myGainData.startTime = timeTracker.TimeStart;
                myGainData.endTime = timeTracker.TimeEnd;

                Debug.Log("Resource ratio: " + resRatio);

                if (restAmount > 0)
                {
                    spawn_res_particles(restAmount, metalResParticle);
                }
            }

            else if (myResourceType == ResourceType.CURRENCY)
            {
                addedAmount = UserData.add_resource(UserData.ResourceType.CURRENCY, resourceCount);

                int restAmount = resourceCount - addedAmount;

                float resRatio = (float)addedAmount / (float)GameData.MAX_CURRENCY_WELL_STORAGE;
                float resTimePassed = resRatio * 8.0f * 60.0f * 60.0f;
                timeTracker = new CustomTimer(System.DateTime.UtcNow - new System.TimeSpan(0, 0, (int)resTimePassed), System.DateTime.UtcNow + new System.TimeSpan(8, 0, 0) - new System.TimeSpan(0, 0, (int)resTimePassed));
                myGainData.startTime = timeTracker.TimeStart;
                myGainData.endTime = timeTracker.TimeEnd;

                Debug.Log("Resource ratio: " + resRatio);

                if (restAmount > 0)
                {
                    spawn_res_particles(restAmount, curResParticle);
                }
            }

            UserData.tileResources[dataIndex] = myGainData;

            resourceMaxed = false;
            resourceCount = 0;
            // Only a later end time reschedules the notification; allResourceFull is not changed
            // here.
            if (timeTracker.SystemTimeEnd > maxTimeStamp)
            {
                maxTimeStamp = timeTracker.SystemTimeEnd;
                PushNotificationSystem.set_notification("RESOURCE_FULL", maxTimeStamp, "General, all of your resource collectors are full!");
            }

            AmazonCognitoServices.SavePlayerData(true);
        }
    }

    /// <summary>
    /// Spawns the particle at this collector's local origin as its child, then starts the floating
    /// count for the given amount.
    /// </summary>
    void spawn_res_particles(int amount, GameObject particle)
    {
        GameObject newResourceNumber = GameObject.Instantiate(particle, this.transform.position, Quaternion.identity);
        newResourceNumber.transform.SetParent(this.transform);
        newResourceNumber.transform.localPosition = new Vector3(0, 0, 0);

        StartCoroutine(MoveResourceNumber(amount));
    }

    /// <summary>
    /// Floats the count text upward while t rises to 2, gaining half the scaled frame time each
    /// frame, so it takes about four seconds at normal time scale. Once t passes 1, the inner loop
    /// fades the alpha at five per second before the outer loop resumes. The position and color are
    /// restored at the end so the same text can be reused.
    /// </summary>
    IEnumerator MoveResourceNumber(int amount)
    {
        float t = 0.0f;
        Vector3 originalPos = resourceCountText.gameObject.transform.position;
        Color originalColor = resourceCountText.color;

        resourceCountText.text = amount.ToString();
        resourceCountText.gameObject.SetActive(true);
        while (t < 2.0f)
        {
            t += Time.deltaTime * (Time.timeScale / 2.0f);

            Vector3 currentPos = resourceCountText.gameObject.transform.position;

            // Lerps toward a point 0.005 above the current position; once t reaches 1, each frame
            // moves the full 0.005.
            resourceCountText.gameObject.transform.position = Vector3.Lerp(currentPos, new Vector3(currentPos.x, currentPos.y + 0.005f, currentPos.z), t);

            while (t > 1.0f && resourceCountText.color.a > 0.0f)
            {
                Color temp = resourceCountText.color;
                temp.a -= 5.0f * Time.deltaTime;
                resourceCountText.color = temp;

                yield return new WaitForEndOfFrame();
            }

            yield return new WaitForEndOfFrame();
        }

        resourceCountText.gameObject.SetActive(false);
        resourceCountText.gameObject.transform.position = originalPos;
        resourceCountText.color = originalColor;

        yield return null;
    }

    void Update()
    {
        if (!initialized)
        {
            TileController tile = gameObject.transform.parent.parent.GetComponent<TileController>();

            initialized = true;
        }

        // Refreshes every frame until the store is full.
        if (!resourceMaxed)
        {
            update_resource();
        }
    }
}
