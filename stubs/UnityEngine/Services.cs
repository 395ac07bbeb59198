// Stand-in for Unity's static services: Time, Input, KeyCode, Screen, Application, PlayerPrefs, Debug, GUI.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
namespace UnityEngine
{
    public class Time
    {
        /// <summary>
        /// Time moves only by frames in this stub, a fixed 1/30 s each, where Unity uses real
        /// elapsed time and a varying deltaTime.
        /// </summary>
        public static float time => StandIn.frame * StandIn.Step;
        public static float deltaTime => StandIn.Step;
    }

    public enum KeyCode
    {
        None = 0, Return = 13, Escape = 27,
        A = 97, B = 98, D = 100, F = 102, L = 108, P = 112, R = 114, S = 115, T = 116,
    }

    public class Input
    {
        public static bool GetKeyDown(KeyCode key) => StandIn.keysNow.Contains(key);
        /// <summary>
        /// The mouse is always up and at the origin here, unlike Unity, which reports the real
        /// device.
        /// </summary>
        public static bool GetMouseButton(int button) => false;
        public static Vector3 mousePosition => Vector3.zero;
    }

    public class Screen
    {
        /// <summary>
        /// The size is fixed here, where Unity reports the actual screen.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public class Application
    {
        public static string persistentDataPath { get; internal set; } = Path.Combine(Path.GetTempPath(), "standin-persistent");
        public static void OpenURL(string url) => StandIn.OpenedUrls.Add(url);
    }

    // Kept in <persistentDataPath>/PlayerPrefs.json, written on every change.
    public class PlayerPrefs
    {
        static Dictionary<string, JsonElement> prefs;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        internal static void Load()
        {
            prefs = File.Exists(FilePath)
                ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                : new Dictionary<string, JsonElement>();
        }
        static Dictionary<string, JsonElement> Prefs { get { if (prefs == null) Load(); return prefs; } }

        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static int GetInt(string key) => Prefs.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : 0;
        public static string GetString(string key) => Prefs.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : "";
        public static void SetInt(string key, int value) { Prefs[key] = JsonSerializer.SerializeToElement(value); Save(); }
        public static void SetString(string key, string value) { Prefs[key] = JsonSerializer.SerializeToElement(value ?? ""); Save(); }
        public static void DeleteKey(string key) { if (Prefs.Remove(key)) Save(); }
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs));
        }
    }

    // Quiet unless StandIn.LogToConsole is set; writes to stderr so the Host's stdout stays readable.
    public class Debug
    {
        public static bool isDebugBuild => false;
        static void Write(string level, object message) { if (StandIn.LogToConsole) Console.Error.WriteLine("[" + level + "] " + message); }
        public static void Log(object message) => Write("Log", message);
        public static void LogFormat(string format, params object[] args) => Write("Log", string.Format(format, args));
        public static void LogWarning(object message) => Write("Warning", message);
        public static void LogWarningFormat(string format, params object[] args) => Write("Warning", string.Format(format, args));
        public static void LogError(object message) => Write("Error", message);
        public static void LogErrorFormat(string format, params object[] args) => Write("Error", string.Format(format, args));
    }

    public class GUI
    {
        /// <summary>
        /// Draws nothing and never reports a click, unlike Unity's immediate-mode button.
        /// </summary>
        public static bool Button(Rect position, string text) => false;
    }
}
