/*
 * An inventory item icon that shows the item's sprite and upgrade level and reports presses to the
 * screen that created it. Each initialize_item overload looks the item up in ItemDictionary. It
 * then keeps the caller's ItemMenu, TankDetails or RecycleWindow, checked in that order, so only
 * the first one found is stored. press_item_button routes on the same order: it selects in the
 * item menu, picks an equip slot, or toggles the item for recycling.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class ItemDisplay : MonoBehaviour {
	public Image spriteDisplay;
	public TextMeshProUGUI upgradeCount;
	public GameObject selectedIcon;
	public bool itemSelected;

	private Item itemAcc;

	private int itemType;
	public int ItemType{
		get{
			return itemType;
		}
	}

	private int itemRef;
	public int ItemRef{
		get{
			return itemRef;
		}
	}

	public ItemMenu itemMenu;
	public TankDetails tankDetailMenu;
	public RecycleWindow recycleWindow;

	/// <summary>
	/// This overload takes the data directly and does not set itemType. ItemEquipSlotRef passes its
	/// equip slot index as itemRefIn.
	/// </summary>
	public void initialize_item(int itemRefIn, UserData.ItemData itemData, GameObject callerScreen){
		itemRef = itemRefIn; 
		itemAcc = ItemDictionary.curItemDictionary.find_item_by_ID (itemData.itemID);
		if (callerScreen.GetComponent<ItemMenu> () != null) {
			itemMenu = callerScreen.GetComponent<ItemMenu> ();
		} else if (callerScreen.GetComponent<TankDetails> () != null) {
			tankDetailMenu = callerScreen.GetComponent<TankDetails> ();
		} else if (callerScreen.GetComponent<RecycleWindow>() != null) {
			recycleWindow = callerScreen.GetComponent<RecycleWindow> ();
		}
		spriteDisplay.sprite = itemAcc.itemSprite;

		// The "+n" label is written only for positive upgrade counts. Otherwise the text keeps
		// what the prefab had.
		if (itemData.upgradeCount > 0) {
			upgradeCount.text = "+" + itemData.upgradeCount;
		}
	}

	public void initialize_item(int itemTypeIn, int itemRefIn, GameObject callerScreen){
		itemType = itemTypeIn;
		itemRef = itemRefIn;
		// Reads the entry from UserData by type and list index, the pair that
		// remove_item_reference later uses again.
		UserData.ItemData itemData = UserData.fetch_item (itemType, itemRef);
		itemAcc = ItemDictionary.curItemDictionary.find_item_by_ID (itemData.itemID);
		if (callerScreen.GetComponent<ItemMenu> () != null) {
			itemMenu = callerScreen.GetComponent<ItemMenu> ();
		} else if (callerScreen.GetComponent<TankDetails> () != null) {
			tankDetailMenu = callerScreen.GetComponent<TankDetails> ();
		} else if (callerScreen.GetComponent<RecycleWindow>() != null) {
			recycleWindow = callerScreen.GetComponent<RecycleWindow> ();
		}
		spriteDisplay.sprite = itemAcc.itemSprite;
		if (itemData.upgradeCount > 0) {
			upgradeCount.text = "+" + itemData.upgradeCount;
		}
	}

	public void press_item_button(){
		if (itemMenu != null) {
			item_menu_action ();
		} else if(tankDetailMenu != null) {
			tank_detail_action ();
		}else if(recycleWindow != null){
			recycle_window_action ();
		}
	}

	void item_menu_action(){
		ItemMenu.itemIcon = this;
		itemMenu.item_press_detected (this, itemType, itemRef);
	}

	void tank_detail_action(){
		ItemMenu.equipIcon = this;
		tankDetailMenu.equip_slot_selected (itemRef);
	}

	void recycle_window_action(){
		// Each press flips the selection. It adds or removes this item's sellCost in the recycle
		// window, and the check icon matches the new state.
		itemSelected = !itemSelected;
		if (itemSelected) {
			recycleWindow.add_item_to_sell (this, itemAcc.sellCost);
		} else {
			recycleWindow.remove_item_to_sell (this, itemAcc.sellCost);
		}
		selectedIcon.SetActive (itemSelected);
	}

	/// <summary>
	/// Fetches the entry before removing it, so the caller still gets the item's data back.
	/// </summary>
	public UserData.ItemData remove_item_reference(){
		UserData.ItemData retVal = UserData.fetch_item (itemType, itemRef);
		UserData.remove_item (itemType, itemRef);
		return retVal;
	}
}
