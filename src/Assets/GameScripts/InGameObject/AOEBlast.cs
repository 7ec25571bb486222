/*
 * Spawns a short-lived area effect that damages characters it touches. initialize_blast runs
 * first: it fixes the damage, the side that gets hit and the scale, and may spawn a visual. Each
 * collision then damages a character only if its playerOwner equals unitType and it carries a
 * DamageCalculator. Update sinks the object slowly and destroys it once duration runs out. The
 * warhead abilities derive from it and override all three of these methods.
 */
using UnityEngine;
using System.Collections.Generic;

public class AOEBlast : MonoBehaviour {
    /// <summary>
    /// Seconds left before Update destroys the object; at the default of 0 it is destroyed on its
    /// first Update.
    /// </summary>
    public float duration = 0;
    public float damageValMultiplier = 1; //THIS USED ONLY FOR WARHEAD ABILITIES, MULTIPLIER FOR WARHEAD DAMAGE
    public List<GameObject> blastChecker = new List<GameObject>();
    private bool damageApplied;

    private int damageVal;
    public int unitType;
    private BaseWarhead.ProjectileData? projectileData;

    public GameObject particleEffect;

    public virtual void initialize_blast(float radius, int damageValIn, int unitTypeIn)
    {
        damageApplied = false;
        // Truncated after scaling, e.g. 50 with a multiplier of 1.25 gives 62.
        damageVal = (int)(damageValIn * damageValMultiplier);
        // A nonzero unitType already set on the object wins over the passed-in side.
        if(unitType ==  0)
        {
            unitType = unitTypeIn;
        }

        // Multiplies the current scale, so a unit-scale object with radius 3 becomes 3 wide, and a
        // second call compounds.
        this.transform.localScale = this.transform.localScale * radius;

        if (particleEffect != null)
        {
            // The visual is not parented, so it outlives the blast's own destruction.
            GameObject particle = Instantiate(particleEffect, this.transform.position, Quaternion.identity);
            particle.transform.localScale = this.transform.localScale;
        }
    }

    // Detect collisions between the GameObjects with Colliders attached
    public virtual void OnCollisionEnter(Collision myCollision)
    {
        for (int i = 0; i < myCollision.contacts.Length; i++)
        {
            // blastChecker makes each touched object count once over the blast's whole life, even
            // if it leaves and touches again.
            if (!blastChecker.Contains(myCollision.contacts[i].otherCollider.gameObject))
            {
                blastChecker.Add(myCollision.contacts[i].otherCollider.gameObject);
                CharacterBaseBehavior curChar = myCollision.contacts[i].otherCollider.gameObject.GetComponent<CharacterBaseBehavior>();

                if (curChar != null && curChar.playerOwner == unitType)
                {
                    DamageCalculator curCalc = curChar.GetComponent<DamageCalculator>();
                    if (curCalc != null)
                    {
                        if(projectileData == null)
                        {
                            curCalc.apply_damage(damageVal);
                        }
                        else
                        {
                            curCalc.apply_damage(projectileData);
                        }
                    }
                }
            }
        }
    }

    public virtual void Update()
    {
        StopAllCoroutines();
        transform.Translate(0.01f * Vector3.down * Time.deltaTime);
        duration -= Time.deltaTime;

        if(duration <= 0)
        {
            Destroy(this.gameObject);
        }
    }
}
