using UnityEngine;
using UnityEngine.UI;

//The battle canvas's parts that CombatInitializer hands to the player's and the AI's logic.
public class CanvasBattleLibrary : MonoBehaviour
{
    [System.Serializable]
    public struct PlayerCanvasInfo
    {
        public GeneralStatusWindow generalStatus;
        public Image generalImage;
        public PlayerInfoDisplay playerInfo;
    }

    public PlayerCanvasInfo p1Info;
    public PlayerCanvasInfo p3Info;
    public GeneralAbilityUse abilitySlot0;
    public GeneralAbilityUse abilitySlot1;
    public GameObject cardSpawnPos;
}
