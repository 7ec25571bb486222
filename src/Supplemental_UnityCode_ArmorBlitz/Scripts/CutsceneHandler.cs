/*
 * Loads a cutscene prefab by name from Resources/Cutscenes and spawns it at the prefab's own
 * position and rotation.
 */
using UnityEngine;

[System.Serializable]
public class CutsceneHandler : MonoBehaviour
{

    static public GameObject EVENT;
    string currentCinematicScene;

    public string CurrentCinematicScene
    {
        get
        {
            return currentCinematicScene;
        }
    }

    public void set_event(string eventName)
    {
        this.currentCinematicScene = eventName;

        EVENT = (GameObject)Resources.Load("Cutscenes/" + eventName);

        if (EVENT != null)
        {
            // EVENT is replaced by the spawned copy, so kill_scene destroys the instance, not the
            // loaded prefab.
            EVENT = Instantiate(EVENT, EVENT.transform.position, EVENT.transform.rotation);
        }
    }

    public void kill_scene()
    {
        Destroy(EVENT);
    }

}
