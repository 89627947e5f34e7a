/*
 * Frame drawn round the UGUI object that has the event system's selection (pad and key
 * operation). CanvasManager moves it with SetTarget each time the selection changes; with no
 * target it hides.
 */
using UnityEngine;

namespace UGUI
{
    public class SelectCursor : MonoBehaviour
    {
        public const string ResourcePath = "UGUI/SelectCursor";

        public GameObject selectObject { get; private set; }

        public static SelectCursor Create()
        {
            SelectCursor cursor = UIUtil.CreateUI<SelectCursor>(ResourcePath, CanvasManager.Layer.Alert);
            cursor.SetTarget(null);
            return cursor;
        }

        public void SetTarget(GameObject target)
        {
            selectObject = target;
            gameObject.SetActive(target != null);
            if (target == null)
            {
                return;
            }
            RectTransform rect = this.RectTransform();
            RectTransform targetRect = target.GetComponent<RectTransform>();
            if (rect != null && targetRect != null)
            {
                rect.position = targetRect.position;
                rect.sizeDelta = targetRect.sizeDelta;
            }
        }
    }
}
