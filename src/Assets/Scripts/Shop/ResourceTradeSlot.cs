/*
 * Sells one resource for another: confirm_window checks that the player holds enough of the input
 * resource, then shows a confirmation popup built from a ResourceTradeWarning instance, and
 * make_trade or cancel_trade runs as that popup's callback.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ResourceTradeSlot : MonoBehaviour {

	public UserData.ResourceType from; //in
	public int inAmt;

	public UserData.ResourceType to; //out
	public int outAmt;

    public GameObject confirmationMessage;

    private GameObject confirmationRef;   

	bool check_trade_valid() {
		switch (from) {
		case UserData.ResourceType.OIL:
			return UserData.oil.curResourceCount >= inAmt;
		case UserData.ResourceType.METAL:
			return UserData.metal.curResourceCount >= inAmt;
		case UserData.ResourceType.CURRENCY:
			return UserData.currency.curResourceCount >= inAmt;
        case UserData.ResourceType.SUPPLY:
            // SUPPLY is backed by the cores counter.
            return UserData.cores.curResourceCount >= inAmt;
        case UserData.ResourceType.BLUEPRINT:
            return UserData.blueprint.curResourceCount >= inAmt;
                default:
				break;
		}
		// Types without a case count as unaffordable.
		return false;
	}

	public void confirm_window() {

		if (check_trade_valid() == false) {
			PopupManager.CurrentInstance.DisplayPopup("You don't have enough " + from.ToString() + " to make that purchase");
			return;
		}
        confirmationRef = Instantiate(confirmationMessage);
        confirmationRef.GetComponent<ResourceTradeWarning>().Init(from, inAmt, to, outAmt);

        // The instantiated warning becomes the popup body, and both callbacks destroy it.
        PopupManager.CurrentInstance.DisplayPopup(" ", make_trade, cancel_trade, confirmationRef);
	}

	void cancel_trade() {
        Destroy(confirmationRef);
	}

	void make_trade() {

        if (to == UserData.ResourceType.OIL)
        {
            ArmorBlitzAnalytics.send_custom_event_analytics("CoreSpendEvent", "buy_oil_event", "x" + outAmt + " oil");
        }
        else if(to == UserData.ResourceType.CURRENCY)
        {
            ArmorBlitzAnalytics.send_custom_event_analytics("CoreSpendEvent", "buy_currency_event", "x" + outAmt + " currency");
        }
        // Applies the trade as two signed changes, e.g. inAmt 10 and outAmt 5 remove 10 of the
        // from resource and add 5 of the to resource, then saves the player data.
        UserData.add_resource(from, -inAmt, true);
		UserData.add_resource(to, outAmt, true);
        AmazonCognitoServices.SavePlayerData(true);
        Destroy(confirmationRef);
    }
}
