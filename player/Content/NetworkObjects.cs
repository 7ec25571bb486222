// The network objects the game's scenes hold: the server connection (WCFServerConnection, MainNetworkManager) and
// its panels: the network blocker (SaveNetworkBlocker), the error code window (ErrorCodeReceiver) and the connection
// error panel whose retry button calls NetworkErrorHandler.reattempt_connection and hides the panel.
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class NetworkObjects
{
    public static GameObject build(Transform parent)
    {
        var network = new GameObject("Network");
        network.transform.SetParent(parent);
        network.AddComponent<WCFServerConnection>();
        network.AddComponent<MainNetworkManager>();

        network.AddComponent<SaveNetworkBlocker>().networkBlocker = panel("NetworkBlocker", network.transform);

        var errorCode = network.AddComponent<ErrorCodeReceiver>();
        errorCode.errorWindow = panel("ErrorWindow", network.transform);
        errorCode.errorMessageDisp = new GameObject("ErrorMessage").AddComponent<TextMeshProUGUI>();
        errorCode.errorMessageDisp.transform.SetParent(errorCode.errorWindow.transform);

        var networkError = network.AddComponent<NetworkErrorHandler>();
        networkError.networkErrDisplay = panel("NetworkErrorPanel", network.transform);
        var retry = new GameObject("RetryButton").AddComponent<Button>();
        retry.transform.SetParent(networkError.networkErrDisplay.transform);
        retry.onClick.AddPersistentListener(networkError, "reattempt_connection");
        retry.onClick.AddPersistentListener(networkError.networkErrDisplay, "SetActive", false);
        return network;
    }

    static GameObject panel(string name, Transform parent)
    {
        var panel = new GameObject(name);
        panel.transform.SetParent(parent);
        panel.AddComponent<Image>();
        panel.SetActive(false);
        return panel;
    }
}
