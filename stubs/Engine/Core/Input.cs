// Stand-in for the game engine's input (UnityEngine.Input, KeyCode, Touch): the host feeds keys, touches
// and the mouse position through EngineLoop.PressKey / Input.SetTouches / Input.mousePosition.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9, KeypadEnter = 271,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        Menu = 319,
        Mouse0 = 323, Mouse1, Mouse2,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5, JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
    public enum TouchType { Direct = 0, Indirect = 1, Stylus = 2 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
        public TouchType type { get; set; }
        public float pressure { get; set; }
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

        static KeyCode ButtonKey(string name)
        {
            switch (name)
            {
                case "Submit": return KeyCode.Return;
                case "Cancel": return KeyCode.Escape;
                case "Jump": return KeyCode.Space;
                case "Fire1": return KeyCode.LeftControl;
                case "Fire2": return KeyCode.LeftAlt;
                default: return Enum.TryParse(name, true, out KeyCode k) ? k : KeyCode.None;
            }
        }

        public static bool GetKey(KeyCode key) { return s_held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_up.Contains(key); }
        public static bool GetKey(string name) { return GetKey(ButtonKey(name)); }
        public static bool GetKeyDown(string name) { return GetKeyDown(ButtonKey(name)); }
        public static bool GetKeyUp(string name) { return GetKeyUp(ButtonKey(name)); }
        public static bool GetButton(string name) { return GetKey(ButtonKey(name)); }
        public static bool GetButtonDown(string name) { return GetKeyDown(ButtonKey(name)); }
        public static bool GetButtonUp(string name) { return GetKeyUp(ButtonKey(name)); }
        public static float GetAxis(string name) { return s_axes.TryGetValue(name, out var v) ? v : 0f; }
        public static float GetAxisRaw(string name) { return GetAxis(name); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
        public static bool anyKey { get { return s_held.Count > 0; } }
        public static bool anyKeyDown { get { return s_down.Count > 0; } }
        public static Vector3 mousePosition { get; set; }
        public static Vector2 mouseScrollDelta { get; set; }
        public static bool mousePresent { get { return true; } }
        public static string inputString { get; set; } = "";
        public static int touchCount { get { return s_touches.Length; } }
        public static Touch[] touches { get { return (Touch[])s_touches.Clone(); } }
        public static Touch GetTouch(int index) { return s_touches[index]; }
        public static bool touchSupported { get { return true; } }
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool simulateMouseWithTouches { get; set; } = true;
        public static Vector3 acceleration { get; set; }
        public static bool imeIsSelected { get { return false; } }
        public static string compositionString { get { return ""; } }
    }
}
