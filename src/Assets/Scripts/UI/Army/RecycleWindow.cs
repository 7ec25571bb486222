/*
 * Runs the sell screen for reserve units and inventory items and switches between the two lists.
 * display_unit_list and display_item_list rebuild the cards under cardHolder and reset the running
 * totals. Each card then calls the add or remove methods as the player toggles it, which keeps
 * currencyCount, the blueprint range and the sell button in step. confirm_sale picks sell_units or
 * sell_items by displayUnit. Either one writes the pruned lists back to UserData, pays out, and
 * redraws the same list.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;

public class RecycleWindow : CardManageWindow
{
	//refs
	public GameObject smallCardPrefab;
	public GameObject itemDisplayPrefab;
	public GameObject cardHolder;
	public List<CardStorageEntry> cardList;

	public TextMeshProUGUI currencyDisplay = null;
	public TextMeshProUGUI blueprintDisplay = null;
	public TextFloater blueprintGained;
	public TextMeshProUGUI totalBlueprints = null;
	public TextMeshProUGUI confirmPrompt = null;
	public TextMeshProUGUI armyItemCount;
	public Button sellButton = null;

	/// <summary>
	/// Holds the i_cardRef of each unit picked for sale. sell_units matches these against positions
	/// in UserData.tankList, so each i_cardRef is treated as that unit's index there.
	/// </summary>
	List<int> sellList;
	private List<ItemDisplay> itemSellList;
	/// <summary>
	/// Decides which sell routine confirm_sale runs. It is set by whichever display method ran
	/// last.
	/// </summary>
	bool displayUnit = true;
	private int currencyCount;
	/// <summary>
	/// Blueprint payout is a range: these track its low and high ends summed over the selected
	/// units. The actual amount is rolled only when the sale is confirmed.
	/// </summary>
	private int blueprintLower;
	private int blueprintUpper;

	void clear_list ()
	{
		// Destroy is deferred to the end of the frame, so childCount stays constant while this
		// loop runs and every old child is reached.
		for(int i = 0; i < cardHolder.transform.childCount; i++)
		{
			Destroy(cardHolder.transform.GetChild(i).gameObject);
		}
	}

	public void display_unit_list ()
	{
		cardList = sort_card_list(UserData.tankList, sortOption);
		clear_list();

		for(int i = 0; i < cardList.Count; i++)
		{
			GameObject newCard = Instantiate(smallCardPrefab);
			newCard.transform.SetParent(cardHolder.transform);
			newCard.transform.localScale = new Vector3(1f, 1f, 1f);
			SmallCardDisplay smallCard = newCard.GetComponent<SmallCardDisplay>();
			smallCard.initialize_unit_card(UnitDictionary.unitDictionaryRef.get_unit_data(cardList[i].tankData.tankID), cardList[i].tankData.level, -1, cardList[i].i_cardRef);
			newCard.GetComponent<RecycleCard>().initialize_recycle_card(cardList[i], this);
			newCard.GetComponent<SmallCardButtonBehavior>().initialize_button_behavior(1);
		}

		displayUnit = true;
		// Rebuilding the list invalidates any earlier selection, so the sale list and every total
		// go back to zero here.
		sellList = new List<int>();
		currencyCount = 0;
		blueprintLower = 0;
		blueprintUpper = 0;
		blueprintDisplay.text = blueprintLower.ToString() + " - " + blueprintUpper.ToString();
		totalBlueprints.text = UserData.blueprint.curResourceCount.ToString();
		sellButton.interactable = false;
		currencyDisplay.text = currencyCount.ToString();
		armyItemCount.text = "Reserves: " + cardList.Count + "/50";
		confirmPrompt.text = "Are you sure you want to sell selected units?";
		// Tells the screen swapper this screen has finished building. Start reaches this line
		// through display_unit_list.
		UIScreenSwapper.loadingComplete = true;
	}

	int calculate_card_sell_price (UserData.TankSaveData tankSaveData, UnitData tankData)
	{
		// Price grows with rarity times level, on top of a flat 300. For example, rarity 3 at
		// level 5 gives 3*5*10+300 = 450.
		return (int)((float)tankData.myData.rarity * (float)tankSaveData.level * 10f + 300f);
	}

	private void add_blueprint_price (UserData.TankSaveData tankSaveData, UnitData tankData)
	{
		// Units below rarity 3, or with a rarity above 5, add nothing to the blueprint range.
		// Tiers 3, 4 and 5 widen it by ±2, ±5 and ±50 around their GameData base.
		if(tankData.myData.rarity < 3) return;
		else if (tankData.myData.rarity == 3)
		{
			blueprintLower += GameData.TIER3_BLUEPRINT_SELL - 2;
			blueprintUpper += GameData.TIER3_BLUEPRINT_SELL + 2;
		}
		else if(tankData.myData.rarity == 4)
		{
			blueprintLower += GameData.TIER4_BLUEPRINT_SELL - 5;
			blueprintUpper += GameData.TIER4_BLUEPRINT_SELL + 5;
		}
		else if(tankData.myData.rarity == 5)
		{
			blueprintLower += GameData.TIER5_BLUEPRINT_SELL - 50;
			blueprintUpper += GameData.TIER5_BLUEPRINT_SELL + 50;
		}
	}

	private void remove_blueprint_price (UserData.TankSaveData tankSaveData, UnitData tankData)
	{
		// Mirrors add_blueprint_price exactly, so toggling a unit on and then off returns both
		// bounds to their earlier values.
		if(tankData.myData.rarity < 3) return;
		else if (tankData.myData.rarity == 3)
		{
			blueprintLower -= GameData.TIER3_BLUEPRINT_SELL - 2;
			blueprintUpper -= GameData.TIER3_BLUEPRINT_SELL + 2;
		}
		else if(tankData.myData.rarity == 4)
		{
			blueprintLower -= GameData.TIER4_BLUEPRINT_SELL - 5;
			blueprintUpper -= GameData.TIER4_BLUEPRINT_SELL + 5;
		}
		else if(tankData.myData.rarity == 5)
		{
			blueprintLower -= GameData.TIER5_BLUEPRINT_SELL - 50;
			blueprintUpper -= GameData.TIER5_BLUEPRINT_SELL + 50;
		}
	}

	public void add_unit_to_sell (CardStorageEntry cardToSell)
	{
		sellList.Add(cardToSell.i_cardRef);
		currencyCount += calculate_card_sell_price(cardToSell.tankData, UnitDictionary.unitDictionaryRef.get_unit_data(cardToSell.tankData.tankID));
		add_blueprint_price(cardToSell.tankData, UnitDictionary.unitDictionaryRef.get_unit_data(cardToSell.tankData.tankID));
		// The button unlocks only when the running total is positive. Since every unit is worth at
		// least 300, one selected unit is enough.
		sellButton.interactable = currencyCount > 0;
		blueprintDisplay.text = blueprintLower.ToString() + " - " + blueprintUpper.ToString();
		currencyDisplay.text = currencyCount.ToString();
	}

	public void remove_unit_to_sell (CardStorageEntry cardToRemove)
	{
		// The card must already be in sellList, because the index found here is removed after the
		// totals are updated. FindIndex takes the first match.
		int index = sellList.FindIndex(x => x == cardToRemove.i_cardRef);
		currencyCount -= calculate_card_sell_price(cardToRemove.tankData, UnitDictionary.unitDictionaryRef.get_unit_data(cardToRemove.tankData.tankID));
		remove_blueprint_price(cardToRemove.tankData, UnitDictionary.unitDictionaryRef.get_unit_data(cardToRemove.tankData.tankID));
		sellButton.interactable = currencyCount > 0;
		blueprintDisplay.text = blueprintLower.ToString() + " - " + blueprintUpper.ToString();
		currencyDisplay.text = currencyCount.ToString();
		sellList.RemoveAt(index);
	}

	public void confirm_sale()
	{
		// Dispatches on which list is currently shown, so one confirm button serves both screens.
		if(displayUnit) sell_units(); // Displaying unit
		else sell_items(); // Displaying Items
	}

	void sell_units ()
	{
		List<UserData.TankSaveData> tempList = new List<UserData.TankSaveData>();
		for (int i = 0; i < UserData.tankList.Count; i++)
		{
			// Sold units are dropped by rebuilding tankList from the unsold ones, and each sold
			// unit adds one to totalUpgradeCount before the achievement update.
			if(!sellList.Contains(i)) tempList.Add(UserData.tankList[i]);
			else UserData.totalUpgradeCount += 1;
		}

		AchievementData.update_achievement(AchievementData.AchieveType.UPGRADES, UserData.totalUpgradeCount);

		UserData.tankList = tempList;
		UserData.add_resource(UserData.ResourceType.CURRENCY, currencyCount);
		// Random.Range with integers excludes its maximum, so the +1 makes blueprintUpper a
		// possible roll. With a range of 18–22, any value from 18 to 22 can come up.
		int gainedBP = UnityEngine.Random.Range(blueprintLower, blueprintUpper + 1);
		blueprintGained.move_text(gainedBP.ToString());
		UserData.add_resource(UserData.ResourceType.BLUEPRINT, gainedBP);
		totalBlueprints.text = UserData.blueprint.curResourceCount.ToString();
		blueprintLower = 0;
		blueprintUpper = 0;
		// Redrawing resets sellList and the totals, so the same selection cannot be sold twice.
		display_unit_list();
	}

	public void display_item_list()
	{
		clear_list();
		itemSellList = new List<ItemDisplay>();

		// Items live in three categories, 0 to 2. Each card receives its category and its index
		// within that category, which remove_item_to_sell and sell_items later match on.
		int items = UserData.item_count(0);
		int totalItems = 0;
		for(var i = 0; i < items; i++)
		{
			GameObject newCard = Instantiate(itemDisplayPrefab);
			newCard.transform.SetParent(cardHolder.transform);
			newCard.transform.position = Vector3.zero;
			newCard.transform.localScale = new Vector3(1f, 1f, 1f);
			ItemDisplay newDisplay = newCard.GetComponent<ItemDisplay>();
			newDisplay.initialize_item(0, i, this.gameObject);
		}

		totalItems += items;
		items = UserData.item_count(1);
		for(var i = 0; i < items; i++)
		{
			GameObject newCard = Instantiate(itemDisplayPrefab);
			newCard.transform.SetParent(cardHolder.transform);
			newCard.transform.localScale = new Vector3(1f, 1f, 1f);
			ItemDisplay newDisplay = newCard.GetComponent<ItemDisplay>();
			newDisplay.initialize_item(1, i, this.gameObject);
		}

		totalItems += items;
		items = UserData.item_count(2);
		for(var i = 0; i < items; i++)
		{
			GameObject newCard = Instantiate(itemDisplayPrefab);
			newCard.transform.SetParent(cardHolder.transform);
			newCard.transform.localScale = new Vector3(1f, 1f, 1f);
			ItemDisplay newDisplay = newCard.GetComponent<ItemDisplay>();
			newDisplay.initialize_item(2, i, this.gameObject);
		}

		totalItems += items;
		displayUnit = false;
		sellList = new List<int>();
		currencyCount = 0;
		currencyDisplay.text = currencyCount.ToString();
		armyItemCount.text = "Items: " + totalItems + "/100";
		confirmPrompt.text = "Are you sure you want to sell selected items?";
	}

	public void add_item_to_sell(ItemDisplay itemRef, int itemPrice)
	{
		currencyCount += itemPrice;
		itemSellList.Add(itemRef);
		sellButton.interactable = currencyCount > 0;
		currencyDisplay.text = currencyCount.ToString();
	}

	public void remove_item_to_sell(ItemDisplay itemRef, int itemPrice)
	{
		currencyCount -= itemPrice;
		int index = itemSellList.FindIndex(x => x.ItemRef == itemRef.ItemRef && x.ItemType == itemRef.ItemType);
		itemSellList.RemoveAt(index);
		sellButton.interactable = currencyCount > 0;
		currencyDisplay.text = currencyCount.ToString();
	}

	public void sell_items()
	{
		int items = UserData.item_count(0);
		List<UserData.ItemData> tempItemList = new List<UserData.ItemData>();
		for(var i = 0; i < items; i++)
		{
			// A (category, index) pair missing from itemSellList is kept. The count is read before
			// paste_item_list runs, so the indices still refer to the unmodified list.
			if(itemSellList.FindIndex(x=>x.ItemType == 0 && x.ItemRef == i) < 0)
				tempItemList.Add(UserData.fetch_item(0, i));
		}

		UserData.paste_item_list(0, tempItemList);

		items = UserData.item_count(1);
		tempItemList = new List<UserData.ItemData>();
		for(var i = 0; i < items; i++)
		{
			if(itemSellList.FindIndex(x=>x.ItemType == 1 && x.ItemRef == i) < 0)
				tempItemList.Add(UserData.fetch_item(1, i));
		}

		UserData.paste_item_list(1, tempItemList);

		items = UserData.item_count(2);
		tempItemList = new List<UserData.ItemData>();
		for(var i = 0; i < items; i++)
		{
			if(itemSellList.FindIndex(x=>x.ItemType == 2 && x.ItemRef == i) < 0)
				tempItemList.Add(UserData.fetch_item(2, i));
		}

		UserData.paste_item_list(2, tempItemList);
		// Items pay only currency; the blueprint range plays no part in this path.
		UserData.add_resource(UserData.ResourceType.CURRENCY, currencyCount);
		display_item_list();
	}

	void Start()
	{
		display_unit_list();
	}

}
