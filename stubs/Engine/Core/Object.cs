// Stand-in for the game engine (UnityEngine.Object): the base of every engine object.
// A destroyed object compares equal to null, as in the engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{

    public class Object
    {
        static int s_nextId = 1;
        int m_id = s_nextId++;
        string m_name = "";
        internal bool m_destroyed;

        public virtual string name { get { return m_name; } set { m_name = value ?? ""; } }

        public int GetInstanceID() { return m_id; }
        public override int GetHashCode() { return m_id; }
        public override bool Equals(object other) { return other is Object o ? this == o : (other == null && !Alive(this)); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        // a shallow copy with a fresh id, for Instantiate of a plain asset
        internal Object ShallowCopy() { var o = (Object)MemberwiseClone(); o.m_id = s_nextId++; return o; }

        internal static bool Alive(Object o) { return (object)o != null && !o.m_destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = !Alive(a), bn = !Alive(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return Alive(o); }

        // ---- creation ----
        public static Object Instantiate(Object original) { return EngineLoop.Clone(original, null, false, null, null); }
        public static T Instantiate<T>(T original) where T : Object { return (T)EngineLoop.Clone(original, null, false, null, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)EngineLoop.Clone(original, parent, false, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)EngineLoop.Clone(original, null, true, position, rotation); }

        // ---- destruction ----
        public static void Destroy(Object obj) { EngineLoop.Destroy(obj, 0f, false); }
        public static void Destroy(Object obj, float t) { EngineLoop.Destroy(obj, t, false); }
        public static void DestroyImmediate(Object obj) { EngineLoop.Destroy(obj, 0f, true); }
        /// <summary>
        /// allowDestroyingAssets is ignored and assets are destroyed the same as scene objects;
        /// Unity refuses to destroy an asset unless this is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { EngineLoop.Destroy(obj, 0f, true); }
        public static void DontDestroyOnLoad(Object target) { EngineLoop.DontDestroyOnLoad(target); }

        // ---- finding ----
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type) { return EngineLoop.FindObjects(type, false).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return EngineLoop.FindObjects(typeof(T), false).Cast<T>().ToArray(); }
        public static Object[] FindObjectsOfType(Type type) { return EngineLoop.FindObjects(type, false).ToArray(); }
    }
}
