// Stand-in for the Unity engine: Time, Debug, Input, Screen, Application, PlayerPrefs, platform hooks, enums and attributes.
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, WindowsWebPlayer = 5,
        WindowsEditor = 7, IPhonePlayer = 8, Android = 11
    }

    public enum ThreadPriority { Normal = 2, High = 4 }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }

    public enum FullScreenMovieControlMode { CancelOnInput = 2 }

    public enum EventType { MouseDrag = 3, Ignore = 11 }

    public enum KeyCode { Escape = 27, K = 107, F4 = 285, Mouse0 = 323 }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public static class Time
    {
        const double MaximumDeltaTime = 1.0 / 3.0;
        static Stopwatch s_Clock = Stopwatch.StartNew();
        static double s_LastFrame;
        static float s_TimeScale = 1f;

        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup { get { return (float)s_Clock.Elapsed.TotalSeconds; } }

        public static float timeScale
        {
            get { return s_TimeScale; }
            set
            {
                // Values above 100 are accepted here, unlike Unity, which refuses them with this
                // same message; only negative values are turned down.
                if (value < 0f) { Debug.LogError("Time.timeScale is out of range. Needs to be between 0 and 100."); return; }
                s_TimeScale = value;
            }
        }

        internal static void BeginFrame()
        {
            double now = s_Clock.Elapsed.TotalSeconds;
            double dt = Math.Max(0.0, Math.Min(now - s_LastFrame, MaximumDeltaTime));
            s_LastFrame = now;
            deltaTime = (float)dt * s_TimeScale;
            time += deltaTime;
            frameCount++;
        }

        internal static void ResetState()
        {
            s_Clock = Stopwatch.StartNew();
            s_LastFrame = 0;
            s_TimeScale = 1f;
            deltaTime = time = 0f;
            frameCount = 0;
        }
    }

    public static class Debug
    {
        static readonly object s_Lock = new object();

        internal static void Write(LogType type, string message)
        {
            // The log goes to standard error, as a player's log is not its output.
            lock (s_Lock) Console.Error.WriteLine(message);
        }

        static string Text(object message) { return message == null ? "Null" : message.ToString(); }

        public static void Log(object message) { Write(LogType.Log, Text(message)); }
        public static void LogWarning(object message) { Write(LogType.Warning, Text(message)); }
        public static void LogError(object message) { Write(LogType.Error, Text(message)); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception == null ? "Null" : exception.ToString()); }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed, unlike Unity, which reports the actual screen or window size.
        /// </summary>
        public static int width { get { return 1136; } }
        public static int height { get { return 640; } }
        public static int sleepTimeout { get; set; }
    }

    public static class Input
    {
        // There is no keyboard, mouse or touch screen: no key is ever pressed; a tap of the host's
        // hand (Tap) holds the left button (also read as KeyCode.Mouse0) down the next frame at its
        // position, up the frame after.
        static int s_TapFrame = -10;
        static Vector3 s_TapPosition;

        public static void Tap(Vector2 position)
        {
            s_TapPosition = position;
            s_TapFrame = Time.frameCount + 1;
        }

        public static Vector3 mousePosition { get { return s_TapPosition; } }
        public static int touchCount { get { return 0; } }
        public static float GetAxis(string axisName) { return 0f; }

        public static bool GetKey(KeyCode key) { return key == KeyCode.Mouse0 && GetMouseButton(0); }
        public static bool GetKeyDown(KeyCode key) { return key == KeyCode.Mouse0 && GetMouseButtonDown(0); }
        public static bool GetKeyUp(KeyCode key) { return key == KeyCode.Mouse0 && GetMouseButtonUp(0); }
        public static bool GetMouseButton(int button) { return button == 0 && Time.frameCount == s_TapFrame; }
        public static bool GetMouseButtonDown(int button) { return GetMouseButton(button); }
        public static bool GetMouseButtonUp(int button) { return button == 0 && Time.frameCount == s_TapFrame + 1; }
    }

    public sealed class Event
    {
        static readonly Event s_Current = new Event();
        public static Event current { get { return s_Current; } }
        public EventType type { get { return EventType.Ignore; } }
    }

    public static class Application
    {
        public static RuntimePlatform platform { get { return EngineHost.Platform; } }
        public static string persistentDataPath { get { return EngineHost.PersistentDataPath; } }
        public static string streamingAssetsPath { get { return EngineHost.StreamingAssetsPath; } }
        /// <summary>
        /// Always reported as reachable over a local network, unlike Unity, which reports the
        /// device's actual connection.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static void Quit() { EngineHost.QuitRequested = true; }

        // Unity-4: calls a function of the web page hosting the web player; there is none here.
        public static void ExternalCall(string functionName, params object[] args) { }
    }

    // Kept for the user in the data folder, as Unity keeps them: the file "prefs", a line a key
    // ("i" or "s", the key, the value escaped), read at the first use and written at each set.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_Values;
        static string s_Path;

        static Dictionary<string, object> Values
        {
            get
            {
                string path = System.IO.Path.Combine(EngineHost.PersistentDataPath, "prefs");
                if (path == s_Path) return s_Values;
                s_Path = path;
                s_Values = new Dictionary<string, object>();
                if (System.IO.File.Exists(path))
                    foreach (string line in System.IO.File.ReadAllLines(path))
                    {
                        string[] f = line.Split('\t');
                        string value = Uri.UnescapeDataString(f[2]);
                        s_Values[Uri.UnescapeDataString(f[1])] = f[0] == "i" ? (object)int.Parse(value) : value;
                    }
                return s_Values;
            }
        }

        static void Set(string key, object value)
        {
            Values[key] = value;
            var lines = new List<string>();
            foreach (KeyValuePair<string, object> kv in s_Values)
                lines.Add((kv.Value is int ? "i" : "s") + "\t" + Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(kv.Value.ToString()));
            System.IO.File.WriteAllLines(s_Path, lines.ToArray());
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
        }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }
        internal static void ResetState() { s_Path = null; }
    }

    public struct LayerMask
    {
        static readonly string[] s_Builtin = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };
        public int value;
        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int intVal) { LayerMask m; m.value = intVal; return m; }
        /// <summary>
        /// Only the built-in layer names are known, so a layer named in the project settings gives
        /// -1 here, unlike Unity; the empty slot at index 3 is never matched, as a null name
        /// returns -1 first.
        /// </summary>
        public static int NameToLayer(string layerName) { return layerName == null ? -1 : Array.IndexOf(s_Builtin, layerName); }
    }

    public static class Security
    {
        // Unity-4 web-player socket policy; nothing to fetch on this platform.
        public static bool PrefetchSocketPolicy(string ip, int atPort) { return true; }
    }

    public static class Handheld
    {
        /// <summary>
        /// No movie is played and true is returned at once, unlike Unity on handheld devices, which
        /// shows the movie.
        /// </summary>
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode) { return true; }
    }

    public static class SystemInfo
    {
        public static bool supportsRenderTextures { get { return true; } }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
}
