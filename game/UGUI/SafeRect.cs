/*
 * Shrinks a RectTransform's anchors into the device safe area. Awake records the original anchors
 * once, so each later Set, such as one from CanvasManager.UpdateCanvasSize, clamps those originals
 * rather than an already clamped result.
 */
using UnityEngine;

namespace UGUI
{
    /// <summary>ビューポート位置を考慮した現在の矩形を計算します</summary>
    public class SafeRect : MonoBehaviour
    {
        private Vector2 defaultAnchorMin { get; set; }

        private Vector2 defaultAnchorMax { get; set; }

        private void Awake()
        {
            RectTransform rectTransform = this.RectTransform();
            this.defaultAnchorMin = rectTransform.anchorMin;
            this.defaultAnchorMax = rectTransform.anchorMax;

            this.Set();
        }

        public void Set()
        {
            RectTransform rectTransform = this.RectTransform();

            Rect rect = ScreenResolution.safeArea;
            Vector2 min = rect.position;
            Vector2 max = rect.position + rect.size;
            // Example: a 2000-wide screen with a safe area starting at x 100 with width 1800 gives
            // 0.05 to 0.95, so default anchors 0 and 1 become 0.05 and 0.95, while anchors already
            // inside stay unchanged.
            min.x /= ScreenResolution.DeviceScreenWidth;
            min.y /= ScreenResolution.DeviceScreenHeight;
            max.x /= ScreenResolution.DeviceScreenWidth;
            max.y /= ScreenResolution.DeviceScreenHeight;

            rectTransform.anchorMin = new Vector2(
                Mathf.Clamp(this.defaultAnchorMin.x, min.x, max.x),
                Mathf.Clamp(this.defaultAnchorMin.y, min.y, max.y)
            );
            rectTransform.anchorMax = new Vector2(
                Mathf.Clamp(this.defaultAnchorMax.x, min.x, max.x),
                Mathf.Clamp(this.defaultAnchorMax.y, min.y, max.y)
            );
        }
    }
}
