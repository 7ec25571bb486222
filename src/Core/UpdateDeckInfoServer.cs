/*
 * Unity MonoBehaviour offering update_deck_to_server, a public method with an empty body.
 */
using UnityEngine;

public class UpdateDeckInfoServer : MonoBehaviour {
	public void update_deck_to_server() {
		
	}
}
