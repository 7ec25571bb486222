/*
 * Sends drop-table requests through MainNetworkManager under the "DROPTABLE" feature name. A
 * coroutine polls for the reply and hands it to the caller's callback. Update keeps trying to
 * register the feature until it succeeds. Only then is CurInstance set, so callers get null before
 * that.
 */
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class DropTableNetworkManager : MonoBehaviour
{
    private static DropTableNetworkManager curInstance;

    public static DropTableNetworkManager CurInstance
    {
        get { return curInstance; }
    }

    /// <summary>
    /// The callback receives the response on both success and failure, so handlers must check
    /// GetResponseResult themselves.
    /// </summary>
    public delegate void DropTableResponseHandle(ServerResponseData response);

    public void HandleItemDropEvent(string reqRawData)
    {
        ServerRequestData newData = new ServerRequestData("DROPTABLE", "NONE");
    }

    /// <summary>
    /// This uses the "NONE" action and sends the caller's parameters under dropParameter together
    /// with the table id.
    /// </summary>
    public void HandleItemDropEvent(string tableID, JSONNode reqRawData, DropTableResponseHandle ResponseCB)
    {
        ServerRequestData newData = new ServerRequestData("DROPTABLE", "NONE");
        newData.SetData("dropParameter", reqRawData);
        newData.SetData("tableID", tableID);

        StartCoroutine(get_drop_info(newData, ResponseCB));
    }

    /// <summary>
    /// This uses the "TABLE_GET" action and sends only the table id.
    /// </summary>
    public void GetItemDrop(string tableID, DropTableResponseHandle ResponseCB)
    {
        ServerRequestData newData = new ServerRequestData("DROPTABLE", "TABLE_GET");
        newData.SetData("tableID", tableID);

        StartCoroutine(get_drop_info(newData, ResponseCB));
    }

    IEnumerator get_drop_info(ServerRequestData req, DropTableResponseHandle ResponseCB)
    {
        ServerResponseData response = null;

        MainNetworkManager.networkManager.SendNetworkRequest(req);

        // Replies are looked up by the feature name "DROPTABLE" once per frame until a non-null
        // reply appears. The callback therefore runs only after a reply arrives.
        while (response == null)
        {
            response = MainNetworkManager.networkManager.GetRequestReturnValue("DROPTABLE");
            yield return null;
        }

        if(response.GetResponseResult())
        {
            Debug.Log(response);
            ResponseCB(response); 
        }
        else
        {
            // On failure the whole response text is shown in a popup before the callback runs.
            PopupManager.CurrentInstance.DisplayPopup(response.ToString());
            ResponseCB(response);
        }
    }

    void initialize_manager()
    {
        // If registration is refused, CurInstance stays null and Update tries again on the next
        // frame.
        if (MainNetworkManager.networkManager.InitializeNetworkFeature("DROPTABLE"))
        {
            curInstance = this;
            Debug.Log("Network manager initialized!");
        }
    }

	// Use this for initialization
	void Start () 
	{
		
	}

    // Update is called once per frame
    void Update ()
    {
        if (curInstance == null)
            initialize_manager();
	}
}
