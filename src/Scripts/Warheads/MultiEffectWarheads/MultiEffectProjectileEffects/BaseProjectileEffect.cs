using UnityEngine;
using System.Collections.Generic;

//One effect of a MultiEffectWarhead: set up with it, told what it hits, and run each update.
public class BaseProjectileEffect : MonoBehaviour
{
    protected MultiEffectWarhead owner;

    public virtual void initialize_projectile_effect(MultiEffectWarhead ownerWarhead)
    {
        owner = ownerWarhead;
    }

    public virtual void hit_effect(List<CharacterBaseBehavior> potentialTargets)
    {
    }

    public virtual void run_time_constraints()
    {
    }
}
