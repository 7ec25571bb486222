/*
 * Shows one page of the leaderboard, four entries per page. On enable it goes back to the first
 * page and starts a coroutine. The coroutine requests entries from offset page*4 and waits each
 * frame for the server reply string. It then parses the userData array into player records and
 * fills the four slots under slotHolder, creating them from the prefab on first use. Last, it
 * updates the page label and arrow buttons. The flip methods change the page number and run the
 * same fetch again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using SimpleJSON;

public class PVELB_RankDisplay : MonoBehaviour
{
	private int curPageNum;

	public GameObject rankSlotPrefab;
	public GameObject slotHolder;
	public GameObject flipRightButton;
	public GameObject flipLeftButton;
	public TextMeshProUGUI pageDisplay;

	void OnEnable()
	{
		curPageNum = 0;
		StartCoroutine(get_player_rank());
	}

	IEnumerator get_player_rank()
	{
		// The offset is four entries per page, e.g. curPageNum 2 requests from entry 8.
		WCFServerConnection.PVELB_GetPlayerRankData(curPageNum * 4);
		// Polls once per frame, so the parsing below only runs after the reply field has been set.
		while(WCFServerConnection.PVELB_rankRetDat == null)
		{
			yield return null;
		}

		JSONNode jsonDat = JSON.Parse(WCFServerConnection.PVELB_rankRetDat);

		List<PVELB_UIController.PVELB_PlayerData> playerData = new List<PVELB_UIController.PVELB_PlayerData>();

		int ctr = 0;
		// Reads records until an index has no userName, so the count of returned entries decides
		// how many slots are shown below.
		while(jsonDat["userData"][ctr]["userName"] != null)
		{
			PVELB_UIController.PVELB_PlayerData tempPlayerData = new PVELB_UIController.PVELB_PlayerData();

			tempPlayerData.userName = jsonDat["userData"][ctr]["userName"].Value;
			tempPlayerData.tankID = jsonDat["userData"][ctr]["tankID"].Value;
			tempPlayerData.tankLevel = jsonDat["userData"][ctr]["tankLevel"].AsInt;
			tempPlayerData.userPt = jsonDat["userData"][ctr]["userPt"].AsInt;
			tempPlayerData.userRank = jsonDat["userData"][ctr]["userRank"].AsInt;
			tempPlayerData.curPlayerProgress = jsonDat["userData"][ctr]["curPlayerProgress"].AsInt;
			tempPlayerData.userPercentile = jsonDat["userData"][ctr]["userPercentile"].AsInt;

			playerData.Add(tempPlayerData);
			ctr++;
		}

		Debug.Log("Returned player count: " + playerData.Count);

		// With no children yet, four slots are built. Later calls reuse children 0 to 3 by index,
		// which needs those four slots to exist.
		if(slotHolder.transform.childCount == 0)
		{
			for(int ctr2 = 0; ctr2 < 4; ctr2++)
			{
				GameObject tempSlot = Instantiate(rankSlotPrefab);
				tempSlot.transform.SetParent(slotHolder.transform);
				// Resets scale after reparenting so the slot takes the holder's scale instead of
				// keeping its old world scale.
				tempSlot.transform.localScale = new Vector3(1f, 1f, 1f);

				if(ctr2 < playerData.Count)
				{
					tempSlot.GetComponent<PVELB_RankSlot>().initialize_rank_slot(playerData[ctr2]);
				}else{
					// Slots past the returned count stay hidden, e.g. 3 entries leave the fourth
					// slot inactive.
					tempSlot.gameObject.SetActive(false);
				}
			}
		}else{
			for(int ctr2 = 0; ctr2 < 4; ctr2++)
			{
				GameObject tempSlot = slotHolder.transform.GetChild(ctr2).gameObject;

				if(ctr2 < playerData.Count)
				{
					tempSlot.gameObject.SetActive(true);
					tempSlot.GetComponent<PVELB_RankSlot>().initialize_rank_slot(playerData[ctr2]);
				}else{
					tempSlot.gameObject.SetActive(false);
				}
			}
		}

		check_button();
	}

	void check_button()
	{
		// Shows a 1-based page over a fixed total of 20, e.g. curPageNum 0 shows "1/20".
		pageDisplay.text = (curPageNum + 1).ToString() + "/" + 20;

		if(curPageNum == 0)
		{
			flipLeftButton.gameObject.SetActive(false);
		}else{
			flipLeftButton.gameObject.SetActive(true);
		}

		// Page 19 is the last of the 20 zero-based pages, so the right arrow is hidden there.
		if(curPageNum == 19)
		{
			flipRightButton.gameObject.SetActive(false);
		}else{
			flipRightButton.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// There is no bounds check here; the page range is kept only by check_button hiding the arrows
	/// at pages 0 and 19.
	/// </summary>
	public void page_flip_left()
	{
		curPageNum--;
		StartCoroutine(get_player_rank());
	}

	public void page_flip_right()
	{
		curPageNum++;
		StartCoroutine(get_player_rank());
	}
}
