/*
 * Runs one scouting slot card, whose state (0 locked, 1 empty, 2 tank chosen, 3 deployed, 4
 * returning, 5 done, 6 out of durability) is kept both locally and in UserData.scoutingList.
 * initialize_unit_card reads the saved state and sets the card's visuals from it. For deployed
 * slots it replays the journal from a random seed built from the deployment time, so the same
 * deploy time always yields the same events. Update then adds one event each time the
 * elapsed-minute count grows, summing loot and damage. Retrieving starts a timed return trip, and
 * claiming the rewards pays out and resets the slot to empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ScoutingUnitHandler : MonoBehaviour {

	public int scoutSlot;
	[HideInInspector]public ScoutingSystem scoutingSystemRef;


	//States: 0 = locked slot, 1 = available slot, additional states for scouting tanks
	private int state;
    public void update_state(int newState)
    {
        state = newState;
        UserData.scoutingList[scoutSlot].state = state;
    }
    public int get_state()
    {
        return state;
    }

	[Tooltip("Initialize by instantiator")] private UIScreenSwapper screenSwapper;

	//UI References
	public GameObject smallCard;
	public GameObject scoutDetails;

	public TimeSpanDisplay timeSpanDisplay;

	public Button slotSelectionBtn;
    public Image unitBGDisplay;
	[Tooltip("CardS_l")] public Sprite[] unitBG;
    public Image unitFrameDisplay;
	[Tooltip("card_s_frame")] public Sprite[] unitFrame;
    public Image unitPortraitDisplay;
    public Image unitTypeDisplay;
    [Tooltip("CardS_l_label")] public Sprite[] unitType;
    public TMPro.TextMeshProUGUI unitCostTextDisplay;
    public TMPro.TextMeshProUGUI levelDisplay;
    public Image unitRarityDisplay;
    [Tooltip("rate1 - rate5")] public Sprite[] unitRaritySprites;
	/// <summary>
	/// Set from the tank data when the slot holds a tank (state 2 or higher), and used as the
	/// UnitDictionary key.
	/// </summary>
	[HideInInspector]public string tankID;
	public TMPro.TextMeshProUGUI tanksName;
	/// <summary>
	/// Maximum durability from the benchmark stats; damage events count against it, and
	/// percent-damage events scale by it.
	/// </summary>
	[HideInInspector]public int totalDur;
	int currentDur;
	public TMPro.TextMeshProUGUI durability;
	public TMPro.TextMeshProUGUI dps;
	public TMPro.TextMeshProUGUI description;
	public TMPro.TextMeshProUGUI selectTankText;


	//Unlock and Deploy UI elements
	public Button emptyPortraitSelection;
	public Button deployButton;
	public Button unlockSlotButton;
	public TMPro.TextMeshProUGUI unlockCostText;
	/// <summary>
	/// Price to unlock a locked slot, looked up by slot number when the card is initialized in
	/// state 0.
	/// </summary>
	int unlockCost;

	//Stats
	[HideInInspector]public int totalOilFound, totalMetalFound, totalCurrencyFound, totalCoresFound, totalItemsFound;
	[HideInInspector]public int totalDamageTaken;

	//List of possible items to have
	[HideInInspector]public List<Sprite> itemsFoundList = new List<Sprite>();

    //Temporarily store all tank data for deployment
    UserData.TankSaveData tempSaveData;

	//Temporarily save full tank image for start/goodbye scene
	[HideInInspector]public Sprite fullImage;

	[HideInInspector] public int tankType = (int)UnitData.TankTypes.MEDIUM_TANK;
	/// <summary>
	/// deploy_card removes the UserData.tankList entry at this index once the tank is sent out.
	/// </summary>
	[HideInInspector] public int cardCtr;
	[HideInInspector]public string normalName;

	//Warning for unlockslot
	public GameObject unlockSlotWarning;
	public GameObject deployWindow;
	public GameObject retrieveWindow;
	public GameObject reviveWindow;
	/// <summary>
	/// Time the tank arrives back; retrieve_card sets it, and initialize_unit_card reloads it from
	/// the save for states 4 and 5, and Update compares it against the current UTC time.
	/// </summary>
	DateTime returnTime;

	public TMPro.TextMeshProUGUI reviveCostText;
	private int coinCost;


	//Journal Entries
	public struct JournalEntry
	{
		public ScoutingEventHandler.ScoutingEvent content;
		public TimeSpan timeStamp;

		public JournalEntry(ScoutingEventHandler.ScoutingEvent contentIn, TimeSpan timeStampIn)
		{
			content = contentIn;
			timeStamp = timeStampIn;
		}
	}

	/// <summary>
	/// Grace window used by create_events when splitting the replay loop.
	/// </summary>
	int thirtyMins = 30;

	/// <summary>
	/// Both generators get the same seed in create_events; new_event draws the roll from one and an
	/// extra value from the other. The draw order therefore has to stay fixed for replays to match.
	/// </summary>
	System.Random rand, randEvent;
	/// <summary>
	/// Set by new_event once the minute count reaches minutesToReturn; it stops both replay loops
	/// in create_events.
	/// </summary>
	bool returning;

	/// <summary>
	/// -1 means not set. minutesSinceDeploy is refreshed as a side effect of get_time_deployed.
	/// </summary>
	[HideInInspector]public int minutesToDeath, minutesToReturn, minutesSinceDeploy;
	/// <summary>
	/// Last minute that Update made an event for; reset to 0 on every initialize, so the first
	/// Update after a replay adds the event for the current minute.
	/// </summary>
	int minuteCounter;

	/// <summary>
	/// Journal history, capped at 20 entries by add_journal_entry.
	/// </summary>
	public Queue<JournalEntry> displayList = new Queue<JournalEntry>();

	/// <summary>
	/// Slot 1 costs 5000, 2 costs 15000, 3 costs 50000 and 4 costs 100000; any other slot number,
	/// slot 0 included, costs 0.
	/// </summary>
	private int assign_unlock_cost(int slotNum)
	{
		switch (slotNum)
		{
			case 1:
				return 5000;
			case 2:
				return 15000;
			case 3:
				return 50000;
			case 4:
				return 100000;
			default:
				return 0;
		}
	}
		
    /// <summary>
    /// Rebuilds the whole card from the saved slot state and is called again after every change of
    /// state. It zeroes the loot and damage totals before any replay, so calling it twice does not
    /// count events twice.
    /// </summary>
    public void initialize_unit_card(ScoutingSystem reference, int scoutSlotNumber, UserData.TankSaveData tankData)
	{
		totalOilFound = 0;
		totalMetalFound = 0;
		totalCurrencyFound = 0;
		totalCoresFound = 0;
		totalItemsFound = 0;
		totalDamageTaken = 0;

		minutesToDeath = -1;
		minutesToReturn = -1;
		// Uses the value of state from before it is reloaded from UserData just below.
		returning = (state == 4) ? true : false;
		minutesSinceDeploy = 0;
		minuteCounter = 0;

		screenSwapper = reference.gameObject.GetComponent<UIScreenSwapper>();

		scoutingSystemRef = reference;
		scoutSlot = scoutSlotNumber;

		//Get state data from UserData
		//Set smallCard to false for state < 2 (availab slot)
		//Set smallCard to true for state 2 && 3 (selected slot, deployed)
		//Set scout details visible for state 2 && 3 (deployed)
		state = UserData.scoutingList [scoutSlot].state;

		// The card and details show only when a tank is chosen (state 2+), and the prompt text
		// only for states 0 and 1.
		smallCard.SetActive (state > 1); 
		scoutDetails.SetActive (state > 1);
		selectTankText.gameObject.SetActive (state < 2);

		emptyPortraitSelection.interactable = (state == 1);

		// The timer is hidden only in state 2, where nothing is counting.
		timeSpanDisplay.gameObject.SetActive (state != 2);

		if (state == 0) { //Locked tank slot
			selectTankText.text = "Scouting Slot Locked";
			unlockSlotButton.gameObject.SetActive (true);
			unlockCost = assign_unlock_cost (scoutSlot);
			unlockCostText.text = unlockCost.ToString ();
		} else if(state == 1) { //Available slot but no tank
			selectTankText.text = "Select a Unit for Scouting";
			unlockSlotButton.gameObject.SetActive (false);
		}

            if (state >= 2) //Tank is selected already
            {
                //Save data in case slot needs to be retrieved
                tempSaveData = tankData;

                description.text = "Ready to Scout";
                tankID = tankData.tankID;

                //UI stuff
                UnitData questTankRef = UnitDictionary.unitDictionaryRef.get_unit_data(tankData.tankID);
                unitBGDisplay.sprite = unitBG[(int)questTankRef.myData.tankType];
                unitFrameDisplay.sprite = unitFrame[(int)questTankRef.myData.tankType];
                unitPortraitDisplay.sprite = questTankRef.TankFaceSprite;
                fullImage = questTankRef.TankPortraitXL;
                unitTypeDisplay.sprite = unitType[(int)questTankRef.myData.tankType];
                tankType = (int)questTankRef.myData.tankType;
                unitCostTextDisplay.text = questTankRef.myData.tankCost.ToString();
                levelDisplay.text = ("Lv. " + tankData.level);

		// Rarity runs from 1, so rarity 1 maps to the first of the rate sprites and rarity 5 to
		// the fifth.
		unitRarityDisplay.sprite = unitRaritySprites [questTankRef.myData.rarity - 1];

                normalName = questTankRef.myData.normalName;
                tanksName.text = (normalName + " - " + questTankRef.myData.unitName);

                // Index 0 is durability and index 1 is the damage-per-second figure shown on the
                // card.
                int[] calcVals = UnitData.calculate_benchmark_stats(tankData);
                totalDur = calcVals[0];
                currentDur = totalDur;
                dps.text = calcVals[1].ToString();

                float percentDur = (float)currentDur / (float)totalDur;

                //Deployed tank
                if (state >= 3)
                {
                    slotSelectionBtn.interactable = true;
                    // Also stores the elapsed minutes in minutesSinceDeploy, which create_events
                    // uses as the length of the replay.
                    minutesSinceDeploy = (int)(get_time_deployed().TotalMinutes);
                    //Check if unit has returned yet
                    if (state == 4 || state == 5) {
                        returnTime = CustomTimer.convert_to_system_struct(UserData.scoutingList[scoutSlot].dateReturn); 
                        // For a return already under way, this is the span between the deploy and
                        // return dates. new_event stops the replay once the minute count reaches
                        // it, so events end where the trip home began.
                        minutesToReturn = (int)((returnTime - CustomTimer.convert_to_system_struct(UserData.scoutingList[scoutSlot].dateDeployed)).TotalMinutes);
                        Debug.Log("minutesToReturn is " + minutesToReturn);
                    }

                    if (state == 5)
                    {
                        description.text = "Scouting Done";
                    }
                    // Replays every minute since deployment through new_event, which rebuilds the
                    // loot and damage totals that were zeroed above.
                    create_events(UserData.scoutingList[scoutSlot].dateDeployed);
                }

                update_damage();
                assign_button_status();

            }

        



    }

    public void unlock_scouting_slot()
    {
		unlockSlotWarning.GetComponent<TargetScaleModifier> ().toggle_popup ();
		// Subtracts the cost as a negative amount of currency; the slot then becomes state 1 and
		// the card is rebuilt before the save.
		UserData.add_resource (UserData.ResourceType.CURRENCY, -unlockCost);
        UserData.scoutingList[scoutSlot].state = 1;
        initialize_unit_card(scoutingSystemRef, scoutSlot, UserData.scoutingList[scoutSlot].tankData);
        AmazonCognitoServices.SavePlayerData(true);
    }

    public void select_scout_from_tanklist()
    {
        // Only an unlocked empty slot opens the tank picker, and only while the picker is neither
        // initialized nor active, so two slots cannot open it at once.
        if (state == 1) //Selection for an empty unlocked scouting slot (scoutSlot = index)
        {
			if (!scoutingSystemRef.tankSelect.initialized && !scoutingSystemRef.tankSelect.gameObject.activeSelf)
			{
				scoutingSystemRef.tankSelect.initialize_screen(this);
				ScoutingSystem.SCOUT_CURRENTSLOT = scoutSlot;
			}
        }
    }

    public void select_slot()
    {
		// Ignored while the tank picker is open. Otherwise it marks this slot as current, which
		// lets Update and update_durability_text send live changes to the journal.
		if (!scoutingSystemRef.tankSelect.gameObject.activeSelf) {
			ScoutingSystem.SCOUT_CURRENTSLOT = scoutSlot;

			// Only deployed or later slots have a journal to show.
			scoutingSystemRef.scoutingJournal.gameObject.SetActive (state >= 3);

			scoutingSystemRef.scoutingDescription.SetActive (false);
			scoutingSystemRef.scoutingJournal.initialize_journal (this);
		}
    }

    private void assign_button_status()
    {
        // Only states 4 and 5 change the button's interactable flag; the other cases only set its
        // label.
        switch(state)
        {
            case 2: //Selected but then aborted
                deployButton.gameObject.GetComponentInChildren<TMPro.TextMeshProUGUI>().text = "Deploy";
                break;
            case 3: //Deployed, awaiting return
                deployButton.gameObject.GetComponentInChildren<TMPro.TextMeshProUGUI>().text = "Retrieve";
                break;
            case 4: //Returning
                deployButton.gameObject.GetComponentInChildren<TMPro.TextMeshProUGUI>().text = "Returning";
                deployButton.interactable = false;
                break;
            case 5: //Scouting completed
                deployButton.gameObject.GetComponentInChildren<TMPro.TextMeshProUGUI>().text = "Get";
                deployButton.interactable = true;
                break;
            case 6: //Dead
                deployButton.gameObject.GetComponentInChildren<TMPro.TextMeshProUGUI>().text = "Rescue";
                break;
            default:
                Debug.Log("Tank not deployed");
                break;
        }
    }

    public void handle_deploy_button()
    {
        // Chooses the action by state: state 2 asks to deploy, 3 asks to retrieve, 5 pays out, and
        // 6 prices a rescue. States 0, 1 and 4 do nothing.
        if (state == 2)
        {
			deployWindow.GetComponent<TargetScaleModifier> ().toggle_popup ();

        }
        else if (state == 3)
        {
			retrieveWindow.GetComponent<TargetScaleModifier> ().toggle_popup ();
        }
        else if (state == 5)
        {
            get_rewards();
        }
        else if (state == 6)
        {
            // The rescue price is 100 coins per hour before the tank ran out of durability. For
            // example, minute 90 is 1.5 hours, which costs 150.
            TimeSpan deathTime = TimeSpan.FromMinutes(minutesToDeath);
            //Display how much minutes x 100
            coinCost = (int)(deathTime.TotalHours * 100);
			reviveCostText.text = (coinCost).ToString();
			// The confirm button is the parent of the cost text, and it is enabled only if the
			// player can pay.
			reviveCostText.transform.parent.gameObject.GetComponent<Button>().interactable = (UserData.currency.curResourceCount >= coinCost);
			reviveWindow.GetComponent<TargetScaleModifier> ().toggle_popup ();
        }
    }

    public void deploy_card()
    {
		deployWindow.GetComponent<TargetScaleModifier> ().toggle_popup ();
        scoutingSystemRef.tankSelect.deactivate_screen();
        // Writes the tank and a UTC deploy time into the save before rebuilding the card. The
        // rebuild then reads state 3 and replays from an elapsed time of about zero, giving just
        // the departure entry.
        UserData.scoutingList[scoutSlot].state = 3;
        UserData.scoutingList[scoutSlot].tankData = tempSaveData;
        UserData.scoutingList[scoutSlot].dateDeployed = CustomTimer.convert_to_my_structure(DateTime.UtcNow);
        initialize_unit_card(scoutingSystemRef, scoutSlot, tempSaveData);
        UserData.tankList.RemoveAt(cardCtr);
        AmazonCognitoServices.SavePlayerData(true);
        assign_button_status();
    }

    public void retrieve_card()
    {
		if (retrieveWindow.activeSelf) {
			retrieveWindow.GetComponent<TargetScaleModifier> ().toggle_popup ();
		}

		TimeSpan returnSpan;
		// A return time already known (set when durability ran out, or reloaded from the save) is
		// used as is. Otherwise the trip back takes 20% of the time out, rounded down: 150 minutes
		// away gives a 30 minute return.
		if(minutesToReturn > 0)
		{
			returnSpan = TimeSpan.FromMinutes (minutesToReturn);
		}
		else
		{
			returnSpan = TimeSpan.FromMinutes ((int)(minutesSinceDeploy * 0.2f));
		}
		returnTime = DateTime.UtcNow + returnSpan;

		UserData.scoutingList[scoutSlot].dateReturn = CustomTimer.convert_to_my_structure(returnTime);
        // Moves to state 4, where Update counts down to returnTime.
        update_state(4);
        assign_button_status();
        AmazonCognitoServices.SavePlayerData(true);
    }

    public void revive_card()
    {
		// Deducts the price that handle_deploy_button computed for state 6, then starts the return
		// through retrieve_card.
		reviveWindow.GetComponent<TargetScaleModifier> ().toggle_popup ();
		UserData.add_resource (UserData.ResourceType.CURRENCY, -coinCost);
        retrieve_card();
    }

    // The revival paid in cores: a core per 10 credits of its cost (the rate of AbilityBuyWindow's charges)
    public void revive_with_cores()
    {
        // coinCost / 10 uses integer division, so a price of 155 needs 15. Without enough, the
        // method returns with the popup still open.
        if (UserData.cores.curResourceCount < coinCost / 10) return;
		reviveWindow.GetComponent<TargetScaleModifier> ().toggle_popup ();
		UserData.add_resource (UserData.ResourceType.SUPPLY, -coinCost / 10);
        retrieve_card();
    }

    public void get_rewards()
    {

        // Gives back the tank that was stored in tempSaveData when it was deployed.
        UserData.tankList.Add(tempSaveData);
        UserData.add_resource(UserData.ResourceType.OIL, totalOilFound);
        UserData.add_resource(UserData.ResourceType.METAL, totalMetalFound);
        UserData.add_resource(UserData.ResourceType.CURRENCY, totalCurrencyFound);
		UserData.add_resource (UserData.ResourceType.SUPPLY, totalCoresFound);

        // Each found item is one drop from the loot table. An ID that ItemDictionary does not know
        // is added as a tank instead. Either way, its sprite is kept for the rewards screen.
        for (int i = 0; i < totalItemsFound; i++) {
            string newItem = scoutingSystemRef.table.get_drop();
            Item itemRef = ItemDictionary.curItemDictionary.find_item_by_ID(newItem);
            if (itemRef != null)
            {
                UserData.add_item(UserData.create_new_item(itemRef));

                itemsFoundList.Add(itemRef.itemSprite);
            } else  { 
                UserData.add_tanks(newItem);

				UnitData curTank = UnitDictionary.unitDictionaryRef.get_unit_data(newItem);
				itemsFoundList.Add(curTank.TankFaceSprite);

            }
        }

        // Opened while the totals still hold this run's values; the initialize_unit_card call
        // below zeroes them.
        scoutingSystemRef.scoutingRewards.initialize(this);

        // Replaces the slot's save entry with a fresh one before setting state 1, so no tank or
        // dates remain from the finished run.
        UserData.scoutingList[scoutSlot] = new UserData.ScoutSaveData();
        update_state(1);

        initialize_unit_card(scoutingSystemRef, scoutSlot, UserData.scoutingList[scoutSlot].tankData);

		displayList.Clear ();
		scoutingSystemRef.scoutingJournal.gameObject.SetActive (false);
        AmazonCognitoServices.SavePlayerData(true);
    }

    /// <summary>
    /// Caps how many item events can count: medium tanks get 3, heavy tanks 4, and every other type
    /// 2.
    /// </summary>
    private int get_max_item_slots(int tankType)
    {
        int maxItems;
        switch (tankType)
        {
            case (int)UnitData.TankTypes.MEDIUM_TANK:
                maxItems = 3;
                break;
            case (int)UnitData.TankTypes.HEAVY_TANK:
                maxItems = 4;
                break;
            default:
                maxItems = 2;
                break;
        }
        return maxItems;
    }

    /// <summary>
    /// Takes the event by ref, so a change to its amount is also seen by the caller's journal
    /// entry. Types 0 to 3 add resources and refresh the journal's totals, 5 is flat damage, and 7
    /// is damage as a percent of durability. Any other type changes nothing.
    /// </summary>
    private void add_event_effect(ref ScoutingEventHandler.ScoutingEvent scoutEvent)
    {
        switch(scoutEvent.eventType)
        {
            case 0:
                totalOilFound += scoutEvent.amount;
				scoutingSystemRef.scoutingJournal.oilAmt.text = totalOilFound.ToString ();
                break;
            case 1:
                totalMetalFound += scoutEvent.amount;
				scoutingSystemRef.scoutingJournal.metalAmt.text = totalMetalFound.ToString ();
                break;
            case 2:
                totalCurrencyFound += scoutEvent.amount;
				scoutingSystemRef.scoutingJournal.currencyAmt.text = totalCurrencyFound.ToString ();
                break;
            case 3:
                totalCoresFound += scoutEvent.amount;
                scoutingSystemRef.scoutingJournal.coreAmt.text = totalCoresFound.ToString();
                break;
            case 4:
                int maxItems = get_max_item_slots(tankType);
                if (totalItemsFound < maxItems)
                {
                    totalItemsFound++;
                }
                else
                {
                    // The zeroed amount goes into the journal entry that new_event builds from
                    // this event.
                    scoutEvent.amount = 0; //No room left: the journal tells it
                }
                break;
            case 5:
                totalDamageTaken += scoutEvent.amount;
                break;
            case 7:
                //Percent of total HP
                totalDamageTaken += (int)((float)totalDur * (float)scoutEvent.amount / 100f);
                break;
            default:
                break;
        }
    }

    private JournalEntry new_event(int minuteCount)
    {
        // Draws one value from each generator per call, which keeps live events and later replays
        // in step.
        ScoutingEventHandler.ScoutingEvent newEvent = scoutingSystemRef.scoutingEvents.generate_event(tankType, rand.Next(0,scoutingSystemRef.scoutingEvents.MAXROLL), randEvent.Next());

        add_event_effect(ref newEvent);

        // The return check comes first, so once the return minute is reached, damage on that event
        // never marks the tank as lost.
        if (minutesToReturn > 0 && minuteCount >= minutesToReturn)
        {
            returning = true;
            Debug.Log("Kicked out of event creation at " + minuteCount);
        } else if (totalDamageTaken >= totalDur)
        {
            // Records the minute of the fatal event and sets the trip home to 20% of it: minute
            // 100 gives a 20 minute return.
            minutesToDeath = minuteCount;
            minutesToReturn = (int)(minutesToDeath * 0.2f);
            if (state == 3)
            {
                update_state(6);
            }
        }

        return new JournalEntry(newEvent, TimeSpan.FromMinutes(minuteCount));
    }

    private JournalEntry death_event(int minuteCount)
    {
        ScoutingEventHandler.ScoutingEvent deathEvent = scoutingSystemRef.scoutingEvents.create_death_event();
        return new JournalEntry(deathEvent, TimeSpan.FromMinutes(minuteCount));
    }

    private JournalEntry return_event()
    {
        ScoutingEventHandler.ScoutingEvent returnEvent = scoutingSystemRef.scoutingEvents.create_return_event();
        // Stamped with the full span from deploy to return, not with the current minute.
        TimeSpan returnDif = CustomTimer.convert_to_system_struct(UserData.scoutingList [scoutSlot].dateReturn) - CustomTimer.convert_to_system_struct(UserData.scoutingList [scoutSlot].dateDeployed);
        return new JournalEntry(returnEvent, returnDif);
    }

    /// <summary>
    /// Adds to the end of the queue and drops the oldest entry beyond 20. It returns the entry so
    /// callers can also send it to the open journal.
    /// </summary>
    private JournalEntry add_journal_entry(JournalEntry entry)
    {
        displayList.Enqueue(entry);
        if(displayList.Count > 20)
        {
            displayList.Dequeue();
        }
        return entry;
    }

    //Populate the list of events pertaining to this unit
    private void create_events(CustomTimer.CustomTimeStruct timeDeployed)
    {
        // Joins the day, hour, minute and second as decimal digits with no padding; for example,
        // day 7, 13:05:42 gives "713542", which becomes 713542.
        int seed = int.Parse((timeDeployed.day).ToString() + timeDeployed.hour.ToString() + timeDeployed.minute.ToString() + timeDeployed.second.ToString());

        Debug.Log("Slot " + scoutSlot + " seed is " + seed);
        rand = new System.Random(seed);
		randEvent = new System.Random (seed);
        ScoutingEventHandler.ScoutingEvent starterEvent;
        starterEvent = new ScoutingEventHandler.ScoutingEvent();
        starterEvent.eventType = -1;
        starterEvent.amount = 0;
        starterEvent.text = "I'm leaving base now. Wish me luck on the journey!";

        JournalEntry startup = new JournalEntry(starterEvent, TimeSpan.Zero);
        add_journal_entry(startup);

		// Both loops below make one event per minute from 0 up to minutesSinceDeploy minus 1. The
		// first loop covers all but the last thirty minutes, and the second loop continues from
		// where the first one stopped.
		int setTime = minutesSinceDeploy - thirtyMins;
        if (setTime < 0) setTime = 0;
		
        int i = 0;

		for (; i < setTime && !returning; i++) {
			add_journal_entry(new_event(i));
			// Breaks before i is incremented, so i is left at the minute of the fatal event.
			if (minutesToDeath > 0) break;
		}

		if (minutesToDeath > 0) {
			add_journal_entry (death_event (i)); //Death is the minute after whatever death thing happened. i = the minute where i died.
		} else {
			for (int j = i; j < minutesSinceDeploy && !returning; j++) {
				add_journal_entry (new_event (j));

				//Add death event on the exact minute where the final event occured that killed the unit.
				if (minutesToDeath > 0) {
					add_journal_entry (death_event(j));
					break;
				}
			}
		}



        // Applies the damage summed during the replay to the displayed durability, and may move
        // state 3 to 6.
        update_damage();

        // A finished trip ends with the return entry, stamped with the deploy-to-return span.
        if (state == 5) //Already returned
        {
            add_journal_entry(return_event());
        }
    }

    private void update_damage()
    {
        // Negative durability is clamped to 0. At 0 the card shows the time of loss, and a
        // deployed slot (state 3) moves to state 6.
        currentDur = totalDur - totalDamageTaken;
        if(currentDur <= 0)
        {
            currentDur = 0;
            description.text = "Too Injured! ";
            assign_button_status();

            TimeSpan deathTs = TimeSpan.FromMinutes(minutesToDeath);
            timeSpanDisplay.update_time(deathTs);

            if (state == 3)
            {
                update_state(6);
            }
        }
        update_durability_text();
    }

    private void update_durability_text()
    {
        // Below 10% the current value shows in red, and below 50% in yellow. With a durability of
        // 800, 79 is red, 399 is yellow and 400 is plain.
        float percentDur = (float)currentDur / (float)totalDur;
        if (percentDur < 0.1)
        {
            durability.text = ("<color=red>" + currentDur.ToString() + "</color>/" + totalDur.ToString());
        }
        else if (percentDur < 0.5)
        {
            durability.text = ("<color=yellow>" + currentDur.ToString() + "</color>/" + totalDur.ToString());
        }
        else
        {
            durability.text = (currentDur.ToString() + "/" + totalDur.ToString());
        }

        if(ScoutingSystem.SCOUT_CURRENTSLOT == scoutSlot)
        {
            scoutingSystemRef.scoutingJournal.durabilityText.text = durability.text;
        }
    }

    /// <summary>
    /// Besides returning the elapsed time, this updates minutesSinceDeploy, which Update and
    /// initialize_unit_card both read.
    /// </summary>
    TimeSpan get_time_deployed()
    {
        CustomTimer.CustomTimeStruct timeDeployed = UserData.scoutingList[scoutSlot].dateDeployed;

        TimeSpan counter = CustomTimer.get_time_counter(timeDeployed);
        minutesSinceDeploy = (int)counter.TotalMinutes;
        return counter;
    }

    void Update()
    {
		if (state == 0) {
			// Re-checked every frame, so the unlock button turns on as soon as currency rises
			// above the cost.
			unlockSlotButton.interactable = (UserData.currency.curResourceCount > unlockCost);
		}
        if (state == 3) //Deployed/scouting in progress
        {
            description.text = "Time Deployed:";

            timeSpanDisplay.update_time(get_time_deployed());

            // Runs when the elapsed minute count rises past the last one handled; the new event is
            // stamped with the current minute.
            if(minutesSinceDeploy > minuteCounter)
            {
                minuteCounter = minutesSinceDeploy;
                // Sends the entry to the open journal only when this slot is the one selected;
                // otherwise it is only queued.
                if (ScoutingSystem.SCOUT_CURRENTSLOT == scoutSlot)
                {
                    scoutingSystemRef.scoutingJournal.display_new_event(add_journal_entry(new_event(minutesSinceDeploy)));
                }
                else
                {
                    add_journal_entry(new_event(minutesSinceDeploy));
                }

                update_damage();
            }
        }
        if (state == 4) //Returning
        {
            description.text = "Arrival Time:";
            timeSpanDisplay.update_time(CustomTimer.convert_to_system_struct(UserData.scoutingList[scoutSlot].dateReturn) - DateTime.UtcNow);

            // Once UTC time passes returnTime, the slot moves to state 5, logs the return entry
            // and saves. The deploy button is enabled so the rewards can be claimed.
            if (System.DateTime.Compare(DateTime.UtcNow, returnTime) > 0)
            {
                update_state(5);
                if (ScoutingSystem.SCOUT_CURRENTSLOT == scoutSlot)
                {
                    scoutingSystemRef.scoutingJournal.display_new_event(add_journal_entry(return_event()));
                }
                else
                {
                    add_journal_entry(return_event());
                }
                
                deployButton.interactable = true;
                AmazonCognitoServices.SavePlayerData(true);
            }
        }
        // Runs every frame in state 5 and keeps the finished look in place: the timer is hidden
        // and the button says Get.
        if (state == 5) //Scouting Completed
        {
            description.text = "Returned!";
            timeSpanDisplay.gameObject.SetActive(false);
            assign_button_status();
        }
    }
}
