/*
 * Button that, when clicked while interactable, runs normal click handling and then quits the
 * application.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ExitButton : Button {

	public override void OnPointerClick(PointerEventData eventData)
	{
        if (this.interactable)
        {
            base.OnPointerClick(eventData);
            Application.Quit();
        }
    }
}
