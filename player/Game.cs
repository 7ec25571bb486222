// What the Unity project holds besides scripts, built in code in its plainest working form: the scenes the
// player can load and the prefabs, sprites and texts the game loads from bundles and Resources (art blank).
// The player (Program.cs) and the tests set the game up through here.
using UnityEngine;

public static class Game
{
    public const string firstScene = "UserLoadingScene";

    public static void setup()
    {
        Engine.Reset();
        Engine.RegisterScene("UserLoadingScene", UserLoadingScene.build);
        Engine.RegisterScene("OverworldScene", OverworldScene.build);
        OverworldStory.register();          // also the game's Resources folder, which Units reads
        OverworldAchievements.register();
        Items.register();
        Units.register();
        Generals.register();
        CombatMaps.register();
    }
}
