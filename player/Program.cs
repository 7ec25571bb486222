// The start of Armor Blitz here: plays what the Unity player does. It sets up the content the game loads,
// builds the first scene (UserLoadingScene) with the game's classes and runs the frame loop; the game's
// Debug.Log lines go to the console.
using System;
using System.Threading;
using UnityEngine;

static class Program
{
    static int Main(string[] args)
    {
        float seconds = args.Length > 0 ? float.Parse(args[0]) : float.PositiveInfinity;
        Game.setup();
        Engine.LoadScene(Game.firstScene);
        var clock = System.Diagnostics.Stopwatch.StartNew();
        while (!Application.quitRequested && Time.unscaledTime < seconds)
        {
            Engine.RunFrame();
            int ahead = (int)(Time.unscaledTime * 1000 - clock.ElapsedMilliseconds);
            if (ahead > 0) Thread.Sleep(ahead);
        }
        Environment.Exit(0);
        return 0;
    }
}
