/*
 * Fills a journal panel for one scouting unit from its ScoutingUnitHandler. initialize_journal
 * must run first: it stores the handler that the other methods read, clears old entries and the
 * display model, and shows totals and item slots. It replays the handler's displayList through
 * display_new_event into add_to_journal, which appends styled lines. It then instantiates a
 * non-interactive unit model. Later events go through display_new_event, which keeps at most 20
 * entries by dropping the oldest.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class ScoutingJournal : MonoBehaviour
{
    public TextMeshProUGUI nameText, durabilityText;
    public GameObject[] itemSlots;

    public TextMeshProUGUI oilAmt, metalAmt, currencyAmt, coreAmt;
    public GameObject journalParent;
    public GameObject journalEntryPrefab;

    public GameObject modelParent;

    public ScrollRect scrollRect;

    /// <summary>
    /// Mirrors the children of journalParent in insertion order, so index 0 is the oldest entry
    /// that check_journals removes.
    /// </summary>
    List<GameObject> journalEntries = new List<GameObject>();

    ScoutingUnitHandler scoutingSlotRef;

    int scoutSlotNum;
    int currentMinutes;
    /// <summary>
    /// Next empty item slot to fill; reset to 0 in initialize_journal before activate_item_slots
    /// advances it.
    /// </summary>
    int nextItemSlot;

    public void initialize_journal(ScoutingUnitHandler source)
    {
        scoutingSlotRef = source;

        // Destroy is deferred to the end of the frame, so old children may still exist while the
        // new content is built below.
        foreach (Transform child in modelParent.transform)
        {
            Destroy(child.gameObject);
        }

        foreach (Transform child in journalParent.transform)
        {
            Destroy(child.gameObject);
        }

        journalEntries.Clear();
        nextItemSlot = 0;
        scoutSlotNum = source.scoutSlot;

        nameText.text = source.normalName + "'s Journal";
        durabilityText.text = source.durability.text;

        // Item slots
        activate_item_slots(source.tankType);
        

        oilAmt.text = source.totalOilFound.ToString();
        metalAmt.text = source.totalMetalFound.ToString();
        currencyAmt.text = source.totalCurrencyFound.ToString();
        coreAmt.text = source.totalCoresFound.ToString();

        // Under state 6 the displayed minutes come from minutesToDeath; every other state uses
        // minutesSinceDeploy.
        if (scoutingSlotRef.get_state() == 6)
        {
            currentMinutes = scoutingSlotRef.minutesToDeath;
        }
        else if (scoutingSlotRef.get_state() == 5 || scoutingSlotRef.get_state() == 4)
        {
            currentMinutes = scoutingSlotRef.minutesSinceDeploy;
        }
        else
        {
            currentMinutes = scoutingSlotRef.minutesSinceDeploy;
        }

        display_recent_events(source.minutesSinceDeploy);

        scrollRect.velocity = new Vector2(0, 6000);

        // display the model
        UnitData data = UnitDictionary.unitDictionaryRef.get_unit_data(source.tankID);
        GameObject displayModel = Instantiate(data.get_unit_skin(0));
        // Passing false keeps the model's local transform relative to the new parent; the next two
        // lines then snap it to the parent's position with no rotation.
        displayModel.transform.SetParent(modelParent.transform, false);
        displayModel.transform.position = modelParent.transform.position;
        displayModel.transform.rotation = Quaternion.identity;

        // Turning off the combat and targeting components leaves the model as a display piece that
        // only animates.
        displayModel.GetComponent<CharacterBaseBehavior>().enabled = false;
        displayModel.GetComponent<DamageCalculator>().enabled = false;
        displayModel.GetComponent<SelectTargetTrigger>().enabled = false;

        // States 5 and 6 show an idle loop; any other state shows the movement loop at the unit's
        // move speed modifier.
        if (source.get_state() == 5 || source.get_state() == 6)
        {
            displayModel.GetComponent<CharacterAnimator>().play_animation_clip("idle", WrapMode.Loop, 0); 
        }
        else
        {
            displayModel.GetComponent<CharacterAnimator>().change_move_speed(data.myData.moveAnimationSpeedMod);
            displayModel.GetComponent<CharacterAnimator>().play_animation_clip("moveloop", WrapMode.Loop, 0);
        }
    }

    void activate_item_slots(int tankType)
    {
        // Capacity matches check_open_itemslots: two slots for every type, a third for medium and
        // heavy, a fourth for heavy only.
        itemSlots[0].SetActive(true);
        itemSlots[1].SetActive(true);
        itemSlots[2].SetActive(tankType == (int)UnitData.TankTypes.MEDIUM_TANK || tankType == (int)UnitData.TankTypes.HEAVY_TANK);
        itemSlots[3].SetActive(tankType == (int)UnitData.TankTypes.HEAVY_TANK);

        // Turns on the icon for each found item. For example, with 3 items found, slots 0–2 show
        // icons and slot 3 is cleared by the loop below. itemSlots must hold four entries.
        while (nextItemSlot < (scoutingSlotRef.totalItemsFound))
        {
            itemSlots[nextItemSlot++].transform.GetChild(0).gameObject.SetActive(true);
        }

        for (int i = nextItemSlot; i < 4; i++)
        {
            itemSlots[i].transform.GetChild(0).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Adds the minute count to the deploy time stored for this scout slot and formats the result
    /// as local short time. For example, a deploy time plus 90 minutes gives the clock reading an
    /// hour and a half later.
    /// </summary>
    string get_clock_at(int minuteCount)
    {
        System.TimeSpan totalTime = System.TimeSpan.FromMinutes(minuteCount);

        System.DateTime startTime = CustomTimer.convert_to_system_struct(UserData.scoutingList[scoutSlotNum].dateDeployed);
        System.DateTime newTime = startTime + totalTime;

        return newTime.ToLocalTime().ToShortTimeString();
    }

    /// <summary>
    /// Returns false once the item count reaches the type's capacity: 3 for medium, 4 for heavy, 2
    /// for any other type. A heavy tank with 3 items still returns true.
    /// </summary>
    bool check_open_itemslots()
    {
        if (scoutingSlotRef.tankType == (int)UnitData.TankTypes.MEDIUM_TANK && scoutingSlotRef.totalItemsFound >= 3)
        {
            return false;
        }

        if (scoutingSlotRef.tankType == (int)UnitData.TankTypes.HEAVY_TANK && scoutingSlotRef.totalItemsFound >= 4)
        {
            return false;
        }

        if (scoutingSlotRef.tankType != (int)UnitData.TankTypes.MEDIUM_TANK && scoutingSlotRef.tankType != (int)UnitData.TankTypes.HEAVY_TANK && scoutingSlotRef.totalItemsFound >= 2)
        {
            return false;
        }

        return true;
    }

    void check_journals()
    {
        // remove the first element once we reach more than the max we can write
        if (journalEntries.Count >= 20)
        {
            Destroy(journalEntries[0]);
            journalEntries.RemoveAt(0);
        }
    }

    public void add_to_journal(ScoutingUnitHandler.JournalEntry newEvent)
    {
        check_journals();

        GameObject newJournal = Instantiate<GameObject>(journalEntryPrefab);

        // Each line starts with the timestamp in the custom dd:hh:mm pattern, then the event text;
        // the branches below append a coloured suffix chosen by the event type code.
        newJournal.GetComponent<TextMeshProUGUI>().text = "<color=#FBB03B>" + System.String.Format("{0:dd\\:hh\\:mm}", newEvent.timeStamp) + "</color> - " + newEvent.content.text;

        if (newEvent.content.eventType == 0)
        {
            newJournal.GetComponent<TextMeshProUGUI>().text += "<color=#b37700> +" + newEvent.content.amount + " Oil" + "</color>";
        }
        else if (newEvent.content.eventType == 1)
        {
            newJournal.GetComponent<TextMeshProUGUI>().text += "<color=#3366ff> +" + newEvent.content.amount + " Metal" + "</color>";
        }
        else if (newEvent.content.eventType == 2)
        {
            newJournal.GetComponent<TextMeshProUGUI>().text += "<color=#ffdb4d> +" + newEvent.content.amount + " Currency" + "</color>";
        }
        else if (newEvent.content.eventType == 3)
        {
            newJournal.GetComponent<TextMeshProUGUI>().text += "<color=#ff471a> +" + newEvent.content.amount + " Core" + "</color>";
        }
        else if (newEvent.content.eventType == 4)
        {
            // An item amount of 0 marks an item found with no bag space, so a message replaces the
            // "+item" suffix.
            if (newEvent.content.amount == 0) //Found with the bag already full
            {
                newJournal.GetComponent<TextMeshProUGUI>().text += " Unfortunately, I have no more room in my bag.";
            }
            else
            {
                newJournal.GetComponent<TextMeshProUGUI>().text += "<color=green> +" + newEvent.content.amount + " item" + "</color>";
            }
        }
        else if (newEvent.content.eventType == 5)
        {
            newJournal.GetComponent<TextMeshProUGUI>().text += "<color=red> -" + newEvent.content.amount + " DUR " + "</color>";
        }
        else if (newEvent.content.eventType == 6)
        {
            newJournal.GetComponent<TextMeshProUGUI>().text += "<color=red> " + "INJURED " + "</color>";
        }
        else if (newEvent.content.eventType == 7)
        {
            // Hurt amounts are percentages of totalDur, truncated by the int cast: totalDur 150
            // with amount 7 gives 10.5, shown as -10 DUR. Types 8 and 9 add no suffix.
            newJournal.GetComponent<TextMeshProUGUI>().text += "<color=red> -" + (int)(scoutingSlotRef.totalDur * newEvent.content.amount / 100f) + " DUR " + "</color>";
        }

        // SetParent keeps world position by default, which can change scale under a scaled canvas,
        // so scale is reset to 1 afterwards.
        newJournal.transform.SetParent(journalParent.transform);
        newJournal.transform.localScale = new Vector3(1, 1, 1);

        journalEntries.Add(newJournal);
    }

    public void display_new_event(ScoutingUnitHandler.JournalEntry newEvent)
    {
        // Entries with empty text are skipped and never take a journal slot.
        if (newEvent.content.text != string.Empty)
        {
            add_to_journal(newEvent);
        }
    }

    void display_recent_events(int currentMinuteTimer)
    {
        int i = currentMinuteTimer - 120;
        // Replays the handler's stored entries in list order, so only the last 20 stay visible.
        foreach (ScoutingUnitHandler.JournalEntry entry in scoutingSlotRef.displayList)
        {
            display_new_event(entry);
            i++;
        }
    }
}
