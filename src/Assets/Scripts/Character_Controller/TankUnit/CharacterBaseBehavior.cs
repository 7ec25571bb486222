using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/* Class: CharacterBaseBehavior
 * 
 * Description: CharacterBaseBehavior is an abstract class inherited by any "unit" in the combat scene that is considered
 * interactable. Serves as the BASE function for every single unit, from the ally, enemy and all the way to mines. Characters
 * derived from the CharacterBaseBehavior class have full control over how their subclasses will function. Contains all the data
 * about the units, such as stats, treatments of certain actions, etc. Essentially every unit inherit from this class, allowing 
 * any class that uses CharacterBaseBehavior to control each unit's function as they see fit. Note that all units do not use all
 * of CharacterBaseBehavior's features in their unit's functions.
 * 
 * Usage: Call functions in this class to initialize each unit and follow down the chain of functions for initialization and
 * other desired functions the unit might want to use.
 * 
 * Attachment: Classes that use CharacterBaseBehavior are attached via these inheritance classes:
 * - Enemy Unit: EnemyCharacterBehavior
 * - (Player) Ally Unit: AllyBehavior
 * - MinePlacement (used in certain battle maps for tutorial purposes): MinePlacement
 * **/
[RequireComponent (typeof(CharacterAnimator))]
public class CharacterBaseBehavior : MonoBehaviour {

    #region PUBLIC_VARIABLES_

    /*The combatBaseScript value here is the refernece to the battle manager to refer to. This would help access
     information about the combat, including resources and waypoints.*/
    [HideInInspector]
    public CombatBaseScript combatBaseScript;

    //Flag used to determine if this unit belongs to the player(1) or the enemy(2)
    public int playerOwner;

    //attack ranges of each unit.
    private float range;

    //this is used for player-owned unit. Used to indicate if the player can use the ability.
    [HideInInspector]
    public GameObject abilityReadyIndicator;

    [HideInInspector]
    public UnitData unitData;

    //Used for AI unit to know how close or far it would need to be to find a general unit. Usually reserved for attacking gens.
    [HideInInspector]
    public float generalRangeFinder;

    //Flag used to determine if the unit can find generals. Usually reserved for attacking generals.
    [HideInInspector]
    public bool findGeneral;

    //When flag hp<=0 is made, it will activate this. Mostly used when PvP
    [HideInInspector]
    public GameObject boxDrop;

    [HideInInspector]
    public UnitData.TankCombatData combatData;

    //Used for BP calculation of the player's data. Mostly useful when used in PvE, this will increase the player's
    //BP every time the unit finishes initialization.
    [HideInInspector]
    public int cost;

    //The level of unit that the player owns. Used to maintain player's stat a knowing it's level for stat calculations.
    //Note that other units might use this value in a different way, used to maintain/track level(most likely AI grade).
    [HideInInspector]
    public int myLevel;

    [HideInInspector]
    public int attkState;
    public int defState;
    public int mobilityState;

    [HideInInspector]
    public bool testActive;

    //Queue of targets to attack, as you kill UP target, the next unit automatically is set.
    [HideInInspector]
    public List<CharacterBaseBehavior> targetQueue;

    //Target that is currently locked on
    public CharacterBaseBehavior targetLockedOn;

    //The friendly general of this unit.
    [HideInInspector]
    public CharacterBaseBehavior generalUnit;

    //Flag used to determine if this unit's attack system should use extra actions to increase or variate it's attack patterns.
    [HideInInspector]
    public bool variableAtkSystem;

    //Flag used to alert other systems on whether or not this unit is using it's variable attack system.
    [HideInInspector]
    public bool variableAtkActive;

    //Player logic keeps track of player stuff(BP allocation(player), resource etc.). Primarily useful for player units or PvP.
    //Not important for Enemy AI.
    [HideInInspector]
    private BasePlayerLogic playerLogic;

    /*
    Each unit should ONLY have ONE of these "main" behaviors executed per update.
    Specifics:
    List of behaviors that contain any of the following:
    -Attack
    -Movement/Move to targets or other sort of stuff
    -Anything else that will require difference in task

    Some units might only use one of this type of behavior. Others might not use any. IE: Mines.
    -Readers are encouraged to check each unit's behaviors to compare.
    */

    [HideInInspector]
    public List<DecisionNode> mainBehaviors;
    private DecisionNode curMainBehavior;
    private bool searchingNewBehavior;

