/*
 * Two-choice dialog that reports true for Yes and false for No through resultAction. Both handlers
 * invoke the callback, when it is set, before starting the close. The background button and the
 * back key, while raycasts are not blocked, count as No. The Create overloads fall back to an
 * empty title, StringTable labels and the Dialog layer, and the full overload fills the texts,
 * applies the background and selects the Yes button.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UGUI
{
    public class YesNoDialog : DialogBase<bool>
    {
        [SerializeField]
        private Button _yesButton;

        [SerializeField]
        private Button _noButton;

        [SerializeField]
        private Text _yesText;

        [SerializeField]
        private Text _noText;

        [SerializeField]
        private ScrollRect _scrollRect;

        private Button yesButton { get { return _yesButton; } }

        private Button noButton { get { return _noButton; } }

        private Text yesText { get { return _yesText; } }

        private Text noText { get { return _noText; } }

        private ScrollRect scrollRect { get { return _scrollRect; } }

        protected override void Awake()
        {
            base.Awake();

            this.yesButton.onClick.AddListener(this.OnClickYes);

            this.noButton.onClick.AddListener(this.OnClickNo);

            // A background click answers false, the same as pressing No.
            this.backgroundButton.onClick.AddListener(this.OnClickNo);
        }

        protected virtual void Start()
        {
            if (this.scrollRect)
            {
                // 1 is the top of the scroll content.
                this.scrollRect.verticalNormalizedPosition = 1.0f;
            }
        }

        protected virtual void OnClickYes()
        {
            if (this.resultAction != null)
            {
                this.resultAction(true);
            }

            this.Close();
        }

        protected virtual void OnClickNo()
        {
            if (this.resultAction != null)
            {
                this.resultAction(false);
            }

            this.Close();
        }

        public override bool OnBackKey()
        {
            if (this.CanvasGroup().blocksRaycasts)
            {
                this.OnClickNo();
            }
            // Always returns true, so the back key never reaches panels beneath the dialog.
            return true;
        }

        public static YesNoDialog Create(
            Action<bool> resultAction,
            string message,
            DialogBase.BackgroundType bgType = DialogBase.BackgroundType.BlurButton)
        {
            // Delegates with an empty title.
            return Create(resultAction, string.Empty, message, bgType);
        }

        public static YesNoDialog Create(
            Action<bool> resultAction,
            string title, string message,
            DialogBase.BackgroundType bgType = DialogBase.BackgroundType.BlurButton)
        {
            return Create(resultAction, title, message, StringTable.GetStringTable(StringTable.TableData.YesNoUI1), StringTable.GetStringTable(StringTable.TableData.YesNoUI2), bgType);
        }

        public static YesNoDialog Create(
            Action<bool> resultAction,
            string title, string message,
            string yesText, string noText,
            DialogBase.BackgroundType bgType = DialogBase.BackgroundType.BlurButton,
            CanvasManager.Layer layer = CanvasManager.Layer.Dialog)
        {
            var dialog = UIUtil.CreatePanelUI<YesNoDialog>("UGUI/Dialog/YesNoDialog", layer);
            dialog.titleText.text = UIUtil.GetModifiedMessage(title);
            dialog.messageText.text = UIUtil.GetModifiedMessage(message);
            dialog.yesText.text = UIUtil.GetModifiedMessage(yesText);
            dialog.noText.text = UIUtil.GetModifiedMessage(noText);
            dialog.resultAction = resultAction;
            dialog.SetBackgroundType(bgType);
            // The initial selection is Yes, which CanvasManager.UpdateFocus shows with the cursor.
            dialog.yesButton.Select();
            return dialog;
        }
    }
}
