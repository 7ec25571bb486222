/*
 * Builds a zone that periodically raises armor for characters inside it. initialize_blast prepares
 * an armor stat modifier and picks the affected side. Collisions add matching characters to
 * defendList and exits remove them. Every timeInterval seconds, Update applies a modifier worth
 * percentArmorBuff of each one's current armor, while base.Update still counts duration down and
 * destroys the zone.
 */
using UnityEngine;
using System.Collections.Generic;

public class AbilityDefender : AOEBlast
{
    public float timeInterval;
    public float percentArmorBuff;

    private bool checkCollision;

    private float timeIntervalTracker;

    public Sprite buffIcon;

    public List<CharacterBaseBehavior> defendList = new List<CharacterBaseBehavior>();

    private PassiveAbility.StatModData tempMod;
    private PassiveAbility.StatModifier statMod;

    /// <summary>
    /// Does not call the base version, so no flat damage is stored and no visual is spawned here;
    /// particleEffect instead rides along on the modifier.
    /// </summary>
    public override void initialize_blast(float radius, int defendValIn, int unitTypeIn)
    {
        tempMod.statList = new List<PassiveAbility.StatModifier>();

        statMod.statIdentifier = PassiveAbility.StatIdentifier.ARMOR;
        tempMod.abilityID = "Defender";
        tempMod.spriteRef = buffIcon;
        tempMod.abilityDuration = 1;
        tempMod.stackCount = 0;
        tempMod.modifierParticle = particleEffect;

        checkCollision = true;

        // The affected side is the opposite of unitTypeIn: PLAYER1 maps to AI, and any other value
        // maps to PLAYER1.
        if (unitTypeIn == (int)GameData.playerType.PLAYER1)
        {
            unitType = (int)GameData.playerType.AI;
        }
        else
        {
            unitType = (int)GameData.playerType.PLAYER1;
        }

        // The first buff lands once timeInterval seconds have passed.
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
        // Removing a character that is not in the list, or a null one, leaves the list unchanged.
        defendList.Remove(collisionInfo.gameObject.GetComponent<CharacterBaseBehavior>());
    }

    public override void Update()
    {
        base.Update();
        if (Time.time > timeIntervalTracker)
        {
            for (int i = 0; i < defendList.Count; i += 1)
            {
                //Checks if the gameObject in the collider list has been destroyed
                if(defendList[i] == null)
                {
                    defendList.Remove(defendList[i]);
                }
                else
                {
                    DamageCalculator curCalc = defendList[i].GetComponent<DamageCalculator>();
                    if (curCalc != null)
                    {
                        // The buff scales with armor at tick time: 0.2 with armor 50 gives 10.
                        statMod.floatStatVal = percentArmorBuff * defendList[i].combatData.armor;
                        // A fresh list each tick carries only this tick's modifier.
                        tempMod.statList = new List<PassiveAbility.StatModifier>();
                        tempMod.statList.Add(statMod);

                        curCalc.apply_stat_modifier(tempMod);
                    }
                }
            }

            timeIntervalTracker = Time.time + timeInterval;
        }
    }
}
