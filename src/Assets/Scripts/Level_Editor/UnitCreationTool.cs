/*
 * Editor-side store of units grouped by type and then by tier, plus a counter used to mint
 * zero-padded unit IDs. Each Custom*Tracker struct pairs a value with a flag that tells whether it
 * overrides the unit data.
 */
using UnityEngine;
using System.Collections.Generic;


public class UnitCreationTool : MonoBehaviour {
    [System.Serializable]
    public struct UnitIDNameRef
    {
        public string unitID;
        public string unitName;
        public UnitData unitData;
    }
    [System.Serializable]
    public struct UnitTierList
    {
        public string description;
        public List<UnitIDNameRef> unitList;
    }
    [System.Serializable]
    public struct UnitTypeList
    {
        public string description;
        public List<UnitTierList> unitTierRef;
    }

    public List<UnitTypeList> unitStorageStruct;
    /// <summary>
    /// Read by get_unit_id to form the numeric part of the ID; nothing in this class increments it.
    /// </summary>
    public int curUnitCounter;
    public UnitData selectedUnitData;
    public GameObject emptyUnitPrefab;
    /// <summary>
    /// Overridable Unit data
    /// </summary>
    [System.Serializable]
    public struct CustomFloatTracker
    {
        public bool valueModified;
        public float value;
    }
    [System.Serializable]
    public struct CustomIntTracker
    {
        public bool valueModified;
        public int value;
    }
    [System.Serializable]
    public struct CustomSpriteTracker
    {
        public bool valueModified;
        public Sprite value;
    }
    [System.Serializable]
    public struct CustomStringTracker
    {
        public bool valueModified;
        public string value;
    }
    #region Private Functions
    /// <summary>
    /// Unlike the helper in GameObjectIDHolder, this one counts 0 as one digit. It logs each step
    /// of the division and the final count.
    /// </summary>
    private int get_num_of_digits(int num)
    {

        int count = 0;
        if (num == 0)
        {
            return 1;
        }
        while(num != 0)
        {

            num /= 10;
            count += 1;
            Debug.Log(num);
        }
        Debug.Log(count);
        return count;
    }
    #endregion
    #region Public Functions

    /// <summary>
    /// Pads the counter to eight digits after the T: 42 has 2 digits, so six zeros give T00000042.
    /// A counter with more than eight digits gets no padding.
    /// </summary>
    public string get_unit_id()
    {
        string currentPrefix = "T";

        // Assign zeroes in between
        for(int i = 0; i < 8 - get_num_of_digits(curUnitCounter); i += 1)
        {
            currentPrefix += "0";
        }
        //Assign the unit ID number
        if (curUnitCounter != 0)
        {
            currentPrefix += curUnitCounter;
        }
        return currentPrefix;
    }
    #endregion
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
