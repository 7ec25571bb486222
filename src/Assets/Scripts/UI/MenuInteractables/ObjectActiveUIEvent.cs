/*
 * Each frame, shows activeGameObject only while GameData.CUR_EVENT_TRIGGER equals this trigger's
 * eventTriggerID, and hides it otherwise.
 */
using UnityEngine;

public class ObjectActiveUIEvent : BaseUIEventTrigger 
{
    public GameObject activeGameObject;

    public override void Update()
    {
        if (GameData.CUR_EVENT_TRIGGER == eventTriggerID)
        {
            // Checking first skips redundant SetActive calls.
            if (!activeGameObject.activeInHierarchy)
            {
                activeGameObject.SetActive(true);
            }
        }
        else
        {
            if (activeGameObject.activeInHierarchy)
                activeGameObject.SetActive(false);
        }
    }

}
