// Stand-in for the game engine's scene loading (UnityEngine.SceneManagement): scenes are the table of
// scene name -> root component types that the host registers with EngineLoop.RegisterScene. Loading a
// scene ends the old scene's objects (not DontDestroyOnLoad ones) and creates a GameObject named after the
// scene holding its root components. Loads asked by the game happen at the start of the next frame.
using System;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene : IEquatable<Scene>
    {
        internal string m_name;
        public int buildIndex { get { return m_name != null ? EngineLoop.SceneIndex(m_name) : -1; } }
        public int handle { get { return m_name != null ? m_name.GetHashCode() : 0; } }
        public bool IsValid() { return m_name != null; }
        public static bool operator ==(Scene a, Scene b) { return a.m_name == b.m_name; }
        public static bool operator !=(Scene a, Scene b) { return a.m_name != b.m_name; }
        public bool Equals(Scene o) { return this == o; }
        public override bool Equals(object o) { return o is Scene s && Equals(s); }
        public override int GetHashCode() { return handle; }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        internal static void RaiseLoaded(Scene s, LoadSceneMode m) { sceneLoaded?.Invoke(s, m); }
        internal static void RaiseUnloaded(Scene s) { sceneUnloaded?.Invoke(s); }
        internal static void RaiseActiveChanged(Scene a, Scene b)
        {
            if (a.IsValid()) RaiseUnloaded(a);
            activeSceneChanged?.Invoke(a, b);
        }
        public static Scene GetActiveScene() { return new Scene { m_name = string.IsNullOrEmpty(EngineLoop.ActiveScene) ? null : EngineLoop.ActiveScene }; }
        public static Scene GetSceneByName(string name) { return new Scene { m_name = EngineLoop.SceneIndex(name) >= 0 ? name : null }; }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { EngineLoop.QueueScene(sceneName, mode == LoadSceneMode.Additive); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return EngineLoop.QueueScene(sceneName, mode == LoadSceneMode.Additive); }
    }
}
