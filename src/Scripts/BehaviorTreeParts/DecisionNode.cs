//A behaviour with the conditions that must all hold before a unit starts it.
[System.Serializable]
public class DecisionNode
{
    public BaseCondition[] nodeConditions;
    public BehaviorNode behavior;
}
