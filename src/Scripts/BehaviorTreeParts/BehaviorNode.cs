using UnityEngine;

//One behaviour of a unit (move, attack, ...), kept in the unit's fields and run by it each update.
[System.Serializable]
public class BehaviorNode
{
    protected CharacterBaseBehavior baseCharacter;
    protected CharacterController charController;

    public virtual void install_node(CharacterBaseBehavior inBaseCharacter)
    {
        baseCharacter = inBaseCharacter;
        charController = inBaseCharacter.GetComponent<CharacterController>();
    }

    public virtual void initialize_node()
    {
    }

    //Returns true when the behaviour has finished.
    public virtual bool run_behavior_node()
    {
        return false;
    }

    protected static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
    {
        return Object.Instantiate(original, position, rotation);
    }
}
