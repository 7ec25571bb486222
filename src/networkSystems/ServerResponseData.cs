/*
 * Wraps a server reply as JSON: the string constructor parses reply text, the empty one makes a
 * reply whose success is false, and the getters read the requestID, method and success fields.
 */
using UnityEngine;

using SimpleJSON;

public class ServerResponseData
{
    private JSONNode retJSON;

    public ServerResponseData()
    {
        retJSON = new JSONClass();
        retJSON["success"] = false.ToString();
    }

    public ServerResponseData(string response)
    {
        retJSON = SimpleJSON.JSON.Parse(response);
    }

    public JSONNode GetJSONData()
    {
        return retJSON;
    }

    public string GetRequestID()
    {
        return retJSON["requestID"].Value;
    }

    public string MethodID()
    {
        return retJSON["method"].Value;
    }

    public override string ToString()
    {
        return retJSON.ToString();
    }

    public bool GetResponseResult()
    {
        return retJSON["success"].AsBool;
    }

}
