/*
 * Hands out sprites of the Unity UI atlases by name ("SpriteAtlas/<atlas>/<name>" in Resources),
 * one frame after they are asked for, unless the request was cancelled meanwhile. The single
 * instance is made on first use.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace UGUI
{
    /// <summary>
    /// Each request is queued in m_Requests, and a coroutine waits one frame before serving it. A
    /// cancel removes the entry from the list, and the coroutine then finds it missing and stops.
    /// </summary>
    public class SpriteAtlasManager : MonoBehaviour
    {
        public enum AtlasType
        {
            Stamp,
        }

        static SpriteAtlasManager s_Instance;

        public static SpriteAtlasManager instance
        {
            get
            {
                // The object is made on first access and survives scene loads.
                if (s_Instance == null)
                {
                    GameObject managerObject = new GameObject("SpriteAtlasManager");
                    DontDestroyOnLoad(managerObject);
                    s_Instance = managerObject.AddComponent<SpriteAtlasManager>();
                }
                return s_Instance;
            }
        }

        /// <summary>
        /// Pairs of callback and full path. The same pair can be queued twice, and each coroutine
        /// removes one copy.
        /// </summary>
        readonly List<KeyValuePair<UnityAction<Sprite>, string>> m_Requests = new List<KeyValuePair<UnityAction<Sprite>, string>>();
        readonly Dictionary<string, Sprite> m_Cache = new Dictionary<string, Sprite>();

        static string PathOf(AtlasType type, string name)
        {
            // Stamp with "a" gives "SpriteAtlas/Stamp/a".
            return "SpriteAtlas/" + type + "/" + name;
        }

        public void RequestSprite(UnityAction<Sprite> callback, AtlasType type, string name)
        {
            KeyValuePair<UnityAction<Sprite>, string> request = new KeyValuePair<UnityAction<Sprite>, string>(callback, PathOf(type, name));
            m_Requests.Add(request);
            StartCoroutine(LoadTask(request));
        }

        public void CancelRequestSprite(UnityAction<Sprite> callback, AtlasType type, string name)
        {
            string path = PathOf(type, name);
            // This removes every pending request with this callback and path, so each of their
            // coroutines skips the callback.
            m_Requests.RemoveAll(r => r.Key == callback && r.Value == path);
        }

        IEnumerator LoadTask(KeyValuePair<UnityAction<Sprite>, string> request)
        {
            yield return null;
            // Remove returns false once the request is cancelled, so the callback is not called.
            if (!m_Requests.Remove(request))
            {
                yield break;
            }
            Sprite sprite;
            if (!m_Cache.TryGetValue(request.Value, out sprite))
            {
                sprite = Resources.Load<Sprite>(request.Value);
                // A missing sprite is cached as null, and later requests for that path get null
                // without loading again.
                m_Cache[request.Value] = sprite;
            }
            request.Key(sprite);
        }
    }
}
