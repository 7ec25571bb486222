using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OVLoadingSequence : MonoBehaviour {

    public SceneObjectSwapperAccScript sceneSwapper;        //The accessory to load from

    public GameObject mainCanvas;       //The main hud canvas to load
    public Text loadingProgress;          //The text display to show the percent of loading complete (0-100)
    public Camera sceneCam;             //The camera to load

    public UnitDictionary unitDictionary;           //Unit dictionary

    public GeneralDictionary generalDictionary;     //General Dictionary to load most recent General sprites

    public GameObject optionsWindow;
    public GameObject resourceWindow;
    


    void Start ()
    {

    }
}
