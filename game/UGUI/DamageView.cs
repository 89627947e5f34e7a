using UnityEngine;
using UnityEngine.UI;

namespace UGUI
{
    /// <summary>
    /// The damage numbers that pop up over a character when a skill hits it: red on the own
    /// player, white on others; each rises over the character's head and is gone after a second.
    /// </summary>
    public class DamageView : MonoBehaviour
    {
        const float HeadHeight = 2.2f;
        const float ShowSeconds = 1f;
        const float RisePixels = 60f;

        static DamageView s_Instance;

        public static DamageView Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = CreateLayerObject<DamageView>("DamageView");
                }
                return s_Instance;
            }
        }

        /// <summary>A new object of component T on the life bar layer.</summary>
        internal static T CreateLayerObject<T>(string name) where T : Component
        {
            var layerObject = new GameObject(name, typeof(RectTransform));
            layerObject.transform.SetParent(CanvasManager.instance.GetLayer(CanvasManager.Layer.LifeBar), false);
            return layerObject.AddComponent<T>();
        }

        public void AddDamageDisp(HitSkillResponsePacket res, FieldPlayerController target, bool isMe)
        {
            Pop(transform, target, res.inDamage.ToString(), isMe ? Color.red : Color.white);
        }

        /// <summary>Shows text over target's head under root for a second.</summary>
        internal static void Pop(Transform root, FieldPlayerController target, string text, Color color)
        {
            var popupObject = new GameObject("Popup", typeof(RectTransform));
            popupObject.transform.SetParent(root, false);
            Text label = popupObject.AddComponent<Text>();
            label.text = text;
            label.color = color;
            popupObject.AddComponent<Popup>().target = target;
        }

        class Popup : MonoBehaviour
        {
            public FieldPlayerController target;
            float m_Start = -1f;

            void LateUpdate()
            {
                if (m_Start < 0f)
                {
                    m_Start = Time.unscaledTime;
                }
                float t = Time.unscaledTime - m_Start;
                Camera cam = Camera.main;
                if (target == null || t >= ShowSeconds || cam == null)
                {
                    Destroy(gameObject);
                    return;
                }
                Vector3 pos = cam.WorldToScreenPoint(target.transform.position + Vector3.up * HeadHeight);
                transform.position = pos + Vector3.up * (RisePixels * t / ShowSeconds);
            }
        }
    }
}
