/*
 * Totals the cost of instantly repairing every destroyed tank in the main deck, shows it in a
 * confirm window, and on confirmation charges it and marks those tanks intact. repair_all_card
 * must run before confirm_repair, because confirm_repair charges whatever totals the last call
 * stored. The two static cost methods can also be called on their own for a single tank.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class RepairAllCardButton : MonoBehaviour
{

    int totalCurrencyCost;
    int totalMetalCost;

    public GameObject repairConfirmWindow;
    public Button confirmRepairButton;
    public TextMeshProUGUI currencyResourceDisplay;
    public TextMeshProUGUI metalResourceDisplay;


    public static int get_repair_metal_cost (UnitData tankUnitData, UserData.TankSaveData tankSaveData)
    {
        if(AmazonCognitoServices.developerBuild == true) return 0;
        BaseUnitStat.UnitStats maxStat = tankUnitData.myData.unitScalingStat.get_scale_stat(tankSaveData.level);
        BaseUnitStat.UnitStats baseStat = tankUnitData.myData.unitScalingStat.get_scale_stat(GameData.MAXLEVEL);
        // Base cost is the unit's repair cost scaled by its hp at its current level relative to
        // its hp at GameData.MAXLEVEL. A unit with half the max-level hp pays half.
        int baseMetalCost = (int)(((float)maxStat.hp/(float)baseStat.hp) * tankUnitData.myData.repairCostMetal);
        System.TimeSpan finishTimeStruct = CustomTimer.convert_to_system_struct(tankSaveData.repairFinishedTime) - System.DateTime.UtcNow;
        // The base cost is the price of 600 remaining seconds and scales linearly with the time
        // left. For example, a base of 100 with 300 seconds left gives 100*300/600 = 50. Once the
        // finish time has passed, the seconds are negative and so is the result.
        return (int)(baseMetalCost * finishTimeStruct.TotalSeconds/600d);
    }

    public static int get_repair_currency_cost (UnitData tankUnitData, UserData.TankSaveData tankSaveData)
    {
        if(AmazonCognitoServices.developerBuild == true) return 0;
        BaseUnitStat.UnitStats maxStat = tankUnitData.myData.unitScalingStat.get_scale_stat(tankSaveData.level);
        BaseUnitStat.UnitStats baseStat = tankUnitData.myData.unitScalingStat.get_scale_stat(GameData.MAXLEVEL);
        int baseCurrencyCost = (int)(((float)maxStat.hp/(float)baseStat.hp) * tankUnitData.myData.repairCostCredit);
        System.TimeSpan finishTimeStruct = CustomTimer.convert_to_system_struct(tankSaveData.repairFinishedTime) - System.DateTime.UtcNow;
        return (int)(baseCurrencyCost * finishTimeStruct.TotalSeconds/600d);
    }

    public void repair_all_card ()
    {
        totalCurrencyCost = 0;
        totalMetalCost = 0;

        // Only tanks equipped in the main deck's general that are flagged destroyed count toward
        // the totals.
        for(int i = 0; i < UserData.generals[UserData.mainDeckNum].equippedSaveData.Count; i++)
        {
            if(UserData.generals[UserData.mainDeckNum].equippedSaveData[i].tankDestroyed == true)
            {
                UserData.TankSaveData tankSave = UserData.generals[UserData.mainDeckNum].equippedSaveData[i];
                UnitData tankRef = UnitDictionary.unitDictionaryRef.get_unit_data(tankSave.tankID);
                System.DateTime DT = CustomTimer.convert_to_system_struct(tankSave.repairFinishedTime);
                float secondsLeft = (float)(DT - System.DateTime.UtcNow).TotalSeconds;
                totalCurrencyCost += get_repair_currency_cost(tankRef, tankSave);
                totalMetalCost += get_repair_metal_cost(tankRef, tankSave);

            }
        }

        enable_repair_options();
    }

    void enable_repair_options ()
    {
        currencyResourceDisplay.text = "-" + totalCurrencyCost;
        metalResourceDisplay.text = "-" + totalMetalCost;

        if(UserData.currency.curResourceCount < totalCurrencyCost) currencyResourceDisplay.color = Color.red;
        else currencyResourceDisplay.color = Color.white;

        if(UserData.metal.curResourceCount < totalMetalCost) metalResourceDisplay.color = Color.red;
        else metalResourceDisplay.color = Color.white;

        // Confirm is disabled if either resource falls short. The matching display turns red so
        // the player can see which one.
        confirmRepairButton.interactable = (UserData.metal.curResourceCount < totalMetalCost ||
            UserData.currency.curResourceCount < totalCurrencyCost) ? false : true;

        repairConfirmWindow.SetActive(true);
    }

    public void confirm_repair ()
    {
        // Deducting all amount from resources
        UserData.metal.curResourceCount -= totalMetalCost;
        UserData.currency.curResourceCount -= totalCurrencyCost;

        for(int i = 0; i < UserData.generals[UserData.mainDeckNum].equippedSaveData.Count; i++)
        {
            if(UserData.generals[UserData.mainDeckNum].equippedSaveData[i].tankDestroyed == true)
            {
                UserData.TankSaveData tankSave = UserData.generals[UserData.mainDeckNum].equippedSaveData[i];
                tankSave.tankDestroyed = false;
                // The modified entry is stored back at the same index before the player data is
                // saved.
                UserData.generals[UserData.mainDeckNum].equippedSaveData[i] = tankSave;
            }
        }

        AmazonCognitoServices.SavePlayerData(true);
        repairConfirmWindow.SetActive(false);
    }
}
