/*
 * Lets the player spend Cores to raise the reserve card limit by expandAmt: press_button checks
 * the 150 cap and the Cores balance, asks for confirmation, and confirm_purchase deducts the cost,
 * saves and refreshes the reserves label.
 */
using UnityEngine;
using TMPro;

public class ExpandCollectionBtn : MonoBehaviour {

    public TextMeshProUGUI reservesText;
    public int expandAmt = 5;
    public int coreCost = 25;

    bool check_valid_cores()
    {
        // The cap is tested before the Cores balance, so at the cap only the cap message appears.
        if (UserData.maxCardLimit >= 150)
        {
            PopupManager.CurrentInstance.DisplayPopup("Maximum Reserve slots are 150.");
            return false;
        }else if(UserData.cores.curResourceCount < coreCost)
        {
            PopupManager.CurrentInstance.DisplayPopup("Expanding Reserves by " + expandAmt.ToString() 
                + " slots costs <color=red>" + coreCost.ToString() + " Cores</color>.");
            return false;
        }
        
        return true;
    }

    public void press_button()
    {
        if(check_valid_cores())
        {
            PopupManager.CurrentInstance.DisplayPopup("Do you want to expand your Reserves by " + expandAmt.ToString() + " slots for <color=red>" + coreCost.ToString() + " Cores</color>? (Max limit is 150)", confirm_purchase);
        }
    }

    void confirm_purchase()
    {
        // Cores are spent through the SUPPLY resource type.
        UserData.add_resource(UserData.ResourceType.SUPPLY, -coreCost, true);
        UserData.maxCardLimit += expandAmt;
        AmazonCognitoServices.SavePlayerData(true);   
        reservesText.text = "Reserves: " + UserData.tankList.Count + "/" + UserData.maxCardLimit;
    }

	// Use this for initialization
	void Start () {
        // Hides the button once the limit has reached 150.
        this.gameObject.SetActive(UserData.maxCardLimit < 150);
    }
}
