using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;

using UnityEngine;

public class MainNetworkManager : MonoBehaviour
{
    public static MainNetworkManager networkManager;

    public class NetworkHandler
    {
        private ArmorBlitzServerServicesClient serverEP;
        private string serverURL = WCFServerConnection.inputURL;

        public string networkID;
        private Thread requestHandleThread;

        //In the event of spamming request, keep this buffer
        private List<ServerRequestData> currentNetworkRequest;
        public NetworkHandler(string networkIDInput)
        {
            networkID = networkIDInput;
            currentNetworkRequest = new List<ServerRequestData>();
            requestHandleThread = new Thread(HandleNetworkRequest);
            requestHandleThread.Start();

            serverEP = new ArmorBlitzServerServicesClient(new BasicHttpBinding(), new EndpointAddress(serverURL));
        }
        ~NetworkHandler()
        {
            requestHandleThread.Abort();
            while (requestHandleThread.IsAlive) ;
        }
        public virtual void AddNetworkRequest(ServerRequestData inputRequest)
        {
            currentNetworkRequest.Add(inputRequest);
        }

        public virtual void HandleNetworkRequest()
        {
            while (true)
            {
                if (currentNetworkRequest.Count > 0)
                {
                    ServerRequestData request = currentNetworkRequest[0];

                    string retResponse = serverEP.SendServerRequest(request.ToString());

                    Debug.Log(retResponse);

                    lock(MainNetworkManager.dictionaryWriteLock)
                    {
                        MainNetworkManager.retValueDictionary[request.GetRequestID()] = new ServerResponseData(retResponse);
                    }

                    currentNetworkRequest.RemoveAt(0);

                    while(retValueDictionary.ContainsKey(request.GetRequestID())){}
                }
                Thread.Sleep(250);
            }
        }

        public bool RequestActive()
        {
            return (currentNetworkRequest.Count > 0);
        }
    }
    private static object dictionaryWriteLock = new object();
    private static Dictionary<string, ServerResponseData> retValueDictionary;

    private List<NetworkHandler> networkHandleList;

    public static void AddValueToDictionary(string id, string content)
    {
        lock(dictionaryWriteLock)
        {
            retValueDictionary[id] = new ServerResponseData(content);
        }
    }

    public ServerResponseData GetRequestReturnValue(string reqID)
    {
        if (retValueDictionary.ContainsKey(reqID))
        {
            lock (dictionaryWriteLock)
            {
                ServerResponseData retResponse = retValueDictionary[reqID];
                retValueDictionary.Remove(reqID);
                return retResponse;
            }
        }
        return null;
    }

    public bool InitializeNetworkFeature(string networkID)
    {
        bool initSuccess = true;
        try
        {
            Debug.Log("NetworkID: " + networkID + " initialized");
            networkHandleList.Add(new NetworkHandler(networkID));
        }
        catch(Exception ex)
        {
            Debug.LogError(ex);
            return false;
        }
        return initSuccess;
    }

    public void RemoveNetworkHandler(string networkID)
    {
        networkHandleList.RemoveAt(networkHandleList.FindIndex(x => x.networkID == networkID));
    }

    public bool InitializeNetworkFeature(NetworkHandler[] customHandler)
    {
        bool initSuccess = true;

        for(int i = 0; i < customHandler.Length; i++)
        {
            networkHandleList.Add(customHandler[i]);
        }
        return initSuccess;
    }

    public bool CheckNetworkHandlerExists(string handlerID)
    {
        return (networkHandleList.FindIndex(x => x.networkID == handlerID) >= 0);
    }

    public void SendNetworkRequest(ServerRequestData request)
    {
        int handlerIndex = networkHandleList.FindIndex(x => x.networkID == request.GetRequestID());

        Debug.Log("Total available network handler: " + networkHandleList.Count);
        Debug.Log("Available networkID " + networkHandleList[0].networkID);
        Debug.Log("Accessing network " + request.GetRequestID());
        networkHandleList[handlerIndex].AddNetworkRequest(request);
    }

    public bool CheckActiveRequest()
    {
        for(int i = 0; i < networkHandleList.Count; i++)
        {
            if (networkHandleList[i].RequestActive())
                return true;
        }
        return false;
    }

    public bool CheckActiveRequest(string requestID)
    {
        int reqIndex = networkHandleList.FindIndex(x => x.networkID == requestID);
        if(reqIndex >= 0)
            return networkHandleList[reqIndex].RequestActive();
        return false;
    }

    void Start()
    {
        retValueDictionary = new Dictionary<string, ServerResponseData>();
        networkHandleList = new List<NetworkHandler>();
        networkManager = this;
    }

    // Update is called once per frame
    void Update()
    {
    }
}
