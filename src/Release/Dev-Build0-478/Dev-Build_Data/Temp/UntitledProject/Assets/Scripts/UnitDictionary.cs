/*
 * Caches UnitData objects instantiated from asset-bundle prefabs and evicts the least recently
 * used one when the count exceeds maxUnitLoadLimit. get_unit_data and check_unit_exists move a
 * cache hit to the end of the list. On a miss they load the prefab, instantiate it under this
 * object and append it. Eviction destroys the front entry and releases its bundle resource.
 * Separately, Start builds an ID-to-summary lookup from the inspector list, which get_quick_info
 * reads without loading any prefab.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UnitDictionary : MonoBehaviour
{
    /// <summary>
    /// Set only when initialize_game_loading runs.
    /// </summary>
    public static UnitDictionary unitDictionaryRef;
    struct DictionarySlotObj
    {
        public string unitName;
        public UnitData unitData;
    }
    /// <summary>
    /// Ordered from least to most recently used; the last element is always the latest hit or load.
    /// </summary>
    private List<DictionarySlotObj> unitDictionary;
    public List<UnitData> unitDataList;
    public List<UnitDataMapper> unitDataMapper;
    private Dictionary<string, UnitDataMapper> unitDataDictionary;
    /// <summary>
    /// For example, the 31st loaded unit triggers eviction of the front entry.
    /// </summary>
    public static int maxUnitLoadLimit = 30;

    [Serializable]
    public struct UnitDataMapper
    {
        public string unitID;
        public string unitName;
        public string normalName;
        public int rarity;
        public UnitData.TankTypes tankType;
    }

    public UnitDataMapper get_quick_info(string unitID)
    {
        // The dictionary indexer throws for unknown IDs, and the dictionary is only filled in
        // Start.
        return unitDataDictionary[unitID];
    }

    // FIFO STYLE
    void unload_unit_data()
    {
        // Index 0 is the least recently touched entry. Its instance is destroyed before its bundle
        // resource is released by ID.
        string unitID = unitDictionary[0].unitName;
        Destroy(unitDictionary[0].unitData.gameObject);
        unitDictionary.RemoveAt(0);
        AssetBundleLoadManager.bundleManager.unload_resource_obj(unitID);   
    }


    public void initialize_dictionary()
    {
        unitDictionary = new List<DictionarySlotObj>();    
    }

    public UnitData get_unit_data(string unitID)
    {
        if (string.IsNullOrEmpty(unitID)){
            return null;
        }
        if (unitDictionary == null)
        {
            initialize_dictionary();
        }
        // A hit is moved to the end, which marks it as most recently used.
        int unitDictIndex = unitDictionary.FindIndex(x => x.unitName == unitID);
        if (unitDictIndex >= 0)
        {
            // Just for reordering for FIFO
            DictionarySlotObj temp = unitDictionary[unitDictIndex];
            unitDictionary.RemoveAt(unitDictIndex);
            unitDictionary.Add(temp);
            return unitDictionary[unitDictionary.Count - 1].unitData;
        } 
        else
        {
            // On a successful load the new entry is appended last. Eviction removes only index 0,
            // so the last entry is always the one just loaded or touched.
            if (check_unit_exists(unitID))
            {
                return unitDictionary[unitDictionary.Count - 1].unitData;
            } else
            {
                return null;
            }
        }
    }

    // Prewarm funcion to load quasi the unit if n/a at the time
    public bool check_unit_exists(string unitID)
    {
        // Expects unitDictionary to exist already; get_unit_data and initialize_game_loading
        // create it.
        int unitDictIndex = unitDictionary.FindIndex(x => x.unitName == unitID);
        if (unitDictIndex >= 0)
        {
            // Just for reordering for FIFO
            DictionarySlotObj temp = unitDictionary[unitDictIndex];
            unitDictionary.RemoveAt(unitDictIndex);
            unitDictionary.Add(temp);
            return true;
        } else 
        {
            GameObject unitPrefab = (GameObject)AssetBundleLoadManager.bundleManager.load_resource_obj(unitID,"Assets/Prefabs/InGameObject/UnitData/" + unitID, unitID);
            // A missing prefab returns false and leaves the cache unchanged.
            if (unitPrefab == null)
            {
                return false;
            }
            GameObject unitObj = Instantiate(unitPrefab);
            // Instantiate appends "(Clone)" to the name, so the prefab's name is restored here.
            unitObj.name = unitPrefab.name;
            unitObj.transform.parent = this.transform;
            unitDictionary.Add(new DictionarySlotObj() { unitName = unitID, unitData = unitObj.GetComponent<UnitData>() });
            // Eviction runs after the add, so the count briefly reaches limit + 1 and then drops
            // back to the limit.
            if (unitDictionary.Count > maxUnitLoadLimit)
            {
                unload_unit_data();
            }
            return true;
        }
    }


    public void initialize_game_loading()
    {
        if (unitDictionary == null)
        {
            initialize_dictionary();
        }
        unitDictionaryRef = this;
    }
	
    // Use this for initialization
	void Start () 
    {
        unitDataDictionary = new Dictionary<string, UnitDataMapper>();
        for (int i = 0; i < unitDataMapper.Count; i++)
        {
            // A repeated unitID overwrites the earlier entry, so the last mapper with that ID
            // wins.
            unitDataDictionary[unitDataMapper[i].unitID] = unitDataMapper[i];
        }
	}
	
}
