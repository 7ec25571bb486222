using UnityEngine;
using System.Collections.Generic;

//A drop table: get_drop picks one unit or item ID, each entry as likely as its weight.
public class CombatDrop : MonoBehaviour
{
    [System.Serializable]
    public struct DropEntry
    {
        public string dropID;
        public int dropWeight;
    }

    public List<DropEntry> dropTable = new List<DropEntry>();

    public string get_drop()
    {
        int totalWeight = 0;
        for (int i = 0; i < dropTable.Count; i++)
        {
            totalWeight += dropTable[i].dropWeight;
        }
        int roll = Random.Range(0, totalWeight);
        for (int i = 0; i < dropTable.Count; i++)
        {
            if (roll < dropTable[i].dropWeight)
            {
                return dropTable[i].dropID;
            }
            roll -= dropTable[i].dropWeight;
        }
        return "";
    }
}
