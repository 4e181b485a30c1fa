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
        /// <summary>
        /// Unity's deltaTime is the measured length of the last frame; this stub gives the host's
        /// fixed EngineHost.FrameTime times timeScale, and smoothDeltaTime below is that same value
        /// with no smoothing.
        /// </summary>
        public static float deltaTime { get { return EngineHost.FrameTime * Engine.s_timeScale; } }
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float unscaledTime { get { return (float)Engine.s_unscaledTime; } }
        public static float unscaledDeltaTime { get { return EngineHost.FrameTime; } }
        /// <summary>
        /// Unity reads a real clock here; this stub returns Engine.s_unscaledTime, the same stepped
        /// value as unscaledTime.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)Engine.s_unscaledTime; } }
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
        public static void Log(object message) { Print(message); }
        public static void LogWarning(object message) { Print("Warning: " + message); }
        public static void LogError(object message) { Print("Error: " + message); }

        /// <summary>Prints "Type: message" and the first line of its stack.</summary>
        public static void LogException(Exception exception)
        {
            string stack = exception.StackTrace ?? "";
            int nl = stack.IndexOf('\n');
            // Unity logs the whole stack trace; this stub prints only the exception's type and
            // message and the first line of its stack.
            Print(exception.GetType().Name + ": " + exception.Message + Environment.NewLine + (nl >= 0 ? stack.Substring(0, nl) : stack).Trim());
        }

        /// <summary>
        /// Unity pauses the editor here; this stub only prints a line.
        /// </summary>
        public static void Break() { Print("Debug.Break"); }

        private static void Print(object message) { Console.Out.WriteLine(message == null ? "Null" : message.ToString()); }
    }

    public static class Application
    {
        public static string unityVersion { get { return "2019.4 (stand-in)"; } }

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
        /// <summary>
        /// This stub has a fixed 720 by 1280 screen and a dpi of 160, where Unity reports the real
        /// screen.
        /// </summary>
        private static int s_width = 720, s_height = 1280;

        public static int width { get { return s_width; } }
        public static int height { get { return s_height; } }
        public static float dpi { get; } = 160f;
    }

    /// <summary>Int and string values kept in the file EngineHost.PlayerPrefsPath (read once, written on each change).</summary>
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
        public static void SetString(string key, string value) { Set(key, 's', value ?? ""); }

        public static int GetInt(string key, int defaultValue)
        {
            return TryGet(key, 'i', out string v) ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static string GetString(string key, string defaultValue)
        {
            return TryGet(key, 's', out string v) ? v : defaultValue;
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
