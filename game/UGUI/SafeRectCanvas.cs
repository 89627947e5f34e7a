/*
 * Sets the CanvasScaler reference resolution to UIUtil.minCanvasSize enlarged by the inverse of
 * the safe area's share of the screen, on Awake and again whenever CanvasManager.UpdateCanvasSize
 * calls Set.
 */
using UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace UGUI
{
    //端末の矩形を考慮し(笑)Canvas Scalerを制御するコードを吐きます
    [RequireComponent(typeof(CanvasScaler))]
    public class SafeRectCanvas : MonoBehaviour
    {
        private void Awake()
        {
            this.Set();
        }

        public void Set()
        {
            Rect rect = ScreenResolution.safeArea;
            Vector2 min = rect.position;
            Vector2 max = rect.position + rect.size;
            min.x /= ScreenResolution.DeviceScreenWidth;
            min.y /= ScreenResolution.DeviceScreenHeight;
            max.x /= ScreenResolution.DeviceScreenWidth;
            max.y /= ScreenResolution.DeviceScreenHeight;

            //とりあえず横基準は固定とする&Canvas Scalerのスケール付きの最小サイズ(横基準)
            float canvasSizeAspect = UIUtil.minCanvasSize.x / UIUtil.minCanvasSize.y;

            //セーフエリアをぼやかして良い感じにする(笑)
            float screenAspect = (float)ScreenResolution.DeviceScreenWidth / ScreenResolution.DeviceScreenHeight;
            // The width share is used when the minimum canvas is wider in aspect than the screen,
            // otherwise the height share; a width share of 0.9 gives a scale of about 1.11.
            float scale = 1.0f / ((canvasSizeAspect > screenAspect) ? max.x - min.x : max.y - min.y);

            this.GetComponent<CanvasScaler>().referenceResolution = UIUtil.minCanvasSize * scale;
        }
    }
}
