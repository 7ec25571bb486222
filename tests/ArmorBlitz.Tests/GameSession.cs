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

// A test's game: a new game (new_game), the stand-in server on a free loopback port and the game set up as the player
// sets it up (Game.setup). start() plays the game from its first scene to the active overworld.
// Dispose ends the game's request threads (they loop forever) and the server.
public class GameSession : IDisposable
{
    /// <summary>
    /// Field initializers run before the constructor body. new_game clears ARMORBLITZ_SERVER_URL
    /// first, and the constructor then sets it to this server.
    /// </summary>
    public readonly GameServerHost server = new GameServerHost();
    public readonly string dataPath = new_game();

    public GameSession()
    {
        // Port 0 takes a free port; Start returns the address to use.
        Environment.SetEnvironmentVariable("ARMORBLITZ_SERVER_URL", server.Start(0));
        Game.setup();
    }

    static string device;
    /// <summary>
    /// Handlers gathered from every overworld loaded in the process, so their threads can still be
    /// ended after their manager is gone.
    /// </summary>
    static readonly HashSet<MainNetworkManager.NetworkHandler> handlers = new HashSet<MainNetworkManager.NetworkHandler>();

    // Every test starts here: the game as a new process has it (the player runs one game per process, the tests many).
    // The requests of the test before are ended, the device is new (a temp data folder, the one before removed),
    // no server is given (ARMORBLITZ_SERVER_URL) and the game's network and session statics are at their first values.
    public static string new_game()
    {
        // Requests are ended before the old folder is deleted, so none writes into it afterwards.
        end_requests();
        if (device != null && Directory.Exists(device)) Directory.Delete(device, true);
        device = Path.Combine(Path.GetTempPath(), "ab-test-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("ARMORBLITZ_DATA_PATH", device);
        Environment.SetEnvironmentVariable("ARMORBLITZ_SERVER_URL", null);
        WCFServerConnection.inputURL = WCFServerConnection.errMsg = null;
        WCFServerConnection.networkActive = true;
        WCFServerConnection.networkInitialized = WCFServerConnection.loggedIn = WCFServerConnection.threadBlocker = false;
        WCFServerConnection.tryCount = 0;
        NetworkErrorHandler.networkErr = SaveNetworkBlocker.blockerActive = false;
        ErrorCodeReceiver.errorCodeMsg = null;
        MainNetworkManager.networkManager = null;
        AmazonCognitoServices.sessionReady = AmazonCognitoServices.newPlayer = false;
        UserData.load_save_file_JSON("{}");
        UserData.gameStartSignal = UserData.resetData = UserData.loggedIn = false;
        return device;
    }

    // Loads the first scene and runs the game until the overworld is active; false if it is not within 30 s
    public bool start()
    {
        // The current manager's handlers are recorded before the scene load replaces it.
        remember_handlers();    // the overworld loaded before goes, its request threads stay
        Engine.LoadScene(Game.firstScene);
        return run_until(in_overworld);
    }

    public static bool in_overworld() { return OverworldScene.overworld != null && OverworldScene.overworld.activeInHierarchy; }

    // Runs frames until the condition holds (server calls run on the game's WCF threads); false after the time
    public static bool run_until(Func<bool> done, double seconds = 30)
    {
        var clock = Stopwatch.StartNew();
        while (!done() && clock.Elapsed.TotalSeconds < seconds)
        {
            Engine.RunFrame();
            // The short sleep leaves time to the WCF threads between frames.
            Thread.Sleep(2);
        }
        // The condition is checked once more, so one that comes true at the deadline still counts.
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
        end_requests();
        server.Stop();
    }

    public static object field(Type type, string name, object of = null)
    {
        // Finds both static and instance non-public fields; pass null as of for a static one.
        return type.GetField(name, BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance).GetValue(of);
    }

    static void remember_handlers()
    {
        // Casting to object skips Unity's == overload, so a destroyed manager's handler list is
        // still read.
        if ((object)MainNetworkManager.networkManager != null)
            handlers.UnionWith((List<MainNetworkManager.NetworkHandler>)field(typeof(MainNetworkManager), "networkHandleList", MainNetworkManager.networkManager));
    }

    // Lets the game's requests in flight end (a request meeting a stopped server retries itself or throws on its
    // thread), drops the answers nobody collected (a handler thread waits for that; a new table, as a new
    // MainNetworkManager makes one, lets it go), then ends the request threads once they are asleep (Mono on arm64
    // crashes aborting a thread that runs a busy-wait): the WCF tasks' by the game's own clean-up, the handlers' alike
    static void end_requests()
    {
        var managers = ((IList)field(typeof(WCFServerConnection), "threadList")).Cast<WCFServerConnection.ThreadManager>().ToList();
        remember_handlers();
        // Manager threads come first in this list, then handler threads; the abort below relies on
        // that order.
        var threads = managers.Select(m => (Thread)field(typeof(WCFServerConnection.ThreadManager), "updateThread", m))
            .Concat(handlers.Select(h => (Thread)field(typeof(MainNetworkManager.NetworkHandler), "requestHandleThread", h))).ToList();
        Func<string> busy = () => string.Join(", ", managers.Where(m => m.thread_remaining()).Select(m => m.threadID).Concat(handlers.Where(h => h.RequestActive()).Select(h => h.networkID)));
        var clock = Stopwatch.StartNew();
        for (bool dropped = false; ; Thread.Sleep(1))
        {
            if (clock.Elapsed.TotalSeconds > 30) throw new TimeoutException("The game's requests still in flight: " + busy());
            // Nothing changes until no task or handler reports work in flight.
            if (busy() != "") continue;
            // The answer table is replaced only once, however many passes the loop takes.
            if (!dropped) typeof(MainNetworkManager).GetField("retValueDictionary", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new Dictionary<string, ServerResponseData>());
            dropped = true;
            // Every thread must have ended or be waiting or asleep before any is stopped.
            if (threads.All(t => !t.IsAlive || (t.ThreadState & System.Threading.ThreadState.WaitSleepJoin) != 0)) break;
        }
        // Only handler threads are aborted; the manager threads are ended by clean_up_threads.
        foreach (var t in threads.Skip(managers.Count)) t.Abort();
        WCFServerConnection.clean_up_threads();
        ((IList)field(typeof(WCFServerConnection), "threadList")).Clear();
        handlers.Clear();
    }
}
