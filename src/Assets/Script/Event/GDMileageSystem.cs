/*
 * Keeps a static mileage point total that is read from and written to save JSON as a string. Every
 * frame the total drives a bar, a counter against 300 and two buttons. The stage 1 button unlocks
 * at 100 points and the stage 2 button at 300. The buttons request a drop from the UNIT5TIER
 * table. A regular drop costs 100 points and an exclusive drop costs 300, both deducted only when
 * the server reply succeeds. buttonPressed stops further requests until the pending callback
 * resets it.
 */
using CyviTec;
using SimpleJSON;
using System;
using UnityEngine;
using UnityEngine.UI;

public class GDMileageSystem : MonoBehaviour
{
    /// <summary>
    /// Static, so every instance shares one total and it persists across scenes until
    /// LoadMileageInfo overwrites it.
    /// </summary>
    private static int mileagePt = 0;

    public CustomBarModifier barDisplay;
    public Button stage1Btn;
    public Button stage2Btn;
    public Text mileageDisplay;

    bool buttonPressed = false;

    public static void LoadMileageInfo(JSONNode saveData)
    {
        // A missing or empty "mileagePt" entry resets the total to 0.
        if (!string.IsNullOrEmpty(saveData["mileagePt"]))
        {
            mileagePt = saveData["mileagePt"].AsInt;
        }
        else
        {
            mileagePt = 0;
        }
    }

    public static JSONNode SaveMileageInfo(JSONNode saveData)
    {
        saveData["mileagePt"] = mileagePt.ToString();

        return saveData;
    }

    public static void UpdateMileagePt(int amount)
    {
        mileagePt += amount;
    }

    /// <summary>
    /// Handles the exclusive drop. Success deducts 300 points and adds the tank, passing false as
    /// the second argument to add_tank_to_collection where the regular path passes true. Any
    /// failure shows the all-collected popup.
    /// </summary>
    void GetTankResponse(ServerResponseData response)
    {
        Debug.Log(response.GetJSONData().ToString());
        if (response.GetResponseResult())
        {
            UpdateMileagePt(-300);

            //Get the tank
            UserData.add_tank_to_collection(UserData.create_new_tank(response.GetJSONData()["resultMsg"]["itemReward"]["itemID"].Value, 1), false, true, true);
        }
        else
        {
            Debug.LogError (response.GetJSONData().ToString());
            PopupManager.CurrentInstance.DisplayPopup("All unit has been collected!");
        }

        // Reset on both branches so the buttons work again after any reply.
        buttonPressed = false;
    }

    /// <summary>
    /// Handles the regular drop. The same flow as GetTankResponse applies, but it deducts 100
    /// points and shows a generic error popup on failure.
    /// </summary>
    void GetTankResponseReg(ServerResponseData response)
    {
        Debug.Log(response.GetJSONData().ToString());
        if (response.GetResponseResult())
        {
            UpdateMileagePt(-100);

            //Get the tank
            UserData.add_tank_to_collection(UserData.create_new_tank(response.GetJSONData()["resultMsg"]["itemReward"]["itemID"].Value, 1), true, true, true);
        }
        else
        {
            Debug.LogError(response.GetJSONData().ToString());
            PopupManager.CurrentInstance.DisplayPopup("Error while retriving drop!");
        }

        buttonPressed = false;
    }

    /// <summary>
    /// Neither drop method checks the point total here. They depend on update_mileage making the
    /// button non-interactable below the cost.
    /// </summary>
    public void GetRegDrop()
    {
        if (!buttonPressed)
        {
            if (UserData.tankList.Count < UserData.maxCardLimit)
            {
                buttonPressed = true;
                JSONNode req = new JSONClass();
                // bool.ToString produces "False", so the flag is sent as text.
                req["exclusive"] = false.ToString();

                DropTableNetworkManager.CurInstance.HandleItemDropEvent("UNIT5TIER", req, GetTankResponseReg);
            }
            else
            {
                PopupManager.CurrentInstance.DisplayPopup("You reserve is full! Please make more space in your reserve");
            }
        }
    }

    public void GetExclusiveDrop()
    {
        if (!buttonPressed)
        {
            if (UserData.tankList.Count < UserData.maxCardLimit)
            {
                buttonPressed = true;
                JSONNode req = new JSONClass();
                req["exclusive"] = true.ToString();

                req["customList"] = true.ToString();

                // The SimpleJSON index -1 appends a new entry, so itemAcquired lists every id in
                // TankObtainedHistory in order.
                for (int i = 0; i < UserData.TankObtainedHistory.Count; ++i)
                {
                    req["itemAcquired"][-1]["itemID"] = UserData.TankObtainedHistory[i];
                }

                DropTableNetworkManager.CurInstance.HandleItemDropEvent("UNIT5TIER", req, GetTankResponse);
            }
            else
            {
                PopupManager.CurrentInstance.DisplayPopup("You reserve is full! Please make more space in your reserve");
            }
        }
    }

    /// <summary>
    /// The bar fraction is mileagePt / 300, so 150 points gives 0.5, and a total above 300 gives a
    /// fraction above 1.
    /// </summary>
    void update_mileage()
    {
        //Update UI
        barDisplay.update_bar(mileagePt / 300f);

        stage1Btn.interactable = (mileagePt >= 100);
        stage2Btn.interactable = (mileagePt >= 300);

        mileageDisplay.text = mileagePt.ToString() + "/300";
    }

    // Use this for initialization
    void Start ()
    {
    }
	
	// Update is called once per frame
	void Update ()
    {
        // The UI is refreshed every frame, so changes from callbacks or loading appear on the next
        // frame.
        update_mileage();
	}
}
