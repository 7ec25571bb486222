/*
 * Drives the army equip screen, which shows the cards equipped to the main general and the reserve
 * tanks, and moves tank data between the two. initialize_deck_view and initialize_list_view each
 * clear both holders and rebuild cards from UserData, optionally sorted through the inherited
 * sort_card_list, while uiState and deckWindow record which view is shown. Cards call back into
 * select_slot and add_card. select_slot either opens the popup for a filled slot or switches to
 * the reserve list for an empty one. add_card, remove_card and the level buttons change UserData
 * and then rebuild the deck view, and add_card also saves player data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ArmyEquipWindow : CardManageWindow
{

	public GameObject smallCardPrefab;

	public GameObject armyPopupWindow;
	public GameObject deckCardHolder;
	public TextMeshProUGUI tankReservesCount;
	public GameObject collectionCardHolder;
	public TankDetails tankDetailWindow;
	public Button addCardButton;
	public GameObject cardNotAvailableMsg;
	public GameObject duplicateUnitPopup;
    public SceneObjectSwapperAccScript sceneSwapperAcc;
    public GameObject scrollbar;

	/// <summary>
	/// Deck index chosen in select_slot; add_card, remove_card and initialize_tank_window all act
	/// on this slot, so select_slot must run before them.
	/// </summary>
	private int selectedSlot;
	private GameObject selectedCard;

	private bool deckWindow = false;
	/// <summary>
	/// 0 while the deck is shown, 3 while the reserve list is shown; back_button_handler leaves the
	/// screen from 0 and returns to the deck from 3.
	/// </summary>
	private int uiState;

	/// <summary>
	/// Destroy is deferred to the end of the frame, so childCount stays fixed while these index
	/// loops run and every child is removed.
	/// </summary>
	private void clear_windows()
	{
		for (int i = 0; i < deckCardHolder.transform.childCount; i++)
		{
			Destroy(deckCardHolder.transform.GetChild(i).gameObject);
		}
		for (int i = 0; i < collectionCardHolder.transform.childCount; i++)
		{
			Destroy(collectionCardHolder.transform.GetChild(i).gameObject);
		}
	}

	/// <summary>
	/// Builds deck cards one per frame by yielding after each, then adds one empty-slot card when
	/// fewer than 15 are equipped, and only afterwards sets UIScreenSwapper.loadingComplete.
	/// </summary>
	private IEnumerator create_cards_request(List<CardStorageEntry> cardListInput)
	{
		for (int i = 0; i < cardListInput.Count; i++)
		{
			GameObject tempCard;
			tempCard = Instantiate(smallCardPrefab, Vector3.zero, Quaternion.identity);
			tempCard.transform.SetParent(deckCardHolder.transform);
			tempCard.transform.localScale = new Vector3(1f, 1f, 1f);
            tempCard.GetComponent<FullCardDisplay>().initialize_unit_card(cardListInput[i].tankData, UserData.mainDeckNum, cardListInput[i].i_cardRef);
            
			tempCard.GetComponent<SmallCardEquip>().initialize_card_deck(cardListInput[i], this);
            
            // Disable if tutorial message is present
            if (OVTutorialSystem.tutorialSystemMessage == "SELECT_ADD_CARD" 
                || OVTutorialSystem.tutorialSystemMessage=="EXIT_ARMY")
            {
                tempCard.GetComponent<Button>().enabled = false;
            }

            // During EQUIP_TUTORIAL_UNIT only the first card in display order stays clickable.
            if (OVTutorialSystem.tutorialSystemMessage == "EQUIP_TUTORIAL_UNIT" && i!=0)
            {
                tempCard.GetComponent<Button>().enabled = false;
            }
            yield return null;
		}

		// Example: with 12 equipped cards, 12 unit cards and one empty card are built; with 15, no
		// empty card is added.
		if (cardListInput.Count < 15) // need to add empty card
		{
			GameObject tempCard;
			tempCard = Instantiate(smallCardPrefab, Vector3.zero, Quaternion.identity);
			tempCard.transform.SetParent(deckCardHolder.transform);
			tempCard.transform.localScale = new Vector3(1f, 1f, 1f);
			CardStorageEntry cardEntry = new CardStorageEntry();
            // 15 is never below the equipped count when this branch runs, so this entry lies past
            // the last filled slot.
            cardEntry.i_cardRef = 15;
            cardEntry.tankData = new UserData.TankSaveData();
            tempCard.GetComponent<FullCardDisplay>().initialize_empty_card();
			tempCard.GetComponent<SmallCardEquip>().initialize_card_deck(cardEntry, this);
            
            // Disable if tutorial message is present
            if (OVTutorialSystem.tutorialSystemMessage == "EXIT_ARMY")
            {
                tempCard.GetComponent<Button>().enabled = false;
            }

            if (OVTutorialSystem.tutorialSystemMessage == "EQUIP_TUTORIAL_UNIT")
            {
                tempCard.GetComponent<Button>().enabled = false;
            }
        }
       
        
		UIScreenSwapper.loadingComplete = true;
	}

	public void initialize_deck_view()
	{
		deckWindow = true;
		uiState = 0;
		clear_windows();
        List<CardStorageEntry> cardListReference = new List<CardStorageEntry>();
		// With sortOption -1 entries keep stored order and i_cardRef is the deck index; a value
		// outside -1 to 2 leaves the list empty, so only the empty-slot card appears.
		if (sortOption == -1)
		{
			for(int i = 0; i < UserData.generals[UserData.mainDeckNum].equippedSaveData.Count; i++)
			{
				CardStorageEntry storageEntry = new CardStorageEntry { i_cardRef = i, tankData= UserData.generals[UserData.mainDeckNum].equippedSaveData[i] };
				cardListReference.Add(storageEntry);
			}
		}
		else if (sortOption == 0)
		{
			cardListReference = sort_card_list(UserData.generals[UserData.mainDeckNum].equippedSaveData, 0);		 
		}
		else if (sortOption == 1)
		{
			cardListReference = sort_card_list(UserData.generals[UserData.mainDeckNum].equippedSaveData, 1);		
		}
		else if (sortOption == 2)
		{
			cardListReference = sort_card_list(UserData.generals[UserData.mainDeckNum].equippedSaveData, 2);	
		}

		StartCoroutine(create_cards_request(cardListReference));
		scrollbar.SetActive(false);
		tankReservesCount.text = "Reserves: " + UserData.tankList.Count + "/50";
	}

	public void select_slot(int slotRef, GameObject slotObj)
	{
		selectedCard = slotObj;
        
		uiState = 0;

        // The add button and the no-cards message are toggled oppositely from the same reserve
        // count.
        addCardButton.interactable = UserData.tankList.Count > 0;
		cardNotAvailableMsg.SetActive(UserData.tankList.Count == 0);

		selectedSlot = slotRef;
		// A slot below the equipped count holds a card and opens the popup; any higher slot goes
		// to the reserve list in selection mode.
		if (slotRef < UserData.generals[UserData.mainDeckNum].equippedSaveData.Count)
		{
			armyPopupWindow.SetActive(true);
			armyPopupWindow.GetComponent<EquipPopupWindow>().initialize_pop_up(UserData.generals[UserData.mainDeckNum].equippedSaveData[slotRef], slotRef, UserData.mainDeckNum, 1, sceneSwapperAcc);
		}
		else
		{
			initialize_list_view(true);

		}
	}

	public void initialize_list_view(bool cardSelected)
	{
		deckWindow = false;
		uiState = 3;
		clear_windows();
        List<CardStorageEntry> cardListReference = new List<CardStorageEntry>();

		if (sortOption == -1)
		{
			for (int i = 0; i < UserData.tankList.Count; i++)
			{
				CardStorageEntry storageEntry = new CardStorageEntry { i_cardRef = i, tankData = UserData.tankList[i] };
				cardListReference.Add(storageEntry);
			}
		}
		else if (sortOption == 0)
		{
			cardListReference = sort_card_list(UserData.tankList, 0);
			
		}
		else if (sortOption == 1)
		{
			cardListReference = sort_card_list(UserData.tankList, 1);

		}
		else if (sortOption == 2)
		{
			cardListReference = sort_card_list(UserData.tankList, 2);
		}

		// Unlike the deck view, reserve cards are all built in one frame.
		for (int i = 0; i < cardListReference.Count; i++)
		{
			GameObject tempCard;
			tempCard = Instantiate(smallCardPrefab, Vector3.zero, Quaternion.identity);
			tempCard.transform.SetParent(collectionCardHolder.transform);
			tempCard.transform.localScale = new Vector3(1f, 1f, 1f);
			FullCardDisplay disp = tempCard.GetComponent<FullCardDisplay>();
			// Deck number -1 is passed here, whereas deck cards get UserData.mainDeckNum.
			disp.initialize_unit_card(cardListReference[i].tankData, -1, cardListReference[i].i_cardRef);

            tempCard.GetComponent<SmallCardEquip>().initialize_card_equip(cardListReference[i], this, cardSelected);
        }
		scrollbar.SetActive(true);
		tankReservesCount.text = "Reserves: " + UserData.tankList.Count + "/50";
	}

	// Method to add a card to your current deck
	public void add_card(CardStorageEntry cardToEquip)
	{
        // Filled slot: swap, putting the new tank in the deck and the replaced tank at the reserve
        // index it came from. Empty slot: append it and remove it from reserves, so i_cardRef must
        // still index tankList.
        if (selectedSlot < UserData.generals[UserData.mainDeckNum].equippedSaveData.Count)
        {
            UserData.TankSaveData tempTank = UserData.generals[UserData.mainDeckNum].equippedSaveData[selectedSlot];
            UserData.generals[UserData.mainDeckNum].equippedSaveData[selectedSlot] = cardToEquip.tankData;
            UserData.tankList[cardToEquip.i_cardRef] = tempTank;
        }
        else
        {
            UserData.generals[UserData.mainDeckNum].equippedSaveData.Add(cardToEquip.tankData);
            UserData.tankList.RemoveAt(cardToEquip.i_cardRef);
        }

        // Saves before rebuilding; the rebuilt view reads the same UserData lists.
        AmazonCognitoServices.SavePlayerData(true);
		initialize_deck_view();
	}

	// Method to remove a card from your deck
	public void remove_card()
	{
        // Moves the selected tank to the end of the reserves; later deck slots shift down by one.
        UserData.tankList.Add(UserData.generals[UserData.mainDeckNum].equippedSaveData[selectedSlot]);
        UserData.generals[UserData.mainDeckNum].equippedSaveData.RemoveAt(selectedSlot);
		initialize_deck_view();
	}

	// Method to repair a card
	public void repair_selected_card()
	{
		selectedCard.GetComponent<SmallCardEquip>().repair_card();
	}

	// Method to bring up tank details
	public void initialize_tank_window()
	{
		tankDetailWindow.gameObject.SetActive(true);
		tankDetailWindow.initialize_window(UserData.mainDeckNum, selectedSlot);
	}

	public void back_button_handler()
	{
        Debug.Log("uiState is " + uiState);
        if (uiState == 0)
        {
            sceneSwapperAcc.switch_to_ov_screen();
        }
        else if (uiState == 3)
        {
            initialize_deck_view();
        }
	}

	public void reinitialize_current_screen()
	{
		// Rebuilds whichever view deckWindow marks as shown; the reserve list comes back with
		// cardSelected false.
		if (deckWindow)
		{
			initialize_deck_view();
		}
		else
		{
			initialize_list_view(false);
		}
	}

	public void raise_unit_level()
	{
		// Acts on generals[0]: the general and each equipped tank go up one level, capped at
		// GameData.MAXLEVEL, and each changed copy is assigned back into its list.
		UserData.GeneralData genData = UserData.generals[0];
		genData.level++;
		if (genData.level > GameData.MAXLEVEL)
		{
			genData.level = GameData.MAXLEVEL;
		}
		int i = genData.equippedSaveData.Count;
		// i-- > 0 walks indices from Count-1 down to 0; with no equipped cards the body never
		// runs.
		while (i-- > 0)
		{
			UserData.TankSaveData tankData = genData.equippedSaveData[i];
			tankData.level++;
			if (tankData.level > GameData.MAXLEVEL)
			{
				tankData.level = GameData.MAXLEVEL;
			}
			genData.equippedSaveData[i] = tankData;
		}
		UserData.generals[0] = genData;
		initialize_deck_view();
	}

	public void decrease_unit_level()
	{
		// Mirrors raise_unit_level with a floor of 1, so a tank at level 1 stays at 1.
		UserData.GeneralData genData = UserData.generals[0];
		genData.level--;
		if (genData.level < 1)
		{
			genData.level = 1;
		}
		int i = genData.equippedSaveData.Count;
		while (i-- > 0)
		{
			UserData.TankSaveData tankData = genData.equippedSaveData[i];
			tankData.level--;
			if (tankData.level < 1)
			{
				tankData.level = 1;
			}
			genData.equippedSaveData[i] = tankData;
		}
		UserData.generals[0] = genData;
		initialize_deck_view();
	}

	private void Start()
	{
		// The deck view is what the screen shows first on load.
		initialize_deck_view();
	}

}
