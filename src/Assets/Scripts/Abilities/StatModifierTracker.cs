/*
 * Keeps timed stat modifiers on one character. add_modifier adds each modifier's values to the
 * character's combatData at once and records the modifier under its ability ID. The
 * update_stat_modifier coroutine later subtracts the same values when the entry's time runs out or
 * remove_modifier_by_id has flagged it. Entries live in two collections that must agree: the
 * abilityTracker list, which the coroutine walks, and the abilityList dictionary keyed by ability
 * ID, which the add and remove calls look up. Both hold copies of the same struct but share its
 * statModData list, so a stack added through one is seen through the other.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class StatModifierTracker
{
    /// <summary>
    /// One ability's display data and its active stacks. Because this is a struct, any field other
    /// than the shared statModData list must be written back to both collections after a change.
    /// </summary>
    public struct AbilityIDList
    {
        public string abilityID;
        public Sprite spriteDisplay;
        public GameObject particleEffect;
        public List<StatModifierData> statModData;
    }

    /// <summary>
    /// One applied stack: the stat values it added, the Time.time after which it expires, and a
    /// flag that makes the coroutine remove it on its next pass whatever the time.
    /// </summary>
    public struct StatModifierData
    {
        public string abilityName;
        public bool forceRemove;
        public float duration;
        public float timeEnd;
        public List<PassiveAbility.StatModifier> statList;
    }

    /// <summary>
    /// The coroutine walks this list in order; code that needs an ability's index finds it with
    /// FindIndex on abilityID.
    /// </summary>
    public List<AbilityIDList> abilityTracker = new List<AbilityIDList>();
    private Dictionary<string, AbilityIDList> abilityList = new Dictionary<string, AbilityIDList>();
    private CharacterBaseBehavior characterBehavior;

    /// <summary>
    /// Set to true when a newly added stack raises an attack, defense or speed stat; this class
    /// only ever sets them and never clears them.
    /// </summary>
    public bool atkBuff;
    public bool defBuff;
    public bool spdBuff;
    /// <summary>
    /// Set when an ability gains its first stack or loses its last one.
    /// </summary>
    public bool requiresUpdate;
    private int intializingCtr;

    public StatModifierTracker(CharacterBaseBehavior inputCharacter)
    {
        characterBehavior = inputCharacter;
    }

    /// <summary>
    /// Undoes add_new_modifier by subtracting each stat from the same combatData field. It reads
    /// the int value for damage, accuracy and evasion and the float value for the rest. UNINIT and
    /// any other identifier match no branch and are skipped. It must receive the same statList that
    /// was added, or combatData drifts.
    /// </summary>
    void remove_modifier(StatModifierData data)
    {
        for (int ctr = 0; ctr < data.statList.Count; ++ctr)
        {
            if (data.statList[ctr].statIdentifier == PassiveAbility.StatIdentifier.FIREDELAY)
            {
                characterBehavior.combatData.reloadTime -= data.statList[ctr].floatStatVal;
            }
            else if(data.statList[ctr].statIdentifier == PassiveAbility.StatIdentifier.DAMAGE)
            {
                characterBehavior.combatData.damage -= data.statList[ctr].int32StatVal;
            }
            else if (data.statList[ctr].statIdentifier == PassiveAbility.StatIdentifier.CRITRATE)
            {
                characterBehavior.combatData.critRate -= data.statList[ctr].floatStatVal;
            }
            else if (data.statList[ctr].statIdentifier == PassiveAbility.StatIdentifier.CRITHIT)
            {
                characterBehavior.combatData.critHit -= data.statList[ctr].floatStatVal;
            }
            else if (data.statList[ctr].statIdentifier == PassiveAbility.StatIdentifier.ARMORPEN)
            {
                characterBehavior.combatData.armorPen -= data.statList[ctr].floatStatVal;
            }
            else if (data.statList[ctr].statIdentifier == PassiveAbility.StatIdentifier.ARMOR)
            {
                characterBehavior.combatData.armorAddPer -= data.statList[ctr].floatStatVal;
            }
            else if (data.statList[ctr].statIdentifier == PassiveAbility.StatIdentifier.ACCURACY)
            {
                characterBehavior.combatData.accuracy -= data.statList[ctr].int32StatVal;
            }
            else if (data.statList[ctr].statIdentifier == PassiveAbility.StatIdentifier.RANGE)
            {
                characterBehavior.combatData.range -= data.statList[ctr].floatStatVal;
            }
            else if (data.statList[ctr].statIdentifier == PassiveAbility.StatIdentifier.MOVESPEED)
            {
                characterBehavior.combatData.moveSpeed -= data.statList[ctr].floatStatVal;
            }
            else if (data.statList[ctr].statIdentifier == PassiveAbility.StatIdentifier.TURNSPEED)
            {
                characterBehavior.combatData.turnSpeed -= data.statList[ctr].floatStatVal;
            }
            else if (data.statList[ctr].statIdentifier == PassiveAbility.StatIdentifier.EVASION)
            {
                characterBehavior.combatData.evasion -= data.statList[ctr].int32StatVal;
            }
        }
    }

    /// <summary>
    /// Looks up the ability by modifierID and flags the first stack whose abilityName equals
    /// abilityNameID. Nothing is subtracted here; the coroutine does that on its next pass over
    /// this ability. An unknown ID or name is ignored.
    /// </summary>
    public void remove_modifier_by_id(string abilityNameID, string modifierID)
    {
        if (abilityList.ContainsKey(modifierID))
        {
            AbilityIDList abilityData = abilityList[modifierID];
            int ctr = abilityData.statModData.FindIndex(x => x.abilityName == abilityNameID);
            if (ctr >= 0)
            {
                // StatModifierData is a struct, so the flag is set on a copy that must be stored
                // back into the list, or the change is lost.
                StatModifierData statData = abilityData.statModData[ctr];// Remove mod after update!
                statData.forceRemove = true;
                abilityData.statModData[ctr] = statData;
            }
        }
    }

    /// <summary>
    /// Applies every stat in data.statList to combatData and appends a stack to the ability's list.
    /// The caller must create the abilityList entry first, or the final lookup throws
    /// KeyNotFoundException.
    /// </summary>
    void add_new_modifier(PassiveAbility.StatModData data)
    {
        StatModifierData newData = new StatModifierData();
        newData.forceRemove = false;
        newData.abilityName = data.abilityName;
        // The list is kept by reference, so remove_modifier later subtracts exactly these values.
        newData.statList = data.statList;
        for (int ctr = 0; ctr < newData.statList.Count; ++ctr)
        {
            if (newData.statList[ctr].statIdentifier == PassiveAbility.StatIdentifier.UNINIT) continue;
            if (newData.statList[ctr].statIdentifier == PassiveAbility.StatIdentifier.DAMAGE)
            {
                characterBehavior.combatData.damage += data.statList[ctr].int32StatVal;
                if (data.statList[ctr].int32StatVal > 0)
                {
                    atkBuff = true;
                }
            }
            else if (newData.statList[ctr].statIdentifier == PassiveAbility.StatIdentifier.ARMOR)
            {
                Debug.Log("Defense buff added " + data.statList[ctr].floatStatVal);
                characterBehavior.combatData.armorAddPer += data.statList[ctr].floatStatVal;
                if (data.statList[ctr].floatStatVal > 0)
                {
                    defBuff = true;
                }
            }
            else if (newData.statList[ctr].statIdentifier == PassiveAbility.StatIdentifier.ACCURACY)
            {
                characterBehavior.combatData.accuracy += data.statList[ctr].int32StatVal;
            }
            else if (newData.statList[ctr].statIdentifier == PassiveAbility.StatIdentifier.ARMORPEN)
            {
                characterBehavior.combatData.armorPen += data.statList[ctr].floatStatVal;
                if (data.statList[ctr].floatStatVal > 0)
                {
                    atkBuff = true;
                }
            }
            else if (newData.statList[ctr].statIdentifier == PassiveAbility.StatIdentifier.CRITHIT)
            {
                characterBehavior.combatData.critHit += data.statList[ctr].floatStatVal;
                if (data.statList[ctr].floatStatVal > 0)
                {
                    atkBuff = true;
                }
            }
            else if (newData.statList[ctr].statIdentifier == PassiveAbility.StatIdentifier.CRITRATE)
            {
                characterBehavior.combatData.critRate += data.statList[ctr].floatStatVal;
                if (data.statList[ctr].floatStatVal > 0)
                {
                    atkBuff = true;
                }
            }
            else if (newData.statList[ctr].statIdentifier == PassiveAbility.StatIdentifier.FIREDELAY)
            {
                characterBehavior.combatData.reloadTime += data.statList[ctr].floatStatVal;
                // A lower fire delay means faster firing, so here a negative value counts as an
                // attack buff.
                if (data.statList[ctr].floatStatVal < 0)
                {
                    atkBuff = true;
                }
            }
            else if (newData.statList[ctr].statIdentifier == PassiveAbility.StatIdentifier.RANGE)
            {
                characterBehavior.combatData.range += data.statList[ctr].floatStatVal;
            }
            else if (newData.statList[ctr].statIdentifier == PassiveAbility.StatIdentifier.MOVESPEED)
            {
                characterBehavior.combatData.moveSpeed += data.statList[ctr].floatStatVal;
                if (data.statList[ctr].floatStatVal > 0)
                {
                    spdBuff = true;
                }
            }
            else if (newData.statList[ctr].statIdentifier == PassiveAbility.StatIdentifier.TURNSPEED)
            {
                characterBehavior.combatData.turnSpeed += data.statList[ctr].floatStatVal;
                if (data.statList[ctr].floatStatVal > 0)
                {
                    spdBuff = true;
                }
            }
            else if (newData.statList[ctr].statIdentifier == PassiveAbility.StatIdentifier.EVASION)
            {
                characterBehavior.combatData.evasion += data.statList[ctr].int32StatVal;
                if (data.statList[ctr].int32StatVal > 0)
                {
                    defBuff = true;
                }
            }
        }
        // Example: with Time.time 10 and abilityDuration 5, timeEnd is 15, and the coroutine
        // removes the stack on its first pass after Time.time passes 15.
        newData.timeEnd = Time.time + data.abilityDuration;
        abilityList[data.abilityID].statModData.Add(newData);
    }

    /// <summary>
    /// Entry point for applying a modifier. A new ability ID gets a tracker entry, an optional
    /// sprite and particle, and its first stack. For a known ID, stackCount 0 means non-stacking:
    /// existing stacks only have their timers reset, and one stack is added if none remain.
    /// Otherwise a stack is added only while fewer than stackCount exist. For example, with
    /// stackCount 3, a call at 2 stacks adds a third, while a call at 3 stacks does nothing, not
    /// even refresh timers.
    /// </summary>
    public void add_modifier(PassiveAbility.StatModData data)
    {
        if (abilityList.ContainsKey(data.abilityID))
        {
            if (data.stackCount == 0)
            {
                if (abilityList[data.abilityID].statModData.Count > 0)
                {
                    for (int ctr = 0; ctr < abilityList[data.abilityID].statModData.Count; ++ctr)
                    {
                        StatModifierData currentData = abilityList[data.abilityID].statModData[ctr];
                        // Refreshing does not re-apply stat values, so repeated casts of a
                        // non-stacking ability never add up.
                        currentData.timeEnd = Time.time + data.abilityDuration;
                        abilityList[data.abilityID].statModData[ctr] = currentData;
                    }
                }
                else
                {
                    // The ability has dropped to zero stacks and its particle was destroyed, so a
                    // fresh one is spawned. The struct copy is then written to both the dictionary
                    // and the list so they agree.
                    AbilityIDList tmpData = abilityList[data.abilityID];
                    if (data.modifierParticle != null)
                    {
                        tmpData.particleEffect = GameObject.Instantiate(data.modifierParticle, characterBehavior.transform.position, Quaternion.identity);
                        // Parenting makes the effect follow the character.
                        tmpData.particleEffect.transform.parent = characterBehavior.transform;
                        abilityList[data.abilityID] = tmpData;
                        abilityTracker[abilityTracker.FindIndex(x => x.abilityID == data.abilityID)] = tmpData;
                    }
                    add_new_modifier(data);
                }
            }
            else if(abilityList[data.abilityID].statModData.Count < data.stackCount)
            {
                if (abilityList[data.abilityID].statModData.Count == 0)
                {
                    // Same re-spawn as the non-stacking case, for the first stack after all
                    // earlier stacks have expired.
                    AbilityIDList tmpData = abilityList[data.abilityID];
                    if (data.modifierParticle != null)
                    {
                        tmpData.particleEffect = GameObject.Instantiate(data.modifierParticle, characterBehavior.transform.position, Quaternion.identity);
                        tmpData.particleEffect.transform.parent = characterBehavior.transform;
                        abilityList[data.abilityID] = tmpData;
                        abilityTracker[abilityTracker.FindIndex(x => x.abilityID == data.abilityID)] = tmpData;
                    }
                    requiresUpdate = true;
                }
                add_new_modifier(data);
            }
        }
        else
        {
            AbilityIDList tmpStatus = new AbilityIDList();
            tmpStatus.abilityID = data.abilityID;
            tmpStatus.statModData = new List<StatModifierData>();
            if (data.spriteRef != null)
            {
                tmpStatus.spriteDisplay = data.spriteRef;
            }
            if (data.modifierParticle != null)
            {
                tmpStatus.particleEffect = GameObject.Instantiate(data.modifierParticle, characterBehavior.transform.position, Quaternion.identity);
                tmpStatus.particleEffect.transform.parent = characterBehavior.transform;
                abilityList[data.abilityID] = tmpStatus;
            }
            // The list gets its copy first and the dictionary is then set from that list element,
            // so both hold the same field values, including any particle.
            abilityTracker.Add(tmpStatus);
            abilityList[tmpStatus.abilityID] = abilityTracker[abilityTracker.Count - 1];
            add_new_modifier(data);
            requiresUpdate = true;
        }
    }

    /// <summary>
    /// Runs forever as a coroutine that the owner must start. Each pass checks every stack of one
    /// ability and then yields a frame, plus one more yield after the last ability. With N
    /// abilities, each is therefore checked once every N+1 frames.
    /// </summary>
    public IEnumerator update_stat_modifier()
    {
        while (true)
        {
            for (int ctr1 = 0; ctr1 < abilityTracker.Count; ++ctr1)
            {
                for (int ctr2 = 0; ctr2 < abilityTracker[ctr1].statModData.Count; ++ctr2)
                {
                    // A stack goes once Time.time is past timeEnd or it has been flagged; either
                    // way its values are subtracted before it leaves the list.
                    if (abilityTracker[ctr1].statModData[ctr2].timeEnd < Time.time || abilityTracker[ctr1].statModData[ctr2].forceRemove)
                    {
                        remove_modifier(abilityTracker[ctr1].statModData[ctr2]);
                        abilityTracker[ctr1].statModData.RemoveAt(ctr2);
                        // When the last stack goes, the particle is destroyed but the ability
                        // entry stays in both collections. That is what lets add_modifier see a
                        // zero count and spawn a new particle.
                        if (abilityTracker[ctr1].statModData.Count == 0)
                        {
                            if (abilityTracker[ctr1].particleEffect != null)
                            {
                                GameObject.Destroy(abilityTracker[ctr1].particleEffect);
                            }
                            requiresUpdate = true;
                        }
                        // Step back so the element that slid into this index after RemoveAt is not
                        // skipped.
                        --ctr2;
                    }
                }
                yield return null;
            }
            yield return null;
        }
    }
}
