// Stand-ins for Unity's runtime services: Time, Screen, Input (state set by the host), Application,
// SystemInfo, Debug (one line each on standard output), PlayerPrefs (a file in persistentDataPath),
// QualitySettings and the inspector attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; internal set; }
        internal static float fixedDeltaTime { get; } = 0.02f;
        public static float timeScale { get; set; } = 1;
        internal static int frameCount { get; private set; }
        internal static float fixedAccumulator;

        internal static void Reset() { time = 0; deltaTime = 0; frameCount = 0; fixedAccumulator = 0; timeScale = 1; }
        internal static void BeginFrame(float dt) { frameCount++; deltaTime = dt * timeScale; time += deltaTime; }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 1080 by 1920 here, while Unity reports the real screen or window
        /// size in pixels.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    public static class Input
    {
        internal static Vector3 mouse;
        internal static bool held, down, up;
        internal static float scroll;
        internal static Touch[] touchList = new Touch[0];

        public static Vector3 mousePosition => mouse;
        /// <summary>
        /// This and GetMouseButton only ever report button 0, while Unity also reports buttons 1
        /// and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButton(int button) => button == 0 && held;
        /// <summary>
        /// Every axis name other than Mouse ScrollWheel gives 0 here, while Unity reads each axis
        /// set up in its input settings.
        /// </summary>
        public static float GetAxis(string axisName) => axisName == "Mouse ScrollWheel" ? scroll : 0;
        public static int touchCount => touchList.Length;
        public static Touch[] touches => (Touch[])touchList.Clone();
        public static Touch GetTouch(int index) => touchList[index];

        internal static void Reset() { mouse = Vector3.zero; held = down = up = false; scroll = 0; touchList = new Touch[0]; }

        /// <summary>Down and up last one frame; ended touches go, the rest stand still until moved.</summary>
        internal static void EndFrame()
        {
            down = up = false;
            var kept = new List<Touch>();
            foreach (var t in touchList)
                if (t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled)
                    kept.Add(new Touch { position = t.position, phase = TouchPhase.Stationary });
            touchList = kept.ToArray();
        }
    }

    public enum SystemLanguage { English = 10, ChineseSimplified = 40, ChineseTraditional = 41 }

    public static class Application
    {
        static string dataPath;
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>The folder PERSISTENT_DATA_PATH names, else one under the user's local data folder.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                {
                    var env = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                    dataPath = string.IsNullOrEmpty(env)
                        ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Game")
                        : Path.GetFullPath(env);
                    Directory.CreateDirectory(dataPath);
                }
                return dataPath;
            }
        }

        public static string temporaryCachePath
        {
            get { var p = persistentDataPath.TrimEnd('/', '\\') + "-cache"; Directory.CreateDirectory(p); return p; }
        }

        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        public static SystemLanguage systemLanguage
        {
            get
            {
                var c = CultureInfo.CurrentUICulture.Name;
                if (!c.StartsWith("zh")) return SystemLanguage.English;
                return c.Contains("Hant") || c.EndsWith("TW") || c.EndsWith("HK") || c.EndsWith("MO") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
            }
        }

        /// <summary>
        /// The address is only logged here, while Unity passes it to the system to open.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);

        internal static void Reset() { dataPath = null; }
    }

    public static class SystemInfo
    {
        /// <summary>A random id kept in the data folder, so it stays the same for that folder.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                // Unity takes this id from the device; here it is a random GUID kept in a file, so
                // a fresh data folder gives a fresh id.
                var file = Path.Combine(Application.persistentDataPath, "device-id");
                if (!File.Exists(file)) File.WriteAllText(file, Guid.NewGuid().ToString("N"));
                return File.ReadAllText(file).Trim();
            }
        }
    }

    public static class QualitySettings
    {
        public static int antiAliasing { get; set; } = 2;
    }

    public static class Debug
    {
        static readonly object gate = new object();
        internal static readonly List<string> lines = new List<string>();
        internal static readonly List<Exception> exceptions = new List<Exception>();
        public static void Log(object message) => Write(message?.ToString() ?? "Null");
        public static void LogError(object message) => Write("Error: " + message);

        public static void LogException(Exception exception, Object context = null)
        {
            lock (gate) exceptions.Add(exception);
            Write("Error: " + exception);
        }

        static void Write(string line)
        {
            lock (gate) { lines.Add(line); Console.WriteLine(line); }
        }
    }

    /// <summary>Ints, floats and strings by key, written to a file in persistentDataPath on every change.</summary>
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        static Store store;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Store Data
        {
            get
            {
                if (store == null)
                    store = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(FilePath)) : new Store();
                return store;
            }
        }

        internal static void Reset() => store = null;
        public static bool HasKey(string key) => Data.ints.ContainsKey(key) || Data.strings.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => Data.ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data.strings.TryGetValue(key, out var v) ? v : defaultValue;
        /// <summary>
        /// Each setter and DeleteAll write the file at once, while Unity keeps changes in memory
        /// until Save is called or the application quits.
        /// </summary>
        public static void SetInt(string key, int value) { Remove(key); Data.ints[key] = value; Save(); }
        public static void SetString(string key, string value) { Remove(key); Data.strings[key] = value; Save(); }
        public static void DeleteAll() { store = new Store(); Save(); }
        public static void Save() => File.WriteAllText(FilePath, JsonConvert.SerializeObject(Data));

        static void Remove(string key)
        {
            Data.ints.Remove(key); Data.strings.Remove(key);
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
}
