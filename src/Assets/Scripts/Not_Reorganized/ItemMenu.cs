/*
 * Builds the inventory grid. It takes the player's offensive, defensive and mobility lists from
 * UserData, tags each entry with its type (0, 1, 2) and list index, and spawns one ItemDisplay per
 * entry under itemHolder. Enabling the object rebuilds the full list. A pressed icon calls
 * item_press_detected, which puts a selection marker on that icon and fills the item popup. The
 * static itemIcon is shared across screens, and once deselect_cur_item clears it, Update removes
 * the marker.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;

public class ItemMenu : MonoBehaviour {
	public GameObject itemDisplayPrefab;
	public GameObject itemHolder;
	public ItemPopup itemPopup;
	public TankDetails tankDetailWindow;
	public GameObject selectionIconPrefab;
	public TextMeshProUGUI itemCounter;

	GameObject selectionIcon;

	int curPage;

	struct ItemDataHolder{
		public int itemType;
		public int itemListRef;
		public UserData.ItemData itemData;
	}

	List<ItemDataHolder> itemsToDisplay;
    List<ItemDisplay> itemsDisplayed;
    public static ItemDisplay itemIcon;
    public static ItemDisplay equipIcon;

    public static ItemEquipSlotRef equipSlotRef;

    public int currentItemType;
    public int currentSlotRef;

	public static void deselect_cur_item(){
		itemIcon = null;
	}

    public static void deselect_cur_equip(){
		equipIcon = null;
	}

	/// <summary>
	/// itemListRef is the index within the source list, the value UserData.fetch_item needs
	/// together with the type.
	/// </summary>
	List<ItemDataHolder> convert_item_to_holder(List<UserData.ItemData> itemList, int itemTypeIn){
		List<ItemDataHolder> retVal = new List<ItemDataHolder> ();
		int dataCount = itemList.Count;
		for (int i = 0; i < dataCount; i++) {
			retVal.Add (new ItemDataHolder{ itemListRef = i, itemType = itemTypeIn, itemData = itemList [i] });
		}
		return retVal;
	}


	// inputOption mode 0 = all, 1 = off, 2 = def, 3 = mob
	public void initialize_item_window(int inputOption){
		curPage = 0;
		itemsToDisplay = new List<ItemDataHolder> ();

		// Any other option value leaves the list empty, so display_items only clears the grid.
		if (inputOption == 0) {
			itemsToDisplay.AddRange (convert_item_to_holder (UserData.OffensiveItems, 0));
			itemsToDisplay.AddRange (convert_item_to_holder (UserData.DefensiveItems, 1));
			itemsToDisplay.AddRange (convert_item_to_holder (UserData.MobilityItems, 2));
		} else if (inputOption == 1) {
			itemsToDisplay.AddRange (convert_item_to_holder (UserData.OffensiveItems, 0));
		} else if (inputOption == 2) {
			itemsToDisplay.AddRange (convert_item_to_holder (UserData.DefensiveItems, 1));
		} else if (inputOption == 3) {
			itemsToDisplay.AddRange (convert_item_to_holder (UserData.MobilityItems, 2));
		}
		display_items ();
	}

	void delete_items(){
		int childCount = itemHolder.transform.childCount;
		for (int i = 0; i < childCount; i++) {
			// Destroy takes effect at the end of the frame, so childCount and GetChild(i) stay
			// valid through the loop.
			Destroy (itemHolder.transform.GetChild (i).gameObject);
		}
	}

	public void display_items(){
		delete_items ();
		int loopCount = itemsToDisplay.Count;
		for (int i = 0; i < loopCount; i++) {
			GameObject tmpItemIcon = Instantiate (itemDisplayPrefab);
			tmpItemIcon.transform.SetParent (itemHolder.transform);
			tmpItemIcon.transform.localScale = new Vector3 (1f, 1f, 1f);
			tmpItemIcon.GetComponent<ItemDisplay>().initialize_item(itemsToDisplay[i].itemType, itemsToDisplay[i].itemListRef, this.gameObject);
		}
		// The counter shows the total against a fixed 100, for example "37/100".
		itemCounter.text = itemsToDisplay.Count + "/100";
	}

	public void item_press_detected(ItemDisplay itemSlot, int itemType, int slotRef){
		if (selectionIcon != null) {
			Destroy (selectionIcon);
		}
		selectionIcon = Instantiate (selectionIconPrefab);
		selectionIcon.gameObject.transform.position = itemSlot.transform.position;
		selectionIcon.transform.SetParent (itemSlot.transform);

		// The popup is toggled only when inactive, and it is refilled for the pressed item either
		// way.
		if (!itemPopup.gameObject.activeSelf) {
			itemPopup.GetComponent<TargetScaleModifier> ().toggle_popup ();
		}
		itemPopup.initialize_item_popup (itemType, slotRef, this);
	}

    public void equip_item()
    {
        tankDetailWindow.equip_item();
    }

	void OnEnable(){
        Debug.Log ("Item screen initialized");
		initialize_item_window (0);
	}

	void Update(){
		// Polling the shared static each frame lets other screens drop this marker just by
		// clearing itemIcon.
		if (itemIcon == null) {
			if (selectionIcon != null) {
				Destroy (selectionIcon);
			}
		}
	}
}
