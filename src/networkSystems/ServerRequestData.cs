/*
 * Builds a JSON request object: the two-argument constructor fills userId from UserData.userEmail
 * plus requestID and method, SetData adds more fields and returns the same instance so calls
 * chain, and ToString gives the text to send.
 */
using UnityEngine;

using SimpleJSON;

public class ServerRequestData
{
    /* JSON formatting for package
    {"userId":"...","requestID":"xixor","method":"InsertGameLogs","gameData":"CustomData"}
    */
    private JSONNode jsonData;

    public ServerRequestData()
    {
        jsonData = new JSONClass();
    }

    public ServerRequestData(string requestID, string method)
    {
        jsonData = new JSONClass();
        jsonData["userId"] = UserData.userEmail;
        jsonData["requestID"] = requestID;
        jsonData["method"] = method;
    }

    public JSONNode GetJSONData()
    {
        return jsonData;
    }

    public string GetRequestID()
    {
        return jsonData["requestID"].Value;
    }

    public string GetMethod()
    {
        return jsonData["method"].Value;
    }

    /// <summary>
    /// Setting an existing key overwrites its value, and the string is stored as a JSON text value.
    /// </summary>
    public ServerRequestData SetData(string key, string data)
    {
        jsonData[key] = data;
        return this;
    }

    // A JSON value (object or array) sent as itself, not as text.
    public ServerRequestData SetData(string key, JSONNode data)
    {
        jsonData[key] = data;
        return this;
    }

    public override string ToString()
    {
        return jsonData.ToString();
    }
}
