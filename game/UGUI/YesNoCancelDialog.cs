/*
 * Three-choice dialog that reports a Result through resultAction. The Yes, No and Cancel buttons
 * each report their own value and then close. The background button and the back key, while
 * raycasts are not blocked, go through OnClickDefault, which maps defaultResult to Yes or No and
 * anything else, including None, to Cancel. The Create overloads fall back to an empty title,
 * StringTable labels, Cancel as the default and the Dialog layer, and the full overload fills
 * every text, applies the background, selects Yes and stores defaultResult.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UGUI
{
    public class YesNoCancelDialog : DialogBase<YesNoCancelDialog.Result>
    {
        [SerializeField]
        private Button _yesButton;

        [SerializeField]
        private Button _noButton;

        [SerializeField]
        private Button _cancelButton;

        [SerializeField]
        private Text _yesText;

        [SerializeField]
        private Text _noText;

        [SerializeField]
        private Text _cancelText;

        [SerializeField]
        private ScrollRect _scrollRect;

        public enum Result
        {
            Yes, No, Cancel, None
        }

        private Button yesButton { get { return _yesButton; } }
        private Button noButton { get { return _noButton; } }
        private Button cancelButton { get { return _cancelButton; } }
        private Text yesText { get { return _yesText; } }
        private Text noText { get { return _noText; } }
        private Text cancelText { get { return _cancelText; } }
        private ScrollRect scrollRect { get { return _scrollRect; } }

        /// <summary>
        /// Holds Yes, the enum's zero value, until Create sets it.
        /// </summary>
        private Result defaultResult { get; set; }

        protected override void Awake()
        {
            base.Awake();

            this.yesButton.onClick.AddListener(this.OnClickYes);

            this.noButton.onClick.AddListener(this.OnClickNo);

            this.cancelButton.onClick.AddListener(this.OnClickCancel);

            // Unlike YesNoDialog, a background click follows defaultResult rather than a fixed
            // answer.
            this.backgroundButton.onClick.AddListener(this.OnClickDefault);
        }

        protected virtual void Start()
        {
            if (this.scrollRect)
            {
                this.scrollRect.verticalNormalizedPosition = 1.0f;
            }
        }

        protected virtual void OnClickYes()
        {
            if (this.resultAction != null)
            {
                // The callback runs before the close animation starts.
                this.resultAction(Result.Yes);
            }

            this.Close();
        }

        protected virtual void OnClickNo()
        {
            if (this.resultAction != null)
            {
                this.resultAction(Result.No);
            }

            this.Close();
        }

        protected virtual void OnClickCancel()
        {
            if (this.resultAction != null)
            {
                this.resultAction(Result.Cancel);
            }

            this.Close();
        }

        private void OnClickDefault()
        {
            switch (this.defaultResult)
            {
                case Result.Yes: this.OnClickYes(); break;
                case Result.No: this.OnClickNo(); break;
                // Cancel and None both land here.
                default: this.OnClickCancel(); break;
            }
        }

        public override bool OnBackKey()
        {
            if (this.CanvasGroup().blocksRaycasts)
            {
                this.OnClickDefault();
            }
            // Returns true so the key is consumed even while the show or hide animation blocks
            // raycasts.
            return true;
        }

        public static YesNoCancelDialog Create(
            Action<Result> resultAction,
            string message,
            Result defaultResult = Result.Cancel,
            DialogBase.BackgroundType bgType = DialogBase.BackgroundType.BlurButton)
        {
            // Delegates with an empty title.
            return Create(resultAction, string.Empty, message, defaultResult, bgType);
        }

        public static YesNoCancelDialog Create(
            Action<Result> resultAction,
            string title, string message,
            Result defaultResult = Result.Cancel,
            DialogBase.BackgroundType bgType = DialogBase.BackgroundType.BlurButton)
        {
            return Create(resultAction, title, message, StringTable.GetStringTable(StringTable.TableData.YesNoUI1), StringTable.GetStringTable(StringTable.TableData.YesNoUI2), StringTable.GetStringTable(StringTable.TableData.CancelUI1), defaultResult, bgType);
        }

        public static YesNoCancelDialog Create(
            Action<Result> resultAction,
            string title, string message,
            string yesText, string noText, string cancelText,
            Result defaultResult = Result.Cancel,
            DialogBase.BackgroundType bgType = DialogBase.BackgroundType.BlurButton,
            CanvasManager.Layer layer = CanvasManager.Layer.Dialog)
        {
            var dialog = UIUtil.CreatePanelUI<YesNoCancelDialog>("UGUI/Dialog/YesNoCancelDialog", layer);
            dialog.titleText.text = UIUtil.GetModifiedMessage(title);
            dialog.messageText.text = UIUtil.GetModifiedMessage(message);
            dialog.yesText.text = UIUtil.GetModifiedMessage(yesText);
            dialog.noText.text = UIUtil.GetModifiedMessage(noText);
            dialog.cancelText.text = UIUtil.GetModifiedMessage(cancelText);
            dialog.resultAction = resultAction;
            dialog.SetBackgroundType(bgType);
            // Yes gets the initial selection regardless of defaultResult.
            dialog.yesButton.Select();
            dialog.defaultResult = defaultResult;
            return dialog;
        }
    }
}
