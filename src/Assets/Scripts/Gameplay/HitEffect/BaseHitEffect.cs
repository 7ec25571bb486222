using UnityEngine;

//An effect a warhead leaves where it hits (SpecialHitEffectWarhead); told who fired and who was hit.
public class BaseHitEffect : MonoBehaviour
{
    public struct HitEffectData
    {
        public CharacterBaseBehavior target;
        public int targetRef;
        public CharacterBaseBehavior owner;
        public int ownerRef;
    }

    protected HitEffectData hitEffectStore;

    public virtual void initialize_special_effect(HitEffectData hitEffect)
    {
        hitEffectStore = hitEffect;
    }

    public virtual void OnCollisionEnter(Collision curCollision)
    {
    }

    public virtual void Update()
    {
    }
}