    /*
    Unlike the main behaviors, these behaviors are behaviors that can be executed together with any
    of the main behaviors. The behavior can be something that modifies the behavior of the main behavior.
    Those behaviors must have a very high priority to make sure it executes first, and should only be
    used in a behavior that might "modify" the main behavior by setting individual variable's flags
    or states. Usually just used to set the variable that the units have, like speed, or stats.

    IE: Level Up behavior: whenever enough of these units are slained, the behavior will give the unit
    a boost and will modify the unit's properties that is used in the main behaviors.
    */

    [HideInInspector]
    public List<DecisionNode> nonBlockingBehavior;
    private List<DecisionNode> currentlyActiveBehavior = new List<DecisionNode>();

    [HideInInspector]
    public Movement movementNode;
    [HideInInspector]
    public BasicAttack attackNode;
    [HideInInspector]
    public MoveToGeneral moveToGenNode;
    [HideInInspector]
    public MoveToTarget moveToTargetNode;
    [HideInInspector]
    public Vector3 initialMoveDir;

    //this target list is the main type of list used for storing all the units of the enemy that this unit
    //can possibly target. This includes generals, mines, or any other units. (The units may very ONLY
    //attack depending on the situation, so every time the kind of unit to attack is determined at the time
    //of processing. Not at initialization.)
    [HideInInspector]
    public IList<CharacterBaseBehavior> targetListHolder;

    [HideInInspector]
    public int unitCtr = -1;

    //See above
    Dictionary<GameObject, CharacterBaseBehavior> targetDictionary = new Dictionary<GameObject, CharacterBaseBehavior>();

    //Flag used to avoid the chance that the unit might not be able to be updated due to needing to be destroyed through an animation event
    public bool updateReady = true;

    //Ability Part
    [HideInInspector]
    public BaseAbility unitAbility;
    [HideInInspector]
    public bool runAbility;
    [HideInInspector]
    public bool abilityUseReady;
    [HideInInspector]
    public AIAbilityUse.AbilityCondition[] abilityCondition;
    public TextureAlphaModifier rangeDisplay;
    protected BasePlayerLogic enemyPlayer;

    #endregion

    #region UNIT_INITIALIZATION_VARIABLE

    /*Secondary Weapon information
     Check: SecondaryAttack.cs for more information on how it works. Essentially the secondary attack
     is a turret form of the gun. It works the same as normal basic attack but executes at the same time
     as movement and normal attacks and nonblocking behaviors.*/
    public List<SecondaryAttack> turrets;
    public PassiveAbility passiveAbility;

    #endregion

    #region STATE_VARIABLES
    //CURRENT SETUP: Each units contains these five states. Each state is somewhat "specific" to what they do.
    /*
     * -MOVING: Each unit starts with movement. Characters walk by default. Certain classes or other functions may change this value.
     * -ATTACK: Functions in this state will find/refer any units that are in range to attack. Attack on default() is basic.
     * -DEATH: Called done when the unit is destroyed. May include fancier animations or functions.
     * -IDLE: Used to to pretty much nothing. As units may need to do infinite loops of action, this is needed. Will "stop" every
     * function being called. Useful for movement functions, or for attacking. Do note that if an action lasts infinitely or for
     * a certain amount of time, this state SHOULD be ignored or not called
     * -ABILITY_USE: Primarily used for active player's ability. After the ability is activated, the unit is to STOP whatever it's
     * doing and dedicate it's time to ability functions.
     */
    public enum CharacterState {
        MOVING,
        ATTACK,
        DEATH,
        IDLE,
        ABILITY_USE,
        MOVE_TO_TARGET
    }
    public CharacterState myState;
    #endregion

    #region OTHER_VARIABLES

    /*Destructible units, such as generals will contain one of these:
     Explosion effects that are attached when this character is slain.
     */
    private bool deathPlayed;
    [HideInInspector]
    public bool unitRemoveReady;
    public GameObject deathExplosion;
    [HideInInspector]
    public bool isPlayerUnit;
    protected bool unitDead;

    /* SpecialMaterial value is reserved for classes, officers, general's face, which will play custom death face
     when they are killed.
     */
    public Renderer faceRenderer;
    public Texture deadFace;

    //This is a utility class used for tracking any modifcation to the character's stats as the character activates or deactivates
    //different stat modifcation abilities during the battle.
    public StatModifierTracker statModifiedTracker;

    [HideInInspector]
    public bool critActive;
    [HideInInspector]
    public int damageTaken;

    #endregion

