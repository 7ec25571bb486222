/*
 * Runs named background workers that send queued requests to the game server and hand the replies
 * back to the main thread. Each NetworkHandler owns a thread and a FIFO queue. It sends the first
 * request, stores the reply in a static dictionary keyed by the request ID, and dequeues the
 * request. It then waits until that reply has been collected before going on. Callers queue work
 * with SendNetworkRequest, poll CheckActiveRequest, and collect replies with
 * GetRequestReturnValue, which removes them; Start must run first because it creates the
 * dictionary and the handler list.
 */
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
        /// <summary>
        /// Read when the handler is constructed, so each handler keeps the URL that was current at
        /// that moment.
        /// </summary>
        private string serverURL = WCFServerConnection.inputURL;

        public string networkID;
        private Thread requestHandleThread;
        /// <summary>
        /// Volatile because StopHandler writes it from another thread while the worker loop reads
        /// it.
        /// </summary>
        private volatile bool handlerActive = true;

        //In the event of spamming request, keep this buffer
        private List<ServerRequestData> currentNetworkRequest;
        public NetworkHandler(string networkIDInput)
        {
            networkID = networkIDInput;
            currentNetworkRequest = new List<ServerRequestData>();
            // The worker thread starts as soon as the handler is constructed.
            requestHandleThread = new Thread(HandleNetworkRequest);
            requestHandleThread.Start();

            serverEP = new ArmorBlitzServerServicesClient(WCFServerConnection.server_binding(serverURL), new EndpointAddress(serverURL));
        }
        ~NetworkHandler()
        {
            requestHandleThread.Abort();
            while (requestHandleThread.IsAlive) ;
        }
        // Ends the request thread once the requests already queued are sent
        public void StopHandler()
        {
            // Only clears the flag. The loop keeps running until the queue is empty, and the wait
            // for an unclaimed reply ends at once.
            handlerActive = false;
        }
        public virtual void AddNetworkRequest(ServerRequestData inputRequest)
        {
            lock (currentNetworkRequest)
            {
                currentNetworkRequest.Add(inputRequest);
            }
        }

        public virtual void HandleNetworkRequest()
        {
            // Polls every 250 ms and exits only when the handler is stopped and the queue is
            // empty.
            while (handlerActive || RequestActive())
            {
                if (currentNetworkRequest.Count > 0)
                {
                    ServerRequestData request;
                    lock (currentNetworkRequest)
                    {
                        // Peeks without dequeuing, so RequestActive stays true while this request
                        // is in flight.
                        request = currentNetworkRequest[0];
                    }

                    string retResponse = null;
                    try
                    {
                        // The request is sent outside the lock, so callers can keep queueing
                        // meanwhile.
                        retResponse = serverEP.SendServerRequest(request.ToString());
                    }
                    catch (Exception ex)
                    {
                        Debug.LogError(ex);
                    }

                    Debug.Log(retResponse);

                    lock(MainNetworkManager.dictionaryWriteLock)
                    {
                        // A failed call or null reply is stored as an empty ServerResponseData, so
                        // every request gets an entry. The reply is stored before the request
                        // leaves the queue, so once RequestActive turns false the reply is already
                        // readable.
                        MainNetworkManager.retValueDictionary[request.GetRequestID()] = (retResponse != null) ? new ServerResponseData(retResponse) : new ServerResponseData();
                    }

                    lock (currentNetworkRequest)
                    {
                        currentNetworkRequest.RemoveAt(0);
                    }

                    // Holds the thread until GetRequestReturnValue removes the reply, so this
                    // handler's replies are collected one at a time.
                    while(handlerActive && CheckValueInDictionary(request.GetRequestID())){}
                }
                Thread.Sleep(250);
            }
        }

        public bool RequestActive()
        {
            return (currentNetworkRequest.Count > 0);
        }
    }
    /// <summary>
    /// Guards retValueDictionary, which worker threads write and the main thread reads and clears.
    /// </summary>
    private static object dictionaryWriteLock = new object();
    private static Dictionary<string, ServerResponseData> retValueDictionary;

    private List<NetworkHandler> networkHandleList;

    /// <summary>
    /// Stores a reply directly, replacing any entry with that ID.
    /// </summary>
    public static void AddValueToDictionary(string id, string content)
    {
        lock(dictionaryWriteLock)
        {
            retValueDictionary[id] = new ServerResponseData(content);
        }
    }

    static bool CheckValueInDictionary(string id)
    {
        lock(dictionaryWriteLock)
        {
            return retValueDictionary.ContainsKey(id);
        }
    }

    public ServerResponseData GetRequestReturnValue(string reqID)
    {
        lock (dictionaryWriteLock)
        {
            // Take-once: reading removes the entry, which also frees the handler waiting on it. A
            // null return means no reply has arrived yet.
            if (retValueDictionary.ContainsKey(reqID))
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
            // Constructing the handler starts its thread; any exception is logged and reported as
            // false.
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
        networkHandleList.Find(x => x.networkID == networkID).StopHandler();
        // The stopped handler's thread still finishes its queued requests after it leaves the
        // list.
        networkHandleList.RemoveAt(networkHandleList.FindIndex(x => x.networkID == networkID));
    }

    public bool InitializeNetworkFeature(NetworkHandler[] customHandler)
    {
        bool initSuccess = true;

        for(int i = 0; i < customHandler.Length; i++)
        {
            networkHandleList.Add(customHandler[i]);
        }
        // Always returns true; custom handlers are added as given, duplicates included.
        return initSuccess;
    }

    public bool CheckNetworkHandlerExists(string handlerID)
    {
        return (networkHandleList.FindIndex(x => x.networkID == handlerID) >= 0);
    }

    public void SendNetworkRequest(ServerRequestData request)
    {
        // The request ID doubles as the handler ID: the request goes to the handler whose
        // networkID equals it, and its reply is later found under the same ID.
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
            // True while any handler still has a queued or in-flight request.
            if (networkHandleList[i].RequestActive())
                return true;
        }
        return false;
    }

    public bool CheckActiveRequest(string requestID)
    {
        int reqIndex = networkHandleList.FindIndex(x => x.networkID == requestID);
        // An unknown ID counts as idle.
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

    void OnDestroy()
    {
        for(int i = 0; i < networkHandleList.Count; i++)
        {
            // Each thread finishes its queue and then ends; the wait for unclaimed replies no
            // longer holds it.
            networkHandleList[i].StopHandler();
        }
    }
}
