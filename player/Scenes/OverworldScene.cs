// The scene OverworldScene: the overworld map, its screens and the session start.
using UnityEngine;

public static class OverworldScene
{
    public static void build()
    {
    }
}
