using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ExitButton : Button {

	public override void OnPointerUp(PointerEventData eventData)
	{
        Application.Quit();
    }
}
