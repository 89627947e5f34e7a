// Stand-in for the game engine's runtime (the player loop): object registry, component lifecycle,
// coroutines, SendMessage, Instantiate/Destroy, placeholders and scene loading.
// The host program drives it through the public members at the bottom (Init, RegisterScene, LoadScene,
// Frame, Frames, Tap, TypeText, PressKey, ListOpen).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        const int MaxPlaceholderDepth = 3;

        static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> s_pendingDestroy = new List<KeyValuePair<Object, float>>();
        static readonly HashSet<GameObject> s_dontDestroy = new HashSet<GameObject>();
        static readonly List<KeyValuePair<string, Type[]>> s_scenes = new List<KeyValuePair<string, Type[]>>();
        static readonly List<KeyValuePair<string, KeyValuePair<string, Type[]>>> s_sceneObjects = new List<KeyValuePair<string, KeyValuePair<string, Type[]>>>();
        static readonly Dictionary<(Type, string, int), MethodInfo> s_methods = new Dictionary<(Type, string, int), MethodInfo>();
        static bool s_inEndOfFrame;
        static GameObject s_selected;

        // ================= registry =================
        internal static void Register(GameObject go) { go.m_registered = true; s_objects.Add(go); }
        internal static IEnumerable<GameObject> SceneObjects() { return s_objects.Where(g => !g.m_destroyed).ToArray(); }

        /// <summary>The object and its descendants, depth first; inactive children skipped unless includeInactive.</summary>
        internal static IEnumerable<GameObject> Walk(GameObject root, bool includeInactive)
        {
            var stack = new Stack<Transform>();
            stack.Push(root.transform);
            while (stack.Count > 0)
            {
                var t = stack.Pop();
                var g = t.gameObject;
                if (g.m_destroyed) continue;
                yield return g;
                for (int i = t.m_children.Count - 1; i >= 0; i--)
                    if (includeInactive || t.m_children[i].gameObject.m_activeSelf) stack.Push(t.m_children[i]);
            }
        }

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            foreach (var g in SceneObjects())
            {
                if (!includeInactive && !g.activeInHierarchy) continue;
                if (type.IsInstanceOfType(g)) { yield return g; continue; }
                foreach (var c in g.m_components.ToArray()) if (Object.Alive(c) && type.IsInstanceOfType(c)) yield return c;
            }
        }

        internal static string PathOf(GameObject g)
        {
            var parts = new List<string>();
            for (var t = g.transform; t != null; t = t.parent) parts.Add(t.gameObject.name);
            parts.Reverse();
            return string.Join("/", parts);
        }

        internal static GameObject FindByNameOrPath(string name, bool includeInactive)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool rooted = name.StartsWith("/");
            string n = name.TrimStart('/');
            foreach (var g in SceneObjects())
            {
                if (!includeInactive && !g.activeInHierarchy) continue;
                if (n.IndexOf('/') < 0) { if (g.name == n && (!rooted || g.transform.parent == null)) return g; }
                else if (g.transform.parent == null)
                {
                    int i = n.IndexOf('/');
                    if (n.Substring(0, i) != g.name) continue;
                    var t = g.transform.Find(n.Substring(i + 1));
                    if (t != null && (includeInactive || t.gameObject.activeInHierarchy)) return t.gameObject;
                }
            }
            return null;
        }

        // ================= reflection =================
        internal static MethodInfo FindMethod(Type type, string name, int paramCount)
        {
            var key = (type, name, paramCount);
            if (s_methods.TryGetValue(key, out var cached)) return cached;
            MethodInfo found = null;
            for (var t = type; t != null && t != typeof(object) && found == null; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && (paramCount < 0 || m.GetParameters().Length == paramCount)) { found = m; break; }
            s_methods[key] = found;
            return found;
        }

        static object Call(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return null;
        }

        static void Message(MonoBehaviour mb, string name)
        {
            var m = FindMethod(mb.GetType(), name, 0);
            if (m == null) return;
            var r = Call(mb, m, null);
            if (r is IEnumerator e && (name == "Start" || name == "Awake" || name == "OnEnable")) StartCoroutine(mb, e, name);
        }

        // ================= lifecycle =================
        static void AwakeAndEnable(MonoBehaviour mb)
        {
            if (mb.m_destroyed || mb.m_gameObject == null || !mb.m_gameObject.activeInHierarchy) return;
            if (!mb.m_awoken) { mb.m_awoken = true; Message(mb, "Awake"); }
            if (mb.m_enabled && !mb.m_onEnabled && !mb.m_destroyed && mb.m_gameObject.activeInHierarchy) { mb.m_onEnabled = true; Message(mb, "OnEnable"); }
        }
        static void Disable(MonoBehaviour mb)
        {
            if (!mb.m_onEnabled) return;
            mb.m_onEnabled = false;
            Message(mb, "OnDisable");
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (go == null || go.m_destroyed) throw new NullReferenceException("AddComponent on a destroyed GameObject");
            if (type == null) { Debug.LogError("AddComponent asking for invalid type"); return null; }
            if (typeof(Transform).IsAssignableFrom(type)) return go.transform;
            if (type.IsAbstract || type.IsInterface || !typeof(Component).IsAssignableFrom(type)) { Debug.LogError("AddComponent: can't add " + type.Name); return null; }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var rt in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (rt != null && go.Find(rt) == null && !rt.IsAbstract) AddComponent(go, rt);
            if (type.IsDefined(typeof(DisallowMultipleComponent), true) && go.Find(type) != null && go.Find(type).GetType() == type) return go.Find(type);
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_gameObject = go;
            go.m_components.Add(c);
            c.Attached();
            if (go.m_placeholder) FillSerializedFields(c, go);
            if (c is MonoBehaviour mb && !go.m_isAsset)
            {
                s_behaviours.Add(mb);
                AwakeAndEnable(mb);
            }
            return c;
        }

        internal static void SetEnabled(Behaviour b, bool value)
        {
            if (b.m_enabled == value) return;
            b.m_enabled = value;
            if (!(b is MonoBehaviour mb) || b.m_gameObject == null || b.m_gameObject.m_isAsset) return;
            if (value) AwakeAndEnable(mb); else Disable(mb);
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.m_activeSelf == value) return;
            bool was = go.activeInHierarchy;
            go.m_activeSelf = value;
            ActivationChanged(go, was);
        }

        internal static void HierarchyChanged(GameObject go, bool wasActive) { ActivationChanged(go, wasActive); }

        static void ActivationChanged(GameObject go, bool was)
        {
            if (go.m_isAsset) return;
            bool now = go.activeInHierarchy;
            if (was == now) return;
            if (now)
            {
                foreach (var g in Walk(go, false).ToArray())
                    foreach (var mb in g.m_components.OfType<MonoBehaviour>().ToArray()) AwakeAndEnable(mb);
            }
            else
            {
                foreach (var g in Walk(go, false).ToArray())
                    foreach (var mb in g.m_components.OfType<MonoBehaviour>().ToArray())
                    {
                        Disable(mb);
                        StopCoroutines(mb, c => true);
                    }
            }
        }

        // ================= placeholders =================
        internal static GameObject NewPlaceholder(string name, GameObject parent, bool asset)
        {
            var g = new GameObject(name, asset);
            g.m_placeholder = true;
            if (parent != null)
            {
                g.m_placeholderDepth = parent.m_placeholderDepth + 1;
                g.transform.m_parent = parent.transform;
                parent.transform.m_children.Add(g.transform);
            }
            return g;
        }

        internal static Component AddForPlaceholder(GameObject go, Type type)
        {
            // a blank UI object's collider (what a tap hits) is a box
            if (type == typeof(Collider)) type = typeof(BoxCollider);
            if (type == null || type.IsAbstract || type.IsInterface || !typeof(Component).IsAssignableFrom(type)) return null;
            return AddComponent(go, type);
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        /// <summary>The serialized fields of a component type (public or [SerializeField], not readonly or
        /// [NonSerialized]). With engineState, classes of the engine's own namespaces (UnityEngine.*) give all their
        /// settable fields, since the engine keeps their whole state (a collider's size, a text's string).</summary>
        static IEnumerable<FieldInfo> SerializedFields(Type type, bool engineState = false)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                bool all = engineState && (t.Namespace ?? "").StartsWith("UnityEngine");
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (all ? !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) : IsSerialized(f)) yield return f;
            }
        }

        /// <summary>A component added to a placeholder gets its serialized Component/GameObject fields
        /// filled with blank children named after the field (arrays and lists of them: empty).</summary>
        static void FillSerializedFields(Component c, GameObject go)
        {
            var ns = c.GetType().Namespace ?? "";
            if (ns.StartsWith("UnityEngine")) return;
            foreach (var f in SerializedFields(c.GetType()))
            {
                // a field hidden from the inspector is never wired in a prefab
                if (f.IsDefined(typeof(HideInInspector), false)) continue;
                var ft = f.FieldType;
                object cur = f.GetValue(c);
                if (ft.IsArray && typeof(Object).IsAssignableFrom(ft.GetElementType()))
                {
                    int n = 0;
                    if (cur == null) go.m_arrayLengths?.TryGetValue(f.Name, out n);
                    if (cur == null) f.SetValue(c, BlankArray(ft.GetElementType(), f.Name, n, go));
                    continue;
                }
                if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && typeof(Object).IsAssignableFrom(ft.GetGenericArguments()[0]))
                {
                    if (cur == null) f.SetValue(c, Activator.CreateInstance(ft));
                    continue;
                }
                if (cur is Object o && Object.Alive(o)) continue;
                if (IsWired(go, f.Name, out var target))
                {
                    // a field that the prefab leaves empty (the code sets it) stays null
                    if (target == null) continue;
                    f.SetValue(c, ft == typeof(GameObject) ? target : (object)target.GetComponent(ft));
                    continue;
                }
                if (go.m_placeholderDepth >= MaxPlaceholderDepth) continue;
                // a field hidden from the editor is not wired in a scene or prefab: it stays empty until the code sets it
                if (f.IsDefined(typeof(HideInInspector), false)) continue;
                if (ft == typeof(GameObject))
                    f.SetValue(c, NewPlaceholder(f.Name, go, go.m_isAsset));
                else if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract)
                {
                    // a scene keeps one object of a class that holds a static instance of itself (a manager):
                    // a reference to such a class is wired to the live one, not to a second copy
                    // likewise a reference to a class that this object or one above it holds points at that one
                    var live = go.GetComponentInParent(ft);
                    // but a UI kit widget (a grid, a sprite) is a part of this object, not of the list above it
                    if (live != null && live.gameObject != go && ft.Assembly == typeof(EngineLoop).Assembly) live = null;
                    live = live ?? (IsSingleton(ft) ? (Component)FindObjects(ft, true).FirstOrDefault() : null);
                    if (live != null) { f.SetValue(c, live); continue; }
                    // a class that stands on a prefab of its own (kResourcePath, a screen's client) is no part of
                    // another object: with none live the field stays empty until the code sets it
                    if (ft.GetField("kResourcePath") != null) continue;
                    f.SetValue(c, BlankPart(ft, f.Name, go));
                }
                else if ((cur == null || ft.IsValueType) && IsSerializableValue(ft))
                {
                    // a serializable struct or class of the game's own holds its parts as a component does (a pair of
                    // labels): they sit under a blank holder named after the field
                    var inner = cur ?? Activator.CreateInstance(ft);
                    var holder = NewPlaceholder(f.Name, go, go.m_isAsset);
                    foreach (var m in SerializedFields(ft))
                        if (m.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(m.FieldType) && !m.FieldType.IsAbstract)
                            m.SetValue(inner, m.FieldType == typeof(GameObject) ? NewPlaceholder(m.Name, holder, go.m_isAsset) : BlankPart(m.FieldType, m.Name, holder));
                    f.SetValue(c, inner);
                }
            }
        }

        /// <summary>A [Serializable] struct or class of the game's own (not the system's or the engine's), which the
        /// engine makes and fills as it loads the component.</summary>
        static bool IsSerializableValue(Type ft)
        {
            var ns = ft.Namespace ?? "";
            return ft.IsDefined(typeof(SerializableAttribute), false) && !ft.IsPrimitive && !ft.IsEnum && !ft.IsAbstract
                && !ns.StartsWith("System") && !ns.StartsWith("UnityEngine") && (ft.IsValueType || ft.GetConstructor(Type.EmptyTypes) != null);
        }

        /// <summary>A blank part of type ft named name under parent; a text sits on a blank holder of its own, as a
        /// label sits on its button in a layout.</summary>
        static Component BlankPart(Type ft, string name, GameObject parent)
        {
            bool text = typeof(global::UILabel).IsAssignableFrom(ft) || typeof(UI.Text).IsAssignableFrom(ft);
            var child = NewPlaceholder(name, text ? NewPlaceholder(name, parent, parent.m_isAsset) : parent, parent.m_isAsset);
            return child.GetComponent(ft);
        }

        /// <summary>The object of its prefab's layout that the prefab's .prefab file wires to field of go ("PATH.FIELD = TARGET",
        /// PATH empty for the root; TARGET "null": the field stays empty, as the code sets it), if the file wires it.</summary>
        static bool IsWired(GameObject go, string field, out GameObject target)
        {
            target = null;
            string path = "";
            var root = go;
            for (; root != null && root.m_wires == null; root = root.transform.parent?.gameObject)
                path = path == "" ? root.name : root.name + "/" + path;
            if (root == null || !root.m_wires.TryGetValue(path + "." + field, out var to)) return false;
            target = to == "null" ? null : to == "." ? root : root.transform.Find(to)?.gameObject;
            return true;
        }

        /// <summary>An array of wired parts: n blank children named FIELD0, FIELD1, ... (a text on a holder of its own).</summary>
        static Array BlankArray(Type type, string field, int n, GameObject go)
        {
            var arr = Array.CreateInstance(type, n);
            for (int i = 0; i < n; i++)
            {
                if (type == typeof(GameObject)) arr.SetValue(NewPlaceholder(field + i, go, go.m_isAsset), i);
                else if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract) arr.SetValue(BlankPart(type, field + i, go), i);
            }
            return arr;
        }

        static bool IsSingleton(Type t)
        {
            const BindingFlags all = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
            return t.GetFields(all).Any(f => f.FieldType == t) || t.GetProperties(all).Any(p => p.PropertyType == t);
        }

        // ================= instantiate =================
        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var made = new List<GameObject>();
            var root = CloneTree(srcGo, null, map, made);
            root.name = srcGo.name + "(Clone)";
            // a placeholder clone is wired like a prefab of its own: its blank parts count their depth from it
            foreach (var g in made) g.m_placeholderDepth -= srcGo.m_placeholderDepth;
            foreach (var kv in map.ToArray())
                if (kv.Key is Component sc && !(sc is Transform)) { CopyFields(sc, (Component)kv.Value, map); ((Component)kv.Value).Attached(); }
            if (parent != null)
            {
                root.transform.m_parent = parent;
                parent.m_children.Add(root.transform);
            }
            if (pos.HasValue) { root.transform.position = pos.Value; root.transform.rotation = rot ?? Quaternion.identity; }
            else if (worldStays && parent != null) { root.transform.position = srcGo.transform.position; root.transform.rotation = srcGo.transform.rotation; }
            foreach (var g in made)
                foreach (var mb in g.m_components.OfType<MonoBehaviour>()) s_behaviours.Add(mb);
            if (root.activeInHierarchy)
                foreach (var g in Walk(root, false).ToArray())
                    foreach (var mb in g.m_components.OfType<MonoBehaviour>().ToArray()) AwakeAndEnable(mb);
            return original is GameObject ? (Object)root : (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, GameObject parent, Dictionary<object, object> map, List<GameObject> made)
        {
            var g = new GameObject(src.name, false);
            made.Add(g);
            map[src] = g;
            g.m_activeSelf = src.m_activeSelf;
            g.tag = src.tag; g.layer = src.layer;
            g.m_placeholder = src.m_placeholder; g.m_placeholderDepth = src.m_placeholderDepth; g.m_arrayLengths = src.m_arrayLengths; g.m_wires = src.m_wires;
            var st = (RectTransform)src.transform; var gt = (RectTransform)g.transform;
            map[st] = gt;
            gt.localPosition = st.localPosition; gt.localRotation = st.localRotation; gt.localScale = st.localScale;
            gt.anchorMin = st.anchorMin; gt.anchorMax = st.anchorMax; gt.pivot = st.pivot; gt.sizeDelta = st.sizeDelta;
            if (parent != null) { gt.m_parent = parent.transform; parent.transform.m_children.Add(gt); }
            foreach (var c in src.m_components)
            {
                if (c is Transform || !Object.Alive(c)) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.m_gameObject = g;
                if (c is Behaviour b) ((Behaviour)n).m_enabled = b.m_enabled;
                g.m_components.Add(n);
                map[c] = n;
            }
            foreach (var ch in src.transform.m_children.ToArray()) CloneTree(ch.gameObject, g, map, made);
            return g;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (var f in SerializedFields(src.GetType(), true))
            {
                if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                object v = f.GetValue(src);
                if (v is Events.UnityEventBase) continue;
                var copy = CopyValue(v, map, 0);
                if (copy != s_notSerialized) f.SetValue(dst, copy);
            }
        }

        /// <summary>What the engine does not serialize (dictionaries, sets, other system objects): the clone
        /// keeps its own value.</summary>
        static readonly object s_notSerialized = new object();

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
            if (v is Array arr)
            {
                var copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) { var e = CopyValue(arr.GetValue(i), map, depth + 1); copy.SetValue(e == s_notSerialized ? arr.GetValue(i) : e, i); }
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) { var c = CopyValue(e, map, depth + 1); list.Add(c == s_notSerialized ? e : c); }
                return list;
            }
            if ((t.Namespace ?? "").StartsWith("System")) return s_notSerialized;
            if (t.IsDefined(typeof(SerializableAttribute), false) && depth < 6 && t.GetConstructor(Type.EmptyTypes) != null)
            {
                var copy = Activator.CreateInstance(t);
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly) continue;
                    var fv = CopyValue(f.GetValue(v), map, depth + 1);
                    if (fv != s_notSerialized) f.SetValue(copy, fv);
                }
                return copy;
            }
            return s_notSerialized;
        }

        // ================= destroy =================
        internal static void Destroy(Object obj, float t, bool immediate)
        {
            if (!Object.Alive(obj)) return;
            if (immediate) { DoDestroy(obj); return; }
            s_pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        static void DoDestroy(Object obj)
        {
            if (!Object.Alive(obj)) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy)
                    foreach (var g in Walk(go, false).ToArray())
                        foreach (var mb in g.m_components.OfType<MonoBehaviour>().ToArray()) Disable(mb);
                var all = Walk(go, true).ToArray();
                foreach (var g in all.Reverse())
                {
                    foreach (var c in g.m_components.ToArray()) EndComponent(c);
                    g.m_destroyed = true;
                    s_dontDestroy.Remove(g);
                    if (s_selected == g) s_selected = null;
                }
                var p = go.transform.m_parent;
                if (p != null) p.m_children.Remove(go.transform);
                go.transform.m_parent = null;
                s_objects.RemoveAll(x => x.m_destroyed);
            }
            else if (obj is Transform tr)
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead: " + tr.name);
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb) Disable(mb);
                EndComponent(c);
                c.m_gameObject?.m_components.Remove(c);
            }
            else obj.m_destroyed = true;
        }

        static void EndComponent(Component c)
        {
            if (c.m_destroyed) return;
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb, x => true);
                if (mb.m_awoken) Message(mb, "OnDestroy");
            }
            c.m_destroyed = true;
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null || go.m_isAsset) return;
            s_dontDestroy.Add(go.transform.root.gameObject);
        }

        // ================= coroutines =================
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (owner.m_gameObject == null || (!owner.m_gameObject.activeInHierarchy && !owner.m_gameObject.m_isAsset) || owner.m_destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { m_owner = owner, m_root = routine, m_methodName = methodName };
            co.m_stack.Push(routine);
            owner.m_coroutines.Add(co);
            s_coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in owner.m_coroutines.ToArray())
                if (which(c)) { c.m_done = true; owner.m_coroutines.Remove(c); }
        }

        sealed class NextFrame { public int frame; }
        sealed class EndOfFrame { public int frame; }

        static void Step(Coroutine co)
        {
            co.m_wait = null;
            while (!co.m_done)
            {
                if (co.m_stack.Count == 0) { Finish(co); return; }
                var top = co.m_stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(co); return; }
                if (co.m_done) return;
                if (!moved) { co.m_stack.Pop(); continue; }
                object y = top.Current;
                int f = Time.frameCount;
                switch (y)
                {
                    case null: co.m_wait = new NextFrame { frame = f + 1 }; return;
                    case WaitForSeconds ws: co.m_resumeAt = Time.time + ws.m_seconds; co.m_yieldFrame = f; co.m_wait = ws; return;
                    case WaitForEndOfFrame _: co.m_wait = new EndOfFrame { frame = s_inEndOfFrame ? f + 1 : f }; return;
                    case Coroutine c: co.m_yieldFrame = f; co.m_wait = c; return;
                    case AsyncOperation op: co.m_yieldFrame = f; co.m_wait = op; return;
                    case IEnumerator e: co.m_stack.Push(e); continue;
                    default: co.m_wait = new NextFrame { frame = f + 1 }; return;
                }
            }
        }

        static void Finish(Coroutine co)
        {
            co.m_done = true;
            co.m_owner.m_coroutines.Remove(co);
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            switch (co.m_wait)
            {
                case EndOfFrame e: return endOfFrame && Time.frameCount >= e.frame;
                case null: return false;
                default:
                    if (endOfFrame) return false;
                    // a wait lasts at least until the next frame, as in the engine
                    if (!(co.m_wait is NextFrame) && Time.frameCount <= co.m_yieldFrame) return false;
                    switch (co.m_wait)
                    {
                        case NextFrame n: return Time.frameCount >= n.frame;
                        case WaitForSeconds _: return Time.time >= co.m_resumeAt;
                        case Coroutine c: return c.m_done;
                        case AsyncOperation op: return op.isDone;
                    }
                    return true;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in s_coroutines.ToArray())
                if (!co.m_done && Ready(co, endOfFrame)) Step(co);
            s_coroutines.RemoveAll(c => c.m_done);
        }

        // ================= messages =================
        internal static bool SendMessage(GameObject go, string method, object value, bool hasValue, SendMessageOptions options)
        {
            bool found = false;
            if (go.activeInHierarchy)
                foreach (var mb in go.m_components.OfType<MonoBehaviour>().ToArray())
                {
                    if (mb.m_destroyed) continue;
                    MethodInfo m = null;
                    object[] args = null;
                    if (hasValue)
                    {
                        m = FindMethod(mb.GetType(), method, 1);
                        if (m != null && (value == null ? !m.GetParameters()[0].ParameterType.IsValueType : m.GetParameters()[0].ParameterType.IsInstanceOfType(value))) args = new[] { value };
                        else m = null;
                    }
                    if (m == null) { m = FindMethod(mb.GetType(), method, 0); args = null; }
                    if (m == null) continue;
                    found = true;
                    var r = Call(mb, m, args);
                    if (r is IEnumerator e) StartCoroutine(mb, e, method);
                }
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + method + " has no receiver!");
            return found;
        }

        // ================= scenes =================
        internal static string s_activeScene = "";
        static readonly List<KeyValuePair<string, AsyncOperation>> s_pendingScenes = new List<KeyValuePair<string, AsyncOperation>>();
        static readonly List<bool> s_pendingAdditive = new List<bool>();

        internal static int SceneIndex(string name) { return s_scenes.FindIndex(s => s.Key == name); }

        internal static AsyncOperation QueueScene(string name, bool additive)
        {
            if (SceneIndex(name) < 0)
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            var op = new AsyncOperation { m_progress = 0.9f };
            s_pendingScenes.Add(new KeyValuePair<string, AsyncOperation>(name, op));
            s_pendingAdditive.Add(additive);
            return op;
        }

        static void RunPendingScenes()
        {
            while (s_pendingScenes.Count > 0 && s_pendingScenes[0].Value.allowSceneActivation)
            {
                var p = s_pendingScenes[0]; bool add = s_pendingAdditive[0];
                s_pendingScenes.RemoveAt(0); s_pendingAdditive.RemoveAt(0);
                DoLoadScene(p.Key, add);
                p.Value.Finish();
            }
        }

        static void DoLoadScene(string name, bool additive)
        {
            int idx = SceneIndex(name);
            if (idx < 0) { Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings."); return; }
            var old = SceneManagement.SceneManager.GetActiveScene();
            if (!additive)
            {
                foreach (var g in SceneObjects())
                    if (g.transform.parent == null && !s_dontDestroy.Contains(g)) DoDestroy(g);
                s_pendingDestroy.RemoveAll(p => !Object.Alive(p.Key));
                s_activeScene = name;
            }
            // the scene's objects stand in for the scene file: like placeholder prefabs, their components'
            // wired (serialized) parts exist as blank children. All are made first, then woken, as a scene loads.
            var made = new List<GameObject>();
            var contents = s_sceneObjects.Where(o => o.Key == name).Select(o => o.Value).ToList();
            contents.Add(new KeyValuePair<string, Type[]>(name, s_scenes[idx].Value));
            foreach (var o in contents)
            {
                // "Parent/Child" names a child of an object made before it
                int cut = o.Key.LastIndexOf('/');
                var parent = cut > 0 ? made.FirstOrDefault(m => PathOf(m) == o.Key.Substring(0, cut)) : null;
                var g = new GameObject(parent != null ? o.Key.Substring(cut + 1) : o.Key) { m_activeSelf = false };
                if (parent != null) { g.transform.m_parent = parent.transform; parent.transform.m_children.Add(g.transform); }
                foreach (var t in o.Value) g.AddComponent(t);
                if (s_emptyFields.TryGetValue(o.Key, out var empty)) g.m_wires = empty.ToDictionary(f => "." + f, f => "null");
                // wired parts are filled once the object holds all its components, so they can point at each other
                g.m_placeholder = true;
                foreach (var c in g.m_components.ToArray()) FillSerializedFields(c, g);
                made.Add(g);
            }
            // every object of the scene is active before any of them wakes, so an Awake finds the others
            foreach (var g in made) g.m_activeSelf = true;
            foreach (var g in made)
                foreach (var x in Walk(g, false).ToArray())
                    foreach (var mb in x.m_components.OfType<MonoBehaviour>().ToArray()) AwakeAndEnable(mb);
            var scene = SceneManagement.SceneManager.GetSceneByName(name);
            SceneManagement.SceneManager.RaiseLoaded(scene, additive ? LoadSceneMode.Additive : LoadSceneMode.Single);
            if (!additive) SceneManagement.SceneManager.RaiseActiveChanged(old, scene);
        }

        /// <summary>Sends a lifecycle message (OnApplicationQuit, OnApplicationPause...) to every live behaviour.</summary>
        internal static void MessageAll(string name, object arg)
        {
            foreach (var mb in s_behaviours.ToArray())
            {
                if (mb.m_destroyed || !mb.m_awoken) continue;
                var m = arg != null ? FindMethod(mb.GetType(), name, 1) : null;
                if (m != null) Call(mb, m, new[] { arg }); else Message(mb, name);
            }
        }

        // ================= the frame =================
        static void RunPendingDestroys()
        {
            foreach (var p in s_pendingDestroy.ToArray())
                if (p.Value <= Time.time) { s_pendingDestroy.Remove(p); DoDestroy(p.Key); }
        }

        static bool Runs(MonoBehaviour mb) { return !mb.m_destroyed && mb.m_enabled && mb.m_awoken && mb.m_gameObject.activeInHierarchy; }

        // ================= host API =================
        /// <summary>Resets the engine and points Application paths and PlayerPrefs at runFolder.
        /// resourceFolder (may be null) is where Resources.Load looks for real text/bytes files.</summary>
        public static void Init(string runFolder, string resourceFolder)
        {
            foreach (var g in SceneObjects()) if (g.transform.parent == null) DoDestroy(g);
            s_objects.Clear(); s_behaviours.Clear(); s_coroutines.Clear(); s_pendingDestroy.Clear();
            s_dontDestroy.Clear(); s_scenes.Clear(); s_sceneObjects.Clear(); s_pendingScenes.Clear(); s_pendingAdditive.Clear();
            s_activeScene = ""; s_selected = null; s_inEndOfFrame = false;
            Time.Reset();
            Random.InitState(0);
            Input.Reset();
            ImGui.Reset();
            TouchScreenKeyboard.s_open = null;
            Resources.Reset(resourceFolder);
            Application.Init(runFolder);
            PlayerPrefs.Load();
            EventSystem.current = null;
        }

        /// <summary>Adds a scene: loading sceneName creates a GameObject named sceneName holding rootComponents
        /// (a placeholder: their serialized Component/GameObject fields get blank children, as a scene's wiring would).
        /// The first registered scene has build index 0.</summary>
        public static void RegisterScene(string sceneName, params Type[] rootComponents)
        {
            s_scenes.RemoveAll(s => s.Key == sceneName);
            s_scenes.Add(new KeyValuePair<string, Type[]>(sceneName, rootComponents));
        }

        /// <summary>Adds another object to a registered scene's contents (e.g. the UI kit's "UI Root (2D)" that
        /// the game finds by name; "UI Root (2D)/Camera" makes a child of an object registered before it):
        /// made, like the scene's own object, each time the scene loads, and woken before it.</summary>
        public static void RegisterSceneObject(string sceneName, string objectName, params Type[] components)
        {
            s_sceneObjects.Add(new KeyValuePair<string, KeyValuePair<string, Type[]>>(sceneName, new KeyValuePair<string, Type[]>(objectName, components)));
        }

        static readonly Dictionary<string, string[]> s_emptyFields = new Dictionary<string, string[]>();

        /// <summary>Fields of a registered scene object's components that its scene leaves empty (the code sets
        /// them): they get no blank part.</summary>
        public static void LeaveEmpty(string objectName, params string[] fields) { s_emptyFields[objectName] = fields; }

        /// <summary>Loads a registered scene now (what SceneManager.LoadScene does on the next frame).</summary>
        public static void LoadScene(string sceneName) { DoLoadScene(sceneName, false); }

        /// <summary>The name of the active scene.</summary>
        public static string ActiveScene { get { return s_activeScene; } }

        /// <summary>Runs one frame: pending scene loads, Start, FixedUpdate, Update, coroutines, LateUpdate,
        /// end-of-frame coroutines, deferred Destroy. Time advances by a fixed step (Time.s_step seconds).</summary>
        public static void Frame()
        {
            RunPendingScenes();
            Time.Advance();
            Input.BeginFrame();
            var list = s_behaviours.ToArray();
            foreach (var mb in list)
                if (!mb.m_started && Runs(mb)) { mb.m_started = true; Message(mb, "Start"); }
            foreach (var mb in list)
                if (mb.m_started && Runs(mb)) { var m = FindMethod(mb.GetType(), "FixedUpdate", 0); if (m != null) Call(mb, m, null); }
            foreach (var mb in list)
                if (mb.m_started && Runs(mb)) { var m = FindMethod(mb.GetType(), "Update", 0); if (m != null) Call(mb, m, null); }
            RunCoroutines(false);
            foreach (var mb in list)
                if (mb.m_started && Runs(mb)) { var m = FindMethod(mb.GetType(), "LateUpdate", 0); if (m != null) Call(mb, m, null); }
            ImGui.BeginPass();
            foreach (var mb in list)
                if (mb.m_started && Runs(mb)) { var m = FindMethod(mb.GetType(), "OnGUI", 0); if (m != null) Call(mb, m, null); }
            ImGui.EndPass();
            s_inEndOfFrame = true;
            RunCoroutines(true);
            s_inEndOfFrame = false;
            RunPendingDestroys();
            s_behaviours.RemoveAll(b => b.m_destroyed);
            Input.EndFrame();
        }

        /// <summary>Runs n frames.</summary>
        public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }

        /// <summary>Seconds that one frame advances the clock (default 1/30).</summary>
        public static float FrameStep { get { return Time.s_step; } set { Time.s_step = value; } }

        /// <summary>The active object that a name or path names: an exact path from a root ("A/B/C"),
        /// else the newest active object whose path ends with it ("B/C" or "C"); "PATH#N" names the N-th of them.</summary>
        public static GameObject FindActive(string nameOrPath)
        {
            if (string.IsNullOrEmpty(nameOrPath)) return null;
            string n = nameOrPath.Trim().TrimStart('/');
            // "PATH#N": the N-th (from 1, in the order they were made) of the active objects that the path names, as rows of a list share a name
            var hash = System.Text.RegularExpressions.Regex.Match(n, "^(.*)#([0-9]+)$");
            if (hash.Success)
            {
                string p0 = hash.Groups[1].Value;
                var all = SceneObjects().Where(g => g.activeInHierarchy && (PathOf(g) == p0 || g.name == p0 || PathOf(g).EndsWith("/" + p0))).ToList();
                int i = int.Parse(hash.Groups[2].Value) - 1;
                return i >= 0 && i < all.Count ? all[i] : null;
            }
            GameObject best = null;
            foreach (var g in SceneObjects())
            {
                if (!g.activeInHierarchy) continue;
                string p = PathOf(g);
                if (p == n) return g;
                if (g.name == n || p.EndsWith("/" + n)) best = g;
            }
            return best;
        }

        /// <summary>Taps the active object: pointer down/up/click through the event handler interfaces
        /// (bubbling to the nearest parent that handles each, as the engine's event system does; not when a
        /// CanvasGroup above it has blocksRaycasts off, as the engine's UI ray cast passes through then),
        /// then the UI kit's messages OnPress(true), OnPress(false), OnClick on the object itself (not when it
        /// has a Collider that is switched off, as NGUI reaches objects through their colliders).
        /// The object becomes the selected one (ISelectHandler/IDeselectHandler, and the UI kit's OnSelect(bool)
        /// message). False when no active object has that name.</summary>
        public static bool Tap(string nameOrPath)
        {
            var go = FindActive(nameOrPath);
            if (go == null)
            {
                if (TapGui(nameOrPath) || TapWiredMethod(nameOrPath)) return true;
                // a button that a blank placeholder prefab lacks, matched by its name in the window's code:
                // made as Transform.Find makes it on a placeholder, let the window wire it for a frame, then tapped
                // (not a row "PATH#N" of a list that has fewer rows)
                int cut = nameOrPath.LastIndexOf('/');
                var owner = cut > 0 && !System.Text.RegularExpressions.Regex.IsMatch(nameOrPath, "#[0-9]+$") ? FindActive(nameOrPath.Substring(0, cut)) : null;
                if (owner == null || !owner.m_placeholder) return false;
                // not one that the window's layout holds and the code destroyed
                string leaf = nameOrPath.Substring(cut + 1);
                if (owner.m_wires != null && owner.m_wires.Values.Any(v => v == leaf || v.StartsWith(leaf + "/")) && owner.transform.m_children.All(c => c.name != leaf)) return false;
                go = owner.transform.Find(leaf).gameObject;
                Frame();
            }
            Select(go);
            var es = EventSystem.current;
            var data = new PointerEventData(es) { button = PointerEventData.InputButton.Left, clickCount = 1, pointerEnter = go, pointerPress = go, rawPointerPress = go, position = Input.mousePosition, pressPosition = Input.mousePosition, eligibleForClick = true };
            // the engine's UI ray cast passes through objects under a CanvasGroup that does not block rays
            bool blocked = false;
            for (var t = go.transform; t != null && !blocked; t = t.parent)
                blocked = t.gameObject.Find(typeof(CanvasGroup)) is CanvasGroup g && g.enabled && !g.blocksRaycasts;
            if (blocked) Debug.LogWarning("Tap: " + PathOf(go) + " takes no pointer input now (CanvasGroup.blocksRaycasts is off)");
            else
            {
                ExecuteEvents.ExecuteHierarchy<IPointerDownHandler>(go, data, (h, d) => h.OnPointerDown((PointerEventData)d));
                ExecuteEvents.ExecuteHierarchy<IPointerUpHandler>(go, data, (h, d) => h.OnPointerUp((PointerEventData)d));
                if (go.activeInHierarchy) ExecuteEvents.ExecuteHierarchy<IPointerClickHandler>(go, data, (h, d) => h.OnPointerClick((PointerEventData)d));
            }
            // the UI kit (NGUI) reaches only objects whose collider is on
            var col = go.Find(typeof(Collider)) as Collider;
            if (col != null && !col.enabled) return true;
            if (go.activeInHierarchy) SendMessage(go, "OnPress", true, true, SendMessageOptions.DontRequireReceiver);
            if (go.activeInHierarchy) SendMessage(go, "OnPress", false, true, SendMessageOptions.DontRequireReceiver);
            if (go.activeInHierarchy) SendMessage(go, "OnClick", null, false, SendMessageOptions.DontRequireReceiver);
            return true;
        }

        /// <summary>Host: a finger put down on the active object nameOrPath, held there for frames frames (each run by
        /// frame) while moved drag pixels from where it went down (IDragHandler each frame), then lifted without a click;
        /// the UI kit's messages too (OnPress(true), OnDrag(drag) as the finger moves, OnPress(false)), as a tap sends them.</summary>
        public static bool Hold(string nameOrPath, int frames, Vector2 drag, Action frame)
        {
            var go = FindActive(nameOrPath);
            if (go == null) return false;
            var data = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left, pointerPress = go, rawPointerPress = go, position = Input.mousePosition, pressPosition = Input.mousePosition };
            ExecuteEvents.ExecuteHierarchy<IPointerDownHandler>(go, data, (h, d) => h.OnPointerDown((PointerEventData)d));
            bool ngui = !(go.Find(typeof(Collider)) is Collider col) || col.enabled;
            if (ngui) SendMessage(go, "OnPress", true, true, SendMessageOptions.DontRequireReceiver);
            for (int i = 0; i < frames; i++)
            {
                data.position = data.pressPosition + drag;
                if (drag != Vector2.zero) ExecuteEvents.ExecuteHierarchy<IDragHandler>(go, data, (h, d) => h.OnDrag((PointerEventData)d));
                if (ngui && i == 0 && drag != Vector2.zero) SendMessage(go, "OnDrag", drag, true, SendMessageOptions.DontRequireReceiver);
                frame();
            }
            ExecuteEvents.ExecuteHierarchy<IPointerUpHandler>(go, data, (h, d) => h.OnPointerUp((PointerEventData)d));
            if (ngui) SendMessage(go, "OnPress", false, true, SendMessageOptions.DontRequireReceiver);
            return true;
        }

        /// <summary>A button or text field drawn by OnGUI in the last frame ("GUI:label", "GUI:field0"):
        /// a button is pressed in the next frame's GUI pass, a field takes the focus for TypeText.</summary>
        /// <summary>"Window/Method": a button of a blank prefab, wired in the prefab to a public method of the
        /// window's component that takes no argument, is pressed by naming that method after the window.</summary>
        static bool TapWiredMethod(string path)
        {
            int cut = path.LastIndexOf('/');
            if (cut <= 0) return false;
            var owner = FindActive(path.Substring(0, cut));
            if (owner == null) return false;
            string method = path.Substring(cut + 1);
            foreach (var c in owner.m_components.OfType<MonoBehaviour>().ToArray())
            {
                var m = c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public, null, Type.EmptyTypes, null);
                if (m == null || !c.isActiveAndEnabled) continue;
                Call(c, m, null);
                return true;
            }
            return false;
        }

        static bool TapGui(string name)
        {
            // a label's line breaks are typed as \n
            string key = (name.StartsWith("GUI:") ? name : "GUI:" + name).Replace("\\n", "\n");
            if (!ImGui.s_lastDrawn.Contains(key)) return false;
            string label = key.Substring(4);
            if (label.StartsWith("field") && int.TryParse(label.Substring(5), out int i)) ImGui.s_focusField = i;
            else ImGui.s_pendingPress = label;
            return true;
        }

        static void Select(GameObject go)
        {
            var prev = Selected;
            if (prev != go)
            {
                // the UI kit's selection message (NGUI: OnSelect(bool))
                if (prev != null && prev.activeInHierarchy) SendMessage(prev, "OnSelect", false, true, SendMessageOptions.DontRequireReceiver);
                SendMessage(go, "OnSelect", true, true, SendMessageOptions.DontRequireReceiver);
            }
            var es = EventSystem.current;
            if (es != null) es.SetSelectedGameObject(go);
            else
            {
                var old = s_selected;
                s_selected = go;
                if (old != null && old != go) ExecuteEvents.Execute<IDeselectHandler>(old, new BaseEventData(null), (h, d) => h.OnDeselect(d));
                if (old != go) ExecuteEvents.Execute<ISelectHandler>(go, new BaseEventData(null), (h, d) => h.OnSelect(d));
            }
        }

        /// <summary>The object last tapped or selected.</summary>
        public static GameObject Selected { get { var es = EventSystem.current; return es != null ? es.currentSelectedGameObject : (Object.Alive(s_selected) ? s_selected : null); } }

        /// <summary>Types text into the selected object: every ITextInputReceiver on it gets ReceiveText(text);
        /// when it takes none, the open TouchScreenKeyboard gets the text and is done, else the focused OnGUI
        /// text field gets it. False when nothing takes text.</summary>
        public static bool TypeText(string text)
        {
            var go = Selected;
            bool any = false;
            if (go != null && go.activeInHierarchy)
                foreach (var r in go.GetComponents<ITextInputReceiver>()) { r.ReceiveText(text); any = true; }
            if (any) return true;
            if (TouchScreenKeyboard.s_open != null && TouchScreenKeyboard.s_open.active) { TouchScreenKeyboard.s_open.Deliver(text); return true; }
            if (ImGui.s_focusField >= 0) { ImGui.s_pendingText = text; return true; }
            return false;
        }

        /// <summary>Presses a key: Input.GetKeyDown/GetKey answer true during the next frame, GetKeyUp the frame after.</summary>
        public static void PressKey(KeyCode key) { Input.Press(key); }

        /// <summary>A finger's tap on the screen at a point (pixels): the mouse goes there, is pressed in the next
        /// frame and lifted in the one after.</summary>
        public static void TouchScreen(Vector2 point)
        {
            Input.mousePosition = point;
            Input.Press(KeyCode.Mouse0);
        }

        /// <summary>The objects that ListOpen lists, as FindActive finds each path (the first of its objects), in one pass.</summary>
        public static List<GameObject> OpenObjects()
        {
            var first = new Dictionary<string, GameObject>();
            foreach (var g in SceneObjects())
                if (g.activeInHierarchy) first.TryAdd(PathOf(g), g);
            return ListOpen().Where(first.ContainsKey).Select(p => first[p]).ToList();
        }

        /// <summary>Paths of all active objects, in tree order (parents before children).</summary>
        public static List<string> ListOpen()
        {
            var result = new List<string>();
            foreach (var g in SceneObjects())
                if (g.transform.parent == null && g.activeInHierarchy)
                    foreach (var x in Walk(g, false)) result.Add(PathOf(x));
            result.AddRange(ImGui.s_lastDrawn);
            return result;
        }
    }
}
