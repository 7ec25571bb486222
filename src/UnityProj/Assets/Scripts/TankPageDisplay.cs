/*
 * Shows the player's tanks from UserData.tankList one page at a time, with cardsPerPage cards per
 * page, and builds the cards over several frames. Each display_list call clears the grid, clamps
 * the page number, picks the page's entries, starts create_cards and refreshes the page label and
 * flip buttons. The page flip methods move curPageNum and redraw, passing selectedCard along when
 * it is not -1 so that the selected tank stays out of the list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;

public class TankPageDisplay : CardManageWindow {
	bool initialized = false;
	public delegate void InitializationCB(GameObject card);
	public int cardsPerPage = 15;
	int curPageNum = 0;
	public GameObject smallCardPrefab;
	public GameObject gridRef;
	public GameObject leftFlipButton;
	public GameObject rightFlipButton;
	public TextMeshProUGUI tankReservesCount;
	public TextMeshProUGUI pageNumber;
	/// <summary>
	/// Called with each newly built card so the caller can attach its own behaviour; it may be
	/// null.
	/// </summary>
	InitializationCB cardInitCB;
	int selectedCard = 0;
	int maxPages = 0;
	public void PageFlipLeft()
	{
		curPageNum--;
		if (selectedCard == -1)
		{
			display_list();
		}
		else
		{
			display_list(selectedCard);
		}
	}
	public void PageFlipRight()
	{
		curPageNum++;
		if (selectedCard == -1)
		{
			display_list();
		}
		else
		{
			display_list(selectedCard);
		}
	}
	public void initialize_tank_page(InitializationCB cardCB)
	{
		if (!initialized)
		{
			initialized = true;
			cardInitCB = cardCB;
			display_list();
			selectedCard = -1;
		}
		else
		{
			Debug.Log("Already initialized tank list");
		}
	}

	public void initialize_tank_page(InitializationCB cardCB, int selectedTank)
	{
		if (!initialized)
		{
			selectedCard = selectedTank;
			initialized = true;
			cardInitCB = cardCB;
			display_list(selectedTank);
		}
		else
		{
			Debug.Log("Already initialized tank list");
		}
	}

	public void display_list(int selection)
	{
		clear_windows();
		// For example, 32 tanks give 3 pages (indices 0 to 2), and any later page number is pulled
		// back to 2.
		maxPages = Mathf.CeilToInt((float)UserData.tankList.Count / (float)cardsPerPage);
		if (curPageNum >= (maxPages - 1))
		{
			curPageNum = maxPages - 1;
		}

		int startCounter = curPageNum * cardsPerPage;
		List<CardStorageEntry> listRef = new List<CardStorageEntry>();
		if (sortOption == -1)
		{
			for (int ctr = 0; (startCounter < UserData.tankList.Count) && (ctr < cardsPerPage); startCounter++, ctr++)
			{
				// The selected tank is skipped and ctr is stepped back so the page still fills:
				// with selection 3 on page 0, the cards are indices 0 to 2 and 4 to 15.
				if (startCounter != selection)
				{
					CardStorageEntry tempEntry = new CardManageWindow.CardStorageEntry();
					tempEntry.i_cardRef = startCounter;
					tempEntry.tankData = UserData.tankList[startCounter];
					listRef.Add(tempEntry);
				}
				else
				{
					ctr--;
				}
			}
		}
		else
		{
			// With a sort active, the whole tank list goes to sort_card_list; the page start
			// computed above is not passed in.
			listRef = sort_card_list(UserData.tankList, sortOption);
		}
		StartCoroutine(create_cards(listRef));
		update_activity();
	}
	public void display_list()
	{
		clear_windows();
		maxPages = Mathf.CeilToInt((float)UserData.tankList.Count / (float)cardsPerPage);
		if (curPageNum >= (maxPages - 1))
		{
			curPageNum = maxPages - 1;
		}
		// An empty list gives maxPages 0, so the clamp above leaves -1; this step brings it back
		// to page 0.
		if (curPageNum < 0)
		{
			curPageNum = 0;
		}
		int startCounter = curPageNum * cardsPerPage;
		List<CardStorageEntry> listRef = new List<CardStorageEntry>();
		if (sortOption == -1)
		{
			Debug.Log(startCounter + "Tanklist count " + UserData.tankList.Count);
			for (int ctr = 0; (startCounter < UserData.tankList.Count) && (ctr < cardsPerPage); startCounter++, ctr++)
			{
				CardStorageEntry tempEntry = new CardManageWindow.CardStorageEntry();
				tempEntry.i_cardRef = startCounter;
				tempEntry.tankData = UserData.tankList[startCounter];
				listRef.Add(tempEntry);
			}
		}
		else
		{
			listRef = sort_card_list(UserData.tankList, sortOption);
		}
		StartCoroutine(create_cards(listRef));
		update_activity();
	}

	IEnumerator create_cards(List<CardStorageEntry> cards)
	{
		int cardCtr = 0;
		while (cardCtr < cards.Count)
		{
			GameObject cardObj = GameObject.Instantiate(smallCardPrefab, Vector3.zero, Quaternion.identity);
			cardObj.transform.SetParent(gridRef.transform);
			// SetParent keeps the world scale by default, so the local scale is reset to 1 to
			// match the grid.
			cardObj.transform.localScale = new Vector3(1, 1, 1);
			var tempData = UnitDictionary.unitDictionaryRef.get_unit_data(cards[cardCtr].tankData.tankID);
			cardObj.GetComponent<SmallCardDisplay>().initialize_unit_card(tempData, cards[cardCtr].tankData.level, -1, cards[cardCtr].i_cardRef);
			cardObj.AddComponent<ObjectScalePopper>().start_pop();
			if (cardInitCB != null)
			{
				cardInitCB(cardObj);
			}
			cardCtr++;
			// One card is created per frame; because clear_windows stops this coroutine, cards
			// from an earlier call stop being added once a redraw starts.
			yield return new WaitForEndOfFrame();
		}
	}
	void update_activity()
	{
		if (tankReservesCount != null)
		{
			tankReservesCount.text = "Reserves: " + UserData.tankList.Count + "/" + UserData.maxCardLimit;
		}
		if (pageNumber != null)
		{
			pageNumber.text = "Page " + (curPageNum + 1) + "/" + maxPages;
		}
		leftFlipButton.SetActive(curPageNum > 0);
		// Shown only while tanks exist past this page: with 32 tanks, page index 1 gives 30 < 32
		// and shows the button, while page index 2 gives 45 and hides it.
		rightFlipButton.SetActive((((curPageNum + 1) * cardsPerPage) < UserData.tankList.Count));
	}

	public void clear_windows()
	{
		StopAllCoroutines();
		for (int ctr = 0; ctr < gridRef.transform.childCount; ctr++)
		{
			// Destroy takes effect at the end of the frame, so childCount does not shrink during
			// this loop and indexing by ctr reaches every child.
			GameObject.Destroy(gridRef.transform.GetChild(ctr).gameObject);
		}
		initialized = false;
	}
}
