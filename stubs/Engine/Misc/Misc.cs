// Stand-in for smaller parts of the game engine: Hash128, Caching (asset bundle cache bookkeeping),
// JsonUtility (public fields, via System.Text.Json), TouchScreenKeyboard (text comes from the host's
// EngineLoop.TypeText), the immediate-mode GUI used by debug menus (GUI, GUILayout, GUIStyle, GUISkin,
// GUIContent), AndroidJavaClass/AndroidJavaObject (no Java here: calls answer default values), Gizmos,
// Font, Cursor, Handheld.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine
{
    public struct Hash128 : IEquatable<Hash128>
    {
        readonly uint m_u0, m_u1, m_u2, m_u3;
        public Hash128(uint u32_0, uint u32_1, uint u32_2, uint u32_3) { m_u0 = u32_0; m_u1 = u32_1; m_u2 = u32_2; m_u3 = u32_3; }
        public bool isValid { get { return (m_u0 | m_u1 | m_u2 | m_u3) != 0; } }
        public static Hash128 Parse(string hashString)
        {
            hashString = (hashString ?? "").PadRight(32, '0');
            uint P(int i) { return Convert.ToUInt32(hashString.Substring(i * 8, 8), 16); }
            return new Hash128(P(0), P(1), P(2), P(3));
        }
        public override string ToString() { return m_u0.ToString("x8") + m_u1.ToString("x8") + m_u2.ToString("x8") + m_u3.ToString("x8"); }
        public bool Equals(Hash128 o) { return m_u0 == o.m_u0 && m_u1 == o.m_u1 && m_u2 == o.m_u2 && m_u3 == o.m_u3; }
        public override bool Equals(object o) { return o is Hash128 h && Equals(h); }
        public override int GetHashCode() { return (int)(m_u0 ^ m_u1 ^ m_u2 ^ m_u3); }
        public static bool operator ==(Hash128 a, Hash128 b) { return a.Equals(b); }
        public static bool operator !=(Hash128 a, Hash128 b) { return !a.Equals(b); }
    }

    /// <summary>The engine's asset bundle cache: remembers which url/version pairs were downloaded through
    /// WWW.LoadFromCacheOrDownload.</summary>
    public static class Caching
    {
        static readonly HashSet<string> s_cached = new HashSet<string>();
        internal static void Add(string url, string version) { s_cached.Add(Strip(url) + "#" + version); }
        static string Strip(string url) { int q = url?.IndexOf('?') ?? -1; return q >= 0 ? url.Substring(0, q) : url; }
        public static bool ready { get { return true; } }
        public static int expirationDelay { get; set; } = 150 * 24 * 60 * 60;
        public static long maximumAvailableDiskSpace { get; set; } = long.MaxValue;
        public static long spaceOccupied { get { return 0; } }
        public static bool compressionEnabled { get; set; } = true;
        public static bool IsVersionCached(string url, int version) { return s_cached.Contains(Strip(url) + "#" + version); }
        public static bool IsVersionCached(string url, Hash128 hash) { return s_cached.Contains(Strip(url) + "#" + hash); }
        public static bool ClearCache() { s_cached.Clear(); return true; }
        public static bool ClearCache(int expiration) { return ClearCache(); }
        public static bool ClearOtherCachedVersions(string assetBundleName, Hash128 hash) { s_cached.RemoveWhere(k => k.Contains(assetBundleName) && !k.EndsWith("#" + hash)); return true; }
        public static bool ClearAllCachedVersions(string assetBundleName) { s_cached.RemoveWhere(k => k.Contains(assetBundleName)); return true; }
    }

    /// <summary>Public fields of T to and from JSON.</summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions s_opts = new JsonSerializerOptions { IncludeFields = true };
        static readonly JsonSerializerOptions s_pretty = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };
        public static string ToJson(object obj) { return obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), s_opts); }
        public static string ToJson(object obj, bool prettyPrint) { return obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? s_pretty : s_opts); }
        public static T FromJson<T>(string json) { return string.IsNullOrEmpty(json) ? default(T) : JsonSerializer.Deserialize<T>(json, s_opts); }
        public static object FromJson(string json, Type type) { return string.IsNullOrEmpty(json) ? null : JsonSerializer.Deserialize(json, type, s_opts); }
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json) || objectToOverwrite == null) return;
            var src = JsonSerializer.Deserialize(json, objectToOverwrite.GetType(), s_opts);
            using (var doc = JsonDocument.Parse(json))
                foreach (var p in doc.RootElement.EnumerateObject())
                {
                    var f = objectToOverwrite.GetType().GetField(p.Name);
                    if (f != null && !f.IsStatic) f.SetValue(objectToOverwrite, f.GetValue(src));
                }
        }
    }

    public enum TouchScreenKeyboardType { Default = 0, ASCIICapable = 1, NumbersAndPunctuation = 2, URL = 3, NumberPad = 4, PhonePad = 5, NamePhonePad = 6, EmailAddress = 7, Social = 9, Search = 10 }

    /// <summary>The on-screen keyboard: Open shows it; the host's EngineLoop.TypeText fills the open one
    /// (when the selected object takes no text) and finishes it.</summary>
    public class TouchScreenKeyboard
    {
        public enum Status { Visible = 0, Done = 1, Canceled = 2, LostFocus = 3 }
        internal static TouchScreenKeyboard s_open;
        Status m_status = Status.Visible;

        public static bool isSupported { get { return true; } }
        public static bool hideInput { get; set; }
        public static bool visible { get { return s_open != null && s_open.active; } }
        public static Rect area { get { return new Rect(0, 0, 0, 0); } }

        public string text { get; set; }
        public bool active { get { return m_status == Status.Visible; } set { if (!value && m_status == Status.Visible) m_status = Status.LostFocus; } }
        public Status status { get { return m_status; } }
        public bool done { get { return m_status == Status.Done; } }
        public bool wasCanceled { get { return m_status == Status.Canceled; } }
        public int characterLimit { get; set; }
        public TouchScreenKeyboardType type { get; private set; }

        /// <summary>Host: delivers typed text and finishes the edit.</summary>
        internal void Deliver(string typed) { text = characterLimit > 0 && typed.Length > characterLimit ? typed.Substring(0, characterLimit) : typed; m_status = Status.Done; }

        public static TouchScreenKeyboard Open(string text) { return Open(text, TouchScreenKeyboardType.Default); }
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType) { return Open(text, keyboardType, true, false, false, false, ""); }
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection) { return Open(text, keyboardType, autocorrection, false, false, false, ""); }
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline) { return Open(text, keyboardType, autocorrection, multiline, false, false, ""); }
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure) { return Open(text, keyboardType, autocorrection, multiline, secure, false, ""); }
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert) { return Open(text, keyboardType, autocorrection, multiline, secure, alert, ""); }
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder)
        {
            if (s_open != null && s_open.active) s_open.active = false;
            s_open = new TouchScreenKeyboard { text = text ?? "", type = keyboardType };
            return s_open;
        }
    }

    // ---------------- immediate-mode GUI (debug menus) ----------------
    public enum ScaleMode { StretchToFill = 0, ScaleAndCrop = 1, ScaleToFit = 2 }
    public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }
    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }

    public class GUIContent
    {
        public string text { get; set; } = "";
        public Texture image { get; set; }
        public string tooltip { get; set; } = "";
        public GUIContent() { }
        public GUIContent(string text) { this.text = text ?? ""; }
        public GUIContent(Texture image) { this.image = image; }
        public GUIContent(string text, Texture image) { this.text = text ?? ""; this.image = image; }
        public static GUIContent none { get { return new GUIContent(""); } }
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; } = Color.white;
        public Texture2D background { get; set; }
    }

    public class GUIStyle
    {
        public GUIStyle() { }
        public GUIStyle(GUIStyle other) { if (other != null) { fontSize = other.fontSize; alignment = other.alignment; fontStyle = other.fontStyle; wordWrap = other.wordWrap; richText = other.richText; fixedHeight = other.fixedHeight; fixedWidth = other.fixedWidth; } }
        public static implicit operator GUIStyle(string str) { return new GUIStyle { name = str }; }
        public string name { get; set; } = "";
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public bool wordWrap { get; set; }
        public bool richText { get; set; } = true;
        public float fixedWidth { get; set; }
        public float fixedHeight { get; set; }
        public bool stretchWidth { get; set; } = true;
        public bool stretchHeight { get; set; }
        public Font font { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public GUIStyleState hover { get; set; } = new GUIStyleState();
        public GUIStyleState active { get; set; } = new GUIStyleState();
        public GUIStyleState focused { get; set; } = new GUIStyleState();
        public RectOffset margin { get; set; } = new RectOffset();
        public RectOffset padding { get; set; } = new RectOffset();
        public static GUIStyle none { get { return new GUIStyle(); } }
    }

    public class RectOffset
    {
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
        public int left { get; set; }
        public int right { get; set; }
        public int top { get; set; }
        public int bottom { get; set; }
        public int horizontal { get { return left + right; } }
        public int vertical { get { return top + bottom; } }
    }

    public sealed class GUISkin : ScriptableObject
    {
        public Font font { get; set; }
        public GUIStyle box { get; set; } = new GUIStyle();
        public GUIStyle label { get; set; } = new GUIStyle();
        public GUIStyle textField { get; set; } = new GUIStyle();
        public GUIStyle textArea { get; set; } = new GUIStyle();
        public GUIStyle button { get; set; } = new GUIStyle();
        public GUIStyle toggle { get; set; } = new GUIStyle();
        public GUIStyle window { get; set; } = new GUIStyle();
        public GUIStyle horizontalSlider { get; set; } = new GUIStyle();
        public GUIStyle verticalScrollbar { get; set; } = new GUIStyle();
        public GUIStyle verticalScrollbarThumb { get; set; } = new GUIStyle();
        public GUIStyle horizontalScrollbar { get; set; } = new GUIStyle();
    }

    public sealed class GUILayoutOption
    {
        internal readonly string m_kind; internal readonly float m_value;
        internal GUILayoutOption(string kind, float value) { m_kind = kind; m_value = value; }
    }

    /// <summary>The GUI pass: EngineLoop calls OnGUI once a frame; buttons drawn there are listed by
    /// EngineLoop.ListOpen as "GUI:label" and pressed by EngineLoop.Tap("GUI:label"); text fields take the
    /// host's EngineLoop.TypeText after their label was tapped.</summary>
    internal static class ImGui
    {
        internal static readonly List<string> s_drawn = new List<string>();
        internal static readonly List<string> s_lastDrawn = new List<string>();
        internal static string s_pendingPress;   // label to press on the next GUI pass
        internal static int s_focusField = -1;   // index of the text field that has focus
        internal static string s_pendingText;
        internal static int s_fieldIndex;

        internal static void BeginPass() { s_drawn.Clear(); s_fieldIndex = 0; }
        internal static void EndPass() { s_lastDrawn.Clear(); s_lastDrawn.AddRange(s_drawn); s_pendingPress = null; }
        internal static bool Button(string label)
        {
            s_drawn.Add("GUI:" + label);
            if (s_pendingPress != null && s_pendingPress == label) { s_pendingPress = null; return true; }
            return false;
        }
        internal static string TextField(string text)
        {
            int i = s_fieldIndex++;
            s_drawn.Add("GUI:field" + i);
            if (s_focusField == i && s_pendingText != null) { var t = s_pendingText; s_pendingText = null; return t; }
            return text;
        }
        internal static void Reset() { s_drawn.Clear(); s_lastDrawn.Clear(); s_pendingPress = null; s_focusField = -1; s_pendingText = null; }
    }

    public static class GUI
    {
        public static GUISkin skin { get; set; } = ScriptableObject.CreateInstance<GUISkin>();
        public static Color color { get; set; } = Color.white;
        public static Color backgroundColor { get; set; } = Color.white;
        public static Color contentColor { get; set; } = Color.white;
        public static bool enabled { get; set; } = true;
        public static int depth { get; set; }
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static bool changed { get; set; }
        public static bool Button(Rect position, string text) { return ImGui.Button(text); }
        public static bool Button(Rect position, string text, GUIStyle style) { return ImGui.Button(text); }
        public static bool Button(Rect position, GUIContent content) { return ImGui.Button(content.text); }
        public static bool Button(Rect position, Texture image) { return ImGui.Button(image != null ? image.name : ""); }
        public static bool RepeatButton(Rect position, string text) { return ImGui.Button(text); }
        public static void Label(Rect position, string text) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
        public static void Label(Rect position, GUIContent content) { }
        public static void Box(Rect position, string text) { }
        public static void Box(Rect position, string text, GUIStyle style) { }
        public static string TextField(Rect position, string text) { return ImGui.TextField(text); }
        public static string TextField(Rect position, string text, int maxLength) { return ImGui.TextField(text); }
        public static string TextArea(Rect position, string text) { return ImGui.TextField(text); }
        public static bool Toggle(Rect position, bool value, string text) { return ImGui.Button(text) ? !value : value; }
        public static void DrawTexture(Rect position, Texture image) { }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }
        public static void FocusControl(string name) { }
        public static void SetNextControlName(string name) { }
    }

    public static class GUILayout
    {
        public static GUILayoutOption Width(float width) { return new GUILayoutOption("w", width); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption("h", height); }
        public static GUILayoutOption MinWidth(float v) { return new GUILayoutOption("minw", v); }
        public static GUILayoutOption MinHeight(float v) { return new GUILayoutOption("minh", v); }
        public static GUILayoutOption MaxWidth(float v) { return new GUILayoutOption("maxw", v); }
        public static GUILayoutOption MaxHeight(float v) { return new GUILayoutOption("maxh", v); }
        public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption("ew", expand ? 1 : 0); }
        public static GUILayoutOption ExpandHeight(bool expand) { return new GUILayoutOption("eh", expand ? 1 : 0); }
        public static bool Button(string text, params GUILayoutOption[] options) { return ImGui.Button(text); }
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return ImGui.Button(text); }
        public static bool Button(GUIContent content, params GUILayoutOption[] options) { return ImGui.Button(content.text); }
        public static bool Button(Texture image, params GUILayoutOption[] options) { return ImGui.Button(image != null ? image.name : ""); }
        public static bool RepeatButton(string text, params GUILayoutOption[] options) { return ImGui.Button(text); }
        public static bool RepeatButton(string text, GUIStyle style, params GUILayoutOption[] options) { return ImGui.Button(text); }
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return ImGui.Button(text) ? !value : value; }
        public static void Label(string text, params GUILayoutOption[] options) { }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
        public static void Label(Texture image, params GUILayoutOption[] options) { }
        public static void Box(string text, params GUILayoutOption[] options) { }
        public static string TextField(string text, params GUILayoutOption[] options) { return ImGui.TextField(text); }
        public static string TextField(string text, int maxLength, params GUILayoutOption[] options) { return ImGui.TextField(text); }
        public static string TextField(string text, GUIStyle style, params GUILayoutOption[] options) { return ImGui.TextField(text); }
        public static string TextArea(string text, params GUILayoutOption[] options) { return ImGui.TextField(text); }
        public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) { return value; }
        public static void Space(float pixels) { }
        public static void FlexibleSpace() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static void BeginArea(Rect screenRect) { }
        public static void BeginArea(Rect screenRect, string text) { }
        public static void BeginArea(Rect screenRect, GUIStyle style) { }
        public static void EndArea() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style, params GUILayoutOption[] options) { return scrollPosition; }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, params GUILayoutOption[] options) { return scrollPosition; }
        public static void EndScrollView() { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawIcon(Vector3 center, string name) { }
    }

    public sealed class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
        public Material material { get; set; }
        public int fontSize { get; set; } = 16;
        public bool dynamic { get { return true; } }
        public int lineHeight { get { return fontSize; } }
        public string[] fontNames { get; set; } = new string[0];
        public static Font CreateDynamicFontFromOSFont(string fontname, int size) { return new Font(fontname) { fontSize = size }; }
        public static string[] GetOSInstalledFontNames() { return new string[0]; }
        public bool HasCharacter(char c) { return true; }
        public void RequestCharactersInTexture(string characters) { }
        public void RequestCharactersInTexture(string characters, int size) { }
        public void RequestCharactersInTexture(string characters, int size, FontStyle style) { }
        public static event Action<Font> textureRebuilt;
        internal static void Rebuilt(Font f) { textureRebuilt?.Invoke(f); }
    }

    public enum CursorLockMode { None = 0, Locked = 1, Confined = 2 }
    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
    }

    public static class Handheld
    {
        public static void Vibrate() { }
        public static bool PlayFullScreenMovie(string path) { return true; }
    }

    // ---------------- Android bridge: there is no Java VM here ----------------
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }
        protected string className;
        public void Call(string methodName, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) { return default(T); }
        public void CallStatic(string methodName, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) { return default(T); }
        public T Get<T>(string fieldName) { return default(T); }
        public void Set<T>(string fieldName, T val) { }
        public T GetStatic<T>(string fieldName) { return default(T); }
        public void SetStatic<T>(string fieldName, T val) { }
        public IntPtr GetRawObject() { return IntPtr.Zero; }
        public IntPtr GetRawClass() { return IntPtr.Zero; }
        public void Dispose() { }
    }
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
    public class AndroidJavaProxy
    {
        public readonly string javaInterface;
        public AndroidJavaProxy(string javaInterface) { this.javaInterface = javaInterface; }
    }
}
