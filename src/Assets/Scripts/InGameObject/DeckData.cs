using System;
using System.Collections.Generic;
using UnityEngine;

//A deck prefab: a general, its level and the units it brings (the starting deck, the decks of battles).
public class DeckData : MonoBehaviour
{
    [Serializable]
    public struct UnitEntry
    {
        public string unitID;
        public int unitCount;
    }

    [Serializable]
    public struct DeckInfo
    {
        public string genName;
        public int genLevel;
        public List<UnitEntry> unitIDList;
    }

    public DeckInfo modifiedDeckData;
    public int maxTankCost;
    public List<AIAbilityUse.AbilityCondition> generalAbilityUse;
}
