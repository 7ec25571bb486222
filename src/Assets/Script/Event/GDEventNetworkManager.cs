/*
 * Singleton shell that holds a list of IEventSystem implementations and an initialized flag.
 * send_event_informations passes the given event string to every system in that list.
 */
using CyviTec;
using SimpleJSON;
using System.Collections.Generic;
using UnityEngine;

public class GDEventNetworkManager : MonoBehaviour
{
    private static GDEventNetworkManager curInstance;

    private bool initialized;

    private List<IEventSystem> eventSystems;

    public static GDEventNetworkManager CurInstance
    {
        get { return curInstance; }
    }

    public bool Initialized
    {
        get { return initialized; }
    }

    void initialize_event_systems()
    {
        List<IEventSystem> retList = new List<IEventSystem>();


    }

    void retrieve_current_event_data()
    {
        for (int i = 0; i < eventSystems.Count; ++i)
        {

        }
    }

    void send_event_informations(string eventInfo)
    {
        string jsonString = string.Empty;

        JSONNode eventJsonNode = JSON.Parse(jsonString);

        // Every system receives the same eventInfo string, in list order.
        for (int i = 0; i < eventSystems.Count; ++i)
        {
            eventSystems[i].UpdateEventManager(eventInfo);
        }
    }

	// Use this for initialization
	void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}
}
