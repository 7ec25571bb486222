using UnityEngine;

//Marks the result screen's scene cleaner (CombatResultScreen.sceneCleaner).
public class CleanUpScene : MonoBehaviour
{
}
