using UnityEngine;

//The combat scene's data dictionaries, handed to both players' logic by CombatInitializer.
public class GameDataLibrary : MonoBehaviour
{
    public UnitDictionary unitDictionary;
    public GeneralDictionary genDictionary;
}
