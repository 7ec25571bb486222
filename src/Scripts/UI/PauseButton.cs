/*
 * On pointer release, sets UserData's paused flag and shows the assigned pause menu object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PauseButton : Button 
{
	//Activate pause menu.
	public GameObject pauseMenu;

	public override void OnPointerUp (PointerEventData eventData)
	{
		UserData.gamePaused = true;
		pauseMenu.SetActive(true);
	}
}