    #region PUBLIC_FUNCTIONS
    /// <summary>
    /// True when unit2 is within unit1's range and, if unit1 has a targeting cone, inside it. A
    /// targetingDegree of 0 turns the cone check off.
    /// </summary>
    public static bool CheckValidTarget(CharacterBaseBehavior unit1, CharacterBaseBehavior unit2) {
        if(GameData.get_actual_dis(unit1.gameObject, unit2.gameObject) <= unit1.combatData.range) {
            //Checks the targeting degree of having multiple units as single targets
            if(unit1.combatData.targetingDegree != 0) {
                Vector3 dir;
                //If owner is players, Unit used to calculate the angle based on general's orientation
                if(unit1.playerOwner == (int)GameData.playerType.PLAYER1) {
                    // The cone is measured from a fixed world axis, not the unit's facing: -Z for
                    // PLAYER1 and +Z for everyone else.
                    dir = new Vector3(0.0f, 0.0f, -1.0f);
                } else {
                    dir = new Vector3(0.0f, 0.0f, 1.0f);
                }
                Vector3 direction = (unit2.transform.position - unit1.transform.position);
                // Vector3.Angle returns 0 to 180 and uses the full 3D offset, height included. A
                // targetingDegree of 45 accepts a 90 degree wide cone, and 180 accepts everything
                // in range.
                float angle = Vector3.Angle(dir, direction);

                if(angle <= unit1.combatData.targetingDegree) {
                    return true;
                } else {
                    return false;
                }
            } else {
                return true;
            }
        }
        return false;
    }

    private void setup_box() {
        if(boxDrop != null) {
            boxDrop.SetActive(true);
            boxDrop.transform.position = this.transform.position;
        }
    }

    /// <summary>
    /// Overload used when items apply. Order matters: combatData is rebuilt from level first, then
    /// items add to it, so recomputing combatData afterwards would drop the item bonuses.
    /// </summary>
    public void set_combat_data(UnitData tankUnitData, int unitLevel, List<UserData.ItemData> itemList) {
        myLevel = unitLevel;
        unitData = tankUnitData;
        cost = tankUnitData.myData.tankCost;
        combatData = UnitData.get_unit_combat_data(unitData, unitLevel);
        if(unitData.myData.moveAnimationSpeedMod != 0) {
            // A modifier of 0 leaves the animator's move speed unchanged.
            GetComponent<CharacterAnimator>().change_move_speed(unitData.myData.moveAnimationSpeedMod);
        }
        bool[] statusCheck = new bool[(int)Stats.NUM_STATS];
        //Initalize
        for(int i = 0; i < (int)Stats.NUM_STATS; i++) {
            statusCheck[i] = false;
        }

        //Calculate bonus from item
        for(int i = 0; i < itemList.Count; i++) {
            Item.calculate_item_stat(ref combatData, itemList[i]);
        }

        // The two named tutorial battles never get an active ability, so unitAbility stays null
        // there and every ability path is skipped.
        if(tankUnitData.myData.abilityData != null && UserData.combatNameRef != "0_Tutorial Battle_0"
            && UserData.combatNameRef != "0_Tutorial Battle_1") {
            // Each unit gets its own clone parented to itself, so the ability object follows the
            // unit and state is not shared between units.
            GameObject abilityClone = Instantiate(tankUnitData.myData.abilityData.gameObject);
            abilityClone.transform.parent = this.transform;
            unitAbility = abilityClone.GetComponent<BaseAbility>();
            unitAbility.install_ability(this);
        }

        if(tankUnitData.myData.passiveAbility != null) {
            passiveAbility = Instantiate(tankUnitData.myData.passiveAbility).GetComponent<PassiveAbility>();
            passiveAbility.transform.SetParent(this.transform);
        }

        VariableAttackBehavior variableAttackBehavior = GetComponent<VariableAttackBehavior>();
        if(variableAttackBehavior != null) {
            variableAttackBehavior.initialize_variable_attack_system(tankUnitData.myData.variableAttackList);
        }
    }

