/*
 * Applies incoming hits to the CharacterBaseBehavior on the same GameObject by lowering its
 * combatData.hp. The two warhead overloads first roll accuracy against the target's evasion and
 * may roll a critical multiplier; the two integer overloads skip both rolls. All four then scale
 * damage by (1 - armor/100), truncate it to an int, raise a zero result to 1, subtract it from hp
 * and record it in damageTaken. The stat modifier methods pass work on to the unit's
 * statModifiedTracker.
 */
using UnityEngine;

public class DamageCalculator : MonoBehaviour {
    /// <summary>
    /// Every overload reads and writes this unit's combatData through this reference. Only Start
    /// fills it, so the damage methods depend on Start having run first.
    /// </summary>
    private CharacterBaseBehavior characterBehavior;
    public enum CalculationType {
        NORMALCALCULATION, APCALCULATION, HECALCULATION, IGNOREARMOR
    }

    public struct DamageStats {
        public int damage;
    }

    private void initialize_damage_calculator() {
        characterBehavior = GetComponent<CharacterBaseBehavior>();
    }

    void Start () {
        characterBehavior = GetComponent<CharacterBaseBehavior>();
	}

    /// <summary>
    /// Does nothing when the unit or its tracker is missing, for example before initialize_unit has
    /// created the tracker.
    /// </summary>
    public void apply_stat_modifier(PassiveAbility.StatModData data) {
        if (characterBehavior != null && characterBehavior.statModifiedTracker != null) {
            characterBehavior.statModifiedTracker.add_modifier(data);
        }
    }

    //Method that removes a modifier with a given ability
    public void remove_stat_modifier(string abilityName, string abilityID) {
        if(characterBehavior != null && characterBehavior.statModifiedTracker != null) {
            characterBehavior.statModifiedTracker.remove_modifier_by_id(abilityName, abilityID);
        }
    }
    
    public void apply_damage(BaseWarhead warheadData) {
        //See if the attack hits
        int accuracyHit = Random.Range(0, 100);
        // Random.Range with ints excludes the upper bound, so the roll is 0 to 99. With accuracy
        // 90 and evasion 20, rolls 0 to 69 hit, which is a 70% chance. If evasion is at least
        // accuracy, every shot misses.
        if (accuracyHit < warheadData.get_projectile_data().accuracy - characterBehavior.combatData.evasion ) {
            //DAMAGE CALCULATION
            float option = 1.0f;
            float critCheck = Random.Range(0f, 100f);
            if (critCheck < warheadData.get_projectile_data().critRate) {
                Debug.Log("Crit applied with: " + critCheck);
                // critHit is a percent bonus on top of 1, so a critHit of 50 gives option = 1.5.
                // critActive is only set here and is never cleared in this class.
                option = option + ((1f * warheadData.get_projectile_data().critHit) / 100.0f);
                characterBehavior.critActive = true;
            }

            //Calculation for armor
            float armorVal = ((UnitData.get_effective_armor(characterBehavior.combatData) - warheadData.get_projectile_data().armorPen));
            if (armorVal < 0) {
                armorVal = 0;
            }
            // With effective armor 30 and armorPen 10, armorVal is 20 and the multiplier is 0.8.
            // Armor of 100 or more gives a multiplier of 0, and the damage then becomes 1.
            float maxArmorVal = (1.0f - (armorVal / 100.0f));
            if(maxArmorVal < 0) {
                maxArmorVal = 0;
            }

            // The cast truncates. For example, damage 50 × 0.8 × 1.5 gives 60, and 7 × 0.8 = 5.6
            // gives 5. A negative damage value produces a negative result that raises hp.
            int rawDamage = (int)((1f * warheadData.get_projectile_data().damage) * maxArmorVal * option);

            //0 damage attack does not exist
            if(rawDamage == 0) {
                rawDamage = 1;
            }

            characterBehavior.combatData.hp -= rawDamage;

            //Due to being "partially" implemented, this system flags units as alive when in the test mode. 
            if (characterBehavior.testActive == true) {
                // In test mode hp is forced back to 1 after each hit, so the unit never reaches
                // the death check.
                characterBehavior.combatData.hp = 1;
            }

            if (rawDamage > 0) {
                characterBehavior.damageTaken = rawDamage;
            }

            // This clamp limits the hp a negative damage value can restore to maxHp. In that case
            // damageTaken keeps its previous value.
            if (characterBehavior.combatData.hp > characterBehavior.combatData.maxHp) {
                characterBehavior.combatData.hp = characterBehavior.combatData.maxHp;
            }
        } else {
           //Miss
            if(warheadData.missEffect != null) {
                Instantiate(warheadData.missEffect, transform.position,Quaternion.identity);
            }
            // -1 tells readers of damageTaken that the shot missed rather than dealt zero damage.
            characterBehavior.damageTaken = -1;
        }

    }

