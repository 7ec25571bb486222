/*
 * Builds and round-trips per-event progress. The first constructor groups an event's achievement
 * entries into one GDEventTrackerBucket per conditionID. ToJSON nests each bucket's JSON under
 * progressEntries, and the string constructor rebuilds the buckets from that.
 */
using System.Collections.Generic;
using SimpleJSON;

using GameSparks.Api;
using GameSparks.Api.Requests;
using GameSparks.Api.Messages;
using GameSparks.Api.Responses;
using GameSparks.Core;

public class GDEventTracker
{
	// this inherits the ID of the 
	// event it was generated from
	public string eventIDRef;
	public List<GDEventTrackerBucket> progressEntries;

	// Constructor 1, assigns default values
	public GDEventTracker(GDEventInfo eventInfo)
	{
		this.eventIDRef = eventInfo.eventID;
		this.progressEntries = new List<GDEventTrackerBucket> ();
		for (int ctr = 0; ctr < eventInfo.achievementEntry.Count; ctr++)
		{
			// Entries with the same conditionID share one bucket, which takes its clear condition
			// from the first of them. For example, A(boolean), A(boolean), B(incremental) gives
			// two buckets, and A holds two tracker entries. Entries that share an ID must share
			// the condition, since only BOOLEAN buckets have a list.
			int tempIdx = this.progressEntries.FindIndex (x => x.conditionID == eventInfo.achievementEntry [ctr].conditionID);
			if (tempIdx < 0)
			{
				tempIdx = this.progressEntries.Count;
				this.progressEntries.Add (new GDEventTrackerBucket (eventInfo.achievementEntry [ctr]));
			}
			if (eventInfo.achievementEntry [ctr].clearCondition == GDEventEntry.CLEAR_CONDITION.BOOLEAN)
			{
				this.progressEntries [tempIdx].trackerEntries.Add (new GDEventTrackerEntry (eventInfo.achievementEntry [ctr]));
			}
			// incremental nodes currently require no initialization
		}
	}
	// Constructor 2, from the serialized format given in ToString()/ToJSON()
	public GDEventTracker(string input)
	{
		JSONNode parsedData = JSONNode.Parse (input);
		this.eventIDRef = parsedData ["eventIDRef"].Value;
		this.progressEntries = new List<GDEventTrackerBucket> ();
		// Reads buckets in array order and stops at the first one whose conditionID is empty or
		// missing.
		for (int ctr = 0; !string.IsNullOrEmpty ((string)parsedData ["progressEntries"] [ctr] ["conditionID"]); ctr++)
		{
			this.progressEntries.Add (new GDEventTrackerBucket (parsedData ["progressEntries"] [ctr])); 
		}
	}
	public override string ToString ()
	{
		return ToJSON ().ToString();
	}
	public JSONNode ToJSON()
	{
		JSONNode obj = new JSONClass ();
		obj ["eventIDRef"] = this.eventIDRef;
		for (int ctr = 0; ctr < this.progressEntries.Count; ctr++)
		{
			// Index -1 appends to the array, which is created on the first write, so a tracker
			// with no buckets writes no progressEntries key.
			obj ["progressEntries"] [-1] = this.progressEntries [ctr].ToJSON ();
		}
		return obj;
	}
}
