// Stand-in for the Unity engine's static services (no Unity here): Time, Random, Screen, Input,
// Application, PlayerPrefs (kept in a file under persistentDataPath), Debug, Resources and WWW.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    // Seeded from RANDOM_SEED when it is set, else from the clock.
    public static class Random
    {
        static System.Random rng = New();
        static System.Random New() =>
            int.TryParse(Environment.GetEnvironmentVariable("RANDOM_SEED"), out int s) ? new System.Random(s) : new System.Random();
        // Both ends included.
        public static float Range(float min, float max) => min + (max - min) * (rng.Next((1 << 24) + 1) / (float)(1 << 24));
        // Leaves out max; gives min when max <= min.
        public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at a portrait phone screen and settable here, unlike Unity, where these are
        /// read-only and report the real display.
        /// </summary>
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static float dpi { get; set; } = 480;
    }

    public enum KeyCode
    {
        /// <summary>
        /// Numbered from 0 in this order, unlike Unity, where each key has a fixed code (Backspace
        /// is 8, A is 97), so an int cast gives other values.
        /// </summary>
        None, Backspace, Tab, Return, Escape, Space, UpArrow, DownArrow, RightArrow, LeftArrow,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    // What the start feeds (PressKey, AddTouch) holds for the next frame only.
    public static class Input
    {
        static List<KeyCode> keys = new List<KeyCode>(), nextKeys = new List<KeyCode>();
        static List<Touch> touchList = new List<Touch>(), nextTouches = new List<Touch>();

        public static void PressKey(KeyCode key) => nextKeys.Add(key);
        /// <summary>
        /// Each touch lasts one frame in the Began phase and never moves or ends, unlike Unity,
        /// where a held finger passes through Moved or Stationary to Ended over frames.
        /// </summary>
        public static void AddTouch(Vector2 screenPosition) =>
            nextTouches.Add(new Touch { fingerId = nextTouches.Count, position = screenPosition, phase = TouchPhase.Began });

        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        public static int touchCount => touchList.Count;
        public static Touch GetTouch(int index) => touchList[index];

        internal static void BeginFrame()
        {
            (keys, nextKeys) = (nextKeys, keys);
            (touchList, nextTouches) = (nextTouches, touchList);
        }
        internal static void EndFrame() { keys.Clear(); touchList.Clear(); }
        internal static void Reset() { EndFrame(); nextKeys.Clear(); nextTouches.Clear(); }
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        // The piracy check stays in force: it can run, and this copy is not genuine.
        public static bool genuineCheckAvailable => true;
        public static bool genuine => false;

        public static string persistentDataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                return string.IsNullOrEmpty(p)
                    ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".heart-halves") : p;
            }
        }

        /// <summary>
        /// Only prints the address, unlike Unity, which hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("Opened URL: " + url);
        public static void Quit() => Engine.quitRequested = true;
    }

    // Ints, floats and strings; Save writes them to PlayerPrefs.json under persistentDataPath, read
    // back on first use (and again whenever persistentDataPath has changed).
    public static class PlayerPrefs
    {
        static Dictionary<string, string> prefs;
        static string loadedFrom;
        internal static bool dirty;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Dictionary<string, string> P
        {
            get
            {
                if (prefs == null || loadedFrom != Application.persistentDataPath)
                {
                    loadedFrom = Application.persistentDataPath;
                    prefs = File.Exists(FilePath)
                        ? System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                    dirty = false;
                }
                return prefs;
            }
        }

        static string Get(string key, char kind) => P.TryGetValue(key, out var v) && v[0] == kind ? v.Substring(2) : null;
        static void Set(string key, char kind, string v) { P[key] = kind + ":" + v; dirty = true; }

        public static bool HasKey(string key) => P.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) =>
            Get(key, 'i') is string s ? int.Parse(s, CultureInfo.InvariantCulture) : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) =>
            Get(key, 'f') is string s ? float.Parse(s, CultureInfo.InvariantCulture) : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Get(key, 's') ?? defaultValue;
        public static void SetInt(string key, int value) => Set(key, 'i', value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, 's', value);

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, System.Text.Json.JsonSerializer.Serialize(P));
            dirty = false;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    // Assets registered by the start under a path; Load gives null for any other path.
    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        public static void Register(string path, Object asset) => assets[path] = asset;
        public static T Load<T>(string path) where T : Object => assets.TryGetValue(path, out var a) ? a as T : null;
        internal static void Clear() => assets.Clear();
    }

    public class WWW
    {
        public static string EscapeURL(string s) => System.Net.WebUtility.UrlEncode(s);
    }
}