    /// <summary>
    /// Follows the same steps as the BaseWarhead overload but reads the nullable's Value directly,
    /// so it needs a non-null argument. A miss here spawns no effect.
    /// </summary>
    public void apply_damage(BaseWarhead.ProjectileData? warheadData) {
        //See if the attack hits
        int accuracyHit = Random.Range(0, 100);
        if (accuracyHit < warheadData.Value.accuracy - characterBehavior.combatData.evasion) {
            //DAMAGE CALCULATION
            float option = 1.0f;
            float critCheck = Random.Range(0f, 100f);
            if (critCheck < warheadData.Value.critRate) {
                Debug.Log("Crit applied with: " + critCheck);
                option = option + ((1f * warheadData.Value.critHit) / 100.0f);
                characterBehavior.critActive = true;
            }

            //Calculation for armor
            float armorVal = ((UnitData.get_effective_armor(characterBehavior.combatData) - warheadData.Value.armorPen));
            if (armorVal < 0) {
                armorVal = 0;
            }
            float maxArmorVal = (1.0f - (armorVal / 100.0f));
            if (maxArmorVal < 0) {
                maxArmorVal = 0;
            }

            int rawDamage = (int)((1f * warheadData.Value.damage) * maxArmorVal * option);

            //0 damage attack does not exist
            if (rawDamage == 0) {
                rawDamage = 1;
            }

            characterBehavior.combatData.hp -= rawDamage;

            //Due to being "partially" implemented, this system flags units as alive when in the test mode. 
            if (characterBehavior.testActive == true) {
                characterBehavior.combatData.hp = 1;
            }

            if (rawDamage > 0) {
                characterBehavior.damageTaken = rawDamage;
            }

            if (characterBehavior.combatData.hp > characterBehavior.combatData.maxHp) {
                characterBehavior.combatData.hp = characterBehavior.combatData.maxHp;
            }
        } else {
            //Miss
            characterBehavior.damageTaken = -1;
        }
    }

    /// <summary>
    /// Deals guaranteed damage with no accuracy or crit roll. armorPen is subtracted from effective
    /// armor in the same way as in the warhead overloads.
    /// </summary>
    public void apply_damage(int damageVal, float armorPen) {
        float armorVal = ((UnitData.get_effective_armor(characterBehavior.combatData) - armorPen));
        if (armorVal < 0) {
            armorVal = 0;
        }

        float maxArmorVal = (1.0f - (armorVal / 100.0f));
        if (maxArmorVal < 0) {
            maxArmorVal = 0;
        }

        int rawDamage = (int)((1f * damageVal) * maxArmorVal);

        //0 damage does not exist
        if (rawDamage == 0) {
            rawDamage = 1;
        }

        characterBehavior.combatData.hp -= rawDamage;

        //Due to being "partially" implemented, this system flags units as alive when in the test mode. 
        if (characterBehavior.testActive == true) {
            characterBehavior.combatData.hp = 1;
        }

        if (rawDamage > 0) {
            characterBehavior.damageTaken = rawDamage;
        }

        if (characterBehavior.combatData.hp > characterBehavior.combatData.maxHp) {
            characterBehavior.combatData.hp = characterBehavior.combatData.maxHp;
        }
    }

    public void apply_damage(int damageVal) {
        // Armor is used without penetration and without a lower clamp here, so negative effective
        // armor makes the multiplier greater than 1.
        float armorVal = UnitData.get_effective_armor(characterBehavior.combatData);
        float maxArmorVal = (1.0f - (armorVal / 100.0f));
        // A negative damageVal forces the multiplier to 0. The floor below then turns it into 1
        // point of damage instead of healing.
        if (maxArmorVal < 0 || damageVal < 0) {
            maxArmorVal = 0;
        }
        int rawDamage = (int)((1f * damageVal) * maxArmorVal);

        //0 damage does not exist
        if (rawDamage == 0) {
            rawDamage = 1;
        }

        characterBehavior.combatData.hp -= rawDamage;

        //Due to being "partially" implemented, this system flags units as alive when in the test mode. 
        if (characterBehavior.testActive == true) {
            characterBehavior.combatData.hp = 1;
        }

        if (rawDamage > 0) {
            characterBehavior.damageTaken = rawDamage;
        }

        if (characterBehavior.combatData.hp > characterBehavior.combatData.maxHp) {
            characterBehavior.combatData.hp = characterBehavior.combatData.maxHp;
        }
    }
}
