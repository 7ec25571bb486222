/*
 * Applies an area buff around a character. Stats are gathered through add_new_modifier before
 * initialize_effect runs. initialize_effect then copies details from the sibling TimeBasedAbility
 * into the same data and spawns a scaled modifier field on the character. For AI-owned characters,
 * the ability ID is added to a shared static list, and it is removed once, on deactivation or
 * destruction.
 */
using UnityEngine;

[RequireComponent(typeof(TimeBasedAbility))]
public class AOEBuffAbilityEffect : BaseAbilityEffect
{
    public AOEStatModifier modifierField;
    public float effectiveRadius;

    /// <summary>
    /// Holds the stats from add_new_modifier and the TimeBasedAbility details, and is passed to the
    /// spawned field.
    /// </summary>
    private PassiveAbility.StatModData statModData = new PassiveAbility.StatModData();
    /// <summary>
    /// Set by initialize_effect; after that, add_new_modifier no longer appends stats.
    /// </summary>
    private bool abilityInitialized;
    private TimeBasedAbility masterScript;
    /// <summary>
    /// True only while this instance's ID sits in the AI list, so deactivate_effect and OnDestroy
    /// remove at most one entry between them.
    /// </summary>
    private bool aiBuffListed;

    public override void initialize_effect()
    {
        base.initialize_effect();

        masterScript = GetComponent<TimeBasedAbility>();   
        abilityInitialized = true;

        statModData.abilityName = masterScript.abilityName;
        statModData.abilityID = masterScript.abilityID;
        statModData.abilityDuration = masterScript.abilityDuration;
        statModData.stackCount = masterScript.maxStackCount;

        statModData.spriteRef = masterScript.buffIconDisplay;

        // The field is a fresh copy of the prefab, placed at the character and parented so it
        // moves with the character.
        GameObject modifierOBJ = Instantiate(modifierField.gameObject);

        modifierOBJ.transform.position = character.transform.position;
        modifierOBJ.transform.SetParent(character.transform);

        modifierOBJ.GetComponent<AOEStatModifier>().initialize_modifier_field(statModData, character.playerOwner);

        if (character.playerOwner == (int)GameData.playerType.AI)
        {
            SimpleAILogic.aiUnitBuffActiveList.Add(masterScript.abilityID);
            aiBuffListed = true;
        }

        // The x and z of the local scale are multiplied by effectiveRadius, and y is forced to 1.
        // For example, a scale of (1,1,1) with radius 5 gives (5,1,5).
        Vector3 parentScale = modifierOBJ.transform.localScale;
        modifierOBJ.transform.SetParent(character.transform);

        parentScale *= effectiveRadius;

        parentScale.y = 1.0f;
        modifierOBJ.transform.localScale = parentScale;
    }

    /// <summary>
    /// Adds a new Buff effect to this ability. If the ability is already created, the modifier is ignored.
    /// </summary>
    public void add_new_modifier(PassiveAbility.StatModData modDataIn)
    {
        if (!abilityInitialized)
        {
            // The list is created on the first call and appended to afterward, keeping duplicates:
            // two calls with two stats each give four entries.
            if (statModData.statList == null)
            {
                statModData.statList = new System.Collections.Generic.List<PassiveAbility.StatModifier>();
            }

            for (int i = 0; i < modDataIn.statList.Count; i++)
            {
                statModData.statList.Add(modDataIn.statList[i]);
            }
        }
    }

    public override void deactivate_effect()
    {
        base.deactivate_effect();

        if (character.playerOwner == (int)GameData.playerType.AI)
        {
            int index = SimpleAILogic.aiUnitBuffActiveList.FindIndex(x => x == masterScript.abilityID);

            if (index >= 0 && aiBuffListed)
            {
                // Remove deletes only the first matching ID, so other units with the same ability
                // keep their entries.
                SimpleAILogic.aiUnitBuffActiveList.Remove(masterScript.abilityID);
                aiBuffListed = false;
            }
        }
    }

    void OnDestroy()
    {
        // Repeats the deactivate_effect cleanup; the flag makes whichever runs second do nothing.
        if (character.playerOwner == (int)GameData.playerType.AI)
        {
            int index = SimpleAILogic.aiUnitBuffActiveList.FindIndex(x => x == masterScript.abilityID);

            if(index >= 0 && aiBuffListed)
            {
                SimpleAILogic.aiUnitBuffActiveList.Remove(masterScript.abilityID);
                aiBuffListed = false;
            }
        }
    }
}
