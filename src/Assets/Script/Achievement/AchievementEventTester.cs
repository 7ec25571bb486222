/*
 * Fetches event data for the fixed user id "EDITOR_TEST" from a server and then sends that server
 * a batch of progress updates. Start first builds the service client, and both request methods
 * depend on it. It then calls test_data_fetching and test_data_update in that order. The fetch
 * stores the first event's eventInfo and userInfo in static fields. Any script can read them
 * through EventInfo and EventTracker, but they stay null until a fetch succeeds.
 */
using UnityEngine;
using CyviTec;
using SimpleJSON;

public class AchievementEventTester : MonoBehaviour
{
    /// <summary>
    /// The configured address goes through ServerURLSetting.map_url once here, and Start uses the
    /// result for both the binding and the endpoint address.
    /// </summary>
    private string serverIPAddress = ServerURLSetting.map_url("http://203.0.113.10:80/ArmorBlitzServerService/File%20Backup%20Service");
    private ArmorBlitzServerServicesClient serviceClient;
    /// <summary>
    /// Static, so the fetched event is shared by every instance and outlives this component.
    /// </summary>
    private static GDEventInfo eventInfo;
    private static GDEventTracker eventTracker;

    public static GDEventInfo EventInfo
    {
        get
        {
            return eventInfo;
        }
    }

    public static GDEventTracker EventTracker
    {
        get
        {
            return eventTracker;
        }
    }

    private void test_data_fetching()
    {
        ServerRequestData request = new ServerRequestData("EVENT", "eventInfoForUser");
        request.SetData("userID", "EDITOR_TEST");
        
        // SendServerRequest returns the reply string directly, so Start does not continue until
        // each reply is back.
        string returnVal = serviceClient.SendServerRequest(request.ToString());

        Debug.Log("Server return value: " + returnVal);
        ServerResponseData response = new ServerResponseData(returnVal);

        if (response.GetResponseResult())
        {
            Debug.Log(response.GetJSONData()["resultMsg"]["events"][0]["eventInfo"].ToString());
            // Only events[0] is read, so any further events in the reply are ignored.
            eventInfo = new GDEventInfo(response.GetJSONData()["resultMsg"]["events"][0]["eventInfo"].ToString());
            eventTracker = new GDEventTracker(response.GetJSONData()["resultMsg"]["events"][0]["userInfo"].ToString());

            Debug.Log("Data fetch test success!");
        }
        else
        {

        }
    }

    void test_data_update()
    {
        // Each request asks for an increment of 250 on SCORE_REQUIREMENT, so the twenty requests
        // ask for 5000 in all.
        for (int i = 0; i < 20; ++i)
        {
            ServerRequestData request = new ServerRequestData("EVENT", "logEventProgress");

            JSONNode inputVal = new JSONClass();
            inputVal["conditionID"] = "SCORE_REQUIREMENT";
            inputVal["increValue"] = 250.ToString();

            request.SetData("userID", "EDITOR_TEST");
            request.SetData("updateRequest", inputVal);

            string returnVal = serviceClient.SendServerRequest(request.ToString());

            Debug.Log(returnVal);
        }
    }

	// Use this for initialization
	void Start ()
    {
        // This has to run before the two request methods below, because both use serviceClient.
        serviceClient = new ArmorBlitzServerServicesClient(WCFServerConnection.server_binding(serverIPAddress), 
                                                            new System.ServiceModel.EndpointAddress(serverIPAddress));

        test_data_fetching();

        test_data_update();
    }

    // Update is called once per frame
    void Update ()
    {
		
	}
}
