/*
 * Runs the human player's side of a battle. It builds one hidden unit and one draggable card for
 * each main-deck tank not marked destroyed, plus an optional friend tank. It deals cards from
 * deckList into handList on a timer, and each frame turns mouse clicks into card drags, ability
 * activations or target selection. initialize_player_logic has to run before run_player_logic,
 * because it places the spawn points, fills deckList and sets combatScript. The start_* methods
 * switch the flags unitDropActive, abilityUseActive, cameraControlEnabled and
 * resourceUpdateEnabled off in different mixes, and finish_tutorial turns them all back on. While
 * autoDeplayUnit is set, automatic_unit_deploy plays random hand cards.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerLogic : BasePlayerLogic {
    /// <summary>
    /// Static so it can be set before this component initializes. When it holds a value,
    /// initialize_player_logic appends an extra card built from it to the end of deckList.
    /// </summary>
    static public UserData.TankSaveData? friendTankData;    
    public GameObject dropIndicator;
    public GameObject spotter;    
    public GameObject spawnLine;
    public GameObject cardPrefab;    
    public GameObject rangeIndicator;
    [HideInInspector]
    public ItemDictionary itemDictionary;

    /// <summary>
    /// The camera, drop and ability flags below are checked in run_player_logic.
    /// start_unit_drop_process, start_lieutenant_ability_process and start_unit_ability_process
    /// each clear some of them, and finish_tutorial sets them all back to true.
    /// </summary>
    bool firstCardShuffle = true;
    float cardCreateTime = 0;    

    public GeneralAbilityUse abilitySlot0;
    public GeneralAbilityUse abilitySlot1;
    TMPro.TextMeshProUGUI uGuiTestTest;
    public GameObject cardSpawnPos;

    bool adjustCardOrder;
    float tankCountLimit = 10f;

    /// <summary>
    /// Text component that displays the cost status of the player.
    /// </summary>
    public Text costStatusDisplay;
    /// <summary>
    /// If true, respond to mouse clicks
    /// </summary>
    [HideInInspector]
    public bool playerDropProcessActive = false;
    /// <summary>
    /// may or may not be used
    /// </summary>
    public CameraControls cameraControls;
    bool unitDropActive = true;
    bool abilityUseActive = true;
    bool generalAbilityActive = true;
    bool cameraControlEnabled = true;

    float cardRefreshTracker = 0;
    public Camera uiCam;

    /// <summary>
    /// The card currently being dragged. Set on a successful mouse-down over a card and cleared on
    /// mouse-up, or when an ability process cancels the drag.
    /// </summary>
    DragHandler unitWindowTouched;
    SelectTargetTrigger targetTriggerScript;

    /// <summary>
    /// Static, so the auto-deploy setting is shared by every instance and is read by
    /// run_player_logic each frame.
    /// </summary>
    static public bool autoDeplayUnit = false; 
    /// <summary>
    /// Flips autoDeplayUnit between true and false.
    /// </summary>
    public static void switch_unit_deploy() {
        if(autoDeplayUnit) {
            autoDeplayUnit = false;
        } else {
            autoDeplayUnit = true;
        }
    }
    public void enable_drop_pos() {
        dropIndicator.SetActive(true);
        spawnLine.SetActive(true);
    }

    /// <summary>
    /// Stretches dropIndicator from the pointer position to the spawn line. The spawn point's z
    /// replaces the pointer's z, the indicator sits at the midpoint and its z scale becomes the
    /// gap. For example, a pointer at z 11 with the spawn at z 31 gives a centre at z 21 and a
    /// length of 20.
    /// </summary>
    public void update_drop_pos(Vector3 myPos) {
        //Since everything works in z, the units will drop on the correct lane.
        Vector3 footsies = myPos;
        footsies.z = spawnPt.transform.position.z;
        Vector3 mid = (myPos + footsies) / 2;
        dropIndicator.transform.position = mid;
        
        float dist = (footsies - myPos).magnitude;
        dropIndicator.transform.localScale = new Vector3(dropIndicator.transform.localScale.x, 1, 1);
        dropIndicator.transform.localScale = new Vector3(dropIndicator.transform.localScale.x, 1, dist);

        // When spotter is unassigned, it falls back to the indicator's second child. The indicator
        // therefore needs at least two children in that case.
        if (spotter == null) {
            spotter = dropIndicator.transform.GetChild(1).gameObject;
        }

        spotter.transform.position = footsies;
    }

    public void disable_drop_pos() {
        dropIndicator.SetActive(false);
        spawnLine.SetActive(false);
    }

    /// <summary>
    /// Builds one unit and the card that deploys it. The unit prefab (skin 0) is instantiated with
    /// its behaviour disabled, given its combat data, an HP bar and a range ring, and then
    /// deactivated until it is dropped. The card prefab is filled with the display data and linked
    /// to the unit, this logic, spawnPt and the unit's cost.
    /// </summary>
    public GameObject construct_unit_card(UnitData cardData, UserData.TankSaveData tankSaveData, int unitCtr) {
        Debug.Log("Creating unit: " + cardData.myData.unitName);
        GameObject baseObject = Instantiate(cardData.get_unit_skin(0));
        baseObject.transform.SetParent(CombatInitializer.combatSceneObj.transform);        
        CharacterBaseBehavior baseBehavior = baseObject.GetComponent<CharacterBaseBehavior>();
        baseBehavior.enabled = false;

        List<UserData.ItemData> itemList = new List<UserData.ItemData>();
        // Copies only item slots whose id is not "000000" and that the item dictionary recognises,
        // so empty or unknown slots never reach set_combat_data.
        for (int i = 0; i < UserData.NUMITEMS; i++) {
            if(tankSaveData.items[i].itemID != "000000" && itemDictionary.check_item_exists(tankSaveData.items[i].itemID)) {                
                itemList.Add(tankSaveData.items[i]);
            }
        }
        baseBehavior.set_combat_data(cardData, tankSaveData.level, itemList);
        baseBehavior.unitCtr = unitCtr;

        // The HP bar floats 9.6 units above the unit, uses the info camera's rotation and is then
        // turned 180 degrees about world up.
        GameObject hpBarObj = Instantiate(hpBar, baseObject.transform.position + (Vector3.up * 9.6f), combatInfoCam.transform.rotation);
        hpBarObj.transform.SetParent(CombatInitializer.combatSceneObj.transform);
        hpBarObj.GetComponent<HPBar>().initialize_hp_bar(baseBehavior, combatInfoCam);
        hpBarObj.transform.Rotate(Vector3.up * 180, Space.World);
        baseObject.SetActive(false);

        GameObject rangeIndicatorObj = Instantiate(rangeIndicator, baseObject.transform.position, Quaternion.identity);
        rangeIndicatorObj.transform.parent = baseObject.transform;
        // A targetingDegree of zero leaves the ring shader's _RotationRatio untouched. Otherwise
        // the degree divided by 180 is written to the material.
        if (baseBehavior.combatData.targetingDegree != 0) {
            Debug.Log("Ranged indicator modified on " + baseBehavior);
            rangeIndicatorObj.GetComponent<Renderer>().materials[0].SetFloat("_RotationRatio", baseBehavior.combatData.targetingDegree / 180);
        }

        // The ring's base scale is multiplied by the unit's range and the global range modifier. y
        // is then forced to 1 so the ring stays flat.
        Vector3 indicSize = rangeIndicatorObj.transform.localScale * cardData.myData.range * GameData.rangeModifierVal;
        indicSize.y = 1;
        rangeIndicatorObj.transform.localScale = indicSize;
        rangeIndicatorObj.name = "RangeIndicator";

        CombatTankCard.TankCombatCardData cardUpdateData;
        cardUpdateData = new CombatTankCard.TankCombatCardData();
        cardUpdateData.level = tankSaveData.level;
        cardUpdateData.rarity = cardData.myData.rarity;
        cardUpdateData.cost = cardData.myData.tankCost;
        cardUpdateData.tankType = cardData.myData.tankType;
        cardUpdateData.tankPortrait = cardData.TankFaceSprite;

        GameObject returningCardObject = Instantiate(cardPrefab);
        returningCardObject.transform.SetParent(CombatInitializer.combatSceneObj.transform);
        returningCardObject.GetComponent<CombatTankCard>().update_unit(cardUpdateData);
        returningCardObject.GetComponent<DragHandler>().initialize_button(baseObject, this, spawnPt, cardUpdateData.cost);
        
        return returningCardObject;
        
    }    

    public void remove_hand(GameObject removeHand) {
        handList.Remove(removeHand);
    }
    
    /// <summary>
    /// Sets the deck size from the main deck. It builds the general and enables only the ability
    /// slots with a non-negative reference, hiding the others. Cost starts at 0 out of 10, and a
    /// hidden card is queued in deckList for each tank not marked destroyed.
    /// </summary>
    public override void initialize_player_logic() {
        //Positions are set BEFORE the base initialization of the units and cards.
        spawnPt.transform.position = new Vector3(0, 0, 31);
        spawnLine.transform.position = new Vector3(0, 0, 31);
        generalSpawnPt.transform.position = new Vector3(0, 0, 31);

        base.initialize_player_logic();
        combatScript = transform.parent.gameObject.GetComponent<CombatBaseScript>();

        //This is to fix the general issue in multi deck.
        IList<UserData.TankSaveData> tankSaveDataList = UserData.generals[UserData.mainDeckNum].equippedSaveData;
        deckMax = tankSaveDataList.Count;

        GeneralData generalData = generalDictionary.get_general_data(UserData.generals[UserData.mainDeckNum].generalID);
        GameObject generalObj = initialize_general_data(generalData, UserData.generals[UserData.mainDeckNum].level, true);
        generalObj.GetComponent<BaseGeneral>().set_general_ability(generalData);
        generalObj.transform.position = new Vector3(0, 0, 31);

        if (UserData.generals[UserData.mainDeckNum].equippedAbilityRef[0] >= 0) {
            abilitySlot0.initialize_button(this);
        }
        else {
            abilitySlot0.initialize_empty_button();
            abilitySlot0.gameObject.SetActive(false);
        }

        if (UserData.generals[UserData.mainDeckNum].equippedAbilityRef[1] >= 0) {
            abilitySlot1.initialize_button(this);
        }
        else {
            abilitySlot1.initialize_empty_button();
            abilitySlot1.gameObject.SetActive(false);
        }

        costLimit = 10;
        curCost = 0;
        for (int i = 0; i < tankSaveDataList.Count; i++) {
            if (tankSaveDataList[i].tankDestroyed == false) {
                if (unitDictionary == null) {
                    unitDictionary = UnitDictionary.unitDictionaryRef;
                }
                // Passes the deck index i as unitCtr, so a card keeps its save slot index even
                // when destroyed tanks before it are skipped.
                deckList.Add(construct_unit_card(unitDictionary.get_unit_data(tankSaveDataList[i].tankID), tankSaveDataList[i], i));
                deckList[deckList.Count - 1].SetActive(false);              
            }
        }

        // Handles adding the friend card to the hand list if a friend was used at the start of combat.
        if(friendTankData != null) {            
            Debug.Log("Friend card added!");
            deckList.Add(construct_unit_card(unitDictionary.get_unit_data(friendTankData.Value.tankID), (UserData.TankSaveData)friendTankData, 16));
            secondCardPulled = false;
        }

        playerGeneral.initialized_script(generalUnit);
    }

    /// <summary>
    /// secondCardPulled starts true, so the last-card draw in update_hands happens only when a
    /// friend card cleared it.
    /// </summary>
    private bool firstCardPulled = false;
    private bool secondCardPulled = true;
    bool firstPoll = true;
    /// <summary>
    /// Countdown to the next draw in update_hands. It is reduced only on frames when no card is
    /// drawn.
    /// </summary>
    float timeTracker = 0.0f;

    public bool AdjustCardOrder {
        get {
            return adjustCardOrder;
        }
    }

    /// <summary>
    /// Coroutine that starts each hand card's icon animation in turn. It waits for that card's
    /// PositionSet before moving to the next. AdjustCardOrder reads true for the whole run.
    /// </summary>
    public IEnumerator adjust_card_order() {        
        adjustCardOrder = true;
        int ctr = 0;
        while (ctr < handList.Count) {
            UIUnitIconAnimation iconAnimationScript = handList[ctr].GetComponent<UIUnitIconAnimation>();
            iconAnimationScript.enabled = true;
            iconAnimationScript.activate_motion();
            while (iconAnimationScript.PositionSet == false) {
                yield return null;
            }
            ctr++;
        }        
        adjustCardOrder = false;
    }

    /// <summary>
    /// Moves a card from the deck into the hand. It activates the card, registers it with
    /// UIUnitIconController.iconReader, places it at cardSpawnPos under that object's parent and
    /// scales it to 1.4.
    /// </summary>
    public void add_card(GameObject cardToAdd) {
        handList.Add(cardToAdd);
        cardToAdd.SetActive(true);
        UIUnitIconController.iconReader.Add(cardToAdd);

        cardToAdd.transform.position = cardSpawnPos.transform.position;
        cardToAdd.transform.SetParent(cardSpawnPos.transform.parent);
        cardToAdd.transform.localScale = new Vector3(1.4f, 1.4f, 1.4f);
    }

    public void start_unit_drop_process() {
        unitDropActive = true;
        abilityUseActive = false;
        cameraControlEnabled = false;
    }

    //Mimic the camera controls couple frames later.
    IEnumerator camera_stop_fix() {
        for (int i = 0; i < 3; i++) yield return null;
        cameraControlEnabled = false;
    }

    /// <summary>
    /// Blocks card drops and unit abilities, pauses resource updates and cancels any drag in
    /// progress. Camera control is turned off three frames later.
    /// </summary>
    public void start_lieutenant_ability_process() {
        UserData.lieutenantTutorialPlayed = true;
        unitDropActive = false;
        abilityUseActive = false;
        StartCoroutine(camera_stop_fix());
        resourceUpdateEnabled = false;
        if (unitWindowTouched != null) {
            unitWindowTouched.cancel_drag_drop();
            playerDropProcessActive = false;
            unitWindowTouched = null;
        }

    }

    /// <summary>
    /// Like start_lieutenant_ability_process, except that unit abilities stay enabled.
    /// </summary>
    public void start_unit_ability_process() {
        unitDropActive = false;
        abilityUseActive = true;
        StartCoroutine(camera_stop_fix());
        resourceUpdateEnabled = false;
        if (unitWindowTouched != null) {
            unitWindowTouched.cancel_drag_drop();
            playerDropProcessActive = false;
            unitWindowTouched = null;
        }
    }

    public void finish_tutorial() {
        unitDropActive = true;
        abilityUseActive = true;
        generalAbilityActive = true;
        cameraControlEnabled = true;
        resourceUpdateEnabled = true;
    }

    public void update_camera() {
        cameraControls.run_camera_controls();
    }

    /// <summary>
    /// Draws at most one card per call when the deck is not empty, the hand is below cardHandLimit
    /// and the countdown has run out. The first draw takes deckList[0], the second takes the last
    /// card only if a friend card was added, and every later draw is random. During the opening
    /// deal the gap is 0.2 s, and 4 s afterwards.
    /// </summary>
    public void update_hands() {
        if (deckList.Count > 0 && handList.Count < cardHandLimit && timeTracker <= 0) {
            if (!firstCardPulled) {
                add_card(deckList[0]);
                deckList.RemoveAt(0);
                firstCardPulled = true;
            } else if(firstCardPulled && !secondCardPulled) {
                add_card(deckList[deckList.Count - 1]);
                deckList.RemoveAt(deckList.Count - 1);
                secondCardPulled = true;
            } else { 
                int randCard = UnityEngine.Random.Range(0, deckList.Count);
                add_card(deckList[randCard]);
                deckList.RemoveAt(randCard);
            }
            if (firstPoll) { timeTracker = 0.2f; } else { timeTracker = 4f; }            
        } else {
            timeTracker -= Time.deltaTime;
        }

        // The opening deal ends when the hand is full or the deck is empty. That switches to the 4
        // s gap, lets run_player_logic handle input and, in the first tutorial battle, starts its
        // tutorial step.
        if (handList.Count == cardHandLimit || (deckList.Count == 0)) {
            if (firstPoll) {
                firstPoll = false;
                if (UserData.combatNameRef == "0_Tutorial Battle_0") {
                    combatScript.tutorialSystem.start_combat1_rp_tutorial();
                }
            }
        }
        
    }

    DragHandler nextCharToPlay;
    int nextUnitCost;
    int cardAcc = 0;
    
    public int handCount;
    public int deckCount;
    float changeNextCard = 0;

    /// <summary>
    /// Picks a random hand card when none is queued and allows 1.5 s before it may be swapped. The
    /// card is spawned once spawnTimeTracker has passed and unit_placeable accepts its cost with 0
    /// as the second argument. Each spawn pushes the next allowed spawn 1 s later.
    /// </summary>
    public void automatic_unit_deploy() {        
        if (nextCharToPlay == null && handList.Count > 0) {
            int randCard = UnityEngine.Random.Range(0, handList.Count);
            nextCharToPlay = handList[randCard].GetComponent<DragHandler>();
            cardAcc = randCard;
            nextUnitCost = nextCharToPlay.cardCost;
            changeNextCard = Time.time + 1.5f;            
        }
        //calls spawn of next character in hand. 
        if (spawnTimeTracker < Time.time && nextCharToPlay != null && unit_placeable(nextUnitCost, 0) && handList.Count > 0) {
            spawnTimeTracker = Time.time + 1;           
            spawn_unit(nextCharToPlay);
            handCount = handList.Count;
            deckCount = deckList.Count;            
            nextCharToPlay = null;
        } 

        //refresh next character in hand.
        if(nextCharToPlay != null && curCost <= costLimit * 0.1f && !unit_placeable(nextUnitCost, 0) && changeNextCard < Time.time) {
            nextCharToPlay = null;
            changeNextCard = Time.time + 5;
        }

    }

    /// <summary>
    /// Picks a random x inside the parent collider's bounds and drops the card's unit at that x,
    /// with y and z of 0.
    /// </summary>
    private void spawn_unit(DragHandler unitToSpawn) {
        float spawn = UnityEngine.Random.Range(transform.parent.GetComponent<Collider>().bounds.min.x, transform.parent.GetComponent<Collider>().bounds.max.x);
        unitToSpawn.drop_unit(new Vector3(spawn, 0, 0));
    }

    float spawnTimeTracker = 0;
    /// <summary>
    /// Camera controls run only when the game is not paused, no card is being dragged, camera
    /// control is enabled and the battle is none of the three tutorial battles. Clicks are handled
    /// only after the opening deal.
    /// </summary>
    public override void run_player_logic() {
        if (UserData.gamePaused == false && playerDropProcessActive == false && cameraControlEnabled == true 
            && UserData.combatNameRef != "0_Tutorial Battle_0"
            && UserData.combatNameRef != "0_Tutorial Battle_1"
            && UserData.combatNameRef != "0_Tutorial Battle_2") {
            cameraControls.run_camera_controls();
        }

        base.run_player_logic();    //resource, timeElapsed, handlist, deck management, and character spawning

        update_hands();

        if (UserData.gamePaused == false && firstPoll == false) {
            if (autoDeplayUnit && playerDropProcessActive == false ) {
                automatic_unit_deploy();
            }
            
            if (Input.GetMouseButtonDown(0) && UserData.gamePaused == false) {     //Condition: tap swipe when no pause.
                RaycastHit hit;

                //Then see if the camera ray hits something
                Ray information_ray = Camera.main.ScreenPointToRay(Input.mousePosition);

                Ray tempCamCheck = combatInfoCam.ScreenPointToRay(Input.mousePosition);

                RaycastHit battleInfoCheck;

                Vector3 Pos = uiCam.ScreenToWorldPoint(Input.mousePosition);

                // Casts a zero-length 2D ray on the UI layer at the pointer's world position under
                // uiCam to find a card under the click.
                RaycastHit2D hit2 = Physics2D.Raycast(Pos, Vector2.zero, 0, 1 << LayerMask.NameToLayer("UI"));
                DragHandler touchedCard = null;

                if (hit2.collider != null) {                    
                    touchedCard = hit2.collider.gameObject.GetComponent<DragHandler>();
                }

                // Checks in priority order. First a card drag, then an ability indicator hit from
                // the info camera on COMBAT_UI1 within 1000 units, then a main-camera hit on a
                // player unit or box. Only the first match is handled.
                if (touchedCard != null && playerDropProcessActive == false && unitDropActive == true) {
                    bool success = touchedCard.initialize_drag_drop();
                    if (success) {
                        UIUnitIconAnimation.disableAnimation = true;
                        unitWindowTouched = touchedCard;
                        if (GameData.rangeDisplayActive == true) {
                            combatScript.display_all_range();
                        }
                    }
                } else if (Physics.Raycast(tempCamCheck, out battleInfoCheck, 1000f, 1 << LayerMask.NameToLayer("COMBAT_UI1")) && abilityUseActive == true) {
                    AbilityIndicator genUI = battleInfoCheck.collider.gameObject.GetComponent<AbilityIndicator>();
                    if (genUI != null) {
                        genUI.use_ability();
                    }
                }                 
                else if (Physics.Raycast(information_ray, out hit) && abilityUseActive == true) {      //used for initiating the ability button.
                    CharacterBaseBehavior button = hit.collider.gameObject.GetComponent<CharacterBaseBehavior>();
                    BaseBox boxButton = hit.collider.gameObject.GetComponent<BaseBox>();

                    if (button != null && button.isPlayerUnit == true) {
                        button.activate_ability();
                        // A unit with a SelectTargetTrigger starts a selection circle, which
                        // freezes the camera until the mouse is released.
                        targetTriggerScript = button.GetComponent<SelectTargetTrigger>();
                        if (targetTriggerScript != null) {
                            targetTriggerScript.initialize_selection_circle();
                            cameraControlEnabled = false;
                        }
                    }

                    if (boxButton != null) {
                        boxButton.apply_box_effect(combatScript.Player1List);
                    }
                }        
            }
            
            // Releasing the mouse ends a drag and turns icon animation back on, or releases the
            // selection circle and gives camera control back.
            if (Input.GetMouseButtonUp(0) && UserData.gamePaused == false) {
                if (unitWindowTouched != null) {
                    unitWindowTouched.end_drag_drop();
                    unitWindowTouched = null;
                    UIUnitIconAnimation.disableAnimation = false;                    
                }
                if (targetTriggerScript != null) {
                    targetTriggerScript.release_selection_circle();
                    targetTriggerScript = null;
                    cameraControlEnabled = true;
                }
            }

            // The selection circle is updated every frame while held. It is released early if its
            // unit's hp falls to 0 or below.
            if (targetTriggerScript != null) {
                targetTriggerScript.run_selection_circle();
                if (targetTriggerScript.gameObject.GetComponent<CharacterBaseBehavior>().combatData.hp <= 0) {
                    targetTriggerScript.release_selection_circle();
                    targetTriggerScript = null;
                    cameraControlEnabled = true;
                }
            }            
        }
        
    }
}
