using UnityEngine;

//A timed change of a unit's stats: run each update until it has run out, then removed.
public class BaseStatModifier
{
    public float duration;
    private float timeTracker;

    //Returns true once the modifier has run out.
    public virtual bool run_modifier()
    {
        timeTracker += Time.deltaTime;
        return timeTracker >= duration;
    }

    public virtual void remove_modifier()
    {
    }
}
