// Part of the plain stand-in for the Unity engine (not Unity itself): the host-facing Player API, time, input,
// scenes, the application and platform, PlayerPrefs and the console output.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace UnityEngine
{
    /// <summary>What the host (playing the Unity player's part) calls.</summary>
    public static class Player
    {
        /// <summary>Registers the builder that SceneManager.LoadScene(name) runs.</summary>
        public static void RegisterScene(string name, Action build) { Engine._builders[name] = build; }
        /// <summary>Runs one frame: time, Start, FixedUpdate, Update, coroutines, Invoke, physics, LateUpdate, Destroy, a pending scene load.</summary>
        public static void Frame() { Engine.Frame(); }
        /// <summary>Takes root and its children out of every scene; Instantiate copies it back in.</summary>
        public static GameObject MakePrefab(GameObject root) { return Engine.MakePrefab(root); }
        /// <summary>Every live scene object (kept ones too), in creation order.</summary>
        public static IEnumerable<GameObject> Objects
        {
            get
            {
                List<GameObject> live = new List<GameObject>();
                foreach (GameObject g in Engine._objects)
                    if (!g._destroyed) live.Add(g);
                return live;
            }
        }
        /// <summary>Set by Quit, after OnApplicationQuit was sent and PlayerPrefs saved.</summary>
        public static bool QuitRequested { get; internal set; }
        /// <summary>The player closes: sends OnApplicationQuit to every behaviour, saves PlayerPrefs and sets QuitRequested.</summary>
        public static void Quit()
        {
            foreach (MonoBehaviour b in new List<MonoBehaviour>(Engine.Behaviours))
                if (!b._destroyed) Engine.Call(b, "OnApplicationQuit");
            PlayerPrefs.Save();
            QuitRequested = true;
        }
    }

    public static class Time
    {
        internal static double _time;
        static float _timeScale = 1f;
        internal static void Advance()
        {
            frameCount++;
            deltaTime = _timeScale / 60f;
            _time += deltaTime;
        }
        public static float time { get { return (float)_time; } }
        public static float deltaTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale
        {
            get { return _timeScale; }
            set { _timeScale = value; }
        }
    }

    public enum TouchPhase { Began = 0, Moved = 1, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public TouchPhase phase { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
    }

    public enum KeyCode
    {
        Escape = 27, Space = 32, A = 97, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> _nextKeys = new HashSet<KeyCode>(), _keys = new HashSet<KeyCode>();
        static readonly Queue<Touch[]> _touchQueue = new Queue<Touch[]>();
        static Touch[] _touches = new Touch[0];

        /// <summary>Host: GetKeyDown(key) is true during the next frame.</summary>
        public static void PressKey(KeyCode key) { _nextKeys.Add(key); }
        /// <summary>Host: appends one frame's touches; each Frame() takes one entry (or none).</summary>
        public static void QueueTouches(params Touch[] touches) { _touchQueue.Enqueue((Touch[])touches.Clone()); }

        internal static void BeginFrame()
        {
            _keys.Clear();
            _keys.UnionWith(_nextKeys);
            _nextKeys.Clear();
            _touches = _touchQueue.Count > 0 ? _touchQueue.Dequeue() : new Touch[0];
        }
        internal static void EndFrame()
        {
            _keys.Clear();
            _touches = new Touch[0];
        }

        public static bool GetKeyDown(KeyCode key) { return _keys.Contains(key); }
        public static int touchCount { get { return _touches.Length; } }
        public static Touch GetTouch(int index) { return _touches[index]; }
        public static Touch[] touches { get { return (Touch[])_touches.Clone(); } }
    }

    public sealed class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; private set; }
        public float progress { get; private set; }
        internal void Complete() { isDone = true; progress = 1f; }
    }

    public enum RuntimePlatform { IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, WP8Player = 18 }

    public static class Application
    {
        static RuntimePlatform _platform = RuntimePlatform.LinuxPlayer;
        static int _targetFrameRate = -1;

        /// <summary>A desktop player unless the host sets another.</summary>
        public static RuntimePlatform platform { get { return _platform; } set { _platform = value; } }
        public static int targetFrameRate { get { return _targetFrameRate; } set { _targetFrameRate = value; } }
        public static void OpenURL(string url) { Debug.Print("OpenURL: " + url); }
        /// <summary>The game quits: prints a line, then the player closes.</summary>
        public static void Quit()
        {
            Debug.Print("Quit");
            Player.Quit();
        }
    }

    public static class Screen
    {
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }

    public static class SystemInfo
    {
        public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
        public static int graphicsMemorySize { get { return 0; } }
    }

    /// <summary>Kept in memory; the file (PLAYERPREFS_FILE, default ~/.rhinbo-playerprefs) is read at first use, written by Save.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> _values;

        static string FilePath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
                return string.IsNullOrEmpty(p)
                    ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".rhinbo-playerprefs") : p;
            }
        }

        static Dictionary<string, object> Values
        {
            get
            {
                if (_values != null) return _values;
                _values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        string[] p = line.Split('\t');
                        if (p.Length != 3) continue;
                        string key = Unescape(p[1]), v = Unescape(p[2]);
                        int i;
                        float f;
                        if (p[0] == "i" && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) _values[key] = i;
                        else if (p[0] == "f" && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) _values[key] = f;
                        else if (p[0] == "s") _values[key] = v;
                    }
                return _values;
            }
        }

        // One entry a line: type (i, f, s), key and value, tab-separated, with \\, \t, \n and \r escaped.
        static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }
        static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }

        public static void Save()
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> kv in Values)
            {
                string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string v;
                if (kv.Value is float) v = ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture);
                else v = Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(v)).Append('\n');
            }
            string dir = Path.GetDirectoryName(Path.GetFullPath(FilePath));
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllText(FilePath, sb.ToString());
        }

        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetFloat(string key, float value) { Values[key] = value; }
        public static void SetString(string key, string value)
        {
            if (value == null) value = "";
            Values[key] = value;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            object v;
            if (Values.TryGetValue(key, out v) && v is int) return (int)v;
            return defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            object v;
            if (Values.TryGetValue(key, out v) && v is float) return (float)v;
            return defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            object v;
            if (Values.TryGetValue(key, out v) && v is string) return (string)v;
            return defaultValue;
        }
    }

    /// <summary>Each call prints one line to standard output.</summary>
    public static class Debug
    {
        internal static void Print(string line)
        {
            Console.Out.WriteLine(line.Replace("\r", "").Replace("\n", " | "));
            Console.Out.Flush();
        }
        // The message's text, "Null" for none.
        static string TextOf(object message)
        {
            if (message == null) return "Null";
            string text = message.ToString();
            if (text == null) return "Null";
            return text;
        }

        public static void Log(object message) { Print(TextOf(message)); }
        public static void LogError(object message) { Print("Error: " + TextOf(message)); }
        /// <summary>One line: the exception and its stack, without the frames of the reflection call that ran the script.</summary>
        public static void LogException(Exception e)
        {
            List<string> lines = new List<string>();
            foreach (string l in e.ToString().Replace("\r", "").Split('\n'))
                if (!l.Contains("System.Reflection.") && !l.Contains("UnityEngine.Engine.")) lines.Add(l.Trim());
            Print("Exception: " + string.Join("\n", lines));
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>During a frame the load happens at the end of it; outside a frame at once.</summary>
        public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return Engine.LoadScene(sceneName); }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok = 0 }

    public static class Analytics
    {
        /// <summary>Prints one line: the event's name and its values.</summary>
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData = null)
        {
            StringBuilder sb = new StringBuilder("Analytics: " + customEventName);
            if (eventData != null)
                foreach (KeyValuePair<string, object> kv in eventData)
                    sb.Append(' ').Append(kv.Key).Append('=').Append(Convert.ToString(kv.Value, CultureInfo.InvariantCulture));
            Debug.Print(sb.ToString());
            return AnalyticsResult.Ok;
        }
    }
}
