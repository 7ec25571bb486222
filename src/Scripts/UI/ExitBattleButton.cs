using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

//Exit back to the overworld scene.
public class ExitBattleButton : Button 
{
	public override void OnPointerUp (PointerEventData eventData)
	{
		Time.timeScale = 1;
		Application.LoadLevel("OverworldScene");
	}
}
