/*
 * Polls the shared static networkErr flag and shows the error display once it is set, then
 * disables itself; reattempt_connection reconnects, clears the flag and resumes polling.
 */
using UnityEngine;

public class NetworkErrorHandler : MonoBehaviour
{
    public GameObject networkErrDisplay;
    public static bool networkErr = false;

    void Update()
    {
        if (networkErr)
        {
            enabled = false;
            networkErrDisplay.SetActive(true);
        }
    }

    public void reattempt_connection()
    {
        WCFServerConnection.AttemptReconnection();
        networkErr = false;
        enabled = true;
    }
}
