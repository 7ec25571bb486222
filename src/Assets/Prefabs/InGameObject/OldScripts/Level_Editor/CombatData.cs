/*
 * Per-map combat settings kept on a prefab: rewards, event IDs, a map sprite and the names of the
 * player and enemy decks. The PlayerDeck and EnemyDeck properties load the deck prefabs from the
 * "deckdata" asset bundle on first access, from a folder chosen by chapterNum, and cache them in
 * private fields so that later reads skip the load.
 */
using UnityEngine;

public class CombatData : MonoBehaviour {

    public string mapName;
    public int chapterNum;
    public int expGain;
    public int creditGain;
    public Sprite mapSprite;
    public string mapObjectName;
    public string mapPackageName;
    public CombatDrop dropData;
    public string currentBattleEventID;
    public string postBattleEventID;
    //Deck Directory Settings, these values should be modified in the inspector
    GameObject playerDeck;
    public string playerDeckName;
    [HideInInspector]
    public string deckFolderRef;
    GameObject enemyDeck;
    public string enemyDeckName;
    /// <summary>
    /// Two quadratic curves of level, and the map named INFINITE_LADDER uses the smaller one. For
    /// level 16, (16/1.6)^2 is 100, so the result is 100 + 288 + 100 = 488 on other maps and 10 +
    /// 16 + 100 = 126 on the ladder, truncated to int.
    /// </summary>
    public int GetEXP (int level)
    {
        if(mapName != "INFINITE_LADDER")
        return (int)(100 + (18f * level) + (Mathf.Pow(level/1.6f,2)));
        return (int)(10 + (1f * level) + (Mathf.Pow(level/1.6f,2)));
    }
    public GameObject PlayerDeck
    {
        get
        {
            if (playerDeck == null)
            {
                // For chapterNum 3 the folder is "Assets/Prefabs/InGameObject/DeckData/Zone 3
                // Decks", and playerDeckName picks the asset inside it.
                string deckNameref = "Zone " + chapterNum.ToString() + " Decks"; 
                playerDeck = (GameObject)(AssetBundleLoadManager.bundleManager.load_resource_obj("deckdata", "Assets/Prefabs/InGameObject/DeckData/" + deckNameref , playerDeckName));
            }
            return playerDeck;
        }
    }
    public GameObject EnemyDeck
    {
        get
        {
            if (enemyDeck == null)
            {
                string deckNameref = "Zone " + chapterNum.ToString() + " Decks";
                enemyDeck = (GameObject)(AssetBundleLoadManager.bundleManager.load_resource_obj("deckdata", "Assets/Prefabs/InGameObject/DeckData/" + deckNameref, enemyDeckName));
                Debug.Log(deckNameref);
            }
            return enemyDeck;
        }
    }
}
