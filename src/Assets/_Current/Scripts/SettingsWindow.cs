/*
 * Flags user data for reset, then reloads the loading scene.
 */
using UnityEngine;

public class SettingsWindow : MonoBehaviour {
    public void reset_player_data()
    {
        UserData.resetData = true;
        Application.LoadLevel("UserLoadingScene");
    }
}
