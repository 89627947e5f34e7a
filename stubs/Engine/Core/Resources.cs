// Stand-in for the game engine's asset loading (UnityEngine.Resources, ResourceRequest, AssetBundle,
// AssetBundleRequest, AssetBundleCreateRequest). There is no art: a load gives a blank placeholder named
// after the path (a GameObject placeholder prefab answers GetComponent<T>() by adding T). A TextAsset reads
// the real file when one exists under the resource folder the host names, else it is blank. Where the code
// finds parts of a model by name (bones), or a window's prefab holds the window's own component, a plain text
// file PATH.prefab beside it names the placeholder's children, one path a line, each followed by the components
// it holds, how many blank parts a window's wired array holds, and which of its objects a wired field is (see ReadPrefab).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static string s_folder;
        static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();
        static readonly string[] s_dataExts = { ".zip", ".txt", ".bytes", ".json", ".xml", ".csv", ".dat", ".bin" };
        static readonly string[] s_textExts = { "", ".txt", ".bytes", ".json", ".xml", ".csv", ".html", ".htm", ".yaml", ".fnt" };

        internal static void Reset(string folder) { s_folder = folder; s_cache.Clear(); }

        internal static string FindFile(string path)
        {
            foreach (var root in new[] { s_folder, Path.Combine(Application.RunFolder, "Resources") })
            {
                if (string.IsNullOrEmpty(root)) continue;
                foreach (var ext in s_textExts)
                {
                    var f = Path.Combine(root, path + ext);
                    if (File.Exists(f)) return f;
                }
                // the engine's resource paths ignore case
                string dir = root;
                var parts = path.Split('/');
                for (int i = 0; i < parts.Length - 1 && dir != null; i++)
                    dir = Directory.Exists(dir) ? Directory.GetDirectories(dir).FirstOrDefault(d => string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase)) : null;
                if (dir == null || !Directory.Exists(dir)) continue;
                foreach (var ext in s_textExts)
                {
                    var hit = Directory.GetFiles(dir).FirstOrDefault(x => string.Equals(Path.GetFileName(x), parts[parts.Length - 1] + ext, StringComparison.OrdinalIgnoreCase));
                    if (hit != null) return hit;
                }
            }
            return null;
        }

        static string Leaf(string path) { int i = path.LastIndexOf('/'); return i >= 0 ? path.Substring(i + 1) : path; }

        /// <summary>The placeholder asset for path and type: the same object each time while it lives.</summary>
        internal static Object Make(string path, Type type)
        {
            if (path == null) return null;
            if (type == null || type == typeof(Object))
                type = FindFile(path) != null || s_dataExts.Contains(Path.GetExtension(path).ToLowerInvariant()) ? typeof(TextAsset) : typeof(GameObject);
            if (typeof(Component).IsAssignableFrom(type))
            {
                var prefab = (GameObject)Make(path, typeof(GameObject));
                return prefab.GetComponent(type);
            }
            string key = type.FullName + ":" + path;
            if (s_cache.TryGetValue(key, out var cached) && Object.Alive(cached)) return cached;
            Object o;
            if (type == typeof(GameObject)) o = ReadPrefab(EngineLoop.NewPlaceholder(Leaf(path), null, true), FindFile(path + ".prefab"));
            else if (type == typeof(TextAsset))
            {
                var f = FindFile(path);
                o = f != null ? new TextAsset(File.ReadAllBytes(f)) : new TextAsset(new byte[0]);
            }
            else if (type.IsAbstract || type.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
                return null;
            else o = (Object)Activator.CreateInstance(type, true);
            o.name = Leaf(path);
            s_cache[key] = o;
            return o;
        }

        /// <summary>Gives a placeholder prefab the children and components that its .prefab file names: each line
        /// "A/B/C Type Type ..." ("." the root itself; '#' starts a comment), Type a class of the engine or the program; a word
        /// "layer=N" puts the object on layer N, and "name=x,y,z" (or a number) sets that property (or serialized field) of the
        /// component before it; a line "FIELD[N]" gives the window's wired array FIELD N blank parts; a line "PATH.FIELD = TARGET"
        /// wires the field FIELD of the components on the object PATH (".FIELD": on the root) to the object TARGET of the layout,
        /// as the prefab does ("null": left empty).</summary>
        internal static GameObject ReadPrefab(GameObject root, string file, string[] lines = null)
        {
            if (file == null) return root;
            foreach (var raw in lines ?? File.ReadAllLines(file))
            {
                var words = raw.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0 || words[0].StartsWith("#")) continue;
                if (words.Length == 3 && words[1] == "=")
                {
                    (root.m_wires ??= new Dictionary<string, string>())[words[0]] = words[2];
                    continue;
                }
                var array = System.Text.RegularExpressions.Regex.Match(words[0], @"^(\w+)\[(\d+)\]$");
                if (array.Success)
                {
                    (root.m_arrayLengths ??= new Dictionary<string, int>())[array.Groups[1].Value] = int.Parse(array.Groups[2].Value);
                    continue;
                }
                var go = root;
                if (words[0] != ".")
                    foreach (var part in words[0].Split('/'))
                    {
                        var child = go.transform.m_children.FirstOrDefault(c => c.name == part);
                        go = child != null ? child.gameObject : EngineLoop.NewPlaceholder(part, go, true);
                    }
                Component last = null;
                for (int i = 1; i < words.Length; i++)
                {
                    int eq = words[i].IndexOf('=');
                    if (eq > 0)
                    {
                        var key = words[i].Substring(0, eq);
                        var nums = words[i].Substring(eq + 1).Split(',').Select(n => float.Parse(n, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
                        if (key == "layer") go.layer = (int)nums[0];
                        else if (last != null)
                        {
                            // a property, or a serialized field of the component (a number the layout gives it)
                            object value = nums.Length == 3 ? new Vector3(nums[0], nums[1], nums[2]) : (object)nums[0];
                            var prop = last.GetType().GetProperty(key);
                            var field = prop == null ? last.GetType().GetField(key, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic) : null;
                            if (prop != null) prop.SetValue(last, value);
                            else field?.SetValue(last, value is float f && field.FieldType != typeof(float) ? Convert.ChangeType(f, field.FieldType) : value);
                        }
                        continue;
                    }
                    // a class of the engine, or of the program (a window's own component, which the prefab holds)
                    var type = typeof(Object).Assembly.GetType("UnityEngine." + words[i])
                        ?? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(words[i])).FirstOrDefault(t => t != null && typeof(Component).IsAssignableFrom(t));
                    if (type == null) Debug.LogError(file + ": no class " + words[i]);
                    else last = go.GetComponent(type);
                }
            }
            return root;
        }

        public static Object Load(string path) { return Make(path, null); }
        public static Object Load(string path, Type systemTypeInstance) { return Make(path, systemTypeInstance); }
        public static T Load<T>(string path) where T : Object { return Make(path, typeof(T)) as T; }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var r = new ResourceRequest { m_asset = Make(path, type) };
            r.Finish();
            return r;
        }
        public static void UnloadAsset(Object assetToUnload) { }
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Finish(); return op; }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object m_asset;
        public Object asset { get { return m_asset; } }
    }

    /// <summary>An asset bundle: a blank one loaded from any file; its assets are placeholders named after the asked name.</summary>
    public class AssetBundle : Object
    {
        static readonly List<AssetBundle> s_loaded = new List<AssetBundle>();
        readonly Dictionary<string, Object> m_assets = new Dictionary<string, Object>();
        internal string m_path;
        internal byte[] m_bytes; // a blank bundle's bytes, fetched or cached: its layout, as the text file beside a shipped one

        public bool isStreamedSceneAssetBundle { get { return false; } }
        public Object mainAsset { get { return Get(name, typeof(GameObject)); } }

        internal static AssetBundle Open(string name, byte[] bytes = null)
        {
            var b = new AssetBundle { m_path = name, m_bytes = bytes };
            b.name = Path.GetFileName(name ?? "");
            s_loaded.Add(b);
            return b;
        }
        public static AssetBundle LoadFromFile(string path) { return File.Exists(path) ? Open(path, File.ReadAllBytes(path)) : null; }
        public static AssetBundle LoadFromMemory(byte[] binary) { return binary != null ? Open("memory", binary) : null; }
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) { var r = new AssetBundleCreateRequest { m_bundle = LoadFromMemory(binary) }; r.Finish(); return r; }
        /// <summary>A blank bundle holds one prefab named after the bundle (its main asset).</summary>
        public string[] GetAllAssetNames() { return m_assets.Count > 0 ? m_assets.Keys.Select(k => k.Substring(k.IndexOf(':') + 1)).Distinct().ToArray() : new[] { Path.GetFileNameWithoutExtension(m_path) + ".prefab" }; }
        public string[] GetAllScenePaths() { return new string[0]; }
        Object Get(string name, Type type)
        {
            if (type == null || type == typeof(Object)) type = typeof(GameObject);
            string key = type.FullName + ":" + name;
            if (m_assets.TryGetValue(key, out var o) && Alive(o)) return o;
            o = Resources.Make(m_path + "/" + name, type);
            // a text file beside the bundle file (X.unity3d: X.prefab) describes its prefab as Resources' .prefab files do
            string described = m_path == null ? null : Path.ChangeExtension(m_path.StartsWith("file://") ? new Uri(m_path).LocalPath : m_path, ".prefab");
            if (o is GameObject go && File.Exists(described)) Resources.ReadPrefab(go, described);
            else if (o is GameObject got && m_bytes?.Length > 0) Resources.ReadPrefab(got, m_path, System.Text.Encoding.UTF8.GetString(m_bytes).Split('\n', '\r'));
            if (o != null) o.name = Path.GetFileNameWithoutExtension(name);
            m_assets[key] = o;
            return o;
        }
        public Object LoadAsset(string name) { return Get(name, null); }
        public T LoadAsset<T>(string name) where T : Object { return Get(name, typeof(T)) as T; }
        public AssetBundleRequest LoadAssetAsync(string name, Type type) { var r = new AssetBundleRequest { m_asset = Get(name, type) }; r.Finish(); return r; }
        public void Unload(bool unloadAllLoadedObjects)
        {
            s_loaded.Remove(this);
            if (unloadAllLoadedObjects) foreach (var o in m_assets.Values) if (o != null) o.m_destroyed = true;
            m_destroyed = true;
        }
    }

    public class AssetBundleRequest : ResourceRequest
    {
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundle m_bundle;
        public AssetBundle assetBundle { get { return m_bundle; } }
    }

    /// <summary>Text or bytes: what a file held, or blank.</summary>
    public class TextAsset : Object
    {
        readonly byte[] m_bytes;
        public TextAsset() : this(new byte[0]) { }
        internal TextAsset(byte[] bytes) { m_bytes = bytes; }
        public byte[] bytes { get { return (byte[])m_bytes.Clone(); } }
        public string text
        {
            get
            {
                int start = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? 3 : 0;
                return System.Text.Encoding.UTF8.GetString(m_bytes, start, m_bytes.Length - start);
            }
        }
        public override string ToString() { return text; }
    }

    public class ScriptableObject : Object
    {
        /// <summary>Makes the asset and runs its Awake and OnEnable, as the engine does.</summary>
        public static ScriptableObject CreateInstance(Type type)
        {
            var o = (ScriptableObject)Activator.CreateInstance(type, true);
            o.name = "";
            foreach (var n in new[] { "Awake", "OnEnable" })
            {
                var m = EngineLoop.FindMethod(type, n, 0);
                if (m != null) try { m.Invoke(o, null); } catch (System.Reflection.TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            }
            return o;
        }
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
    }
}
