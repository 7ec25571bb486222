using UnityEngine;
using System.Collections.Generic;

// A map tile: the battles of one place (CombatData names, loaded by BriefingScreen). Its object's name is its map ID
// in UserData.tileClearList. Selecting it (TileController) opens the briefing at the player's progress on it, its
// battles costing oilCost. A tile with a resource collector (ResourceData) fills it from UserData.tileResources.
public class TileData : MonoBehaviour
{
    public string tileName;
    public int tileChapter;
    public int oilCost;
    public ResourceData.ResourceType resourceType = ResourceData.ResourceType.NONE;
    public List<string> combatDataNameList;
    public List<CombatData> combatData;
    public BriefingScreen briefingScreen;

    void Start()
    {
        ResourceData collector = GetComponentInChildren<ResourceData>();
        if (collector == null)
        {
            return;
        }
        int index = UserData.tileResources.FindIndex(x => x.tileName == name);
        if (index < 0)   //a new collector starts filling now
        {
            CustomTimer fill = new CustomTimer(System.DateTime.UtcNow, System.DateTime.UtcNow.AddHours(8));
            UserData.tileResources.Add(new UserData.TileResourceGain { tileName = name, startTime = fill.TimeStart, endTime = fill.TimeEnd });
            index = UserData.tileResources.Count - 1;
        }
        collector.initialize_fill_progress(UserData.tileResources[index], index, resourceType);
    }

    public void select_tile()
    {
        UserData.initialize_tile_clear_dictionary();
        UserData.save_new_tile(name);
        GameData.curTileID = name;
        GameData.resourceToUse = oilCost;
        int progress = UserData.tileClearList.Find(x => x.mapID == name).clearProgress;
        briefingScreen.initialize_briefing_screen(this, progress, tileName);
    }
}
