/*
 * Fills one leaderboard row from a player record. It sets the name, the rank with an English
 * ordinal suffix and the score, and shows a small card of the player's tank looked up by ID in the
 * shared unit dictionary.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using SimpleJSON;

public class PVELB_RankSlot : MonoBehaviour
{
	public Text userNameDisplay;
	public TextMeshProUGUI rankDisplay;
	public TextMeshProUGUI scoreDisplay;
	public SmallCardDisplay charDisplay;

	public void initialize_rank_slot(PVELB_UIController.PVELB_PlayerData playerData)
	{
		userNameDisplay.text = playerData.userName;

		rankDisplay.text = playerData.userRank.ToString();
		// Ranks ending in 11, 12 or 13 take "th" even though their last digit is 1 to 3, e.g. 21
		// becomes 21st but 111 becomes 111th.
		if(playerData.userRank % 10 == 1 && playerData.userRank % 100 != 11)
		{
			rankDisplay.text += "st";
		}else if(playerData.userRank % 10 == 2 && playerData.userRank % 100 != 12)
		{
			rankDisplay.text += "nd";
		}else if(playerData.userRank % 10 == 3 && playerData.userRank % 100 != 13)
		{
			rankDisplay.text += "rd";
		}else{
			rankDisplay.text += "th";
		}

		scoreDisplay.text = playerData.userPt.ToString();

		UnitData tankData = UnitDictionary.unitDictionaryRef.get_unit_data(playerData.tankID);

		charDisplay.initialize_unit_card(tankData, playerData.tankLevel, -2, -2);
		charDisplay.enabled = false;
	}
}
