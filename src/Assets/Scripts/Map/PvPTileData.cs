using UnityEngine;

//Holds the necessary data to load assets for the PVP scene.
//Context derived from tile map scene, otherwise it will start to get complicated.
public class PvPTileData : MonoBehaviour {
    public BriefingScreen briefingScreen;
    public CombatData curCombatData;

    //Initialize pvp mode
    public void initialize_pvp_mode()
    {

    }
}
