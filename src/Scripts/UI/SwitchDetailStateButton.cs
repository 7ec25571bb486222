/*
 * Flips the shared UserData.detailedData flag when clicked, saves it, and keeps the child label in
 * step; Start sets the label from the stored value.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class SwitchDetailStateButton : Button 
{
	private TextMeshProUGUI buttonUI;

	public override void OnPointerClick (PointerEventData eventData)
	{
		if (!this.interactable)
		{
			return;
		}
		base.OnPointerClick(eventData);

		if (UserData.detailedData)
		{
			UserData.detailedData = false;
			buttonUI.text = "Detailed Info Off";
		}
		else
		{
			UserData.detailedData = true;
			buttonUI.text = "Detailed Info On";
		}

		// Persists the toggled flag right after each flip.
		UserData.save_user_option();
	}

	void Start()
	{
		// The label is taken from the first child, which must hold a TextMeshProUGUI.
		buttonUI = transform.GetChild(0).GetComponent<TextMeshProUGUI>();
		if (UserData.detailedData)
		{
			buttonUI.text = "Detailed Info On";
		}
		else
		{
			buttonUI.text = "Detailed Info Off";
		}
	}
}
