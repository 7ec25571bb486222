/*
 * Runs one message-driven tutorial stage per instance. Each instance watches the static
 * tutorialSystemMessage, which all instances share. When that message equals its own trigger and
 * its primary button is absent or enabled, the instance disables some buttons, enables others and
 * shows objects. When the shared message moves away from the trigger, Update undoes the stage: it
 * re-enables the disabled buttons and hides the shown objects, but leaves buttonsToEnable as they
 * are. end_tutorial ends the stages this instance has recorded and advances the shared message, so
 * whichever instance has the next trigger starts on its next Update.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class OVTutorialSystem : MonoBehaviour
{
	public static string tutorialSystemMessage;

	private List<OVTutorialSystem> activeTutorials = null;
	public Button tutorialPrimaryButton;

	public string tutorialTriggerMessage;

	public string nextTutorialMessage;

	public bool tutorialActive = false;

	public Button[] buttonsToDisable;
	public Button[] buttonsToEnable;
	public GameObject[] objectsToEnable;

	/// <summary>
	/// A missing primary button counts as ready; otherwise the stage waits until that button's
	/// component is enabled.
	/// </summary>
	private bool check_clear_button_active()
	{
		if(tutorialPrimaryButton == null)
		{
			return true;
		}
		return tutorialPrimaryButton.enabled;
	}

	// Update is called once per frame
	void Update()
	{
		// An empty or null trigger never starts a stage, and an active stage is not restarted.
		if (!tutorialActive && tutorialTriggerMessage != null && tutorialTriggerMessage.Length > 0)
		{
			if (tutorialTriggerMessage == tutorialSystemMessage && check_clear_button_active())
			{
				tutorialActive = true;
				for (int i = 0; i < buttonsToDisable.Length; i++)
				{
					buttonsToDisable[i].enabled = false;
				}
				for (int i = 0; i < objectsToEnable.Length; i++)
				{
					objectsToEnable[i].SetActive(true);
				}
				for (int i = 0; i < buttonsToEnable.Length; i++)
				{
					buttonsToEnable[i].enabled = true;
				}
				if(activeTutorials == null)
				{
					activeTutorials = new List<OVTutorialSystem>();
				}
				activeTutorials.Add(this);
			}
		}
		// Any change to the shared message, including to null, ends an active stage on the next
		// frame.
		if(tutorialActive && tutorialTriggerMessage != tutorialSystemMessage)
		{
			Debug.Log("Tutorial on " + gameObject.name + " activated!");
            end_tutorial_stage();
		}
	}

	public void end_tutorial()
	{
		if (tutorialActive)
		{
            Debug.Log("Tutorial timeline over!");
            // The list only holds instances added when a stage started, and it is cleared
            // afterwards so a later stage starts a fresh list.
            for(int i = 0; i < activeTutorials.Count; i++)
			{
                activeTutorials[i].end_tutorial_stage();
            }
            activeTutorials = null;
			if (nextTutorialMessage != null && nextTutorialMessage.Length > 0)
			{
                Debug.Log("Tutorial on " + gameObject.name + " activated!");

                mixpanel.Value eventProperties = new mixpanel.Value();
                eventProperties["TutorialID"] = tutorialTriggerMessage;
                AnalyticsScript.CurrentInstance.EventTracking("Tutorial Event", eventProperties);
			}
            // The message is assigned even when the next message is empty; that ends every active
            // stage on its next Update and starts none.
            tutorialSystemMessage = nextTutorialMessage;
        }
	}

    private void end_tutorial_stage()
    {
        if (tutorialActive)
        {
            tutorialActive = false;

            // These null checks let a stage end even when an array was never assigned.
            if (buttonsToDisable != null)
            {
                for (int i = 0; i < buttonsToDisable.Length; i++)
                {
                    buttonsToDisable[i].enabled = true;
                }
            }
            if (objectsToEnable != null)
            {
                for (int i = 0; i < objectsToEnable.Length; i++)
                {
                    objectsToEnable[i].SetActive(false);
                }
            }
        }
    }
}
