// Stand-in for the game engine's application services (UnityEngine.Application, PlayerPrefs, Screen, SystemInfo).
// Every path lives inside the run folder the host gives EngineLoop.Init; PlayerPrefs are kept in a file there.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Stands in for Unity's application services, with paths, prefs and quitting kept inside the
    /// run folder that Init is given. PlayerPrefs are stored one per line as a type letter (i, f or
    /// s), an escaped key and an escaped value, separated by tabs; Load reads them back by that
    /// letter. Quit ends nothing here: it sets isQuitting, sends OnApplicationQuit to every object
    /// through EngineLoop and raises quitting, and the host's command loop stops once it sees the
    /// flag.
    /// </summary>
    public enum RuntimePlatform
    {
        IPhonePlayer = 8, Android = 11, LinuxPlayer = 13
    }
    public enum NetworkReachability { NotReachable = 0, ReachableViaLocalAreaNetwork = 2 }
    public enum ThreadPriority { Low = 0, Normal = 2, High = 4 }

    public static class Application
    {
        static string s_run = Path.Combine(Path.GetTempPath(), "engine-run");
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static event Action quitting;
        static readonly List<string> s_openedUrls = new List<string>();

        internal static void Init(string runFolder)
        {
            s_run = Path.GetFullPath(runFolder ?? s_run);
            foreach (var d in new[] { persistentDataPath, temporaryCachePath, dataPath, streamingAssetsPath }) Directory.CreateDirectory(d);
            s_openedUrls.Clear();
            isQuitting = false;
            targetFrameRate = -1;
        }
        internal static string RunFolder { get { return s_run; } }
        internal static void RaiseLog(string condition, string stack, LogType type) { logMessageReceived?.Invoke(condition, stack, type); }

        public static string persistentDataPath { get { return Path.Combine(s_run, "persistent"); } }
        public static string temporaryCachePath { get { return Path.Combine(s_run, "cache"); } }
        public static string dataPath { get { return Path.Combine(s_run, "data"); } }
        public static string streamingAssetsPath { get { return Path.Combine(s_run, "StreamingAssets"); } }
        /// <summary>Set by the host; LinuxPlayer unless told otherwise.</summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static bool isEditor { get { return false; } }
        /// <summary>The page url of a web build: none here.</summary>
        public static string absoluteURL { get { return ""; } }
        public static string version { get; set; } = "1.0.0";
        public static string unityVersion { get { return "2019.4.0f1"; } }
        public static int targetFrameRate { get; set; } = -1;
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
        /// <summary>Loopback only: the stand-in treats the network as the local area network.</summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static bool isQuitting { get; private set; }
        /// <summary>The urls OpenURL was asked to open (nothing is opened).</summary>
        public static IReadOnlyList<string> openedUrls { get { return s_openedUrls; } }

        public static void OpenURL(string url) { s_openedUrls.Add(url); Debug.Log("OpenURL: " + url); }
        public static void Quit() { Quit(0); }
        public static void Quit(int exitCode)
        {
            if (isQuitting) return;
            isQuitting = true;
            EngineLoop.MessageAll("OnApplicationQuit", null);
            quitting?.Invoke();
            Debug.Log("Application.Quit(" + exitCode + ")");
        }
        public static AsyncOperation LoadLevelAdditiveAsync(string levelName) { return SceneManagement.SceneManager.LoadSceneAsync(levelName, SceneManagement.LoadSceneMode.Additive); }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> s_values = new Dictionary<string, object>();
        static string FilePath { get { return Path.Combine(Application.RunFolder, "PlayerPrefs.txt"); } }

        internal static void Load()
        {
            s_values.Clear();
            if (!File.Exists(FilePath)) return;
            foreach (var line in File.ReadAllLines(FilePath, Encoding.UTF8))
            {
                var p = line.Split('\t');
                if (p.Length != 3) continue;
                string key = Unescape(p[1]), v = Unescape(p[2]);
                switch (p[0])
                {
                    case "i": s_values[key] = int.Parse(v, CultureInfo.InvariantCulture); break;
                    case "f": s_values[key] = float.Parse(v, CultureInfo.InvariantCulture); break;
                    default: s_values[key] = v; break;
                }
            }
        }
        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length) { char c = s[++i]; sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c); }
                else sb.Append(s[i]);
            }
            return sb.ToString();
        }

        public static void Save()
        {
            var sb = new StringBuilder();
            foreach (var kv in s_values)
            {
                string t = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string v = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                sb.Append(t).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(v)).Append('\n');
            }
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, sb.ToString(), Encoding.UTF8);
        }

        /// <summary>
        /// Each set, and each DeleteKey that removes a key, rewrites the whole prefs file at once,
        /// where Unity keeps changes in memory until Save or quit.
        /// </summary>
        static void Set(string key, object v) { s_values[key] = v; Save(); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return s_values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue) { return s_values.TryGetValue(key, out var v) && v is float f ? f : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return s_values.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
        public static bool HasKey(string key) { return s_values.ContainsKey(key); }
        public static void DeleteKey(string key) { if (s_values.Remove(key)) Save(); }
    }

    public enum ScreenOrientation { LandscapeLeft = 3, AutoRotation = 5 }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public static class Screen
    {
        /// <summary>Set by the host; 1280 x 720 unless told otherwise.</summary>
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static bool fullScreen { get; set; }
        public static Rect safeArea { get { return new Rect(0, 0, width, height); } }
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// This is a fixed name, where Unity reports the device's own model.
        /// </summary>
        public static string deviceModel { get { return "Stand-in device"; } }
    }
}
