using UnityEngine;

//One part of what an ability does. BaseAbility installs every effect on its object and runs them together.
public class BaseAbilityEffect : MonoBehaviour
{
    [HideInInspector]
    public CharacterBaseBehavior character;
    //Effects that can block or change the warheads that hit their character while the ability runs.
    public bool specialDefense;

    public virtual void install_effect(CharacterBaseBehavior baseCharacterBehavior)
    {
        character = baseCharacterBehavior;
    }

    public virtual void initialize_effect()
    {
    }

    //Returns true once the effect has finished.
    public virtual bool run_effect()
    {
        return true;
    }

    public virtual void deactivate_effect()
    {
    }

    //Returns false when the warhead must not damage the character.
    public virtual bool hit_effect(BaseWarhead hitObj)
    {
        return true;
    }
}
