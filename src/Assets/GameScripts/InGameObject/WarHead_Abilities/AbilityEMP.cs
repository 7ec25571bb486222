/*
 * Creates a zone that, on a timer, applies a stat modifier with an empty stat list to tracked
 * characters of side unitType and marks them not ready. It sinks and counts down by itself instead
 * of calling base.Update. On expiry it sets updateReady back to true on every tracked character
 * before destroying the zone. Collisions add characters and exits remove them.
 */
using UnityEngine;
using System.Collections.Generic;

public class AbilityEMP : AOEBlast
{
    public float timeInterval;

    private bool checkCollision;

    private float timeIntervalTracker;

    public Sprite buffIcon;

    public List<CharacterBaseBehavior> defendList = new List<CharacterBaseBehavior>();

    private PassiveAbility.StatModData tempMod;

    /// <summary>
    /// unitType is not assigned here, so the value already on the object decides which side is
    /// affected; defendValIn is not used.
    /// </summary>
    public override void initialize_blast(float radius, int defendValIn, int unitTypeIn)
    {
        tempMod.statList = new List<PassiveAbility.StatModifier>();

        tempMod.abilityID = "EMP";
        tempMod.abilityDuration = 0.5f;
        tempMod.stackCount = 0;
        tempMod.modifierParticle = particleEffect;

        checkCollision = true;

        timeIntervalTracker = timeInterval + Time.time;
        transform.localScale = transform.localScale * radius;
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
                    defendList.Add(myCollision.contacts[i].otherCollider.gameObject.GetComponent<CharacterBaseBehavior>());
                }
            }
        }
    }

    void OnCollisionExit(Collision collisionInfo)
    {
        defendList.Remove(collisionInfo.gameObject.GetComponent<CharacterBaseBehavior>());
    }

    public override void Update()
    {
        transform.Translate(0.01f * Vector3.down * Time.deltaTime);
        duration -= Time.deltaTime;

        if (duration <= 0)
        {
            // Releases everyone still tracked, so characters marked not ready by the ticks are
            // ready again when the zone ends.
            foreach(CharacterBaseBehavior curChar in defendList)
            {
                curChar.updateReady = true;
            }
            // Destroy takes effect after this frame, so the tick below can still run once.
            Destroy(this.gameObject);
        }

        if(Time.time > timeIntervalTracker)
        {
            for (int i = 0; i < defendList.Count; i += 1)
            {
                //Checks if the gameObject in the collider list has been destroyed
                if (defendList[i] == null)
                {
                    defendList.Remove(defendList[i]);
                }
                else
                {
                    // Only ready characters get the modifier; clearing the flag afterwards means
                    // each one is hit once until the flag is set true again.
                    if (defendList[i].updateReady == true)
                    {
                        DamageCalculator curCalc = defendList[i].GetComponent<DamageCalculator>();
                        tempMod.statList = new List<PassiveAbility.StatModifier>();
                        if (curCalc != null)
                        {
                            curCalc.apply_stat_modifier(tempMod);
                        }
                        defendList[i].updateReady = false;
                    }
                }
            }
            timeIntervalTracker = Time.time + timeInterval;
        }
    }
}
