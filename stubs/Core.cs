// Stand-in for Unity's core services: Time, Input, PlayerPrefs (a JSON file under persistentDataPath),
// Application, Debug, Screen and Random. Not Unity's code; only what the game scripts and UniRx call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time, deltaTime = Engine.Step;
        public static int frameCount;
        public static float fixedDeltaTime => Engine.Step;
        public static float fixedTime => time;
        public static float unscaledTime => time;
        public static float unscaledDeltaTime => deltaTime;
    }

    public enum KeyCode { None, Escape = 27, A = 97, D = 100, S = 115, W = 119 }

    public static class Input
    {
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        /// <summary>The accelerometer; the setter is the host's (not Unity API).</summary>
        public static Vector3 acceleration { get; set; }
        /// <summary>Host API (not Unity's): the key goes down in the next frame.</summary>
        public static void Press(KeyCode key) => pressed.Add(key);
        internal static void NextFrame() { down.Clear(); down.UnionWith(pressed); pressed.Clear(); }
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    }

    public static class PlayerPrefs
    {
        class Store { public Dictionary<string, int> i { get; set; } = new(); public Dictionary<string, float> f { get; set; } = new(); public Dictionary<string, string> s { get; set; } = new(); }
        static Store store;
        static string Path => System.IO.Path.Combine(Application.persistentDataPath, "playerprefs.json");
        static Store Data => store ??= File.Exists(Path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(Path)) : new Store();
        static void Save() => File.WriteAllText(Path, JsonSerializer.Serialize(store));
        internal static void Reload() => store = null;

        public static bool HasKey(string key) => Data.i.ContainsKey(key) || Data.f.ContainsKey(key) || Data.s.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => Data.i.TryGetValue(key, out var v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Data.f.TryGetValue(key, out var v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data.s.TryGetValue(key, out var v) ? v : defaultValue;
        /// <summary>
        /// Each Set writes the whole store to the JSON file at once, where Unity keeps changes in
        /// memory until PlayerPrefs.Save or quit.
        /// </summary>
        public static void SetInt(string key, int value) { Data.i[key] = value; Save(); }
        public static void SetFloat(string key, float value) { Data.f[key] = value; Save(); }
        public static void SetString(string key, string value) { Data.s[key] = value; Save(); }
        public static void DeleteAll() { store = new Store(); Save(); }
    }

    public enum SystemLanguage { Chinese, English, French, German, Italian, Japanese, Russian, Spanish, Ukrainian, Unknown }
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void Raise(string m, string s, LogType t) => logMessageReceived?.Invoke(m, s, t);

        /// <summary>From the setting DRINK_DATA (default: a folder under the user's local data).</summary>
        public static string persistentDataPath
        {
            get
            {
                var p = Environment.GetEnvironmentVariable("DRINK_DATA");
                if (string.IsNullOrEmpty(p)) p = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DrinkGame");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        public static SystemLanguage systemLanguage
        {
            get
            {
                var c = CultureInfo.CurrentUICulture;
                while (!c.IsNeutralCulture && c.Parent != c && !string.IsNullOrEmpty(c.Parent.Name)) c = c.Parent;
                // Only the languages in this short SystemLanguage map; any other UI culture, such
                // as Polish, gives Unknown, though Unity knows it.
                return Enum.TryParse(c.EnglishName, out SystemLanguage l) ? l : SystemLanguage.Unknown;
            }
        }
        public static bool isEditor => false;
        public static bool isPlaying => true;
        /// <summary>
        /// Only logs the address, where Unity would open it.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
        /// <summary>
        /// Sets Engine.quit, which Program's loop checks before reading the next command, instead
        /// of closing the player as Unity does.
        /// </summary>
        public static void Quit() { Debug.Log("Application.Quit"); Engine.quit = true; }
    }

    public static class Debug
    {
        public static bool isDebugBuild => true;
        static void Write(object m, LogType t)
        {
            var text = m?.ToString() ?? "Null";
            Console.WriteLine(t == LogType.Log ? text : "[" + t + "] " + text);
            // Listeners of logMessageReceived always get an empty stack trace from this stub,
            // where Unity fills one in for errors and exceptions.
            Application.Raise(text, "", t);
        }
        public static void Log(object message) => Write(message, LogType.Log);
        public static void Log(object message, Object context) => Write(message, LogType.Log);
        public static void LogWarning(object message) => Write(message, LogType.Warning);
        public static void LogWarning(object message, Object context) => Write(message, LogType.Warning);
        public static void LogError(object message) => Write(message, LogType.Error);
        public static void LogError(object message, Object context) => Write(message, LogType.Error);
        public static void LogException(Exception e) => Write(e, LogType.Exception);
        public static void LogException(Exception e, Object context) => Write(e, LogType.Exception);
    }

    public static class SleepTimeout { public const int NeverSleep = -1, SystemSetting = -2; }
    public static class Screen
    {
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }

    public static class Random
    {
        static System.Random rng = new System.Random();
        public static float value => (float)rng.NextDouble();
        public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
        public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
    }

    public class UnityException : Exception { public UnityException(string message) : base(message) { } }
    public class MissingReferenceException : Exception { public MissingReferenceException(string message) : base(message) { } }
}
