// Stand-in for the game engine's clock (UnityEngine.Time: virtual, a fixed step each frame so runs repeat exactly)
// and its log (UnityEngine.Debug: prints to the console).
using System;

namespace UnityEngine
{
    public static class Time
    {
        internal static float s_step = 1f / 30f;
        internal static float s_time, s_unscaledTime, s_deltaTime, s_unscaledDeltaTime, s_fixedTime;
        internal static int s_frameCount;

        /// <summary>
        /// Each call counts one frame of exactly s_step seconds (deltaTime is that step times
        /// timeScale), unlike Unity, whose frame times come from the real clock.
        /// </summary>
        internal static void Advance()
        {
            s_frameCount++;
            s_unscaledDeltaTime = s_step;
            s_deltaTime = s_step * timeScale;
            s_unscaledTime += s_unscaledDeltaTime;
            s_time += s_deltaTime;
            // fixedTime just follows time here, while in Unity it advances in whole fixedDeltaTime
            // steps.
            s_fixedTime = s_time;
        }
        internal static void Reset() { s_time = s_unscaledTime = s_deltaTime = s_unscaledDeltaTime = s_fixedTime = 0f; s_frameCount = 0; timeScale = 1f; }

        public static float time { get { return s_time; } }
        public static float unscaledTime { get { return s_unscaledTime; } }
        public static float deltaTime { get { return s_deltaTime; } }
        public static float unscaledDeltaTime { get { return s_unscaledDeltaTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime { get { return s_fixedTime; } }
        /// <summary>
        /// This is the virtual unscaled total, not wall-clock time as in Unity.
        /// </summary>
        public static float realtimeSinceStartup { get { return s_unscaledTime; } }
        public static int frameCount { get { return s_frameCount; } }
        public static float timeScale { get; set; } = 1f;
    }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        /// <summary>
        /// It can be set here, while Unity's is read-only.
        /// </summary>
        public static bool isDebugBuild { get; set; } = true;

        internal static void Write(LogType type, object message)
        {
            string prefix = type == LogType.Log ? "[Log] " : type == LogType.Warning ? "[Warning] " : type == LogType.Exception ? "[Exception] " : type == LogType.Assert ? "[Assert] " : "[Error] ";
            string text = message == null ? "Null" : message.ToString();
            Console.WriteLine(prefix + text);
            Application.RaiseLog(text, type == LogType.Exception ? message.ToString() : "", type);
        }

        public static void Log(object message) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        // Like the engine console's collapse: an exception thrown again from the same place (a fault that
        // repeats every frame) is printed the first time only; each is still handed to the log listeners.
        static readonly System.Collections.Generic.HashSet<string> s_printedExceptions = new System.Collections.Generic.HashSet<string>();
        public static void LogException(Exception exception)
        {
            string place = exception.GetType().FullName + (exception.StackTrace ?? "").Split('\n')[0];
            if (s_printedExceptions.Add(place)) Write(LogType.Exception, exception);
            else Application.RaiseLog(exception.ToString(), exception.ToString(), LogType.Exception);
        }
        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message); }
        public static void Assert(bool condition, string message) { if (!condition) Write(LogType.Assert, message); }
        public static void Assert(bool condition, object message, Object context) { if (!condition) Write(LogType.Assert, message); }
    }
}
