/*
 * The buttons over the gacha lineup window, on a canvas of their own: close, the icon button that
 * switches the right pane's mode (ChangeIconLook shows the look of the given mode), the reset of
 * the preview, and the bar that resizes the panes (drag, release, tap). UIBaseObj is the part
 * that is woken and put to sleep with the window; the window fills the callbacks.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UGUI;

namespace ShopLineup
{
    public class ShopLineupCanvas : MonoBehaviour
    {
        /// <summary>ペインの幅を変えるバー</summary>
        public class ResizingBarControl : MonoBehaviour, IDragHandler, IPointerUpHandler, IPointerClickHandler
        {
            public Action<Vector2> DragFunc { get; set; }
            public Action PointerUpFunc { get; set; }
            public Action TapFunc { get; set; }

            bool isDragging;

            public void OnDrag(PointerEventData eventData)
            {
                isDragging = true;
                if (DragFunc != null)
                {
                    DragFunc(eventData.delta);
                }
            }

            public void OnPointerUp(PointerEventData eventData)
            {
                ForcedPointerUp();
            }

            public void OnPointerClick(PointerEventData eventData)
            {
                if (!isDragging && TapFunc != null)
                {
                    TapFunc();
                }
                isDragging = false;
            }

            /// <summary>押されていなくても離した時の処理を行う</summary>
            public void ForcedPointerUp()
            {
                if (PointerUpFunc != null)
                {
                    PointerUpFunc();
                }
            }
        }

        [SerializeField] GameObject uiBaseObj = null;
        [SerializeField] Button closeButton = null;
        [SerializeField] Button iconButton = null;
        [SerializeField] Button resetButton = null;
        [SerializeField] ResizingBarControl resizingBar = null;
        [SerializeField] GameObject detailIcon = null;
        [SerializeField] GameObject previewIcon = null;
        [SerializeField] GameObject soundIcon = null;

        public GameObject UIBaseObj { get { return this.uiBaseObj; } }
        public RectTransform UIBaseObjTrans { get { return this.UIBaseObj.RectTransform(); } }
        public GameObject IconButtonObj { get { return this.iconButton.gameObject; } }
        public GameObject ResetButtonObj { get { return this.resetButton.gameObject; } }
        public ResizingBarControl ResizingBar { get { return this.resizingBar; } }

        public Action CloseButtonFunc { get; set; }
        public Action IconButtonFunc { get; set; }
        public Action ResetButtonFunc { get; set; }

        private void Awake()
        {
            this.closeButton.onClick.AddListener(() => Call(CloseButtonFunc));
            this.iconButton.onClick.AddListener(() => Call(IconButtonFunc));
            this.resetButton.onClick.AddListener(() => Call(ResetButtonFunc));
        }

        static void Call(Action func)
        {
            if (func != null)
            {
                func();
            }
        }

        /// <summary>アイコンボタンの見た目を表示モードに合わせる</summary>
        public void ChangeIconLook(ShopLineupWindow.DISP_MODE mode)
        {
            this.detailIcon.SetActive(mode == ShopLineupWindow.DISP_MODE.DETAIL);
            this.previewIcon.SetActive(mode == ShopLineupWindow.DISP_MODE.PREVIEW);
            this.soundIcon.SetActive(mode == ShopLineupWindow.DISP_MODE.SOUND);
        }
    }
}
