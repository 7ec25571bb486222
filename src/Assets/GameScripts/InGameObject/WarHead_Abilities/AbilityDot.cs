/*
 * Creates a zone that repeatedly damages characters of one side while they stay in range. Touching
 * characters whose owner matches unitType join healList. Every timeInterval seconds, Update prunes
 * blastChecker and applies dmgValue to each listed character's DamageCalculator. A coroutine
 * started in initialize_blast walks healList one entry per frame, dropping entries that are
 * destroyed or outside the sphere's scaled radius, and OnDestroy ends it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AbilityDot : AOEBlast
{
    public float timeInterval;

    private bool checkCollision;

    private float timeIntervalTracker;

    public List<CharacterBaseBehavior> healList = new List<CharacterBaseBehavior>();

    private int dmgValue;

    public override void initialize_blast(float radius, int dmgValIn, int unitTypeIn)
    {
        checkCollision = true;

        // Truncated after scaling, e.g. 40 with a multiplier of 1.5 gives 60.
        dmgValue = (int)(dmgValIn * 1 * damageValMultiplier);
        if(unitType == 0)
        {
            unitType = unitTypeIn;
        }
        timeIntervalTracker = timeInterval + Time.time;
        transform.localScale = transform.localScale * radius;

        // The loop never ends on its own; it runs until coroutines on this component are stopped.
        StartCoroutine(unit_distance_check());
    }

/// <summary>
/// Checks if the currently tracked unit has gone far enough to be untracked
/// </summary>
    IEnumerator unit_distance_check()
    {
        while (true)
        {
            if (healList != null)
            {
                int ctr = 0;
                while (ctr < healList.Count)
                {
                    //check distance from blast object to tracked list
                    if (healList[ctr] == null || GameData.get_actual_dis(this.gameObject, healList[ctr].gameObject) > (gameObject.GetComponent<SphereCollider>().radius * this.transform.localScale.x))
                    {
                        healList.RemoveAt(ctr);
                        // Steps back so the ctr++ below lands on the entry that shifted into this
                        // slot.
                        ctr--;
                    }

                    // Yields once per entry, so a list of n characters takes n frames to check.
                    yield return null;
                    ctr++;
                }
            }

            yield return null;
        }
    }

    public void OnDestroy()
    {
        StopAllCoroutines();
    }

    public override void OnCollisionEnter(Collision myCollision)
    {
        for (int i = 0; i < myCollision.contacts.Length; i++)
        {
            if (!blastChecker.Contains(myCollision.contacts[i].otherCollider.gameObject))
            {
                blastChecker.Add(myCollision.contacts[i].otherCollider.gameObject);
                CharacterBaseBehavior curChar = myCollision.contacts[i].otherCollider.gameObject.GetComponent<CharacterBaseBehavior>();

                if (curChar != null && curChar.playerOwner == unitType)
                {
                    healList.Add(myCollision.contacts[i].otherCollider.gameObject.GetComponent<CharacterBaseBehavior>());
                }
            }
        }
    }

    public override void Update()
    {
        base.Update();
        if (Time.time > timeIntervalTracker)
        {
            // Drops destroyed objects and objects without a character from blastChecker.
            for (int i = 0; i < blastChecker.Count; i++)
            {
                //Checks if the gameObject in the collider list has been destroyed
                if (blastChecker[i] == null)
                {
                    blastChecker.RemoveAt(i);
                }
                else
                {
                    CharacterBaseBehavior curChar = blastChecker[i].GetComponent<CharacterBaseBehavior>();

                    //Characters of the damaged side are damaged through healList below
                    if (curChar == null)
                    {
                        blastChecker.RemoveAt(i);
                    }
                }
            }

            // Damage goes only to characters still in healList at the moment of the tick.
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
                        curCalc.apply_damage(dmgValue);
                    }
                }
            }

            timeIntervalTracker = Time.time + timeInterval;
        }
    }
}