    /// <summary>
    /// Overload without items. Unlike the one above, it installs the ability in every battle and
    /// does not initialize VariableAttackBehavior.
    /// </summary>
    public void set_combat_data(UnitData tankUnitData, int unitLevel) {
        myLevel = unitLevel;
        unitData = tankUnitData;
        cost = tankUnitData.myData.tankCost;
        combatData = UnitData.get_unit_combat_data(unitData, unitLevel);
        if(tankUnitData.myData.abilityData != null) {
            GameObject abilityClone = Instantiate(tankUnitData.myData.abilityData.gameObject);
            abilityClone.transform.parent = this.transform;
            unitAbility = abilityClone.GetComponent<BaseAbility>();
            unitAbility.install_ability(this);
        }

        if(tankUnitData.myData.passiveAbility != null) {
            passiveAbility = Instantiate(tankUnitData.myData.passiveAbility).GetComponent<PassiveAbility>();
            passiveAbility.transform.SetParent(this.transform);
        }
    }
    
    #endregion

    #region BEHAVIOR_EXECUTION_AND_TARGET_PRIORITZATION_FUNCTIONS
    /* Function: get_next_behavior
     * 
     * Returns: An IEnumerator for the function to be turned to a behavior function (coroutine). A null value may be returned
     * if the behavior is already being observed (a new behavior is being searched).
     * 
     * Description: set to continuous coroutine. At each step, the function will go through a list of "main_behaviors." It will
     * search down the list of behaviors until it finds a suitable behavior with conditionals. Conditionals are defined in
     * DecisionNode.cs, of which each behavior will contain multiple structure of these decisionNodes. The node is one single
     * behavior, detailed in BehaviorNode.cs. */
    public IEnumerator get_next_behavior() {
        // Stays true until a behavior is chosen, so other code can tell a search is in progress.
        searchingNewBehavior = true;
        int mainBehaviorCtr = 0;
        // Does nothing if curMainBehavior is already set; the caller must clear it before
        // restarting the search. An empty mainBehaviors list throws on the first index.
        while (curMainBehavior == null) {
            bool checkFailed = false;
            //search conditions of each behavior
            for (int ctr = 0; ctr < mainBehaviors[mainBehaviorCtr].nodeConditions.Length; ctr++) {
                if (mainBehaviors[mainBehaviorCtr].nodeConditions[ctr].check_condition() == false) {
                    // Round-robin: a failed behavior passes the turn to the next one and wraps at
                    // the end, testing one candidate per frame.
                    mainBehaviorCtr++;
                    if (mainBehaviorCtr >= mainBehaviors.Count)
                        mainBehaviorCtr = 0;

                    //if any of the conditions fail, then break out of verification
                    checkFailed = true;
                    break;
                }
            }

            //When all conditions are verified, set the current behavior of the unit
            if (checkFailed == false) {
                curMainBehavior = mainBehaviors[mainBehaviorCtr];
                mainBehaviors[mainBehaviorCtr].behavior.initialize_node();
            }
            // Yields after every attempt, so a list of N behaviors takes up to N frames to find a
            // match.
            yield return null;
        }
        searchingNewBehavior = false;
    }

    /* Function: update_non_blocking_behavior
     * 
     * Returns: An IEnumerator for the funciton to be used as a coroutine. May return null if the function needs to be executed.
     * 
     * Description: Same as get_next_behavior() function, but only does one pr the nonblocking behaviors that are in the list.
     * If successful, will set the behavoior to the currently active behavior. Normally, the unit will update behaviors in the
     * update_unit() function, until the unit is slained. Check update_unit() to see how nonblocking behaviors are called.
     * 
     * Once a nonblocking behavior is set to active, it is flagged in the currentlyActiveBehavior list, which prevents the
     * same nonblocking behavior to be executed multiple times. As soon as the behavior finishes and the condition for that
     * behavior is met, the behavior will be removed from the currentlyActiveBehavior value.
     */
    public IEnumerator update_non_blocking_behavior() {
        // Runs forever and checks one non-blocking behavior per frame. This coroutine only ever
        // adds to currentlyActiveBehavior, so a behavior stays skipped until something removes it
        // from that list.
        int nonBlockCtr = 0;
        while (true) {
            bool checkFailed = false;

            //Do not set a behavior if it's already active.
            if (nonBlockCtr < nonBlockingBehavior.Count && currentlyActiveBehavior.Contains(nonBlockingBehavior[nonBlockCtr]) == false) {
                for (int ctr = 0; ctr < nonBlockingBehavior[nonBlockCtr].nodeConditions.Length; ctr++) {
                    if (nonBlockingBehavior[nonBlockCtr].nodeConditions[ctr] == false) {
                        checkFailed = true;
                        break;
                    }
                }

                if (checkFailed == false) {
                    nonBlockingBehavior[nonBlockCtr].behavior.initialize_node();
                    currentlyActiveBehavior.Add(nonBlockingBehavior[nonBlockCtr]);
                }
            }
            nonBlockCtr++;
            if (nonBlockCtr >= nonBlockingBehavior.Count)
                nonBlockCtr = 0;
            yield return null;
        }
    }


