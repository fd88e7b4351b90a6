// Stands in for the Unity engine's services: Time, Input, Screen, Application, QualitySettings,
// Debug (standard error), PlayerPrefs (a JSON file), JsonUtility (System.Text.Json) and Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now;
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    /// <summary>
    /// Only two key codes exist here; Unity defines many more.
    /// </summary>
    public enum KeyCode { None = 0, Escape = 27 }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed here, unlike Unity, which reports the real display.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>
        /// The version is fixed here rather than read from the build settings.
        /// </summary>
        public static string version { get { return "1.0"; } }
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// Reachability can be set here so runs can act offline; in Unity it is read-only and comes
        /// from the device.
        /// </summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
        public static void Quit() { Host.QuitRequested = true; }
    }

    public static class QualitySettings
    {
        internal static int level;
        /// <summary>
        /// Only the index is stored; no quality settings change, unlike Unity.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) { level = index; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
    }

    // Kept in a JSON file ($PLAYERPREFS_FILE, else ./playerprefs.json), written on every change.
    public static class PlayerPrefs
    {
        static JsonObject prefs;
        static string path;

        static JsonObject Prefs
        {
            get
            {
                if (prefs != null) return prefs;
                path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
                if (string.IsNullOrEmpty(path)) path = "playerprefs.json";
                prefs = File.Exists(path) ? JsonNode.Parse(File.ReadAllText(path)) as JsonObject : null;
                return prefs ??= new JsonObject();
            }
        }

        internal static void Unload() { prefs = null; }

        static void Set(string key, JsonNode value) { Prefs[key] = value; Save(); }

        public static void SetInt(string key, int value) { Set(key, JsonValue.Create(value)); }
        public static void SetString(string key, string value) { Set(key, JsonValue.Create(value)); }
        public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
        public static void Save() { string json = Prefs.ToJsonString(); File.WriteAllText(path, json); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Prefs[key] is JsonValue v && v.TryGetValue(out int i) ? i : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Prefs[key] is JsonValue v && v.TryGetValue(out string s) ? s : defaultValue;
        }
    }

    // Public fields only (no properties), enums as numbers, like Unity's JsonUtility.
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { FieldsOnly } },
        };

        static void FieldsOnly(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object) return;
            foreach (JsonPropertyInfo p in info.Properties.ToList())
                if (!(p.AttributeProvider is FieldInfo f) || f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly)
                    info.Properties.Remove(p);
        }

        public static string ToJson(object obj) { return obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), options); }
        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, options); }
    }

    // The game's Resources/ folder beside the running program: .prefab (see Prefab.cs) and .txt.
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        internal static void Unload() { cache.Clear(); }

        public static Object Load(string path)
        {
            if (cache.TryGetValue(path, out Object o)) return o;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (File.Exists(file + ".prefab")) o = Prefab.Build(path, File.ReadAllLines(file + ".prefab"));
            else if (File.Exists(file + ".txt")) o = new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file + ".txt") };
            return cache[path] = o;
        }

        public static T Load<T>(string path) where T : Object
        {
            Object o = Load(path);
            if (o is GameObject go && typeof(Component).IsAssignableFrom(typeof(T))) return go.GetComponent<T>();
            return o as T;
        }
    }
}
