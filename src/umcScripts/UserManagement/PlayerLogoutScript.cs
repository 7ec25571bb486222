/*
 * Logs the player out via AmazonCognitoServices.logout_player, then quits the application.
 */
using UnityEngine;

public class PlayerLogoutScript : MonoBehaviour {

    public void log_out_player()
    {
        AmazonCognitoServices.logout_player();
        Application.Quit();
    }
}