    /* Function: target_list_update
     * 
     * Returns: IEnumerator for update to be executed as a coroutine.
     * 
     * Description: Primarily used by Allied Units and Enemy Units, a targeting function continues to update the queue of target units.
     * this target queue manages all the targets this unit can attack. As each unit is destroyed, the next unit or unit within range
     * will be determined as the target.
     */
    protected IEnumerator target_list_update() {
        // In test mode the coroutine ends at once, so the queue is never filled.
        if(testActive == false) {
            while(true) {
                //Each unit in the targeting list must be within the range of this unit as well as added.
                for(int ctr = 0; ctr < targetListHolder.Count; ctr++) {
                    if(targetListHolder[ctr] != null && targetListHolder[ctr].combatData.hp > 0 &&
                        targetQueue.Contains(targetListHolder[ctr]) == false) {
                        float distance = GameData.get_actual_dis(targetListHolder[ctr].gameObject, this.gameObject);
                        if(CheckValidTarget(this, targetListHolder[ctr])) {
                            targetQueue.Add(targetListHolder[ctr]);
                        }
                    }
                    yield return null;
                }
                yield return null;
            }
        }
    }

    /* Function: get_next_target()
     * 
     * Description: poll from the target queue as each target is killed, which manages the new target.
     */
    public void get_next_target() {
        // Pops one entry per call. The popped unit is rechecked only for null and hp, not range.
        // If it is dead, targetLockedOn keeps its previous value.
        if(targetQueue.Count > 0) {
            CharacterBaseBehavior tempChar = targetQueue[0];
            targetQueue.RemoveAt(0);
            if (tempChar != null && tempChar.combatData.hp > 0){
                targetLockedOn = tempChar;
            }
        }
    }

    /* Function: activate_ability()
     * 
     * Description: Activates this unit's ability (if flag is set). Some units might still be able to refer to this function
     * but should imeediately return when called (IE: Enemy).
     */
    public void activate_ability() {
        if(unitAbility != null && abilityUseReady) {
            // Posts the tutorial message only once, on the third tutorial battle. The
            // unitAbilityTutorialEnd flag blocks repeats.
            if(UserData.tutorialActive && UserData.unitAbilityTutorialPlayed && UserData.combatNameRef == "0_Tutorial Battle_2"
                && UserData.unitAbilityTutorialEnd == false) {
                GlobalSystemMessage.add_message("COMBAT_TUTORIAL", "UNIT_ABILITY_USED");
                UserData.unitAbilityTutorialEnd = true;
            }
            unitAbility.initialize_ability();
            // Hands the portrait and names to the ability-animation system through shared
            // GameData.
            GameData.animationData = new AbilityAnimation.AbilityAnimationData {
                unitPortrait = unitData.TankPortraitXL,
                abilityName = unitAbility.abilityName,
                unitName = unitData.myData.unitName,
                animationQueue = true
            };
            runAbility = true;
            abilityUseReady = false;
            // abilityReadyIndicator must be assigned for any unit that can reach this point with a
            // ready ability.
            abilityReadyIndicator.SetActive(false);
        }
    }

    /* Function: ai_unit_ability_activation()
     * 
     * Description: if the correct conditions are met, AI will be able to use it's abilities. This function is used only
     * for unit handling (need to check the condition AND begin the ability). */
    public virtual void ai_unit_ability_activation() {
        if (unitAbility != null && abilityUseReady && AIAbilityUse.ability_condition_met(this, abilityCondition)) {
            // Returns while the ability's ID is in aiUnitBuffActiveList. abilityUseReady stays
            // true, so the AI tries again on the next update.
            if (SimpleAILogic.aiUnitBuffActiveList.Contains(unitAbility.abilityID)) {
                return;
            }
            unitAbility.initialize_ability();
            runAbility = true;
            abilityUseReady = false;
        }
    }

    public void initialize_range_display() {
        rangeDisplay.initialize_visual();
    }
    #endregion

    #region INITIALIZATION_FUNCTIONS
    /// <summary>
    /// All four nodes must be assigned on the prefab; each install call runs on them without a null
    /// check.
    /// </summary>
    private void install_behavior_nodes() {
        movementNode.install_node(this);
        attackNode.install_node(this);
        moveToGenNode.install_node(this);
        moveToTargetNode.install_node(this);
        for(int ctr = 0; ctr < turrets.Count; ctr++) {
            turrets[ctr].install_node(this);
        }
    }

