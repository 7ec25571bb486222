using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PlayerInfoDisplay : MonoBehaviour 
{
	public BasePlayerLogic playerLogic;
	public TextMeshProUGUI resourceDisplay;
	public CustomBarModifier resourceBarDisplay;
	public TextMeshProUGUI deckSizeDisplay;
	public TextMeshProUGUI generalNameDisplay;
	public CustomBarModifier barTransform;
	public ObjectScalePopper popper;
	public GameObject rpGear;
	private int currentResource;
	private int nextResource;
	private bool popping;
	public bool detailedText;

	void Update()
	{
		//Always check for registered resources:
		if (detailedText)
		{
			// The cast truncates, so 3.7 accumulated displays as 3.
			currentResource = (int)playerLogic.ResourceAcc;
			//If we now have a buttload of resources, show that by popping.
			if (currentResource >= nextResource)
			{
				popper.start_pop(rpGear, rpGear.transform.localScale, 1.2f, 0.3f);
				popper.start_pop(resourceDisplay.gameObject, resourceDisplay.gameObject.transform.localScale, 1.2f, 0.3f);
			}
			nextResource = currentResource + 1;
			resourceDisplay.text = currentResource.ToString();
			deckSizeDisplay.text = playerLogic.CurDeckHand.ToString() + " Reserves Remain";
		}
		else
		{
			deckSizeDisplay.text = playerLogic.CurDeckHand.ToString() + " Enemies Remain";
		}
		generalNameDisplay.text = "Lv. " + playerLogic.generalUnit.myLevel;
		//If there's a bar, use it to show new resource status.
		//We don't want to use less because if we do, resources will not show up when incremeting.
		if (resourceBarDisplay != null)
		{
			// The fraction is kept, so the bar grows between whole increments. For example, 4.5
			// fills 0.45 of it.
			resourceBarDisplay.update_bar((playerLogic.ResourceAcc * 1.0f) / 10.0f);
		}
		
		//Can't always depend on a bar, but it is nice.
		if (barTransform != null)
		{
			barTransform.update_bar((playerLogic.CurDeckHand * 1.0f) / (float)playerLogic.DeckMax);
		}
	}
}
