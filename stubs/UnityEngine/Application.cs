// Stand-in for the Unity engine (UnityEngine): Application, PlayerPrefs (plain text file), Debug, Screen, Input, WWW (file URLs only).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
    public enum SystemLanguage { English = 10, Unknown = 42 }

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
        public static string dataPath => Directory.GetCurrentDirectory();
        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");
        public static string temporaryCachePath => Path.GetTempPath();
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isMobilePlatform => true;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static string version => "1.0";
        public static string identifier => "com.standin.game";
        public static string productName => "Game";
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static NetworkReachability internetReachability => NetworkReachability.NotReachable;
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static void OpenURL(string url) { Console.Out.WriteLine("OpenURL: " + url); Console.Out.Flush(); }
        /// <summary>Sends OnApplicationQuit and sets StandInPlayer.QuitRequested; the host's loop then ends.</summary>
        public static void Quit() => StandInPlayer.QuitNow();
        public static void Quit(int exitCode) => StandInPlayer.QuitNow();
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
        public static bool isDebugBuild => true;
        public static void Log(object message) { if (StandInPlayer.LogToConsole) Console.Out.WriteLine(Str(message)); }
        public static void Log(object message, Object context) => Log(message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) { if (StandInPlayer.LogToConsole) Console.Error.WriteLine("Warning: " + Str(message)); }
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + Str(message));
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception exception) => StandInPlayer.LogException(exception);
        public static void LogException(Exception exception, Object context) => StandInPlayer.LogException(exception);
        public static void Assert(bool condition) { if (!condition) LogError("Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) LogError(message); }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void Break() { }
        static string Str(object o) => o == null ? "Null" : o.ToString();
    }

    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }
    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }
    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
        public static float dpi => 420f;
        public static bool fullScreen { get; set; } = true;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static void SetResolution(int width, int height, bool fullscreen) { }
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }
    /// <summary>No input unless the host/tests set some through StandInPlayer.SetTouches/SetMouse/SetKey/SetButton.
    /// Touches last one frame; keys, buttons and mouse buttons stay held until released (Down/Up = changed this frame).</summary>
    public static class Input
    {
        public static int touchCount => StandInPlayer.touches.Length;
        public static Touch[] touches => StandInPlayer.touches.ToArray();
        public static Touch GetTouch(int index) => StandInPlayer.touches[index];
        public static bool touchSupported => true;
        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 mousePosition => StandInPlayer.mousePosition;
        public static bool GetMouseButton(int button) => StandInPlayer.mouseNow.Contains(button);
        public static bool GetMouseButtonDown(int button) => StandInPlayer.mouseNow.Contains(button) && !StandInPlayer.mousePrev.Contains(button);
        public static bool GetMouseButtonUp(int button) => !StandInPlayer.mouseNow.Contains(button) && StandInPlayer.mousePrev.Contains(button);
        public static bool GetKey(KeyCode key) => StandInPlayer.keysNow.Contains(key);
        public static bool GetKeyDown(KeyCode key) => StandInPlayer.keysNow.Contains(key) && !StandInPlayer.keysPrev.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !StandInPlayer.keysNow.Contains(key) && StandInPlayer.keysPrev.Contains(key);
        public static bool GetButton(string name) => StandInPlayer.buttonsNow.Contains(name);
        public static bool GetButtonDown(string name) => StandInPlayer.buttonsNow.Contains(name) && !StandInPlayer.buttonsPrev.Contains(name);
        public static bool GetButtonUp(string name) => !StandInPlayer.buttonsNow.Contains(name) && StandInPlayer.buttonsPrev.Contains(name);
        public static float GetAxis(string name) => 0f;
        public static float GetAxisRaw(string name) => 0f;
        public static bool anyKey => StandInPlayer.keysNow.Count > 0 || StandInPlayer.mouseNow.Count > 0;
        public static bool anyKeyDown => StandInPlayer.keysNow.Except(StandInPlayer.keysPrev).Any() || StandInPlayer.mouseNow.Except(StandInPlayer.mousePrev).Any();
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325, JoystickButton0 = 330, JoystickButton1 = 331, JoystickButton2 = 332, JoystickButton3 = 333,
    }

    /// <summary>file:// URLs (or plain paths) are read at once; any other address completes with an error, without touching the network.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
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
        public string url { get; }
        public string error { get; }
        public byte[] bytes { get; }
        public string text => Encoding.UTF8.GetString(bytes);
        public bool isDone => true;
        public float progress => 1f;
        public Texture2D texture => new Texture2D(2, 2) { name = url ?? "" };
        public override bool keepWaiting => false;
        public void Dispose() { }
        public static string EscapeURL(string s) => Uri.EscapeDataString(s ?? "");
        public static string UnEscapeURL(string s) => Uri.UnescapeDataString(s ?? "");
    }
}
