/*
 * Extension helpers of the Unity UI side: the CanvasGroup and RectTransform of an object (a
 * CanvasGroup is added when the object has none), fading an object in or out (UIUtil.Display /
 * Hide), and the UV rectangle of a sprite within its texture, for a RawImage that shows the
 * sprite.
 */
using System.Collections;
using UnityEngine;

namespace UGUI
{
    public static class UIExtension
    {
        public static CanvasGroup CanvasGroup(this GameObject obj)
        {
            CanvasGroup group = obj.GetComponent<CanvasGroup>();
            return group != null ? group : obj.AddComponent<CanvasGroup>();
        }

        public static CanvasGroup CanvasGroup(this Component component)
        {
            return component.gameObject.CanvasGroup();
        }

        public static RectTransform RectTransform(this GameObject obj)
        {
            return obj.transform as RectTransform;
        }

        public static RectTransform RectTransform(this Component component)
        {
            return component.transform as RectTransform;
        }

        public static IEnumerator Display(this GameObject obj, float time)
        {
            return UIUtil.Display(obj, time);
        }

        public static IEnumerator Hide(this GameObject obj, float time)
        {
            return UIUtil.Hide(obj, time);
        }

        public static IEnumerator Wakeup(this GameObject obj)
        {
            return UIUtil.Wakeup(obj);
        }

        public static IEnumerator Sleep(this GameObject obj, System.Action onEnd)
        {
            return UIUtil.Sleep(onEnd, obj);
        }

        public static void SetAnchoredPosY(this RectTransform rect, float y)
        {
            rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, y);
        }

        public static void SetSizeDeltaX(this RectTransform rect, float x)
        {
            rect.sizeDelta = new Vector2(x, rect.sizeDelta.y);
        }

        public static Rect GetNGUITextureUVRect(this Sprite sprite)
        {
            Texture tex = sprite.texture;
            if (tex == null || tex.width == 0 || tex.height == 0)
            {
                return new Rect(0f, 0f, 1f, 1f);
            }
            Rect r = sprite.textureRect;
            return new Rect(r.x / tex.width, r.y / tex.height, r.width / tex.width, r.height / tex.height);
        }
    }
}
