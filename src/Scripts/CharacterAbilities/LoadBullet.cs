/*
 * Loads the attack node's bullet tracker with bulletCount at initialization, and run_effect
 * returns true only once that tracker reaches zero or below.
 */
using UnityEngine;

public class LoadBullet : BaseAbilityEffect
{
    public int bulletCount;

    public override void install_effect(CharacterBaseBehavior baseCharacterBehavior)
    {
        base.install_effect(baseCharacterBehavior);
    }

    public override void initialize_effect()
    {
        base.initialize_effect();

        // This assigns rather than adds, so any count left over from an earlier load is replaced.
        character.attackNode.bulletTracker = bulletCount;
    }

    public override bool run_effect()
    {
        if (character.attackNode.bulletTracker > 0)
            return false;
        else
            return true;
    }
}
