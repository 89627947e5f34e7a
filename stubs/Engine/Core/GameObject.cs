// Stand-in for the game engine (UnityEngine.GameObject): a named node holding components.
// Every object's transform is a RectTransform, so UI and 3D code both find what they ask for.
// A placeholder object (a loaded prefab, or one made to stand in for missing art) answers
// GetComponent<T>() by adding T, see EngineLoop.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_isAsset;      // a loaded prefab: not in the scene, runs no lifecycle
        internal bool m_placeholder;  // answers GetComponent<T>() by adding T
        internal int m_placeholderDepth;
        internal Dictionary<string, int> m_arrayLengths; // a placeholder prefab's arrays of wired parts, by field (its .prefab file)
        internal Dictionary<string, string> m_wires;     // and its wired parts that are objects of its layout: "OBJECT.FIELD" -> path
        internal bool m_registered;
        readonly RectTransform m_transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            m_transform = new RectTransform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            EngineLoop.Register(this);
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, bool asset)
        {
            this.name = name;
            m_isAsset = asset;
            m_transform = new RectTransform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            if (!asset) EngineLoop.Register(this);
        }

        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any string is accepted as a tag here, and CompareTag is a plain string comparison; Unity
        /// throws when the tag is not one defined in its tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is kept as the layer, while Unity rejects a layer outside 0 to 31.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf { get { return m_activeSelf; } }
        public bool activeInHierarchy
        {
            get
            {
                if (m_isAsset) return false;
                for (Transform t = m_transform; t != null; t = t.parent) if (!t.gameObject.m_activeSelf) return false;
                return true;
            }
        }

        public void SetActive(bool value) { EngineLoop.SetActive(this, value); }
        public bool CompareTag(string tag) { return this.tag == tag; }

        // ---- components ----
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType) { return EngineLoop.AddComponent(this, componentType); }

        internal Component Find(Type type)
        {
            foreach (var c in m_components) if (Alive(c) && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            var c = Find(type);
            if (c == null && m_placeholder) c = EngineLoop.AddForPlaceholder(this, type);
            return c;
        }
        public T[] GetComponents<T>() { return m_components.Where(c => Alive(c) && c is T).Cast<T>().ToArray(); }

        public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T), false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            var c = EngineLoop.Walk(this, includeInactive).Select(g => g.Find(type)).FirstOrDefault(x => x != null);
            if (c == null && m_placeholder) c = EngineLoop.AddForPlaceholder(this, type);
            return c;
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return EngineLoop.Walk(this, includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray(); }

        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
        public Component GetComponentInParent(Type type)
        {
            // Climbs the parent chain checking each object whether active or not, and never adds a
            // component to a placeholder; Unity's form without includeInactive returns only
            // components on active objects.
            for (Transform t = m_transform; t != null; t = t.parent) { var c = t.gameObject.Find(type); if (c != null) return c; }
            return null;
        }

        // ---- messages ----
        public void SendMessage(string methodName) { EngineLoop.SendMessage(this, methodName, null, false, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { EngineLoop.SendMessage(this, methodName, value, true, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { EngineLoop.SendMessage(this, methodName, null, false, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { EngineLoop.SendMessage(this, methodName, value, true, options); }
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool found = false;
            for (Transform t = m_transform; t != null; t = t.parent) found |= EngineLoop.SendMessage(t.gameObject, methodName, value, value != null, SendMessageOptions.DontRequireReceiver);
            if (!found && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // ---- finding ----
        public static GameObject Find(string name) { return EngineLoop.FindByNameOrPath(name, false); }
    }
}
