// Stand-in for the Unity engine (UnityEngine): time, input, logging, saved preferences, scene loading,
// the device and the social platform hook. The host sets what a device would give (model, prefs file).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>Game time since the start, in scaled seconds.</summary>
        public static float time { get { return (float)Engine.time; } }

        public static float deltaTime { get; internal set; }

        /// <summary>At 0 scaled time stands still.</summary>
        public static float timeScale { get; set; } = 1;
    }

    /// <summary>The pointer, fed by the host: a press, moves and a release with button 0.</summary>
    public static class Input
    {
        internal static bool down;
        internal static bool up;

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }

        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
    }

    /// <summary>The console: a line on standard error.</summary>
    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }

        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }

        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }

        public static void DrawLine(Vector3 start, Vector3 end)
        {
        }
    }

    /// <summary>Saved integers, kept in a file of "key=value" lines so they outlast a restart.</summary>
    public static class PlayerPrefs
    {
        private static string file;
        private static Dictionary<string, int> values = new Dictionary<string, int>();

        /// <summary>Reads the saved values from this file; Save writes them back there.</summary>
        public static void Open(string path)
        {
            file = path;
            values = File.Exists(path)
                ? File.ReadAllLines(path).Select(line => line.Split('=')).ToDictionary(kv => kv[0], kv => int.Parse(kv[1]))
                : new Dictionary<string, int>();
        }

        public static int GetInt(string key) { return values.TryGetValue(key, out int value) ? value : 0; }

        public static void SetInt(string key, int value) { values[key] = value; }

        public static void Save()
        {
            if (file != null)
                File.WriteAllLines(file, values.Select(kv => kv.Key + "=" + kv.Value));
        }
    }

    public sealed class AsyncOperation
    {
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
    }

    /// <summary>Loads happen at the end of the frame, LoadLevelAsync's some frames later: every object not kept is
    /// destroyed, then the scene is built.</summary>
    public static class Application
    {
        public static void LoadLevel(string name) { Engine.Load(name, null); }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            AsyncOperation operation = new AsyncOperation();
            Engine.Load(name, operation);
            return operation;
        }
    }

    public static class SystemInfo
    {
        /// <summary>The device's model, a setting of the host.</summary>
        public static string deviceModel = "Generic Android";
    }

    /// <summary>The social platform that a plug-in activates.</summary>
    public static class Social
    {
        public static ISocialPlatform Active { get; set; }

        public static ILocalUser localUser { get { return Active.localUser; } }

        public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }

        public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }

        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }

        void ReportScore(long score, string board, Action<bool> callback);

        void ShowLeaderboardUI();
    }
}
