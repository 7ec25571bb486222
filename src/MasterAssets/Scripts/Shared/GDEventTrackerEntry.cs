/*
 * Tracks one boolean achievement inside a bucket. It copies the title, conditionID and clear
 * condition from a GDEventEntry and starts with the tracker unset. The JSONNode and string
 * constructors read back what ToJSON writes; the string one parses the text first.
 */
using SimpleJSON;

using GameSparks.Api;
using GameSparks.Api.Requests;
using GameSparks.Api.Messages;
using GameSparks.Api.Responses;
using GameSparks.Core;

public class GDEventTrackerEntry
{
	public string titleRef;
	public string conditionID;
	public GDEventEntry.CLEAR_CONDITION clearCondition;
	public int trackerValue;
	public string clearStrTag;
	public bool trackerBool;

	public GDEventTrackerEntry (GDEventEntry eventEntry)
	{
		this.titleRef = eventEntry.title;
		this.conditionID = eventEntry.conditionID;
		this.clearCondition = eventEntry.clearCondition;
		this.trackerValue = 0;
		this.trackerBool = false;
	}
	/// <summary>
	/// Neither trackerValue nor clearStrTag is read here, so after a round trip trackerValue is 0
	/// and clearStrTag is null.
	/// </summary>
	public GDEventTrackerEntry(JSONNode parsedData)
	{
		this.titleRef = parsedData ["titleRef"].Value;
		this.conditionID = parsedData ["conditionID"].Value;
		this.clearCondition = (GDEventEntry.CLEAR_CONDITION)parsedData ["clearCondition"].AsInt;
		if (this.clearCondition == GDEventEntry.CLEAR_CONDITION.BOOLEAN)
		{
			this.trackerBool =  parsedData ["trackerBool"].AsBool;
		}
	}
	public GDEventTrackerEntry(string input)
	{
		JSONNode parsedData = JSONNode.Parse (input);
		this.titleRef = parsedData ["titleRef"].Value;
		this.conditionID = parsedData ["conditionID"].Value;
		this.clearCondition = (GDEventEntry.CLEAR_CONDITION)parsedData ["clearCondition"].AsInt;
		if (this.clearCondition == GDEventEntry.CLEAR_CONDITION.BOOLEAN)
		{
			this.trackerBool = parsedData ["trackerBool"].AsBool;
		}
	}
	public override string ToString ()
	{
		return ToJSON ().ToString ();
	}
	public JSONNode ToJSON()
	{
		JSONNode obj = new JSONClass ();
		obj ["titleRef"] = this.titleRef;
		obj ["conditionID"] = this.conditionID;
		obj ["clearCondition"] = ((int)this.clearCondition).ToString ();
		// clearStrTag and trackerBool are written only for BOOLEAN entries. The bool is written as
		// text and parsed back with AsBool.
		if (this.clearCondition == GDEventEntry.CLEAR_CONDITION.BOOLEAN)
		{
			obj ["clearStrTag"] = this.clearStrTag;
			obj ["trackerBool"] = this.trackerBool.ToString ();
		}
		return obj;
	}
}
