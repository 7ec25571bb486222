// Stand-in for UnityEngine's Debug, Application, SystemInfo, Screen, QualitySettings, PlayerPrefs and the small enums the game
// names (Unity engine API), written for this project.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.Out.WriteLine(message == null ? "Null" : message.ToString()); }
        public static void LogError(object message) { Console.Out.WriteLine("Error: " + (message == null ? "Null" : message.ToString())); }
        public static void LogException(Exception exception) { Console.Out.WriteLine("Exception: " + exception); }
    }

    public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, Android = 11, LinuxPlayer = 13 }

    public static partial class Application
    {
        // Folder for saves: $ARMORBLITZ_DATA_PATH, else ~/.armorblitz; created when asked for.
        public static string persistentDataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("ARMORBLITZ_DATA_PATH");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".armorblitz");
                Directory.CreateDirectory(p);
                return p;
            }
        }

        public static string dataPath { get { return AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\'); } }

        // A desktop player: the game's editor-only and Android-only branches stay off.
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

        // Stand-in only: set by Quit for the host to end its frame loop.
        public static bool quitRequested;
        public static void Quit() { quitRequested = true; }

        // No browser here: the link is logged and kept (stand-in only: openedURLs) for the host and tests.
        public static readonly System.Collections.Generic.List<string> openedURLs = new System.Collections.Generic.List<string>();
        public static void OpenURL(string url) { Debug.Log("Open URL: " + url); openedURLs.Add(url); }
    }

    public static class SystemInfo
    {
        // Physical memory in MB, read from /proc/meminfo.
        public static int systemMemorySize
        {
            get
            {
                try
                {
                    foreach (string line in File.ReadAllLines("/proc/meminfo"))
                        if (line.StartsWith("MemTotal:"))
                            return (int)(long.Parse(line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)[1]) / 1024);
                }
                catch (Exception) { }
                return 2048;
            }
        }

        public static string operatingSystem { get { return Environment.OSVersion.VersionString; } }
        public static string deviceModel { get { return "PC"; } }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;

        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    // Kept in persistentDataPath/PlayerPrefs.txt, a "key=value" a line: read when first used (again if the folder
    // changes), written by Save.
    public static class PlayerPrefs
    {
        static System.Collections.Generic.Dictionary<string, string> values;
        static string loadedFrom;

        static System.Collections.Generic.Dictionary<string, string> Values
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
                if (values == null || loadedFrom != file)
                {
                    values = new System.Collections.Generic.Dictionary<string, string>();
                    loadedFrom = file;
                    if (File.Exists(file))
                        foreach (string line in File.ReadAllLines(file))
                            if (line.IndexOf('=') > 0) values[line.Substring(0, line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1);
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue) { string v; return Values.TryGetValue(key, out v) ? int.Parse(v) : defaultValue; }
        public static void SetInt(string key, int value) { Values[key] = value.ToString(); }
        public static void Save()
        {
            var lines = new System.Collections.Generic.List<string>();
            foreach (var p in Values) lines.Add(p.Key + "=" + p.Value);
            File.WriteAllLines(loadedFrom, lines);
        }
    }

    public static class QualitySettings
    {
        static int level = 2;
        public static void SetQualityLevel(int index) { level = index; }
        public static int GetQualityLevel() { return level; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow
    }
}
