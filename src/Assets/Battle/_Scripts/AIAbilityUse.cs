//When the AI uses a unit's or its general's ability: every condition of the list must hold (an empty list always holds).
public static class AIAbilityUse
{
    public enum ConditionType
    {
        ALWAYS,
        HP_BELOW_RATIO,     //own hp below value * maxHp
        TARGET_LOCKED,      //attacking a target
        ENEMIES_IN_RANGE,   //at least value enemies within range
    }

    [System.Serializable]
    public struct AbilityCondition
    {
        public ConditionType condition;
        /// <summary>
        /// For HP_BELOW_RATIO this is a ratio, for ENEMIES_IN_RANGE a count; other types ignore it.
        /// </summary>
        public float value;
    }

    public static bool ability_condition_met(CharacterBaseBehavior unit, AbilityCondition[] conditions)
    {
        // A null list holds, like an empty one.
        if (conditions == null)
        {
            return true;
        }
        // Returns at the first failing condition; later ones are not checked.
        for (int i = 0; i < conditions.Length; i++)
        {
            if (!condition_met(unit, conditions[i]))
            {
                return false;
            }
        }
        return true;
    }

    private static bool condition_met(CharacterBaseBehavior unit, AbilityCondition condition)
    {
        switch (condition.condition)
        {
            case ConditionType.HP_BELOW_RATIO:
                // Strictly below: with value 0.5 and maxHp 200, hp 99 holds and hp 100 does not.
                return unit.combatData.hp < unit.combatData.maxHp * condition.value;
            case ConditionType.TARGET_LOCKED:
                return unit.targetLockedOn != null;
            case ConditionType.ENEMIES_IN_RANGE:
                int count = 0;
                // No target list counts as zero enemies.
                if (unit.targetListHolder != null)
                {
                    for (int i = 0; i < unit.targetListHolder.Count; i++)
                    {
                        CharacterBaseBehavior enemy = unit.targetListHolder[i];
                        // Only living targets that CheckValidTarget accepts are counted.
                        if (enemy != null && enemy.combatData.hp > 0 && CharacterBaseBehavior.CheckValidTarget(unit, enemy))
                        {
                            count++;
                        }
                    }
                }
                // Compared as a float: value 2.5 needs 3 enemies, and 0 or less holds even with
                // none.
                return count >= condition.value;
            default:
                // ALWAYS lands here too.
                return true;
        }
    }
}
