// Stand-in for the game engine's input (UnityEngine.Input, KeyCode, Touch): the host feeds keys, touches
// and the mouse position through EngineLoop.PressKey / Input.SetTouches / Input.mousePosition.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        Backspace = 8,
        Return = 13,
        Escape = 27,
        I = 105,
        K = 107,
        L = 108,
        O = 111,
        KeypadEnter = 271,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        F1 = 282,
        Mouse0 = 323,
        JoystickButton0 = 330,
        JoystickButton1 = 331, JoystickButton2 = 332, JoystickButton3 = 333, JoystickButton4 = 334, JoystickButton5 = 335,
        JoystickButton6 = 336, JoystickButton7 = 337, JoystickButton8 = 338, JoystickButton9 = 339
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>(), s_down = new HashSet<KeyCode>(), s_up = new HashSet<KeyCode>();
        static readonly List<KeyCode> s_queued = new List<KeyCode>(), s_release = new List<KeyCode>();
        static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();
        static Touch[] s_touches = new Touch[0];

        internal static void Reset()
        {
            s_held.Clear(); s_down.Clear(); s_up.Clear(); s_queued.Clear(); s_release.Clear(); s_axes.Clear();
            s_touches = new Touch[0]; mousePosition = Vector3.zero; inputString = "";
        }
        internal static void Press(KeyCode k) { s_queued.Add(k); }
        /// <summary>
        /// A queued key is down and held for only one frame: the next BeginFrame moves it to up, so
        /// GetKey cannot see a key held across frames as Unity does.
        /// </summary>
        internal static void BeginFrame()
        {
            foreach (var k in s_release) { s_held.Remove(k); s_up.Add(k); }
            s_release.Clear();
            foreach (var k in s_queued) { s_down.Add(k); s_held.Add(k); s_release.Add(k); }
            s_queued.Clear();
        }
        internal static void EndFrame() { s_down.Clear(); s_up.Clear(); }

        /// <summary>Host: the touches that touchCount/GetTouch report until changed.</summary>
        public static void SetTouches(params Touch[] touches) { s_touches = touches ?? new Touch[0]; }
        /// <summary>Host: the value GetAxis/GetAxisRaw report for an axis name.</summary>
        public static void SetAxis(string axisName, float value) { s_axes[axisName] = value; }

        public static bool GetKey(KeyCode key) { return s_held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_up.Contains(key); }
        /// <summary>
        /// An axis name that was never set gives 0 here, where Unity throws for an axis that is not
        /// set up.
        /// </summary>
        public static float GetAxis(string name) { return s_axes.TryGetValue(name, out var v) ? v : 0f; }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static Vector3 mousePosition { get; set; }
        public static string inputString { get; set; } = "";
        public static int touchCount { get { return s_touches.Length; } }
        public static Touch GetTouch(int index) { return s_touches[index]; }
        public static bool touchSupported { get { return true; } }
    }
}