    //In the case that some units miss certain scripts, it will attach to the required scripts.
    private void attach_required_scripts() {
        if (GetComponent<CharacterController>() == null) {
            gameObject.AddComponent<CharacterController>();
        }
        if(GetComponent<DamageCalculator>() == null) {
            gameObject.AddComponent<DamageCalculator>();
        }
        // Re-enabled explicitly because the death sequence disables the CharacterController.
        GetComponent<CharacterController>().enabled = true;
    }

    //For testing purposes in the editor. Checks only the movement node and executes the default movement behavior.
    public void initialize_unit_testing() {
        testActive = true;
        install_behavior_nodes();
        attach_required_scripts();
        myState = CharacterState.MOVING;
        this.enabled = false;
    }

    /* Function: initialize_unit
     * 
     * Description: Initialization function used by initializer. Primarily for PvP and PvE combat scenes. Called at the beginning
     * to set up all the flags and variables required for the unit to be used in the scene.
     */
    public virtual void initialize_unit(CombatBaseScript blackBoardRef, IList<CharacterBaseBehavior> targetList,
        BasePlayerLogic playerLogicIn, BasePlayerLogic enemyPlayerIn) {
        // Precondition: set_combat_data has already run, because cost and unitData are read here.
        combatBaseScript = blackBoardRef;
        this.enemyPlayer = enemyPlayerIn;
        playerLogic = playerLogicIn;
        // Pairs with modify_cost(-cost) in check_unit_dead, so a unit's cost counts only while it
        // is alive.
        playerLogic.modify_cost(cost);
        // The rarity term is multiplied by 0, so the resource gain equals cost: cost 30 gives 30.
        playerLogic.modify_resource((int)(((float)cost * 1.0f) + ((float)unitData.myData.rarity * 0.0f)));

        Transform rangeIndicator = transform.FindChild("RangeIndicator");
        if(rangeIndicator != null) {
            GameObject.Destroy(rangeIndicator.gameObject);
        }

        // Captured before any movement, so it records the spawn facing.
        initialMoveDir = this.transform.forward;

        install_behavior_nodes();
        targetListHolder = targetList;
        targetQueue = new List<CharacterBaseBehavior>();
        // Runs on this component, so StopAllCoroutines in check_unit_dead ends the scan and the
        // stat-modifier update.
        StartCoroutine(target_list_update());

        statModifiedTracker = new StatModifierTracker(this);
        StartCoroutine(statModifiedTracker.update_stat_modifier());

        //Makes a character controller to units that do not have one
        if (GetComponent<CharacterController>() == null) {
            gameObject.AddComponent<CharacterController>();
        }
        if (GetComponent<DamageCalculator>() == null) {
            gameObject.AddComponent<DamageCalculator>();
        }

        myState = CharacterState.MOVING;
        // Update only sinks dead units, so it stays off until the death sequence re-enables it.
        // update_unit is driven from outside.
        this.enabled = false;
    }

    //Called by playerLogicScript to move the unit to the other lane.
    public void modify_state(CharacterState curState) {
        myState = curState;
    }
    #endregion

    #region UPDATE_AND_DEATH_HANDLING_FUNCTIONS

    /// <summary>
    /// A dead unit always reports ready, so a false updateReady left over at death cannot stall it.
    /// </summary>
    public bool unit_update_ready() {
        if(combatData.hp > 0) {
            return updateReady;
        } else {
            // true means ready so no delay if totally dead(may encounter bug if value is false at deletion time)
            return true;
        }
    }

