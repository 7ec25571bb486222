using UnityEngine;
using System.Collections.Generic;

// A map tile: the battles of one place (CombatData names, loaded by BriefingScreen). Its object's name is its map ID
// in UserData.tileClearList. Selecting it (TileController) opens the briefing at the player's progress on it.
public class TileData : MonoBehaviour
{
    public string tileName;
    public int tileChapter;
    public List<string> combatDataNameList;
    public List<CombatData> combatData;
    public BriefingScreen briefingScreen;

    public void select_tile()
    {
        UserData.initialize_tile_clear_dictionary();
        UserData.save_new_tile(name);
        GameData.curTileID = name;
        int progress = UserData.tileClearList.Find(x => x.mapID == name).clearProgress;
        briefingScreen.initialize_briefing_screen(this, progress, tileName);
    }
}
