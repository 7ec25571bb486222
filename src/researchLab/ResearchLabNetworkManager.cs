/*
 * Asks the server for blueprint data and tank purchases and passes each JSON reply to a callback
 * from the caller. Start registers the BLUE_PRINT feature with MainNetworkManager, publishes this
 * instance through CurrentManager, then enables the lab initializer, so the initializer runs after
 * registration. Each public method starts a coroutine that sends a request tagged BLUE_PRINT and
 * polls for its reply once per frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using SimpleJSON;

public class ResearchLabNetworkManager : MonoBehaviour {

    public delegate void HandleBluePrintDisplay(JSONNode response);
    private static ResearchLabNetworkManager currentManager;
    public static ResearchLabNetworkManager CurrentManager {get{ return currentManager;}}
    public ResearchLabInitializer labInitializer;

    void RegisterNetworkProcess()
    {
        MainNetworkManager.networkManager.InitializeNetworkFeature("BLUE_PRINT");
    }

    void DeregisterNetworkProcess()
    {
        MainNetworkManager.networkManager.RemoveNetworkHandler("BLUE_PRINT");
    }

    public void GetBluePrintPlayerInfo(HandleBluePrintDisplay getBluePrintCB)
    {
        StartCoroutine(GettingPlayerBluePrintData(getBluePrintCB));
    }

    IEnumerator GettingPlayerBluePrintData(HandleBluePrintDisplay getBluePrintCB)
    {
        ServerResponseData response = null;
        ServerRequestData request = new ServerRequestData("BLUE_PRINT", "GetTanks");
        MainNetworkManager.networkManager.SendNetworkRequest(request);
        // Polls each frame until GetRequestReturnValue gives a non-null reply; only then does the
        // callback run.
        while(response == null)
        {
            response = MainNetworkManager.networkManager.GetRequestReturnValue("BLUE_PRINT");
            yield return null;
        }

        Debug.Log("Server response: " + response.ToString());

        getBluePrintCB(response.GetJSONData());
    }

    public void PurchaseCharacter(HandleBluePrintDisplay purchaseCharacterCB, int slotRef)
    {
        StartCoroutine(PurchasingCharacter(purchaseCharacterCB, slotRef));
    }

    IEnumerator PurchasingCharacter(HandleBluePrintDisplay purchaseCharacterCB, int slotRef)
    {
        ServerResponseData response = null;
        ServerRequestData request = new ServerRequestData("BLUE_PRINT", "BuyTank");
        // The slot index is sent as text in the slot field, so slotRef 2 gives "slot":"2".
        request.SetData("slot", slotRef.ToString());
        MainNetworkManager.networkManager.SendNetworkRequest(request);
        while (response == null)
        {
            response = MainNetworkManager.networkManager.GetRequestReturnValue("BLUE_PRINT");
            yield return null;
        }

        Debug.Log("Server Response: " + response.ToString());

        purchaseCharacterCB(response.GetJSONData());
    }

	void Start ()
    {
        RegisterNetworkProcess();

        // Set before the initializer is enabled, so CurrentManager already refers to this manager
        // once the initializer runs.
        currentManager = this;

        labInitializer.enabled = true;
	}
	
	void Update ()
    {        
	}
}
