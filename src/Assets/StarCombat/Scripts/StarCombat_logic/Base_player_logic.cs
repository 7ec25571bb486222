/*
 * Base class for one side in a battle. It holds a regenerating resource pool, a count of units on
 * the field against a cost limit, and the deck and hand of unit objects. fill_deck builds an enemy
 * side from DeckData: it spawns the general with its HP bar, then creates one inactive unit per
 * copy listed, each with its own HP bar, and records how many were made. run_player_logic refills
 * the resource only while resourceUpdateEnabled is set. unit_placeable checks both limits before a
 * unit is placed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BasePlayerLogic : MonoBehaviour
{
	public GeneralStatusWindow playerGeneral;

	public UnitDictionary unitDictionary;
	public GeneralDictionary generalDictionary;

	/// <summary>
	/// Starts at 5; update_resource caps it at 10.
	/// </summary>
	protected float resource = 5.0f;
	private float resourceCD = 3;

	protected  int costLimit;

	protected int curCost;

	[HideInInspector]
	public int resourceRequired;
	[HideInInspector]
	public int costOverflow;

	private float rngPollTracker;

	/// <summary>
	/// check_hand_complete treats the hand as full at this size.
	/// </summary>
	protected int cardHandLimit = 7;
	
	/// <summary>
	/// Units made by initalize_unit wait here inactive until they are drawn.
	/// </summary>
	protected IList<GameObject> deckList = new List<GameObject>();
	public List<GameObject> handList = new List<GameObject>();

	public PlayerSpawnPt spawnPt;
	public CombatBaseScript combatScript;

	//Defaults
	public GameObject generalSpawnPt;
	[HideInInspector]
	public BaseGeneral generalUnit;
	private string generalName;

	//HP Display
	public GameObject hpBar;
	[HideInInspector]
	public GameObject generalHPBar;
	public Camera combatInfoCam;

	//Player
	public UnityEngine.UI.Image generalPortrait;

	protected int deckMax;

	//Info Display
	public PlayerInfoDisplay infoDisplay;

	[HideInInspector]
	public bool resourceUpdateEnabled;

	public int CostLimit
	{
		get {return costLimit;}
	}

	public int CurCost
	{
		get {return curCost;}
	}

	public bool unit_placeable(int cost, int tier)
	{
		// The tier term is multiplied by zero, so only cost counts, and resource is truncated
		// first, e.g. cost 4 with 3.7 resource gives 4-3 = 1 short.
		resourceRequired = (int)(cost * 1f + tier * 0.0f) - (int)resource;
		// Checks room for one more unit, e.g. with limit 10 and 9 on the field this gives 0
		// (allowed), but with 10 on the field it gives 1 (refused).
		costOverflow = curCost + 1 - costLimit;

		if(costOverflow<= 0 && resourceRequired <= 0)
		{
			return true;
		}

		return false;
	}

	public float ResourceAcc
	{
		get {return resource;}
	}

	protected void update_resource()
	{
		// Refills 0.4 per second, e.g. going from 5 to the cap of 10 takes 12.5 seconds.
		resource += 0.4f * Time.deltaTime;
		if(resource>10)
		{
			resource=10;
		}
	}

	public void modify_resource(int modifier)
	{
		// A positive modifier spends resource and a negative one refunds it. There is no clamp
		// here, so the cap of 10 applies only at the next update_resource.
		resource -= modifier;
	}

	public void modify_cost(int modifier)
	{
		// Only the sign matters: any positive value counts one unit added, and zero or negative
		// counts one removed.
		if(modifier>0)
		{
			curCost++;
		}else{
			curCost--;
		}
	}

	public int deckSize
	{
		get {return deckList.Count;}
	}

	public string GeneralName
	{
		get {return generalName;}
	}

	public GameObject initialize_general_data(GeneralData generalData, int generalLevel, bool playerGeneral)
	{
		generalName = generalData.generalName;
		generalPortrait.sprite = generalData.GeneralSprite;

		//Setting general stats
		GameObject generalObj = (Instantiate(generalData.generalObject, generalSpawnPt.transform.position, generalSpawnPt.transform.rotation));
		generalUnit = generalObj.GetComponent<BaseGeneral>();

		// The given level is used unless this is the enemy general on INFINITE_LADDER, which takes
		// enemyLevel from the leaderboard screen instead.
		if(CombatInitializer.curData.mapName != "INFINITE_LADDER" || playerGeneral)
		{
			generalUnit.set_general_stats(generalData, generalLevel);
		}else{
			generalUnit.set_general_stats(generalData, PVELB_UIController.enemyLevel);
		}

		combatScript.set_general(generalUnit, spawnPt);

		//Set HP bar
		GameObject tempHpBar = Instantiate(generalHPBar, generalUnit.transform.position, combatInfoCam.transform.rotation);
		tempHpBar.transform.SetParent(CombatInitializer.combatSceneObj.transform);
		tempHpBar.transform.Rotate(Vector3.up * 180, Space.Self);
		tempHpBar.GetComponent<GeneralCombatInfo>().initialize_general_info_display(generalUnit, combatInfoCam);

		return generalObj;
	}

	public void set_hp_bar(GameObject unitObj)
	{
		//Set HP bar
		GameObject tempHpBar = Instantiate(hpBar, unitObj.transform.position + new Vector3(0, 9.6f, 0), combatInfoCam.transform.rotation);
		tempHpBar.transform.SetParent(CombatInitializer.combatSceneObj.transform);
		tempHpBar.transform.Rotate(Vector3.up * 180, Space.Self);

		tempHpBar.GetComponent<HPBar>().initialize_hp_bar(unitObj.GetComponent<CharacterBaseBehavior>(), combatInfoCam);
		// The bar ends up as a child of this object rather than the combat scene object.
		tempHpBar.transform.parent = this.gameObject.transform;
	}

	public GameObject initalize_unit(UnitData cardData, int level)
	{
		GameObject newCharacter = Instantiate(cardData.get_unit_skin(1));
		CharacterBaseBehavior characterScript = newCharacter.GetComponent<CharacterBaseBehavior>();
		// Both the behavior and the object stay off until the unit leaves the deck.
		characterScript.enabled = false;
		characterScript.set_combat_data(cardData, level);
		characterScript.gameObject.transform.SetParent(CombatInitializer.combatSceneObj.transform);

		//HP bar for unit
		GameObject tempHpBar = Instantiate(hpBar, newCharacter.transform.position + new Vector3(0, 9.6f, 0), combatInfoCam.transform.rotation);
		tempHpBar.transform.SetParent(CombatInitializer.combatSceneObj.transform);
		tempHpBar.transform.Rotate(Vector3.up * 180, Space.Self);

		tempHpBar.GetComponent<HPBar>().initialize_hp_bar(characterScript, combatInfoCam);
		tempHpBar.transform.parent = this.gameObject.transform;

		newCharacter.SetActive(false);

		deckList.Add(newCharacter);

		return newCharacter;
	}

	public int DeckMax
	{
		get {return deckMax;}
	}

	public int CurDeckHand
	{
		// Total units not yet played, counting both deck and hand.
		get {return (deckList.Count + handList.Count);}
	}

	public void fill_deck(DeckData myDeckData)
	{
		// Each new deck starts with nothing on the field and a limit of 10.
		curCost = 0;
		costLimit = 10;

		GeneralData gData = generalDictionary.get_general_data(myDeckData.modifiedDeckData.genName);

		GameObject gen = initialize_general_data(gData, myDeckData.modifiedDeckData.genLevel, false);
		// The general's level is recorded for the result screen.
		CombatResultScreen.enemyGeneralLevel = myDeckData.modifiedDeckData.genLevel;
		gen.GetComponent<BaseGeneral>().set_enemy_general_ability(gData);

		// Ability conditions are copied only when the deck data provides them.
		if(myDeckData.generalAbilityUse != null)
		{
			gen.GetComponent<CharacterBaseBehavior>().abilityCondition = myDeckData.generalAbilityUse.ToArray();
		}

		// Falls back to the shared dictionary when none was assigned.
		if(unitDictionary == null)
		{
			unitDictionary = UnitDictionary.unitDictionaryRef;
		}

		//Set deck size
		int deckCount = 0;

		// One unit is made per copy, e.g. entries with counts 3 and 2 give five unit objects.
		for(int ctr = 0; ctr < myDeckData.modifiedDeckData.unitIDList.Count; ctr++)
		{
			for(int ctr2 = 0; ctr2 < myDeckData.modifiedDeckData.unitIDList[ctr].unitCount; ctr2++)
			{
				// A copy that fails is logged and skipped, so deckCount counts only successes,
				// e.g. five copies with one failure give deckMax 4.
				try{
					GameObject tempChar;

					if(CombatInitializer.curData.mapName != "INFINITE_LADDER")
					{
						tempChar = initalize_unit(unitDictionary.get_unit_data(myDeckData.modifiedDeckData.unitIDList[ctr].unitID), myDeckData.modifiedDeckData.genLevel);
					}else{
						tempChar = initalize_unit(unitDictionary.get_unit_data(myDeckData.modifiedDeckData.unitIDList[ctr].unitID), PVELB_UIController.enemyLevel);
					}

					deckCount++;
				}catch{
					// These checks run in order, so the log reports the first missing piece found.
					if(unitDictionary == null)
					{
						Debug.LogError("Unit dictionary is null!");
					}else if(myDeckData == null)
					{
						Debug.LogError("myDeckData is null");
					}else if(myDeckData.modifiedDeckData.unitIDList == null)
					{
						Debug.LogError("unitIDList is null");
					}else
					{
						Debug.LogError("Unit " + myDeckData.modifiedDeckData.unitIDList[ctr].unitID + " could not be created");
					}
				}
			}
		}

		deckMax = deckCount;
	}

	public bool check_hand_complete()
	{
		// The hand counts as complete when nothing is left to draw or the hand limit is reached.
		if(deckList.Count == 0 || handList.Count>= cardHandLimit)
		{
			return true;
		}
		return false;
	}
		
	public virtual void initialize_player_logic()
	{
		infoDisplay.enabled = true;

		spawnPt.initialize_spawn_pt();
	}

	public virtual void run_player_logic()
	{
		// The resource grows only while this flag is set.
		if(resourceUpdateEnabled)
		{
			update_resource();
		}
	}
}
