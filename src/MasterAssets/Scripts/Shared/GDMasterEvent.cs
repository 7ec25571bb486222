/*
 * Reads an event definition from JSON, keeps its reward entries in order, and groups them into
 * buckets keyed by conditionID so entries that share a condition can be handled together.
 * GDEventInfo parses the top-level object and hands each element of its achievementEntry array to
 * GDEventEntry, which reads only the fields that its clear condition and reward type need.
 * Serialisation runs the other way: ToJSON asks each entry for its own JSON text and parses it
 * back into the array, so both classes must agree on field names and on enums stored as integers.
 */
using System.Collections.Generic;
using SimpleJSON;

using GameSparks.Api;
using GameSparks.Api.Requests;
using GameSparks.Api.Messages;
using GameSparks.Api.Responses;
using GameSparks.Core;

public class GDEventInfo
{
	public string eventID;
	public string eventStart;
	public string eventEnd;
	public List<GDEventEntry> achievementEntry;
	public Dictionary<string, GDEventBucket> clearConditionDictionary;

	public GDEventInfo()
	{
		this.eventID = "REQUIRED_FIELD";
		this.eventStart = "NOT_USED";
		this.eventEnd = "NOT_USED";
		this.achievementEntry = new List<GDEventEntry>();
		this.clearConditionDictionary = new Dictionary<string, GDEventBucket>();
	}

	/// <summary>
	/// Expects an object with eventID, eventStart, eventEnd and an achievementEntry array; each
	/// array element is turned back into text and parsed again by GDEventEntry.
	/// </summary>
	public GDEventInfo(string dataInput)
	{
		JSONNode parsedData = JSONNode.Parse (dataInput);
		this.eventID = parsedData["eventID"].Value;
		this.eventStart = parsedData["eventStart"].Value;
		this.eventEnd = parsedData["eventEnd"].Value;
		this.achievementEntry = new List<GDEventEntry>();
		this.clearConditionDictionary = new Dictionary<string, GDEventBucket>();

		// Walks the array by index and stops at the first element whose text is empty, so there is
		// no explicit count check.
		int ctr = 0;
		while (!string.IsNullOrEmpty(parsedData["achievementEntry"][ctr].ToString()))
		{
			GDEventEntry tempEventEntry = new GDEventEntry (parsedData ["achievementEntry"] [ctr].ToString ());
			this.achievementEntry.Add (tempEventEntry);
			// The first entry seen for a conditionID creates the bucket and fixes its
			// clearCondition; the bucket starts with an empty list, so the add below stores every
			// entry exactly once, the first one included.
			if (!this.clearConditionDictionary.ContainsKey (tempEventEntry.conditionID)) 
			{
				this.clearConditionDictionary [tempEventEntry.conditionID] = new GDEventBucket (tempEventEntry);
			}
			this.clearConditionDictionary [tempEventEntry.conditionID].eventEntries.Add (tempEventEntry);
			ctr++;
		}

	}
	public void FillTestData()
	{
		// Appends five entries under one conditionID, so all of them land in a single bucket, with
		// incReq 1, 3, 5, 7 and 9 (1 + 2 × ctr).
		for (int ctr = 0; ctr < 5; ctr++)
		{
			GDEventEntry tempEntry = new GDEventEntry ();
			tempEntry.conditionID = "incre_test";
			tempEntry.incReq = (1+(2 * ctr));
			this.achievementEntry.Add (tempEntry);
			if (!this.clearConditionDictionary.ContainsKey (tempEntry.conditionID)) 
			{
				this.clearConditionDictionary [tempEntry.conditionID] = new GDEventBucket (tempEntry);
			}
			this.clearConditionDictionary [tempEntry.conditionID].eventEntries.Add (tempEntry);
		}
	}
	public override string ToString ()
	{
		return ToJSON ().ToString ();
	}

	public JSONNode ToJSON()
	{
		JSONNode obj = new JSONClass ();
		obj ["eventID"] = this.eventID;
		obj ["eventStart"] = this.eventStart;
		obj ["eventEnd"] = this.eventEnd;
		// Index -1 appends to the array in SimpleJSON; with no entries the achievementEntry key is
		// never written.
		for (int ctr = 0; ctr < this.achievementEntry.Count; ctr++)
		{
			obj ["achievementEntry"] [-1] = JSONNode.Parse (this.achievementEntry [ctr].ToString ());
		}

		return obj;
	}

	public GDEventTracker CreatePlayerTracker()
	{
		return new GDEventTracker(this);
	}
}

/// <summary>
/// Holds every entry for one conditionID; its clearCondition is copied from the entry that created
/// it and is not compared against later entries.
/// </summary>
public class GDEventBucket
{
	public string conditionID;
	public GDEventEntry.CLEAR_CONDITION clearCondition;
	public List<GDEventEntry> eventEntries;
	public GDEventBucket(GDEventEntry entry)
	{
		this.conditionID = entry.conditionID;
		this.clearCondition = entry.clearCondition;
		this.eventEntries = new List<GDEventEntry> ();
	}
}

