using UnityEngine;

//The factory's construction window; the kind of build is saved in UserData.factorySlots (as an int).
public class ConstructionWindow : MonoBehaviour
{
    //Regular and advanced builds (GameData REGBUILD_* and ADVBUILD_* costs)
    public enum ConstructionType { REGULAR, ADVANCED }
}
