/*
 * Fills one equipment slot on the tank details screen. It shows either a small item icon with the
 * item's name or the text "Empty", and each initializer first destroys any previous icon.
 * select_slot moves the selection marker here and stores this slot's index in
 * TankDetails.equipSlotRef. It then refreshes the popup button and presses the icon if there is
 * one.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ItemEquipSlotRef : MonoBehaviour {
	public GameObject tankDetailScreen;
	public GameObject itemDisplayPrefab;
	public TextMeshProUGUI itemNameDisplay;
	public GameObject selectSlot;

	GameObject itemDisplay;

	public GameObject ItemDisplay{
		get{
			return itemDisplay;
		}
	}

	int equipSlotRef;

	public void initialize_item_equip_slot(UserData.ItemData itemData, int slotRef){
		equipSlotRef = slotRef;
		if (itemDisplay != null) {
			Destroy (itemDisplay);
		}
		Item itemAcc = ItemDictionary.curItemDictionary.find_item_by_ID (itemData.itemID);
		itemNameDisplay.text = itemAcc.itemName;
		itemDisplay = Instantiate (itemDisplayPrefab);
		itemDisplay.transform.SetParent (this.transform);
		itemDisplay.transform.localScale = new Vector3 (.4f, .4f, .4f);
		itemDisplay.transform.localPosition = new Vector3 (0f, 0f, 0f);
		// Passing tankDetailScreen makes the icon's presses go to TankDetails.equip_slot_selected,
		// with the slot index as its itemRef.
		itemDisplay.GetComponent<ItemDisplay> ().initialize_item (slotRef, itemData, tankDetailScreen);
		// With the Button off, clicks reach the icon through select_slot instead.
		itemDisplay.GetComponent<Button> ().enabled = false;
	}

	public void initialize_item_empty_slot(int slotRef){
		equipSlotRef = slotRef;
		if (itemDisplay != null) {
			Destroy (itemDisplay);
		}
		itemNameDisplay.text = "Empty";
	}

	public void select_slot(){
		selectSlot.transform.position = this.transform.position;
		TankDetails.equipSlotRef = equipSlotRef;
		tankDetailScreen.GetComponent<TankDetails> ().itemPopup.set_item_button ();
		if (itemDisplay != null) {
			itemDisplay.GetComponent<ItemDisplay> ().press_item_button ();
		}

	}

}
