/*
 * Ring shown where the screen is tapped: Emit places it at the tap (screen position) on the
 * TapEffect layer and plays it for kEffectTime seconds; effectActive is true meanwhile.
 */
using System.Collections;
using UnityEngine;

namespace UGUI
{
    public class TapEffect : MonoBehaviour
    {
        public const string ResourcePath = "UGUI/TapEffect";
        public const float kEffectTime = 0.3f;

        [SerializeField]
        private GameObject _effect;

        public bool effectActive { get; private set; }

        public static TapEffect Create()
        {
            TapEffect tapEffect = UIUtil.CreateUI<TapEffect>(ResourcePath, CanvasManager.Layer.TapEffect);
            tapEffect._effect.SetActive(false);
            return tapEffect;
        }

        public void Emit(Vector2 screenPosition)
        {
            RectTransform rect = _effect.GetComponent<RectTransform>();
            if (rect != null)
            {
                rect.anchoredPosition = screenPosition * CanvasManager.instance.screenToCanvasScale;
            }
            StartCoroutine(EmitTask());
        }

        private IEnumerator EmitTask()
        {
            effectActive = true;
            _effect.SetActive(true);
            yield return new WaitForSeconds(kEffectTime);
            _effect.SetActive(false);
            effectActive = false;
        }
    }
}
