/*
 * The full-screen fade of the Unity UI (on the Fade canvas layer): FadeOutTask covers the screen
 * with the fade colour over a time, FadeIn / FadeInTask uncover it. isFadeIn / isFadeOut tell
 * that a fade is running, isIdle that none is. The single instance is made on first use.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace UGUI
{
    public class FadeView : MonoBehaviour
    {
        static FadeView s_Instance;

        public static FadeView instance
        {
            get
            {
                if (s_Instance == null)
                {
                    GameObject managerObject = new GameObject("FadeView", typeof(RectTransform));
                    DontDestroyOnLoad(managerObject);
                    managerObject.transform.SetParent(CanvasManager.instance.GetLayer(CanvasManager.Layer.Fade), false);
                    RectTransform rt = managerObject.GetComponent<RectTransform>();
                    rt.anchorMin = Vector2.zero;
                    rt.anchorMax = Vector2.one;
                    rt.sizeDelta = Vector2.zero;
                    s_Instance = managerObject.AddComponent<FadeView>();
                }
                return s_Instance;
            }
        }

        Image m_Image;

        public bool isFadeIn { get; private set; }
        public bool isFadeOut { get; private set; }

        public bool isIdle
        {
            get { return !isFadeIn && !isFadeOut; }
        }

        void Awake()
        {
            s_Instance = this;
            m_Image = gameObject.AddComponent<Image>();
            m_Image.color = new Color(0f, 0f, 0f, 0f);
            m_Image.raycastTarget = false;
        }

        /// <summary>Sets the fade colour; opaque also covers the screen with it at once.</summary>
        public void SetColor(Color color, bool opaque = true)
        {
            color.a = opaque ? 1f : m_Image.color.a;
            m_Image.color = color;
            m_Image.raycastTarget = color.a > 0f;
        }

        public void FadeIn(float time)
        {
            StartCoroutine(FadeInTask(time));
        }

        public IEnumerator FadeInTask(float time)
        {
            isFadeIn = true;
            yield return FadeTask(0f, time);
            isFadeIn = false;
        }

        public IEnumerator FadeOutTask(float time)
        {
            isFadeOut = true;
            yield return FadeTask(1f, time);
            isFadeOut = false;
        }

        IEnumerator FadeTask(float to, float time)
        {
            Color c = m_Image.color;
            float from = c.a;
            m_Image.raycastTarget = true;
            for (float t = 0f; t < time; t += Time.unscaledDeltaTime)
            {
                c.a = Mathf.Lerp(from, to, t / time);
                m_Image.color = c;
                yield return null;
            }
            c.a = to;
            m_Image.color = c;
            m_Image.raycastTarget = to > 0f;
        }
    }
}
