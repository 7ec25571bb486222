using UnityEngine;
using System.Collections.Generic;

public class UIUnitIconController : MonoBehaviour 
{
	[System.Serializable]
	public struct UIUnitIconTracker
	{
		public GameObject objectHolder;
		public UIUnitIconAnimation animationScript;
	}

	//List of positions while between them. Free list to read from spree.
	public UIUnitIconTracker[] iconAnimation;
	public static List<GameObject> iconReader = new List<GameObject>();
	private int curSlotCheck;

	void Start()
	{

	}
	void Update()
	{
		//Always run through and fill empty spots.
		//When complete, start from scratch.
		if (curSlotCheck >= 6)
		{
			curSlotCheck = 0;
			//If there are units trying to find old spots...
			if (iconReader.Count > 0)
			{
				//...find new spots.
				if (iconAnimation[0].animationScript == null)
				{
					if (iconReader[0] != null)
					{
						iconAnimation[0].animationScript = iconReader[0].GetComponent<UIUnitIconAnimation>();
						iconAnimation[0].animationScript.update_unit_position(iconAnimation[0].objectHolder.transform.position);
					}
					iconReader.RemoveAt(0);
				}

			}
		}
		//Only do this while more icons are active.
		if (iconAnimation[curSlotCheck + 1].animationScript == null && iconAnimation[curSlotCheck].animationScript != null)
		{
			//Take the one on the left from the one on the right.
			iconAnimation[curSlotCheck].animationScript.update_unit_position(iconAnimation[curSlotCheck + 1].objectHolder.transform.position);
			iconAnimation[curSlotCheck + 1].animationScript = iconAnimation[curSlotCheck].animationScript;
			//Empty it out so it can accept the unit to the right.
			iconAnimation[curSlotCheck].animationScript = null;
		}
		curSlotCheck++;
	}
}
