// The scene UserLoadingScene: the first scene of the game.
using UnityEngine;

public static class UserLoadingScene
{
    public static void build()
    {
    }
}
