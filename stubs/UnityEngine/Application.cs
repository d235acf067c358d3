// Stand-in for the Unity engine (UnityEngine): Application, PlayerPrefs (plain text file), Debug, Screen, Input, WWW (file URLs only).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>BELVIRIA_DATA_PATH, else "save" under the current directory (created on first use).</summary>
        public static string persistentDataPath
        {
            get
            {
                var p = Environment.GetEnvironmentVariable("BELVIRIA_DATA_PATH");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Directory.GetCurrentDirectory(), "save");
                p = Path.GetFullPath(p);
                Directory.CreateDirectory(p);
                return p;
            }
        }
        /// <summary>
        /// Only prints the address to standard output and flushes it; Unity's OpenURL hands the
        /// address to the platform, which usually opens it in a browser.
        /// </summary>
        public static void OpenURL(string url) { Console.Out.WriteLine("OpenURL: " + url); Console.Out.Flush(); }
        /// <summary>Sends OnApplicationQuit and sets StandInPlayer.QuitRequested; the host's loop then ends.</summary>
        public static void Quit() => StandInPlayer.QuitNow();
    }

    /// <summary>Kept in "PlayerPrefs.txt" in Application.persistentDataPath: one "type TAB key TAB value" line per key
    /// (type i/f/s; backslash, tab, CR and LF escaped). Written on every Set/Delete and on Save.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
        static Dictionary<string, object> Prefs { get { if (prefs == null) Reload(); return prefs; } }

        internal static void Reload()
        {
            prefs = new Dictionary<string, object>();
            var f = FilePath;
            if (!File.Exists(f)) return;
            foreach (var line in File.ReadAllLines(f, Encoding.UTF8))
            {
                var parts = line.Split('\t');
                if (parts.Length != 3) continue;
                string key = Unescape(parts[1]), val = Unescape(parts[2]);
                switch (parts[0])
                {
                    case "i": if (int.TryParse(val, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i)) prefs[key] = i; break;
                    case "f": if (float.TryParse(val, NumberStyles.Float, CultureInfo.InvariantCulture, out var fl)) prefs[key] = fl; break;
                    case "s": prefs[key] = val; break;
                }
            }
        }
        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\r", "\\r").Replace("\n", "\\n");
        static string Unescape(string s)
        {
            var sb = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 >= s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'r' ? '\r' : c == 'n' ? '\n' : c);
            }
            return sb.ToString();
        }
        static void Write()
        {
            var sb = new StringBuilder();
            foreach (var kv in Prefs)
            {
                string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string val = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(val)).Append('\n');
            }
            var f2 = FilePath; var tmp = f2 + ".tmp";
            File.WriteAllText(tmp, sb.ToString(), new UTF8Encoding(false));
            File.Move(tmp, f2, true);
        }
        static void Set(string key, object value) { Prefs[key ?? ""] = value; Write(); }

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Prefs.TryGetValue(key ?? "", out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => Prefs.TryGetValue(key ?? "", out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Prefs.TryGetValue(key ?? "", out var v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => Prefs.ContainsKey(key ?? "");
        public static void DeleteKey(string key) { if (Prefs.Remove(key ?? "")) Write(); }
        public static void DeleteAll() { Prefs.Clear(); Write(); }
        public static void Save() => Write();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Out.WriteLine(Str(message));
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + Str(message));
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + Str(message));
        static string Str(object o) => o == null ? "Null" : o.ToString();
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed portrait size of 1080 by 1920 in this stub. Unity's Screen.width and Screen.height
        /// report the current window or display resolution, which can change at run time.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    /// <summary>
    /// Unity's TouchPhase also has Stationary (2), which this stub leaves out, so code here never
    /// sees a touch that is held still.
    /// </summary>
    public enum TouchPhase { Began = 0, Moved = 1, Ended = 3, Canceled = 4 }
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }
    /// <summary>No input but the touches the host sets through StandInPlayer.SetTouches (they last one frame):
    /// the mouse, keys and buttons are never pressed.</summary>
    public static class Input
    {
        public static int touchCount => StandInPlayer.touches.Length;
        public static Touch GetTouch(int index) => StandInPlayer.touches[index];
        public static Vector3 mousePosition => Vector3.zero;
        public static bool GetMouseButton(int button) => false;
        public static bool GetMouseButtonUp(int button) => false;
        public static bool GetKey(KeyCode key) => false;
        public static bool GetKeyDown(KeyCode key) => false;
        public static bool GetKeyUp(KeyCode key) => false;
        public static bool GetButtonDown(string name) => false;
        public static bool GetButtonUp(string name) => false;
    }

    public enum KeyCode
    {
        Tab = 9, Escape = 27, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        A = 97, D = 100, F = 102, G = 103, I = 105, K = 107, M = 109, P = 112, R = 114, S = 115, W = 119,
        LeftShift = 304, JoystickButton0 = 330, JoystickButton1 = 331,
    }

    /// <summary>file:// URLs are read at once; any other address (a plain path too) completes with an error, without touching the network.</summary>
    public class WWW : CustomYieldInstruction
    {
        public WWW(string url)
        {
            this.url = url;
            try
            {
                if (url != null && url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                {
                    var path = Uri.UnescapeDataString(url.Substring(7));
                    if (File.Exists(path)) bytes = File.ReadAllBytes(path); else error = "Couldn't open file " + path;
                }
                else error = "Cannot connect to destination host";
            }
            catch (Exception e) { error = e.Message; }
            if (bytes == null) bytes = new byte[0];
        }
        readonly string url;
        public string error { get; }
        readonly byte[] bytes;
        public string text => Encoding.UTF8.GetString(bytes);
        public bool isDone => true;
        public Texture2D texture => new Texture2D(2, 2) { name = url ?? "" };
        public override bool keepWaiting => false;
    }
}
