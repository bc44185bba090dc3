// Part of the engine stand-in: the application, time, input, device, logging and saved settings.
// PlayerPrefs persist to a file in Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        Android = 11,
        IPhonePlayer = 8,
    }

    public static class Application
    {
        /// <summary>The app version; the host sets it (Unity reads it from the build).</summary>
        public static string version { get; set; } = "1.0.0.0";

        /// <summary>Where saved settings and cached bundles go; the host may point it elsewhere.</summary>
        public static string persistentDataPath { get; set; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), "poker-client");

        /// <summary>The client is a mobile build.</summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;

        public static int targetFrameRate { get; set; } = 60;

        public static event Action quitting;

        /// <summary>Sends OnApplicationQuit, then tells the host (through quitting) to end.</summary>
        public static void Quit()
        {
            EngineLoop.Quit();
            quitting?.Invoke();
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public enum KeyCode
    {
        None = 0,
        Return = 13,
        KeypadEnter = 271,
    }

    public static class Input
    {
        private static readonly Dictionary<KeyCode, int> _pressed = new Dictionary<KeyCode, int>();

        /// <summary>True during the one frame after the host pressed the key.</summary>
        public static bool GetKeyDown(KeyCode key) => _pressed.TryGetValue(key, out var frame) && frame == Time.frameCount;

        /// <summary>The host presses a key; GetKeyDown sees it in the next frame.</summary>
        public static void Press(KeyCode key) => _pressed[key] = Time.frameCount + 1;

        internal static void Reset() => _pressed.Clear();
    }

    public static class Screen
    {
        public static int sleepTimeout { get; set; }
        /// <summary>
        /// Fixed at 1280 by 720 in this stub, where Unity reports the real screen or window size.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
    }

    public static class SystemInfo
    {
        /// <summary>Stable for this machine and user, as a device id is.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                using var sha = SHA1.Create();
                var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                return BitConverter.ToString(hash).Replace("-", string.Empty).ToLowerInvariant();
            }
        }

        public static string deviceName => Environment.MachineName;
    }

    public static class Debug
    {
        private static readonly object _lock = new object();

        /// <summary>Where log lines go: standard error.</summary>
        public static TextWriter Output { get; } = Console.Error;

        private static void Write(string level, object message)
        {
            lock (_lock) Output.WriteLine(level + message);
        }

        public static void Log(object message) => Write(string.Empty, message);
        /// <summary>
        /// The context object is ignored in this stub; Unity uses it to point at that object in the
        /// editor.
        /// </summary>
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception exception) => Write("Exception: ", exception);
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, string> _values;
        private static string _loadedFrom;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        private static Dictionary<string, string> Values
        {
            get
            {
                if (_values == null || _loadedFrom != FilePath)
                {
                    _loadedFrom = FilePath;
                    _values = File.Exists(FilePath)
                        ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                }
                return _values;
            }
        }

        public static string GetString(string key) => GetString(key, string.Empty);
        public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out var v) ? v : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void SetString(string key, string value) => Set(key, value);

        private static void Set(string key, string value)
        {
            Values[key] = value;
            // Every set is written to disk at once in this stub, where Unity keeps changes in
            // memory until Save is called or the application quits.
            Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values));
        }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// Newtonsoft fills public properties as well as fields, where Unity's JsonUtility fills
        /// only serializable fields.
        /// </summary>
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json);
    }

    public class TouchScreenKeyboard
    {
        public bool done { get; set; }
        public bool wasCanceled { get; set; }
    }
}
