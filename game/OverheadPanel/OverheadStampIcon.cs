/*
 * Init looks the stamp up by number, creates the image child on the first call and shows it, with
 * a hide time three seconds ahead. Update hides the image once that time has passed. An unknown
 * number changes nothing, and a second stamp restarts the timer.
 */
using UnityEngine;
using UGUI;

namespace OverheadPanel
{
    /// <summary>The stamp a character sent in chat, shown over its head for a few seconds.</summary>
    public class OverheadStampIcon : MonoBehaviour
    {
        const float ShowSeconds = 3f;

        AtlasImage m_Image;
        float m_HideTime;

        public void Init(int no)
        {
            StampElement element = GlobalResources.GLOBAL_RESOURCES.stampData.Find(no);
            if (element == null)
            {
                return;
            }
            if (m_Image == null)
            {
                var obj = new GameObject("Stamp", typeof(RectTransform));
                obj.transform.SetParent(transform, false);
                m_Image = obj.AddComponent<AtlasImage>();
            }
            m_Image.gameObject.SetActive(true);
            // Unscaled time keeps the three seconds real even while Time.timeScale is changed or
            // zero.
            m_HideTime = Time.unscaledTime + ShowSeconds;
            m_Image.spriteName = element.imageName;
        }

        void Update()
        {
            if (m_Image != null && m_Image.gameObject.activeSelf && Time.unscaledTime >= m_HideTime)
            {
                m_Image.gameObject.SetActive(false);
            }
        }
    }
}
