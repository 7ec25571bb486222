using UnityEngine;

//Sets up automatic test battles: CombatInitializer then loads this battle prefab, map and enemy deck instead of the bundles'.
public class AutomatedBattleTester : MonoBehaviour
{
    public static GameObject battleData;
    public static GameObject combatMap;

    public GameObject battlePrefab;
    public GameObject mapPrefab;
    public DeckData enemyDeck;

    void Awake()
    {
        battleData = battlePrefab;
        combatMap = mapPrefab;
        CombatInitializer.testDeck = enemyDeck;
        CombatInitializer.autoTestMode = true;
    }
}
