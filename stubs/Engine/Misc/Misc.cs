// Stand-in for smaller parts of the game engine: Hash128, Caching (asset bundle cache bookkeeping),
// JsonUtility (public fields, via System.Text.Json), TouchScreenKeyboard (text comes from the host's
// EngineLoop.TypeText), the immediate-mode GUI used by debug menus (GUI, GUILayout, GUIStyle, GUISkin),
// AndroidJavaClass/AndroidJavaObject (no Java VM here: a call goes to the C# class named like the Java class,
// the plug-in stand-ins; without one it answers default values).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public struct Hash128 : IEquatable<Hash128>
    {
        readonly uint m_u0, m_u1, m_u2, m_u3;
        public Hash128(uint u32_0, uint u32_1, uint u32_2, uint u32_3) { m_u0 = u32_0; m_u1 = u32_1; m_u2 = u32_2; m_u3 = u32_3; }
        public override string ToString() { return m_u0.ToString("x8") + m_u1.ToString("x8") + m_u2.ToString("x8") + m_u3.ToString("x8"); }
        public bool Equals(Hash128 o) { return m_u0 == o.m_u0 && m_u1 == o.m_u1 && m_u2 == o.m_u2 && m_u3 == o.m_u3; }
        public override bool Equals(object o) { return o is Hash128 h && Equals(h); }
        public override int GetHashCode() { return (int)(m_u0 ^ m_u1 ^ m_u2 ^ m_u3); }
    }

    /// <summary>The engine's asset bundle cache: the bundles downloaded through WWW.LoadFromCacheOrDownload, kept
    /// by url and version in the run folder (UnityCache), so a later start of the app finds them.</summary>
    public static class Caching
    {
        static string Folder { get { return System.IO.Path.Combine(Application.RunFolder, "UnityCache"); } }
        internal static string File(string url, Hash128 hash) { return System.IO.Path.Combine(Folder, Uri.EscapeDataString(Strip(url)) + "@" + hash); }
        static string Strip(string url) { int q = url?.IndexOf('?') ?? -1; return q >= 0 ? url.Substring(0, q) : url; }
        public static bool ready { get { return true; } }
        public static int expirationDelay { get; set; } = 150 * 24 * 60 * 60;
        public static bool IsVersionCached(string url, int version) { return System.IO.File.Exists(File(url, new Hash128(0, 0, 0, (uint)version))); }
        public static bool ClearCache() { if (System.IO.Directory.Exists(Folder)) System.IO.Directory.Delete(Folder, true); return true; }
        /// <summary>Removes the cached versions other than hash of the bundle of that name (its url's last part, no extension).</summary>
        public static bool ClearOtherCachedVersions(string assetBundleName, Hash128 hash)
        {
            if (!System.IO.Directory.Exists(Folder)) return true;
            foreach (var f in System.IO.Directory.GetFiles(Folder))
            {
                string key = Uri.UnescapeDataString(System.IO.Path.GetFileName(f));
                int at = key.LastIndexOf('@');
                if (System.IO.Path.GetFileNameWithoutExtension(key.Substring(0, at)) == assetBundleName && key.Substring(at + 1) != hash.ToString()) System.IO.File.Delete(f);
            }
            return true;
        }
    }

    /// <summary>Public fields of T to and from JSON.</summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions s_opts = new JsonSerializerOptions { IncludeFields = true };
        public static string ToJson(object obj) { return obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), s_opts); }
        public static T FromJson<T>(string json) { return string.IsNullOrEmpty(json) ? default(T) : JsonSerializer.Deserialize<T>(json, s_opts); }
    }

    public enum TouchScreenKeyboardType { Default = 0 }

    /// <summary>The on-screen keyboard: Open shows it; the host's EngineLoop.TypeText fills the open one
    /// (when the selected object takes no text) and finishes it.</summary>
    public class TouchScreenKeyboard
    {
        public enum Status { Visible = 0, Done = 1, Canceled = 2, LostFocus = 3 }
        internal static TouchScreenKeyboard s_open;
        Status m_status = Status.Visible;
        public static bool visible { get { return s_open != null && s_open.active; } }

        public string text { get; set; }
        public bool active { get { return m_status == Status.Visible; } set { if (!value && m_status == Status.Visible) m_status = Status.LostFocus; } }
        public bool done { get { return m_status == Status.Done; } }
        public bool wasCanceled { get { return m_status == Status.Canceled; } }
        public int characterLimit { get; set; }
        public TouchScreenKeyboardType type { get; private set; }

        /// <summary>Host: delivers typed text and finishes the edit.</summary>
        internal void Deliver(string typed) { text = characterLimit > 0 && typed.Length > characterLimit ? typed.Substring(0, characterLimit) : typed; m_status = Status.Done; }
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder)
        {
            if (s_open != null && s_open.active) s_open.active = false;
            s_open = new TouchScreenKeyboard { text = text ?? "", type = keyboardType };
            return s_open;
        }
    }
    public enum TextAnchor { }
    public enum FontStyle { }

    public class GUIStyle
    {
        public GUIStyle() { }
        public GUIStyle(GUIStyle other) { if (other != null) { fontSize = other.fontSize; alignment = other.alignment; fontStyle = other.fontStyle; wordWrap = other.wordWrap; richText = other.richText; fixedHeight = other.fixedHeight; fixedWidth = other.fixedWidth; } }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public bool wordWrap { get; set; }
        public bool richText { get; set; } = true;
        public float fixedWidth { get; set; }
        public float fixedHeight { get; set; }
    }

    public sealed class GUISkin : ScriptableObject
    {
        public GUIStyle verticalScrollbar { get; set; } = new GUIStyle();
        public GUIStyle verticalScrollbarThumb { get; set; } = new GUIStyle();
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
        public static bool Button(Rect position, string text) { return ImGui.Button(text); }
    }

    public static class GUILayout
    {
        public static GUILayoutOption Width(float width) { return new GUILayoutOption("w", width); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption("h", height); }
        public static bool Button(string text, params GUILayoutOption[] options) { return ImGui.Button(text); }
        public static bool RepeatButton(string text, params GUILayoutOption[] options) { return ImGui.Button(text); }
        public static string TextField(string text, params GUILayoutOption[] options) { return ImGui.TextField(text); }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
        public static void EndScrollView() { }
    }

    // ---------------- Android bridge: there is no Java VM here ----------------
    /// <summary>A Java object: the C# class whose full name is the Java class name stands for it (the plug-in
    /// stand-ins); calls go to its public methods of that name and argument count. Without such a class or
    /// method a call answers the default value.</summary>
    public class AndroidJavaObject : IDisposable
    {
        readonly Type m_type;
        readonly object m_instance;
        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies()) { m_type = a.GetType(className); if (m_type != null) break; }
            if (m_type != null && !(m_type.IsAbstract && m_type.IsSealed) && !(this is AndroidJavaClass))
                try { m_instance = Activator.CreateInstance(m_type, args ?? new object[0]); } catch (MissingMethodException) { }
        }
        protected string className;
        object Invoke(object target, string methodName, object[] args, System.Reflection.BindingFlags kind)
        {
            args = args ?? new object[0];
            var m = m_type?.GetMethods(System.Reflection.BindingFlags.Public | kind).FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length == args.Length);
            if (m == null || (target == null && !m.IsStatic)) return null;
            try { return m.Invoke(target, args); }
            catch (System.Reflection.TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
        }
        static T As<T>(object r) { return r is T v ? v : default(T); }
        public T Call<T>(string methodName, params object[] args) { return As<T>(Invoke(m_instance, methodName, args, System.Reflection.BindingFlags.Instance)); }
        public void CallStatic(string methodName, params object[] args) { Invoke(null, methodName, args, System.Reflection.BindingFlags.Static); }
        public T CallStatic<T>(string methodName, params object[] args) { return As<T>(Invoke(null, methodName, args, System.Reflection.BindingFlags.Static)); }
        public void Dispose() { }
    }
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