// lists the set of "steps" for a withdawable achievement type
public class GDEventEntry
{
	/// <summary>
	/// Stored and read as its integer value (INCREMENTAL 0, BOOLEAN 1), so reordering the members
	/// changes the meaning of saved data; the same holds for REWARD_TYPE.
	/// </summary>
	public enum CLEAR_CONDITION
	{
		INCREMENTAL,
		BOOLEAN
	}
	public string title;
	public string description;
	public string catImgID;
	public CLEAR_CONDITION clearCondition;
	public string conditionID;
	public int incReq;
	public enum REWARD_TYPE
	{
		UNIT,
		ITEM,
		UNKNOWN,
		RESOURCE,
		DROPTABLE,
		ERROR
	}
	public REWARD_TYPE rewardType;
	public string rewardID;
	public int rewardValue;
	public bool overrideDisplay;
	public string imageOverride;
	public int quantityOverride;

	public GDEventEntry()
	{
		this.title = "REQUIRED_FIELD";
		this.description = "REQUIRED_FIELD";
		this.catImgID = "REQUIRED_FIELD";
		this.clearCondition = CLEAR_CONDITION.INCREMENTAL;
		this.conditionID = "REQUIRED_FIELD";
		this.incReq = 1;
		this.rewardType = REWARD_TYPE.UNIT;
		this.rewardID = "achievement_fallback";
		this.rewardValue = 1;
		this.overrideDisplay = false;
		this.imageOverride = string.Empty;
		this.quantityOverride = 1;
	}
	public GDEventEntry(string input)
	{
		JSONNode parsedData = JSONNode.Parse (input);
		this.title = parsedData ["title"].Value;
		this.description = parsedData ["description"].Value;
		this.catImgID = parsedData ["catImgID"].Value;
		this.clearCondition = (CLEAR_CONDITION) parsedData ["clearCondition"].AsInt;
		this.conditionID = parsedData ["conditionID"].Value;
		// Only incremental conditions carry a required count; boolean ones get 0 here, and
		// ToString leaves incReq out for them.
		if (this.clearCondition == CLEAR_CONDITION.INCREMENTAL)
		{
			this.incReq = parsedData ["incReq"].AsInt;
		}
		else
		{
			this.incReq = 0;
		}

		this.rewardType = (REWARD_TYPE) parsedData ["rewardType"].AsInt;
		this.rewardID = parsedData ["rewardID"].Value;
		// UNIT, ITEM and RESOURCE carry a numeric rewardValue and other types get 0. The override
		// fields below apply only to DROPTABLE: for example, rewardType 4 reads overrideDisplay,
		// imageOverride and quantityOverride and leaves rewardValue at 0.
		if ((this.rewardType == REWARD_TYPE.UNIT) || (this.rewardType == REWARD_TYPE.ITEM) || (this.rewardType == REWARD_TYPE.RESOURCE))
		{
			this.rewardValue = parsedData ["rewardValue"].AsInt;
		}
		else
		{
			this.rewardValue = 0;
		}

		if (this.rewardType == REWARD_TYPE.DROPTABLE)
		{
			this.overrideDisplay = parsedData ["overrideDisplay"].AsBool;
			this.imageOverride = parsedData ["imageOverride"].Value;
			this.quantityOverride = parsedData ["quantityOverride"].AsInt;
		}
		else
		{
			this.overrideDisplay = false;
			this.imageOverride = string.Empty;
			this.quantityOverride = 0;
		}
	}

	public override string ToString ()
	{
		JSONNode obj = new JSONClass ();
		obj ["title"] = this.title;
		obj ["description"] = this.description;
		obj ["catImgID"] = this.catImgID;
		// Numbers are written as strings, which the parsing constructor reads back with AsInt and
		// AsBool. Optional fields are written under the same conditions that the constructor uses
		// to read them.
		obj ["clearCondition"] = ((int)this.clearCondition).ToString();
		obj ["conditionID"] = this.conditionID;
		if (this.clearCondition == CLEAR_CONDITION.INCREMENTAL) 
		{
			obj ["incReq"] = this.incReq.ToString ();
		}
		obj ["rewardType"] = ((int)this.rewardType).ToString ();
		obj ["rewardID"] = this.rewardID;
		if (this.rewardType == REWARD_TYPE.DROPTABLE) 
		{
			obj ["overrideDisplay"] = this.overrideDisplay.ToString ();
			obj ["imageOverride"] = this.imageOverride;
			obj ["quantityOverride"] = this.quantityOverride.ToString ();
		}
		else if ((this.rewardType == REWARD_TYPE.RESOURCE) || (this.rewardType == REWARD_TYPE.UNIT) || (this.rewardType == REWARD_TYPE.ITEM))
		{
			obj ["rewardValue"] = this.rewardValue.ToString ();
		}
		return obj.ToString ();
	}
}
