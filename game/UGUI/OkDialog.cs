/*
 * Single-button dialog that always reports true. The main button, the background button and the
 * back key (when raycasts are not blocked) all go through OnClick, which calls resultAction before
 * starting the close. Create builds the dialog from its prefab path on the given layer, defaulting
 * to Dialog and to a close label from StringTable, then fills the texts, applies the background
 * and selects the button.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UGUI
{
    public class OkDialog : DialogBase<bool>
    {
        public const bool DefaultResult = true;

        [SerializeField]
        private Button _button;

        [SerializeField]
        private Text _buttonText;

        [SerializeField]
        private ScrollRect _scrollRect;

        protected Button button { get { return _button; } }

        protected Text buttonText { get { return _buttonText; } }

        private ScrollRect scrollRect { get { return _scrollRect; } }

        protected override void Awake()
        {
            base.Awake();

            this.button.onClick.AddListener(this.OnClick);

            // With BackgroundType.None the button object is deactivated, so this listener never
            // fires.
            this.backgroundButton.onClick.AddListener(this.OnClick);
        }

        protected virtual void Start()
        {
            if (this.scrollRect)
            {
                // 1 is the top, so long messages open scrolled to their beginning.
                this.scrollRect.verticalNormalizedPosition = 1.0f;
            }
        }

        protected virtual void OnClick()
        {
            if (this.resultAction != null)
            {
                this.resultAction(true);
            }

            this.Close();
        }

        public override bool OnBackKey()
        {
            if (this.CanvasGroup().blocksRaycasts)
            {
                this.OnClick();
            }
            return true;
        }

        public static OkDialog Create(Action<bool> resultAction, string title, string message,
            DialogBase.BackgroundType bgType = DialogBase.BackgroundType.BlurButton)
        {
            return Create(resultAction, title, message, StringTable.GetStringTable(StringTable.TableData.CloseUI1), bgType, CanvasManager.Layer.Dialog);
        }

        public static OkDialog Create(Action<bool> resultAction, string title, string message, string buttonText,
            DialogBase.BackgroundType bgType = DialogBase.BackgroundType.BlurButton, CanvasManager.Layer layer = CanvasManager.Layer.Dialog)
        {
            var dialog = UIUtil.CreatePanelUI<OkDialog>("UGUI/Dialog/OkDialog", layer);
            dialog.titleText.text = UIUtil.GetModifiedMessage(title);
            dialog.messageText.text = UIUtil.GetModifiedMessage(message);
            dialog.resultAction = resultAction;
            dialog.buttonText.text = UIUtil.GetModifiedMessage(buttonText);
            dialog.SetBackgroundType(bgType);
            // Selecting the button makes it the event system's selection, which
            // CanvasManager.UpdateFocus then follows with the cursor.
            dialog.button.Select();
            return dialog;
        }
    }
}
