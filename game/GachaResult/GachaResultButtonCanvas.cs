/*
 * Connects the result screen's close and reset buttons to replaceable callbacks. Awake routes each
 * click to a private handler, which invokes CloseButtonFunc or ResetButtonFunc if it is set.
 */
using UnityEngine;
using UnityEngine.UI;
using UGUI;

namespace GachaResult
{
    public class GachaResultButtonCanvas : MonoBehaviour
    {
        // -- データ登録箇所 -- //
        [SerializeField] GameObject uiBaseObj = null;
        [SerializeField] Button closeButton = null;
        [SerializeField] Button resetButton = null;

        // -- プロパティ -- //
        public GameObject UIBaseObj { get { return this.uiBaseObj; } }
        public RectTransform UIBaseObjTrans { get { return this.UIBaseObj.RectTransform(); } }
        /// <summary>
        /// Write-only; shows or hides the reset button's GameObject.
        /// </summary>
        public bool resetButtonActive { set { this.resetButton.gameObject.SetActive(value); } }

        /* -- ライフサイクル -- */

        private void Awake()
        {
            this.closeButton.onClick.AddListener(this.OnCloseButton);
            this.resetButton.onClick.AddListener(this.OnResetButton);
        }

        // -- コールバック関数 -- //
        public System.Action CloseButtonFunc { get; set; }
        public System.Action ResetButtonFunc { get; set; }

        // -- メソッド -- //

        private void OnCloseButton()
        {
            // The callback is read at click time, so it may be assigned after Awake; when it is
            // null, the click does nothing.
            if (CloseButtonFunc != null)
            {
                CloseButtonFunc();
            }
        }

        private void OnResetButton()
        {
            if (ResetButtonFunc != null)
            {
                ResetButtonFunc();
            }
        }
    }
}
