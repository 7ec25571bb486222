using UnityEngine;
using SimpleJSON;

public class JSONBehaviorTest : MonoBehaviour {

	// Use this for initialization
	void Start () {
		JSONNode reader = new JSONClass ();
		if (reader["jsonData"]["testVal"].AsBool)
		{
			Debug.Log("Output true");
		}
		else
		{
			Debug.Log ("Output false");
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