    /* Function: check_unit_dead()
     * 
     * Description: Dedicated to check if the unit has been killed. Will check for outside scripts (IE: tutorial, etc.) to meet
     * certain conditions. Will apply death function to all units that are killed, which essentially just means state change to
     * death and play the dying animation.
     */
    public void check_unit_dead() {
        //unit has been killed
        if (combatData.hp <= 0 && !unitDead && testActive == false) {
            if(faceRenderer != null && deadFace != null) {
                faceRenderer.material.mainTexture = deadFace;
            }
            // Stops the target scan, stat-modifier and behavior coroutines before state is torn
            // down.
            StopAllCoroutines();
            setup_box();
            unitDead = true;
            playerLogic.modify_cost(-cost);

            int half = cost / 2;
            if (half == 0) {
                half = 1;
            }

            myState = CharacterState.DEATH;

            Transform glowingEffect = transform.FindChild("effect_glowplane");
            if(glowingEffect != null) {
                GameObject.Destroy(glowingEffect.gameObject);
            }

            //Checks for any ability that the unit casts
            if(unitAbility != null) {
                // The ability is deactivated and cleared so the ability code in update_unit stops
                // running for this unit.
                unitAbility.deactivate_ability();
                unitAbility = null;
            }
            if(abilityReadyIndicator != null) {
                GameObject.Destroy(abilityReadyIndicator);
            }
            // unitCtr -1 marks a unit with no saved deck slot. The bounds check guards ally
            // generals whose slot index can exceed the main deck's list.
            if(unitCtr != -1) {

                // need to check whether unitCtr is in bounds of the equipped unit list because 
                // if ally generals' equipped unit array size is greater than
                // the player's general's equipped unit array size, this may crash
                if(unitCtr < UserData.generals[UserData.mainDeckNum].equippedSaveData.Count && CombatInitializer.curData.mapName != "INFINITE_LADDER") {
                    UserData.TankSaveData savedData = UserData.generals[UserData.mainDeckNum].equippedSaveData[unitCtr];
                    savedData.tankDestroyed = true;

                    // We assign destroyed unit will be repaired in maxHP (seconds)
                    savedData.repairFinishedTime = CustomTimer.convert_to_my_structure(DateTime.UtcNow +
                        new TimeSpan(0, 0, 1*combatData.maxHp));
                    // The entry is read, changed and stored back, so the change reaches the list
                    // even if TankSaveData is a struct.
                    UserData.generals[UserData.mainDeckNum].equippedSaveData[unitCtr] = savedData;
                }
            }

            if(variableAtkSystem) {
                variableAtkSystem = false;
                GetComponent<VariableAttackBehavior>().abort_variable_attack_system();
            }
        }
    }

    public void run_turret_behavior() {
        if(unitDead == false) {
            for(int ctr = 0; ctr < turrets.Count; ctr++) {
                turrets[ctr].run_behavior_node();
            }
        }
    }

