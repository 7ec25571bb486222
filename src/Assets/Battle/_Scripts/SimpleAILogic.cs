/*
 * 
 *  This script extends upon the skeleton of player logic which is the focal point
 *  of what the player can do during battle.
 *  
 *  To see how this script optimizes execution time, reference the general functionalities
 *  inside Unit_Dictionary, as well as the util script of BasePlayerLogic (parent class).
 * 
 */

using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Computer opponent. It draws random cards on a timer and picks a unit to play, switching to
/// cheaper or pricier cards depending on unit counts. It drops each unit under a falling meteor,
/// sometimes on the lane where the player last dropped.
/// </summary>
public class SimpleAILogic : BasePlayerLogic {    
    public DeckData testDeckData;    
    float timeTracker = 0.0f;
    /// <summary>
    /// Read as a queue by MeteorSpawn, which takes the first entry as the drop x and removes
    /// entries from the front.
    /// </summary>
    public static List<float> playerXDropPos;
    public static List<string> aiUnitBuffActiveList;

    public int handCount;
    public int deckCount;

    bool firstPoll = true;
    float tankCountLimit = 10f;

    public GameObject meteorPrefab;

    /// <summary>
    /// Draws one random deck card at a time, 0.2 s apart until the hand first reaches cardHandLimit
    /// and 4 s apart after that. Unlike the player, an empty deck does not end the opening deal.
    /// </summary>
    public void update_hands() {
        if (deckList.Count > 0 && handList.Count < cardHandLimit && timeTracker <= 0) {
            int randCard = UnityEngine.Random.Range(0, deckList.Count);
            handList.Add(deckList[randCard]);
            deckList.RemoveAt(randCard);
            
            if (firstPoll) timeTracker = 0.2f; else timeTracker = 4f;

            if (handList.Count == cardHandLimit) {
                firstPoll = false;
            }
        } else {
            timeTracker -= Time.deltaTime;
        }
    }

    float spawnTimeTracker = 0;

    private void spawn_unit(GameObject unitToSpawn) {
        StartCoroutine(MeteorSpawn(unitToSpawn));
    }

    CharacterBaseBehavior nextCharToPlay;
    int nextUnitCost;
    int cardAcc = 0;
    bool aiPlayerResponse;

    /// <summary>
    /// Places the general and unit spawn points at z -57 and moves the general spawn point under
    /// the parent before the base initialization. It then resets the static lists and fills the
    /// deck from testDeckData.
    /// </summary>
    public override void initialize_player_logic() {
        aiUnitBuffActiveList = new List<string>();
        generalSpawnPt.transform.position = new Vector3(0, 0, -57);
        generalSpawnPt.transform.SetParent(transform.parent);
        spawnPt.transform.position = new Vector3(0, 0, -57);
        base.initialize_player_logic();       
        playerXDropPos = new List<float>();
        fill_deck(testDeckData);
        playerGeneral.initialized_script(generalUnit);
    }

    float changeNextCard = 0;
    /// <summary>
    /// The difference is Player3List count minus Player1List count. Below 1, or while responding to
    /// a player lane, the loop moves to the cheapest card. At 3 or more it moves to the most
    /// expensive card. At 1 or 2 it keeps the current choice. For example, costs [3,5,2] with index
    /// 1 queued end on index 2 in the cheap case.
    /// </summary>
    private void assess_card_play_scenario() {
        CombatBaseScript combatBase = CombatBaseScript.combatObj.GetComponent<CombatBaseScript>();
        if ((combatBase.Player3List.Count - combatBase.Player1List.Count) < 1 || aiPlayerResponse) {
            for (int i = 0; i < handList.Count; ++i) {
                if (i != cardAcc && (handList[i].GetComponent<CharacterBaseBehavior>().cost < nextCharToPlay.cost)) {
                    nextCharToPlay = handList[i].GetComponent<CharacterBaseBehavior>();
                    nextUnitCost = nextCharToPlay.cost;
                    cardAcc = i;
                }
            }
        } else if ((combatBase.Player3List.Count - combatBase.Player1List.Count) >= 3) {
            for (int i = 0; i < handList.Count; ++i) {
                if (i != cardAcc && (handList[i].GetComponent<CharacterBaseBehavior>().cost > nextCharToPlay.cost)) {
                    nextCharToPlay = handList[i].GetComponent<CharacterBaseBehavior>();
                    nextUnitCost = nextCharToPlay.cost;
                    cardAcc = i;
                }
            }
        }
    }

