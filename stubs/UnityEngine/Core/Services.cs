// Plain stand-in for part of UnityEngine (not the real engine): Time (a fixed frame step), Debug
// (prints to the console), Application, Screen and PlayerPrefs (values kept in a file).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>Scaled game time at the start of this frame.</summary>
        public static float time { get { return (float)Engine.s_time; } }
        public static float deltaTime { get { return EngineHost.FrameTime * Engine.s_timeScale; } }
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float unscaledTime { get { return (float)Engine.s_unscaledTime; } }
        public static float unscaledDeltaTime { get { return EngineHost.FrameTime; } }
        public static float realtimeSinceStartup { get { return (float)Engine.s_unscaledTime; } }
        public static float timeSinceLevelLoad { get { return (float)(Engine.s_time - Engine.s_levelLoadTime); } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get { return Engine.s_frameCount; } }

        public static float timeScale
        {
            get { return Engine.s_timeScale; }
            set
            {
                if (value < 0f || value > 100f)
                {
                    Debug.LogError("Time.timeScale is out of range (0..100)");
                    value = Mathf.Clamp(value, 0f, 100f);
                }
                Engine.s_timeScale = value;
            }
        }
    }

    public static class Debug
    {
        public static bool isDebugBuild { get { return true; } }

        public static void Log(object message) { Print(message); }
        public static void Log(object message, Object context) { Print(message); }
        public static void LogFormat(string format, params object[] args) { Print(string.Format(format, args)); }
        public static void LogWarning(object message) { Print("Warning: " + message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
        public static void LogError(object message) { Print("Error: " + message); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }

        /// <summary>Prints "Type: message" and the first line of its stack.</summary>
        public static void LogException(Exception exception)
        {
            string stack = exception.StackTrace ?? "";
            int nl = stack.IndexOf('\n');
            Print(exception.GetType().Name + ": " + exception.Message + Environment.NewLine + (nl >= 0 ? stack.Substring(0, nl) : stack).Trim());
        }

        public static void LogException(Exception exception, Object context) { LogException(exception); }

        public static void Assert(bool condition) { if (!condition) LogError("Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) LogError("Assertion failed: " + message); }

        public static void Break() { Print("Debug.Break"); }

        private static void Print(object message) { Console.Out.WriteLine(message == null ? "Null" : message.ToString()); }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

    public static class Application
    {
        public static string unityVersion { get { return "2019.4 (stand-in)"; } }
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        public static bool isMobilePlatform { get { return false; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static string productName { get { return "Game"; } }
        public static string version { get { return "1.0"; } }
        public static string persistentDataPath { get { return Path.GetDirectoryName(Path.GetFullPath(EngineHost.PlayerPrefsPath)); } }
        public static string dataPath { get { return AppContext.BaseDirectory; } }
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

        /// <summary>Asks the host's loop to end (EngineHost.QuitRequested); OnApplicationQuit is sent at the end of the frame.</summary>
        public static void Quit()
        {
            if (!EngineHost.QuitRequested)
                Engine.s_quitPending = true;
            EngineHost.QuitRequested = true;
        }

        public static void OpenURL(string url) { Console.Out.WriteLine("OpenURL: " + url); }
    }

    public static class Screen
    {
        private static int s_width = 720, s_height = 1280;

        public static int width { get { return s_width; } }
        public static int height { get { return s_height; } }
        public static float dpi { get; set; } = 160f;
        public static bool fullScreen { get; set; } = true;
        public static int sleepTimeout { get; set; }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            s_width = width;
            s_height = height;
            fullScreen = fullscreen;
        }
    }

    /// <summary>Int, float and string values kept in the file EngineHost.PlayerPrefsPath (read once, written on each change).</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, KeyValuePair<char, string>> s_values;
        private static string s_loadedFrom;

        private static Dictionary<string, KeyValuePair<char, string>> Values
        {
            get
            {
                string path = EngineHost.PlayerPrefsPath;
                if (s_values == null || s_loadedFrom != path)
                {
                    s_values = new Dictionary<string, KeyValuePair<char, string>>();
                    s_loadedFrom = path;
                    if (File.Exists(path))
                    {
                        foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
                        {
                            string[] cells = line.Split('\t');
                            if (cells.Length == 3 && cells[0].Length == 1)
                                s_values[Unescape(cells[1])] = new KeyValuePair<char, string>(cells[0][0], Unescape(cells[2]));
                        }
                    }
                }
                return s_values;
            }
        }

        internal static void Forget() { s_values = null; }

        private static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

        private static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char c = s[++i];
                    sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
                }
                else
                {
                    sb.Append(s[i]);
                }
            }
            return sb.ToString();
        }

        private static void Set(string key, char type, string value)
        {
            Values[key] = new KeyValuePair<char, string>(type, value);
            Save();
        }

        private static bool TryGet(string key, char type, out string value)
        {
            value = null;
            if (key == null || !Values.TryGetValue(key, out KeyValuePair<char, string> entry) || entry.Key != type)
                return false;
            value = entry.Value;
            return true;
        }

        public static void SetInt(string key, int value) { Set(key, 'i', value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, 's', value ?? ""); }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            return TryGet(key, 'i', out string v) ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue)
        {
            return TryGet(key, 'f', out string v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue)
        {
            return TryGet(key, 's', out string v) ? v : defaultValue;
        }

        public static bool HasKey(string key) { return key != null && Values.ContainsKey(key); }

        public static void DeleteKey(string key)
        {
            if (key != null && Values.Remove(key))
                Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void Save()
        {
            string path = EngineHost.PlayerPrefsPath;
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, KeyValuePair<char, string>> pair in Values)
                sb.Append(pair.Value.Key).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(pair.Value.Value)).Append('\n');
            string dir = Path.GetDirectoryName(Path.GetFullPath(path));
            if (!string.IsNullOrEmpty(dir))
                Directory.CreateDirectory(dir);
            File.WriteAllText(path, sb.ToString(), new UTF8Encoding(false));
        }
    }
}
