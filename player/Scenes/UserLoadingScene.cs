// The scene UserLoadingScene: the first scene of the game (also loaded again by SettingsWindow.reset_player_data).
// QualityDetector sets the device's defaults and limits and loads the overworld (at the end of the frame);
// UserDataInitializer, after it, loads the player's own options over those defaults.
using UnityEngine;

public static class UserLoadingScene
{
    public static void build()
    {
        new GameObject("QualityDetector").AddComponent<QualityDetector>().levelToLoad = "OverworldScene";
        new GameObject("UserDataInitializer").AddComponent<UserDataInitializer>();
    }
}
