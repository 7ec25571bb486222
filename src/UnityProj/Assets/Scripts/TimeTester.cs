/*
 * On Start, calls LogInUser on the server service over a basic HTTP binding, first with a test
 * name and then with the stored user email. It logs the raw reply, the parsed server time and the
 * local UTC time so they can be compared.
 */
using UnityEngine;
using System.ServiceModel;
using System;
using System.ServiceModel.Channels;

public class TimeTester : MonoBehaviour {

	static string liveBuildURL = "http://203.0.113.10:80/ArmorBlitzServerService/File%20Backup%20Service";

	string returnTime()
	{
		return DateTime.UtcNow.ToString ("yyyy-MM-ddTHH:mm:ss");
	}
	// Use this for initialization
	void Start () {
		ArmorBlitzServerServicesClient sendFile = new ArmorBlitzServerServicesClient (new BasicHttpBinding(), new EndpointAddress(liveBuildURL));
		string test = sendFile.LogInUser ("Test", DateTime.UtcNow);
		Debug.Log ("Returned raw time string: " + test);
		DateTime testTime = CustomTimeManager.ParseISO1806Time(sendFile.LogInUser (UserData.userEmail, DateTime.UtcNow));
		Debug.Log ("Parsed server time: " + testTime.ToString ("yyyy-MM-ddTHH:mm:ss"));
		Debug.Log ("Current local UTC time: " + returnTime ());

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
