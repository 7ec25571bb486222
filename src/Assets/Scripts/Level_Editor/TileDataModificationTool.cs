/*
 * Converts every tile prefab under Resources/MapTileData from holding CombatData references to
 * holding only their names, and returns the loaded objects.
 */
using UnityEngine;
using System.Collections.Generic;

public class TileDataModifierTool : MonoBehaviour
{
    public Object [] convert_all_tile_data()
    {
        Object[] tempObjLoad = Resources.LoadAll("MapTileData");
        for (int i = 0; i < tempObjLoad.Length; i += 1)
        {
            convert_tile_combat_data(((GameObject)(tempObjLoad[i])).GetComponent<TileData>());
        }
        return tempObjLoad;
    }
    void convert_tile_combat_data(TileData tileObj)
    {
        // Tiles already converted have null combatData and are skipped, so a second run keeps the
        // name list. Clearing the references afterward is what marks a tile as done.
        if (tileObj.combatData != null)
        {
            tileObj.combatDataNameList = new List<string>();
            for (int i = 0; i < tileObj.combatData.Count; i+= 1)
            {
                tileObj.combatDataNameList.Add(tileObj.combatData[i].name);
            }
            tileObj.combatData = null;
        }
    }
    
}
