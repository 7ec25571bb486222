/*
 * OnEnable asks the network manager for the list, and display_tanks fills the slots from the
 * reply. buy_tank sends a purchase, and purchase_done applies the cost and the new tank locally
 * and then requests the list again, which redraws every slot. The slot arrays run in parallel,
 * indexed by slot number.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using SimpleJSON;

// The research lab's shelf, enabled by ResearchLabNetworkManager once it is registered: the day's tanks from the
// server, one per slot, each bought once with blueprints; a slot's info button opens ResearchLabCardInfo.
public class ResearchLabInitializer : MonoBehaviour
{
    public ResearchLabCardInfo cardInfo;
    public GameObject[] slotObjects;
    public TextMeshProUGUI[] slotNames;
    public Image[] slotPortraits;
    public TextMeshProUGUI[] slotCosts;
    public Button[] buyButtons;
    public TextMeshProUGUI blueprintCount;

    /// <summary>
    /// These arrays are filled by display_tanks; entries for hidden slots stay null or 0.
    /// </summary>
    string[] slotTankIDs;
    int[] slotCostValues;

    void OnEnable()
    {
        ResearchLabNetworkManager.CurrentManager.GetBluePrintPlayerInfo(display_tanks);
    }

    void display_tanks(JSONNode response)
    {
        // Set before the success check so the transition doors open even when the request fails.
        UIScreenSwapper.loadingComplete = true;
        if (!response["success"].AsBool)
        {
            Debug.Log("Research lab list failed: " + response["resultMsg"].Value);
            return;
        }

        JSONArray tanks = response["resultMsg"]["tanks"].AsArray;
        slotTankIDs = new string[slotObjects.Length];
        slotCostValues = new int[slotObjects.Length];
        for (int i = 0; i < slotObjects.Length; i++)
        {
            // Slots beyond the number of tanks sent are hidden, and tanks beyond the number of
            // slots are not shown.
            bool used = i < tanks.Count;
            slotObjects[i].SetActive(used);
            if (!used)
            {
                continue;
            }
            slotTankIDs[i] = tanks[i]["tankID"].Value;
            slotCostValues[i] = tanks[i]["cost"].AsInt;
            UnitData unitData = UnitDictionary.unitDictionaryRef.get_unit_data(slotTankIDs[i]);
            slotNames[i].text = unitData.myData.unitName;
            slotPortraits[i].sprite = unitData.TankCardSprite;
            slotCosts[i].text = tanks[i]["purchased"].AsBool ? "Sold" : slotCostValues[i].ToString();
            // The button is enabled only when the tank is unsold and affordable; with 30
            // blueprints and a cost of 50 it stays disabled.
            buyButtons[i].interactable = !tanks[i]["purchased"].AsBool && UserData.blueprint.curResourceCount >= slotCostValues[i];
        }
        blueprintCount.text = UserData.blueprint.curResourceCount.ToString();
    }

    public void show_tank_info(int slot)
    {
        // Expects a slot filled by the last display_tanks; a hidden slot has no tank ID.
        cardInfo.Init(UnitDictionary.unitDictionaryRef.get_unit_data(slotTankIDs[slot]));
    }

    public void buy_tank(int slot)
    {
        // Repeats the affordability rule of the buy button in case the count changed after the
        // list was drawn.
        if (UserData.blueprint.curResourceCount < slotCostValues[slot])
        {
            Debug.Log("Not enough blueprints for " + slotTankIDs[slot]);
            return;
        }
        // Disabled before the request so repeated presses send only one purchase; the refreshed
        // list sets it again.
        buyButtons[slot].interactable = false;
        ResearchLabNetworkManager.CurrentManager.PurchaseCharacter(purchase_done, slot);
    }

    void purchase_done(JSONNode response)
    {
        if (response["success"].AsBool)
        {
            // The amount taken off is the cost in the server's reply, not the cost shown in the
            // slot.
            UserData.add_resource(UserData.ResourceType.BLUEPRINT, -response["resultMsg"]["cost"].AsInt);
            UserData.add_tank_to_collection(UserData.create_new_tank(response["resultMsg"]["tankID"].Value, 1), false, true, true);
        }
        else
        {
            Debug.Log("Research lab purchase failed: " + response["resultMsg"].Value);
        }
        // The list is reloaded after success or failure, so the costs, buttons and blueprint count
        // match the server again.
        ResearchLabNetworkManager.CurrentManager.GetBluePrintPlayerInfo(display_tanks);
    }
}