    /* Function: update_unit()
     * 
     * Description: Handling function that updates every single jobs of the unit. Normally executed every update in a class that
     * manages the unit (BattleManagerScript), for the unit slain by player, this function will simple check if the unit is going
     * to activate it's ability, when the it slained, will check if the generals got slained, and will check for revive conditions
     * if the unit is in state Death.
     */
    public virtual void update_unit() {
        // Death is checked first so a unit killed this frame goes straight to the DEATH branch.
        // Turrets then fire only while alive.
        check_unit_dead();
        run_turret_behavior();

        //Variable system check
        if(variableAtkSystem) {
            GetComponent<VariableAttackBehavior>().run_variable_attack_system();
        }

        // if not in variable atk system
        if(variableAtkActive == false) {
            if (myState == CharacterState.MOVING) {
                //DEFAULT BEHAVIOR: Continues to move character in diretion, checks for other units/targets
                if(findGeneral == false) {
                    //Do not move if there's targets to slay
                    if (targetQueue.Count == 0) {
                        movementNode.run_behavior_node();
                    }

                    //Checks for General's position to range finder to make pathfinding better.
                    if (generalUnit != null) {
                        float generalDistance = (generalUnit.transform.position - transform.position).magnitude;
                        // Switches to chasing the general once within generalRangeFinder or within
                        // attack range plus GameData.unitWidthOffset.
                        if (generalDistance < generalRangeFinder || generalDistance < combatData.range + GameData.unitWidthOffset) {
                            findGeneral = true;
                        }
                    }
                } else {
                    if (moveToGenNode.run_behavior_node()) {
                        targetLockedOn = generalUnit;
                        if(variableAtkSystem == false) {
                            myState = CharacterState.ATTACK;
                            attackNode.initialize_node();
                        }
                    }
                }

                //Keeps this loop to make sure that the general will always be targeted as priority. If each unit does not find
                //a general unit to attack, it will continue to search a different target to attack. Will not go into the statement
                //if still locked onto the general.
                if (targetLockedOn == null || targetLockedOn != generalUnit) {
                    get_next_target();
                    if (targetLockedOn != null && variableAtkSystem == false) {
                        //New target locked on, no need to waste anymore time on units behind, start focusing on the target that's here.
                        //will cause the queue of that there are other units that might be able to target.
                        targetQueue = new List<CharacterBaseBehavior>();
                        attackNode.initialize_node();
                        myState = CharacterState.ATTACK;
                    }
                }

            } else if (myState == CharacterState.ATTACK) {
                //Checks if the current target is dead or not for the next iteration.
                if (attackNode.run_behavior_node() == true) {
                    findGeneral = false;
                    targetLockedOn = null;
                    myState = CharacterState.MOVING;
                }
            } else if (myState == CharacterState.DEATH) {
                //Executed when the unit is slain. Plays death sequence, by default, plays the animation "death" for units except
                //for mines. Note that when any units are destroyed, you should not remove them from paths
                //If units are destroyed, you should remove them at this LOGIC level. For clarity sake, we'll spawn some probably
                //an explosion or other effect where the character is before the character is destroyed.
                //On another note, we need to destroy the hitbox first to prevent it from hitting any other units while it's
                //in the deletion limbo zone.
                if (deathPlayed == false) {
                    // Played once. The branch below waits until the animator leaves "death" before
                    // finishing.
                    GetComponent<CharacterAnimator>().play_animation_clip("death", WrapMode.Once, 0.1f);
                    deathPlayed = true;
                }
                if (deathPlayed == true && GetComponent<CharacterAnimator>().compare_state("death") == false) {
                    this.StopAllCoroutines();

                    if(deathExplosion != null) {
                        // Requires a Collider on the unit, because the explosion spawns at its
                        // bounds center.
                        Instantiate(deathExplosion, GetComponent<Collider>().bounds.center, Quaternion.identity);
                    }
                    unitRemoveReady = true;
                    // Re-enabling the component lets Update sink and destroy the unit. Disabling
                    // the CharacterController stops it from blocking or colliding on the way down.
                    this.enabled = true;
                    gameObject.GetComponent<CharacterController>().enabled = false;
                }
            } 
            
            else if(myState == CharacterState.MOVE_TO_TARGET) {
                if(moveToTargetNode.run_behavior_node()) {
                    if(targetLockedOn != null) {
                        attackNode.initialize_node();
                        myState = CharacterState.ATTACK;
                    } else{
                        myState = CharacterState.MOVING;
                    }
                }
            }
        }

        // Checks if the unit can activate its ability. This function is only used for player's characters.
        // Checks if the unit is playable (player deployment for example)
        if (myState != CharacterState.DEATH) {
            // Only AI-owned units, or all units while auto-deploy is on, trigger abilities
            // automatically. Player units go through activate_ability.
            if (playerOwner == (int)GameData.playerType.AI || PlayerLogic.autoDeplayUnit) {
                ai_unit_ability_activation();
            }
        }

        if (unitAbility != null) {
            //No need to run ability since it's already activated.
            abilityUseReady = unitAbility.update_ability();
            if (runAbility == true) {
                if (unitAbility.run_ability() == true) {
                    unitAbility.deactivate_ability();
                    runAbility = false;
                }
            }
            else if (isPlayerUnit == true && abilityUseReady == true && abilityReadyIndicator != null &&
                abilityReadyIndicator.activeInHierarchy == false) {
                abilityReadyIndicator.SetActive(true);
            }
        }
    }
    #endregion

    #region STAT_MODIFIER_FUNCTIONS
    private List<BaseStatModifier> activeStatModifier = new List<BaseStatModifier>();

    private IEnumerator update_stat_modifier() {
        int modifierCount = 0;
        while (true) {
            if(modifierCount < activeStatModifier.Count) {
                if(activeStatModifier[modifierCount].run_modifier()) {
                    activeStatModifier[modifierCount].remove_modifier();
                    activeStatModifier.RemoveAt(modifierCount);
                    // After a removal the index is held in place, so the modifier that shifted
                    // into this slot is checked next frame. One modifier is checked per frame,
                    // wrapping to 0 past the end.
                    modifierCount--;
                }
                modifierCount++;
            } else {
                modifierCount = 0;
            }
            yield return null;
        }
    }
    #endregion

    #region LATE_UPDATE
    public virtual void Update() {
        if(unitRemoveReady) {
            // Sinks at 4 units per second. A unit dying at y 0 is destroyed after about one
            // second, once it drops below -4.
            transform.Translate(4f * Time.deltaTime * Vector3.down);

            //Destroyed once a certain point
            if(transform.position.y < -4f) {
                Destroy(gameObject);
            }
        }
    }
    #endregion
}
