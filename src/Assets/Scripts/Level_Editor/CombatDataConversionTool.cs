/*
 * Gathers the CombatData component of every prefab under Resources/CombatData, first from Tutorial
 * and then from Zone 1 to Zone 9, into one array in that folder order.
 */
using UnityEngine;
using System.Collections.Generic;

public class CombatDataConversionTool : MonoBehaviour {
    public CombatData [] update_map_name_storage()
    {
        List<CombatData> combatDataStore = new List<CombatData>();
        // Resources.LoadAll returns an empty array for a folder with nothing in it, so such a
        // folder adds nothing. A loaded object that is not a GameObject makes the cast throw, and
        // a GameObject without CombatData adds a null entry.
        Object [] tempObjStore = Resources.LoadAll("CombatData/Tutorial");
        for (int i = 0; i < tempObjStore.Length; i += 1)
        {
            combatDataStore.Add(((GameObject)(tempObjStore[i])).GetComponent<CombatData>());
        }
        tempObjStore = Resources.LoadAll("CombatData/Zone 1");
        for (int i = 0; i < tempObjStore.Length; i += 1)
        {
            combatDataStore.Add(((GameObject)(tempObjStore[i])).GetComponent<CombatData>());
        }
        tempObjStore = Resources.LoadAll("CombatData/Zone 2");
        for (int i = 0; i < tempObjStore.Length; i += 1)
        {
            combatDataStore.Add(((GameObject)(tempObjStore[i])).GetComponent<CombatData>());
        }
        tempObjStore = Resources.LoadAll("CombatData/Zone 3");
        for (int i = 0; i < tempObjStore.Length; i += 1)
        {
            combatDataStore.Add(((GameObject)(tempObjStore[i])).GetComponent<CombatData>());
        }
        tempObjStore = Resources.LoadAll("CombatData/Zone 4");
        for (int i = 0; i < tempObjStore.Length; i += 1)
        {
            combatDataStore.Add(((GameObject)(tempObjStore[i])).GetComponent<CombatData>());
        }
        tempObjStore = Resources.LoadAll("CombatData/Zone 5");
        for (int i = 0; i < tempObjStore.Length; i += 1)
        {
            combatDataStore.Add(((GameObject)(tempObjStore[i])).GetComponent<CombatData>());
        }
        tempObjStore = Resources.LoadAll("CombatData/Zone 6");
        for (int i = 0; i < tempObjStore.Length; i += 1)
        {
            combatDataStore.Add(((GameObject)(tempObjStore[i])).GetComponent<CombatData>());
        }
        tempObjStore = Resources.LoadAll("CombatData/Zone 7");
        for (int i = 0; i < tempObjStore.Length; i += 1)
        {
            combatDataStore.Add(((GameObject)(tempObjStore[i])).GetComponent<CombatData>());
        }
        tempObjStore = Resources.LoadAll("CombatData/Zone 8");
        for (int i = 0; i < tempObjStore.Length; i += 1)
        {
            combatDataStore.Add(((GameObject)(tempObjStore[i])).GetComponent<CombatData>());
        }
        tempObjStore = Resources.LoadAll("CombatData/Zone 9");
        for (int i = 0; i < tempObjStore.Length; i += 1)
        {
            combatDataStore.Add(((GameObject)(tempObjStore[i])).GetComponent<CombatData>());
        }

        // Within a folder, entries keep whatever order LoadAll returned them in.
        return combatDataStore.ToArray();
    }
}
