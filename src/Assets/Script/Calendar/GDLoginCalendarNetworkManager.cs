/*
 * On Start, requests the DAILY_CALENDAR table over the "DROPTABLE" network feature and waits a
 * frame at a time for the reply. If the reply's success flag is true, the calendar display is
 * activated and initialized with the JSON; otherwise the reply is logged as an error. In both
 * cases the tile controller is enabled afterwards.
 */
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;



public class GDLoginCalendarNetworkManager : MonoBehaviour
{
    public GDLoginCalendarManager calendarDisplay;
    public TileController tileController;

    public IEnumerator initialize_window()
    {
        // The feature is registered before the request is sent, so the reply can be collected
        // under the "DROPTABLE" key.
        MainNetworkManager.networkManager.InitializeNetworkFeature("DROPTABLE");

        ServerRequestData req = new ServerRequestData("DROPTABLE", "TABLE_GET");
        req.SetData("tableID", "DAILY_CALENDAR");
        ServerResponseData retData = null;
        MainNetworkManager.networkManager.SendNetworkRequest(req);

        while (retData == null)
        {
            retData = MainNetworkManager.networkManager.GetRequestReturnValue("DROPTABLE");
            yield return null;
        }

        JSONNode jsonData = retData.GetJSONData();

        if (jsonData["success"].AsBool)
        {
            calendarDisplay.gameObject.SetActive(true);
            calendarDisplay.Initialize(jsonData);
        }
        else
        {
            Debug.LogError("Failed!" + jsonData.ToString());
        }

        tileController.enabled = true;
    }

    // Use this for initialization
    void Start()
    {
        StartCoroutine(initialize_window());
    }

    // Update is called once per frame
    void Update ()
    {
		
	}
}
