/*
 * Base for modal dialogs built on UIPanel: Awake starts a 0.25 second show through UIUtil.Display
 * and calls UIUtil.DisableNGUIInput, and OnDestroy calls EnableNGUIInput, so the two stay paired
 * over the dialog's lifetime. Close runs the matching hide and then destroys the object, which in
 * turn triggers OnDestroy. SetBackgroundType chooses tint, blur or nothing, and decides whether
 * backgroundButton reacts, while subclasses attach their own handlers to that button.
 * DialogBase<T> adds the typed result callback that subclasses invoke.
 */
using System;
using System.Collections;
using UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace UGUI
{
    public abstract class DialogBase : UIPanel
    {
        [SerializeField]
        private Text _titleText;
        [SerializeField]
        private Text _messageText;
        [SerializeField]
        private Button _backgroundButton;

        public enum BackgroundType
        {
            None,
            Blur,
            BlurButton,
            Tint,
            TintButton,
            Invisible,
            InvisibleButton,
            Transparent,
        }

        protected Text titleText
        {
            get { return _titleText; }
        }

        protected Text messageText
        {
            get { return _messageText; }
        }

        protected Button backgroundButton
        {
            get { return _backgroundButton; }
        }

        protected virtual void Awake()
        {
            // Subclass Awake overrides call base.Awake first, so the show starts before their
            // button listeners are added.
            this.Open();
            UIUtil.DisableNGUIInput();
        }

        protected virtual void OnDestroy()
        {
            UIUtil.EnableNGUIInput();
        }

        protected virtual void Open()
        {
            //アニメーション中は入力を阻害する
            StartCoroutine(UIUtil.Display(this.gameObject, 0.25f));
        }

        protected virtual void Close()
        {
            StartCoroutine(CloseTask());
        }

        private IEnumerator CloseTask()
        {
            //アニメーション中は入力を阻害する
            yield return UIUtil.Hide(this.gameObject, 0.25f);

            // Destroy runs only after the hide coroutine has finished.
            Destroy(this.gameObject);
        }

        public override bool OnBackKey()
        {
            // Returns true even while raycasts are blocked, so the key is consumed and lower
            // panels never receive it.
            if (this.CanvasGroup().blocksRaycasts)
            {
                this.Close();
            }
            return true;
        }

        protected virtual void SetBackgroundType(BackgroundType type)
        {
            switch (type)
            {
                case BackgroundType.None:
                // Transparent and any unlisted value fall here and, like None, deactivate the
                // background button object.
                default:
                    backgroundButton.gameObject.SetActive(false);
                    break;
                case BackgroundType.Tint:
                    // The tint Image goes on the dialog object itself; the button keeps whatever
                    // active state the prefab gave it but no longer reacts.
                    var tint = this.gameObject.AddComponent<Image>();
                    tint.color = UIUtil.DefaultTintColor;
                    backgroundButton.enabled = false;
                    break;
                case BackgroundType.Blur:
                    // Placed as the first child so it draws behind the dialog's other children.
                    BlurView.Create(this.transform).transform.SetSiblingIndex(0);
                    backgroundButton.enabled = false;
                    break;
                case BackgroundType.Invisible:
                    backgroundButton.enabled = false;
                    break;
                case BackgroundType.TintButton:
                    Image buttonTint = this.gameObject.AddComponent<Image>();
                    buttonTint.color = UIUtil.DefaultTintColor;
                    backgroundButton.enabled = true;
                    break;
                case BackgroundType.BlurButton:
                    BlurView.Create(this.transform).transform.SetSiblingIndex(0);
                    backgroundButton.enabled = true;
                    break;
                case BackgroundType.InvisibleButton:
                    // The only case that activates the button object explicitly; the others rely
                    // on its prefab state.
                    backgroundButton.gameObject.SetActive(true);
                    backgroundButton.enabled = true;
                    break;
            };
        }
    }

    public abstract class DialogBase<T> : DialogBase
    {
        /// <summary>
        /// Null means no callback, and subclasses check for that before invoking it.
        /// </summary>
        protected virtual Action<T> resultAction { get; set; }
    }
}
