using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using GameServer;
using UnityEngine;

// A test's game: the stand-in server on a free loopback port, a fresh device (temp data folder) and the game set up
// as the player sets it up (Game.setup). start() plays the game from its first scene to the active overworld.
// Dispose ends the game's WCF threads (they loop forever) and the server.
public class GameSession : IDisposable
{
    public readonly GameServerHost server = new GameServerHost();
    public readonly string dataPath = Path.Combine(Path.GetTempPath(), "ab-test-" + Guid.NewGuid().ToString("N"));

    public GameSession()
    {
        Environment.SetEnvironmentVariable("ARMORBLITZ_DATA_PATH", dataPath);
        Environment.SetEnvironmentVariable("ARMORBLITZ_SERVER_URL", server.Start(0));
        Game.setup();
        UserData.load_save_file_JSON("{}");
        UserData.gameStartSignal = UserData.resetData = false;
        ErrorCodeReceiver.errorCodeMsg = WCFServerConnection.errMsg = null;
    }

    // Loads the first scene and runs the game until the overworld is active; false if it is not within 10 s
    public bool start()
    {
        Engine.LoadScene(Game.firstScene);
        return run_until(in_overworld);
    }

    public static bool in_overworld() { return OverworldScene.overworld != null && OverworldScene.overworld.activeInHierarchy; }

    // Runs frames until the condition holds (server calls run on the game's WCF threads); false after the time
    public static bool run_until(Func<bool> done, double seconds = 10)
    {
        var clock = Stopwatch.StartNew();
        while (!done() && clock.Elapsed.TotalSeconds < seconds)
        {
            Engine.RunFrame();
            Thread.Sleep(2);
        }
        return done();
    }

    // Waits until the tasks queued so far under this ID have run (WCFServerConnection runs them in order)
    public static bool tasks_done(string threadID)
    {
        bool done = false;
        WCFServerConnection.add_task_list(threadID, () => done = true, 15);
        return run_until(() => done);
    }

    public void Dispose()
    {
        settle_requests();
        WCFServerConnection.clean_up_threads();
        ((IList)typeof(WCFServerConnection).GetField("threadList", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
        server.Stop();
        if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
    }

    // Lets the game's requests in flight end before the server stops (a request meeting a stopped server retries
    // itself or throws on its thread), then drops the answers nobody collected (a request thread waits for that)
    static void settle_requests()
    {
        var managers = (IList)typeof(WCFServerConnection).GetField("threadList", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        var handlers = (object)MainNetworkManager.networkManager == null ? new List<MainNetworkManager.NetworkHandler>()
            : (List<MainNetworkManager.NetworkHandler>)typeof(MainNetworkManager).GetField("networkHandleList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(MainNetworkManager.networkManager);
        var clock = Stopwatch.StartNew();
        while (clock.Elapsed.TotalSeconds < 10 && (managers.Cast<WCFServerConnection.ThreadManager>().Any(m => m.thread_remaining()) || handlers.Any(h => h.RequestActive())))
            Thread.Sleep(20);
        var answers = (IDictionary)typeof(MainNetworkManager).GetField("retValueDictionary", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        answers?.Clear();
    }
}
