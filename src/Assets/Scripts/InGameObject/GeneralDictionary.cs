using System.Collections.Generic;
using UnityEngine;

//Finds a general's data by ID. Each general comes in its own bundle named after the ID (General_USA in general_usa).
public class GeneralDictionary : MonoBehaviour
{
    public static GeneralDictionary genDictAcc;

    private Dictionary<string, GeneralData> generalDictionary = new Dictionary<string, GeneralData>();

    public GeneralData get_general_data(string generalID)
    {
        if (string.IsNullOrEmpty(generalID))
        {
            return null;
        }

        GeneralData data;
        if (!generalDictionary.TryGetValue(generalID, out data) || data == null) //not loaded yet, or its bundle was unloaded
        {
            GameObject generalObj = (GameObject)AssetBundleLoadManager.bundleManager.load_resource_obj(generalID, "Assets/Prefabs/InGameObject/GeneralData/" + generalID, generalID);
            data = generalObj != null ? generalObj.GetComponent<GeneralData>() : null;
            generalDictionary[generalID] = data;
        }

        //The charges bought for its abilities (AbilityBuyWindow), kept with the player's general in the save
        foreach (UserData.GeneralData general in UserData.generals)
        {
            if (data != null && general.generalID == generalID && general.abilityStorage != null)
            {
                foreach (UserData.GeneralAbilityStorageData charges in general.abilityStorage)
                {
                    BaseAbility ability = data.abilityList.Find(x => x.abilityID == charges.abilityID);
                    if (ability != null)
                    {
                        ability.abilityUseLimit = charges.currentChargeCount;
                    }
                }
            }
        }
        return data;
    }

    void Awake()
    {
        genDictAcc = this;
    }
}