    /// <summary>
    /// Each frame it draws, queues a random card if none is queued, re-evaluates that choice and
    /// then tries to spawn it. Unlike the player's auto-deploy, the spawned card is removed from
    /// the hand here, using cardAcc.
    /// </summary>
    public override void run_player_logic() {
        base.run_player_logic();
        update_hands();

        //Set up robot for release.
        if (nextCharToPlay == null && handList.Count > 0) {
            int randCard = UnityEngine.Random.Range(0, handList.Count);            
            nextCharToPlay = handList[randCard].GetComponent<CharacterBaseBehavior>();
            cardAcc = randCard;
            nextUnitCost = nextCharToPlay.cost;
        }

        //Pick stronger character if needed.
        assess_card_play_scenario();

        //drop robby robby
        if (spawnTimeTracker < Time.time && nextCharToPlay != null && unit_placeable(nextUnitCost, nextCharToPlay.unitData.myData.rarity) && handList.Count > 0) {
            spawnTimeTracker = Time.time + 1;            
            spawn_unit(nextCharToPlay.gameObject);
            handList.RemoveAt(cardAcc);
            handCount = handList.Count;
            deckCount = deckList.Count;
            nextCharToPlay = null;
        }

        //refresh robby robby
        if (nextCharToPlay != null && curCost <= costLimit * 0.2f && !unit_placeable(nextUnitCost, nextCharToPlay.unitData.myData.rarity) && changeNextCard < Time.time) {
            nextCharToPlay = null;
            changeNextCard = Time.time + 1;
        }

        
    }

    /// <summary>
    /// Takes the drop x from the front of playerXDropPos, or a random x within the parent collider
    /// when the queue is empty. A random value from 0 to 2 is compared with DragHandler.xPosList
    /// values. On half, the entry stays queued and aiPlayerResponse is set. On offset, the entry is
    /// removed. Otherwise it is removed and aiPlayerResponse is cleared.
    /// </summary>
    private IEnumerator MeteorSpawn(GameObject spawnObj) {
        //Gives the AI the ability to counter the player by hitting the same lane.
        float spawnPos;
        if (playerXDropPos.Count > 0) {
            int dropAgain = UnityEngine.Random.Range(0, 3);
            spawnPos = playerXDropPos[0];
            //This line of code is a heavy coin flip on whether or not the AI drops the same lane as the opponent.
            //Basically if the AI does not drop a unit, delay the choice more.
            if (dropAgain == (int)DragHandler.xPosList.half) {
                aiPlayerResponse = true;
            }else if (dropAgain == (int)DragHandler.xPosList.offset) {
                //Reserve the choice if the AI does not drop any unit
                playerXDropPos.RemoveAt(0);
            }
            else {
                playerXDropPos.RemoveAt(0);
                if (aiPlayerResponse) aiPlayerResponse = false;
            }
        } else {            
            spawnPos = UnityEngine.Random.Range(transform.parent.GetComponent<Collider>().bounds.min.x, transform.parent.GetComponent<Collider>().bounds.max.x);
        }

        // The meteor starts 30 up and 10 behind the spawn z and ends on the ground 5 ahead of it.
        // It moves by elapsed seconds as the lerp factor, so it lands in about a second, and the
        // loop stops once y drops below 0.3.
        Vector3 meteorSpawn = new Vector3(spawnPos, 30f, spawnPt.transform.position.z - 10);
        Vector3 destination = new Vector3(spawnPos, 0f, spawnPt.transform.position.z + 5);
        float delayTimer = 0f;

        GameObject meteor = Instantiate(meteorPrefab, meteorSpawn, Quaternion.identity);

        while (meteor.transform.position.y >= 0.3f) {
            delayTimer += Time.deltaTime;
            meteor.transform.position = Vector3.Lerp(meteorSpawn, destination, delayTimer);
            meteor.transform.LookAt(destination);            
            yield return 0;
        }

        meteor.GetComponent<ParticleImpactSpawner>().enabled = true;
        // Detaches the meteor's child shards one per frame. Each shard gets a 4 s lifetime, scale
        // animation, a random upward impulse and a spin toward the landing point.
        while (meteor.transform.childCount > 0) {
            GameObject shard = meteor.transform.GetChild(0).gameObject;
            shard.transform.SetParent(null);
            shard.AddComponent<ObjectTimeKill>().timeBeforeDeath = 4f;
            shard.GetComponent<ObjectScaleModifier>().enabled = true;
            Rigidbody tempRigid = shard.gameObject.AddComponent<Rigidbody>();
            tempRigid.AddForce(new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(1f, 2f), UnityEngine.Random.Range(-1f, 1f)) * UnityEngine.Random.Range(6f, 10f), ForceMode.Impulse);
            tempRigid.AddTorque(Vector3.Normalize(destination - shard.transform.position) * UnityEngine.Random.Range(8f, 10f), ForceMode.Impulse);
            yield return 0;
        }
        
        // The unit is spawned only after every shard is detached, at the meteor's x. PlayerSpawnPt
        // replaces z with its own.
        spawnPt.spawn_unit(spawnObj, new Vector3(spawnPos, 0f, 0f));
        yield return null;
    }
}
