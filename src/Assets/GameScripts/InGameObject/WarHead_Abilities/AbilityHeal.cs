/*
 * Creates a zone that restores hp to characters of one side at a fixed interval. initialize_blast
 * sets the heal amount, a short modifier and the side, which is the opposite of the one passed in.
 * Touching characters join healList and get a visual attached, and leaving removes them. Each tick
 * applies the modifier, adds healVal and caps hp at maxHp, while base.Update handles sinking and
 * expiry.
 */
using UnityEngine;
using System.Collections.Generic;

public class AbilityHeal : AOEBlast
{
    public float timeInterval;

    private bool checkCollision;

    private float timeIntervalTracker;

    public List<CharacterBaseBehavior> healList = new List<CharacterBaseBehavior>();

    private PassiveAbility.StatModData tempMod;

    public int healVal;

    public override void initialize_blast(float radius, int healValIn, int unitTypeIn)
    {
        tempMod.statList = new List<PassiveAbility.StatModifier>();

        tempMod.abilityID = "Healing";
        tempMod.abilityDuration = 0.2f;
        tempMod.stackCount = 0;
        if (particleEffect != null)
        {
            tempMod.modifierParticle = particleEffect;
        }

        checkCollision = true;
        // Truncated after scaling, e.g. 25 with a multiplier of 1.5 gives 37.
        healVal = (int)(healValIn * 1 * damageValMultiplier);
        //unittype is the ones that will collide
        if (unitTypeIn == (int)GameData.playerType.AI)
        {
            unitType = (int)GameData.playerType.PLAYER1;
        }
        else if (unitTypeIn == (int)GameData.playerType.PLAYER1)
        {
            unitType = (int)GameData.playerType.AI;
        }

        timeIntervalTracker = timeInterval + Time.time;
        transform.localScale = transform.localScale * radius;
    }

    public override void OnCollisionEnter(Collision myCollision)
    {
        // Uses the whole colliding object instead of each contact, and dedupes by healList rather
        // than blastChecker, so a character that leaves and returns is added again and gets
        // another visual.
        CharacterBaseBehavior curChar = myCollision.gameObject.GetComponent<CharacterBaseBehavior>();

        if (curChar != null && curChar.playerOwner == unitType)
        {
            if (!healList.Contains(curChar))
            {
                healList.Add(curChar);
                if (particleEffect != null)
                {
                    GameObject particle = Instantiate(particleEffect, curChar.gameObject.transform.position, Quaternion.identity);
                    // Parented so the visual follows the character.
                    particle.transform.SetParent(curChar.gameObject.transform);
                }
            }
        }
    }

    void OnCollisionExit(Collision myCollision)
    {
        healList.Remove(myCollision.gameObject.GetComponent<CharacterBaseBehavior>());
    }

    public override void Update()
    {
        base.Update();
        if (Time.time > timeIntervalTracker)
        {
            for (int i = 0; i < healList.Count; i += 1)
            {
                //Checks if the gameObject in the collider list has been destroyed
                if (healList[i] == null)
                {
                    healList.Remove(healList[i]);
                }
                else
                {
                    DamageCalculator curCalc = healList[i].GetComponent<DamageCalculator>();
                    if (curCalc != null)
                    {
                        tempMod.statList = new List<PassiveAbility.StatModifier>();
                        curCalc.apply_stat_modifier(tempMod);

                        // hp rises only when a DamageCalculator is present.
                        healList[i].combatData.hp += healVal;
                    }

                    // The cap runs for every live entry: hp 95, max 100 and heal 10 give 105,
                    // clamped to 100.
                    if (healList[i].combatData.hp > healList[i].combatData.maxHp)
                    {
                        healList[i].combatData.hp = healList[i].combatData.maxHp;
                    }
                }
            }
            timeIntervalTracker = Time.time + timeInterval;
        }
    }
}
