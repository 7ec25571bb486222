/*
 * Base component for a character ability that drives every BaseAbilityEffect on the same
 * GameObject through one lifecycle. install_ability must run first: it fills the effect array,
 * sets the use counter and the initial cooldown, and may spawn indicators. Each frame
 * update_ability ticks the cooldown and reports when the ability is ready. initialize_ability then
 * starts the effects and spends a use, run_ability steps them until all of them report finished,
 * and deactivate_ability stops them and restarts the cooldown. valid_hit lets effects flagged as
 * special defense veto an incoming warhead.
 */
using UnityEngine;
using System.Collections.Generic;

public class BaseAbility : MonoBehaviour
{
    [HideInInspector]
    public float aimRadius;
    [HideInInspector]
    public CharacterBaseBehavior baseChar;
    [HideInInspector]
    public GameObject abilityIndicator;
    [HideInInspector]
    public GameObject unitIndicator;
    public string abilityName;
    public string[] abilityDesList;
    public string abilityID;
    public Vector3 abilityIndicatorOffSet = Vector3.zero;
    public Sprite buffIconDisplay;
    [TextArea(1, 5)]
    public string abilityDescription;
    public float abilityCD;
    public float initialCD;
    public bool instantCD;
    [HideInInspector]
    public bool showIndicator = true;
    //Private variables
    BaseAbilityEffect [] abilityEffects;
    bool usingAbility;
    /// <summary>
    /// A value of -1 means unlimited uses; any other value seeds abilityUseCtr at install.
    /// </summary>
    public int abilityUseLimit;
    int abilityUseCtr;
    public int AbilityUseCtr { get { return abilityUseCtr; } }
    protected float timeTracker;
    private List<BaseAbilityEffect> specialDefenseList = new List<BaseAbilityEffect>();
    /// <summary>
    /// hit_effect is called on every special-defense effect, even after one has returned false, so
    /// all their side effects run. The result is true only if every call returned true, and it is
    /// true when the list is empty.
    /// </summary>
    public virtual bool valid_hit(BaseWarhead warhead)
    {
        bool final = true;
        for (int i = 0; i < specialDefenseList.Count; i += 1)
        {
            bool effectState = specialDefenseList[i].hit_effect(warhead);
            if(final == true)
            {
                final = effectState;
            }
        }
        return final;
    }
    public virtual void install_ability(CharacterBaseBehavior baseCharIn)
    {

        abilityUseCtr = abilityUseLimit;
        baseChar = baseCharIn;
        //Initial CD
        timeTracker = initialCD;
        //spawn and install all ability effects
        abilityEffects = GetComponents<BaseAbilityEffect>();
        for(int i = 0; i < abilityEffects.Length; i += 1)
        {
            abilityEffects[i].install_effect(baseChar);
            if(abilityEffects[i].specialDefense == true)
            {
                specialDefenseList.Add(abilityEffects[i]);
            }
        }
        //install gui indicator
        //Special case for test activation
        if(showIndicator == true && baseChar.testActive == false)
        {
            // Replaces the prefab reference with its clone, so from here on abilityIndicator
            // points to the scene instance.
            abilityIndicator = Instantiate(abilityIndicator);
            abilityIndicator.transform.SetParent(baseChar.transform.parent);
            abilityIndicator.GetComponent<AbilityIndicator>().initialize_indicator(baseChar, abilityIndicatorOffSet);
            //Instantiate the Ability ready indicator if the character isnt passed to a construct thru the TEST MODE
            baseChar.abilityReadyIndicator = Instantiate(unitIndicator);
            baseChar.abilityReadyIndicator.transform.position = baseChar.transform.position;
            baseChar.abilityReadyIndicator.transform.parent = baseChar.transform;
            baseChar.abilityReadyIndicator.SetActive(false);
        }
        else if(baseChar.testActive == true && abilityIndicator == null)//if the game is in test state then too the ability icon must be instantiated specifically in the Properties Reference CS script
        {
            // In test mode no indicator is spawned here, so one must already be assigned before
            // install.
            throw new System.Exception("Ability indicator not set!");
        }

    }
    public virtual void initialize_ability() // called by ability base behavior
    {
        for (int i = 0; i < abilityEffects.Length; i += 1)
        {
            abilityEffects[i].initialize_effect();
        }
        usingAbility = true;
        timeTracker = abilityCD;
        // The counter is not checked here; update_ability is what stops a limited ability from
        // becoming ready with no uses left.
        abilityUseCtr -= 1;
    }
    public float TimeTracker { get { return timeTracker; } } // used by stats boss
    /// <summary>
    /// cooldown ratio calculation based on remaining calculation
    /// </summary>
    /// <returns></returns>
    public float get_cooldown_ratio()
    {
        // Gives 0 right after a cooldown starts and 1 when it has run out. For example, 2 s left
        // of an 8 s cooldown gives 0.75.
        return 1 - (timeTracker / abilityCD);
    }
    //Called by ability base behavior
    public virtual bool update_ability()
    {
        // While the ability runs, the cooldown is frozen unless instantCD is set. With instantCD
        // the cooldown was already restarted by initialize_ability and keeps ticking during use.
        if(instantCD == true || usingAbility == false)
        {
            if(timeTracker <= 0)
            {
                if(abilityUseLimit == -1 || abilityUseCtr > 0)
                {
                    return true;
                }
            }
            // The cooldown only ticks while uses remain, so an exhausted ability stays not ready.
            if(abilityUseLimit == -1 || abilityUseCtr > 0)
            {
                timeTracker -= Time.deltaTime;
                return false;
            }

        }
        return false;
    }
    //Called by ability base behavior
    public virtual bool run_ability()
    {
        // As in valid_hit, every effect runs on each call. The ability is finished only when all
        // effects return true, and it is finished at once when there are no effects.
        bool finish = true;
        for (int i = 0; i < abilityEffects.Length; i += 1)
        {
            bool effectState = abilityEffects[i].run_effect();
            if (finish == true)
            {
                finish = effectState;
            }
        }
        return finish;
    }
    public virtual void deactivate_ability()
    {
        for (int i = 0; i < abilityEffects.Length; i += 1)
        {
            abilityEffects[i].deactivate_effect();
        }
        // With instantCD, the cooldown set in initialize_ability keeps counting instead of
        // restarting from full.
        if(instantCD == false)
        {
            timeTracker = abilityCD;
        }
        usingAbility = false;
    }
    public struct PreactivationData
    {
        public Vector3 position;
    }
    public virtual void activate_preinit_phase(PreactivationData customData)
    {

    }
    public virtual void preinit_phase(PreactivationData customData)
    {
        
    }
    public virtual void end_preinit_phase(PreactivationData customData)
    {

    }
}
