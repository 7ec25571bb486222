using UnityEngine;
using UnityEngine.EventSystems;

public class EventSystemController : MonoBehaviour
{
    public EventSystem eventSystem;

    private static bool eventSystemSwitched;
    private static bool eventSystemStatus = true;

    public static void SwitchEventStatus(bool switchIn)
    {
        eventSystemStatus = switchIn;
    }

	// Use this for initialization
	void Start ()
    {
		
	}

    // Update is called once per frame
    void Update ()
    {
        eventSystem.enabled = eventSystemStatus;
    }
}
