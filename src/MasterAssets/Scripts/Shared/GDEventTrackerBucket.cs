/*
 * Holds the progress for one conditionID, in a shape chosen by its clear condition. BOOLEAN
 * buckets keep a list of GDEventTrackerEntry, and INCREMENTAL buckets keep curValue and curLevel.
 * It is built from a GDEventEntry or from its own ToJSON output, and the same condition check
 * decides which fields are read and written.
 */
using System.Collections.Generic;
using SimpleJSON;

using GameSparks.Api;
using GameSparks.Api.Requests;
using GameSparks.Api.Messages;
using GameSparks.Api.Responses;
using GameSparks.Core;

public class GDEventTrackerBucket
{
	public string conditionID;
	public GDEventEntry.CLEAR_CONDITION clearCondition;
	public List<GDEventTrackerEntry> trackerEntries;
	public int curValue;
	public int curLevel;
	public GDEventTrackerBucket(GDEventEntry entryInfo)
	{
		this.conditionID = entryInfo.conditionID;
		this.clearCondition = entryInfo.clearCondition;
		// Only BOOLEAN buckets get a list, so trackerEntries stays null for any other condition.
		if (this.clearCondition == GDEventEntry.CLEAR_CONDITION.BOOLEAN)
		{
			this.trackerEntries = new List<GDEventTrackerEntry> ();
		}
		else if (this.clearCondition == GDEventEntry.CLEAR_CONDITION.INCREMENTAL)
		{
			this.curLevel = 0;
			this.curValue = 0;
		}
	}
	public GDEventTrackerBucket(JSONNode nodeInfo)
	{
		this.conditionID = nodeInfo ["conditionID"].Value;
		this.clearCondition = (GDEventEntry.CLEAR_CONDITION)nodeInfo ["clearCondition"].AsInt;
		if (this.clearCondition == GDEventEntry.CLEAR_CONDITION.BOOLEAN) 
		{
			this.trackerEntries = new List<GDEventTrackerEntry> ();
			int ctr = 0;
			// Stops at the first tracker entry with an empty or missing conditionID. A BOOLEAN
			// bucket saved with no entries has no trackerEntries key and comes back with an empty
			// list.
			while (!string.IsNullOrEmpty (((string)nodeInfo ["trackerEntries"] [ctr] ["conditionID"]))) 
			{
				this.trackerEntries.Add (new GDEventTrackerEntry (nodeInfo ["trackerEntries"] [ctr]));
				ctr++;
			}
		} 
		else if (this.clearCondition == GDEventEntry.CLEAR_CONDITION.INCREMENTAL) 
		{
			this.curValue = nodeInfo ["curValue"].AsInt;
			this.curLevel = nodeInfo ["curLevel"].AsInt;
		}
	}
	public override string ToString ()
	{
		return ToJSON ().ToString ();
	}
	public JSONNode ToJSON()
	{
		JSONNode obj = new JSONClass ();
		obj ["conditionID"] = this.conditionID;
		// Numbers are stored as strings and read back as ints with AsInt.
		obj ["clearCondition"] = ((int)this.clearCondition).ToString ();
		if (this.clearCondition == GDEventEntry.CLEAR_CONDITION.BOOLEAN) 
		{
			for (int ctr = 0; ctr < this.trackerEntries.Count; ctr++) 
			{
				obj ["trackerEntries"] [-1] = this.trackerEntries [ctr].ToJSON ();
			}
		}
		else if (this.clearCondition == GDEventEntry.CLEAR_CONDITION.INCREMENTAL)
		{
			obj ["curLevel"] = this.curLevel.ToString ();
			obj ["curValue"] = this.curValue.ToString ();
		}
		return obj;
	}
}
