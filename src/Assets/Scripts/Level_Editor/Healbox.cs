/*
 * Pickup that heals each given unit by healAmount percent of its max HP and spawns an optional
 * effect at that unit. It then destroys the box so it applies only once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HealBox : BaseBox
{
    public float healAmount;
    public GameObject healEffect;
    private float healVal;
    public override void apply_box_effect(IList<CharacterBaseBehavior> unitApply)
    {
        for (int i = 0; i < unitApply.Count; i += 1)
        {
            // With maxHp 250 and healAmount 10, healVal is 25. Any fraction is truncated when it
            // is added, and the sum is capped at maxHp just below.
            healVal = (unitApply[i].combatData.maxHp * healAmount) / 100f ;
            unitApply[i].combatData.hp += (int)(healVal);
            if(unitApply[i].combatData.hp > unitApply[i].combatData.maxHp)
            {
                //Cap the hp of the unit to the max hp available
                unitApply[i].combatData.hp = unitApply[i].combatData.maxHp;
            }
            if(healEffect != null)
            {
                Instantiate(healEffect, unitApply[i].transform.position, Quaternion.identity);
            }
        }
        Destroy(gameObject);
    }
}
