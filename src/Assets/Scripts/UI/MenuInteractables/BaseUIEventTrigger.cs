using UnityEngine;

// Base of the UI parts that react to the current UI event (GameData.CUR_EVENT_TRIGGER) matching their eventTriggerID.
public class BaseUIEventTrigger : MonoBehaviour
{
    public string eventTriggerID;

    public virtual void Update()
    {
    }
}
