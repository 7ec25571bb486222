/*
 * A warhead variant that does not deal damage directly. On contact with an AI-owned unit, it
 * spawns customHitEffect, passes that effect this warhead's hitData with the struck unit filled
 * in, and destroys itself. Once it falls to near ground height, it spawns the optional miss effect
 * and removes itself.
 */
using UnityEngine;

public class SpecialHitEffectWarhead : BaseWarhead
{
    public BaseHitEffect customHitEffect;

    public override void OnCollisionEnter(Collision curCollision)
    {
        CharacterBaseBehavior targetCheck = curCollision.collider.gameObject.GetComponent<CharacterBaseBehavior>();
        {
            if(targetCheck != null)
            {
                // Only AI-owned units trigger the effect; every other collision is ignored, and
                // the base collision logic is not used.
                if(targetCheck.playerOwner == (int)GameData.playerType.AI)
                {
                    hitData.targetRef = (int)GameData.playerType.AI;
                    hitData.target = targetCheck;
                    // The field is reassigned to the spawned instance before that instance is
                    // initialized.
                    customHitEffect = Instantiate(customHitEffect.gameObject, transform.position, Quaternion.identity).GetComponent<BaseHitEffect>();
                    customHitEffect.initialize_special_effect(hitData);
                    Destroy(this.gameObject);
                }
            }
        }
    }

    private void Update()
    {
        // A height of 0.1 or lower counts as reaching the ground, and this check runs every frame.
        if (transform.position.y <= 0.1f)
        {
            Debug.Log(missEffect);
            if (missEffect != null)
            {
                Instantiate(missEffect, transform.position, Quaternion.identity);
            }
            Debug.Log("Miss effect created!");
            Destroy(this.gameObject);
        }
    }
}
