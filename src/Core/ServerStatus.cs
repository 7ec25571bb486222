/*
 * Builds a status snapshot while it is constructed. It fetches a JSON string from the server
 * through ArmorBlitzServerServicesClient and copies its fields into public members. The parsed
 * tree is also passed to AnnouncementSystem.jsonFile. Any exception from the call or the parse is
 * caught and reported through AnalyticsScript.
 */
using SimpleJSON; 
using UnityEngine;

public class ServerStatus {
    public int Day;
    public int Hour;
    public int MinApkVer;
    public int Minute;
    public int Month;
    public string patchURL;
    public int Second;
    public bool ServerUp;
    public int Year;

    public System.Exception exception;
    //Server status for checking milestone dates.

    public ServerStatus() {
        try {
            // The URL returned here builds both the binding and the endpoint address.
            string URL = ServerURLSetting.map_url("http://203.0.113.10:80/ArmorBlitzServerService/File%20Backup%20Service");
            //Operate web server communication
            ArmorBlitzServerServicesClient serviceClient = new ArmorBlitzServerServicesClient(WCFServerConnection.server_binding(URL), new System.ServiceModel.EndpointAddress(URL));

            //get server http data input.
            string inputString = serviceClient.GetServerStatus ("MainServer");
            Debug.Log ("Server status data: " + inputString);

            //start resolving.
            JSONNode serverObj = JSON.Parse(inputString);
            // Assigned before any field is read, so it holds the tree even if a later step throws.
            AnnouncementSystem.jsonFile = serverObj;
            patchURL = serverObj ["patchURL"].Value;
            MinApkVer = serverObj ["MinApkVer"].AsInt;
            ServerUp = serverObj ["ServerUp"].AsBool;
            Year = serverObj ["Year"].AsInt;
            Debug.Log ("Year: " + Year);
            Month = serverObj ["Month"].AsInt;
            Debug.Log ("Month: " + Month);
            Day = serverObj ["Day"].AsInt;
            Debug.Log ("Day: " + Day);
            Hour = serverObj ["Hour"].AsInt;
            Debug.Log ("Hour: " + Hour);
            Minute = serverObj ["Minute"].AsInt;
            Debug.Log ("Minute: " + Minute);
            Second = serverObj ["Second"].AsInt;
        } catch (System.Exception) {
            // Reports a fixed message. Fields after the failing step keep their defaults of 0,
            // false or null.
            AnalyticsScript.CurrentInstance.GASendExceptionData ("Error while getting server data");
        }
    }
}
