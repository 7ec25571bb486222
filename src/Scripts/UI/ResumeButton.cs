/*
 * On pointer release, clears the shared UserData paused flag and hides this button's grandparent.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.EventSystems;

public class ResumeButton : Button 
{
	public override void OnPointerUp (PointerEventData eventData)
	{
		UserData.gamePaused = false;
		// Requires the button to have a grandparent transform.
		transform.parent.parent.gameObject.SetActive(false);
	}

	IEnumerator resumeFrameDelay()
	{
		yield return null;
		yield return null;
		UserData.gamePaused = false;
	}
}
