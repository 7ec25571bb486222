/*
 * Copies the Inspector-set message into UserData.miscTriggerMessage when custom_tutorial_message
 * runs.
 */
using UnityEngine;

public class OVTutMessageSetter : MonoBehaviour
{
	public string messageSet;

	public void custom_tutorial_message()
	{
		UserData.miscTriggerMessage = messageSet;
	}
}
