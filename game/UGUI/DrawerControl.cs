/*
 * A panel that slides open and shut like a drawer when its button is clicked: the tweens of the
 * subclass (GetDrawerTweens) play forwards to open and backwards to close; the hooks run at the
 * start and end of each, and OpenImmediate / CloseImmediate jump to the end state.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace UGUI
{
    /// <summary>
    /// isOpen starts false, so the first click plays the tweens forwards; subclasses supply the
    /// tweens and may override the hooks.
    /// </summary>
    public abstract class DrawerControl : MonoBehaviour
    {
        [SerializeField]
        private Button _button = null;
        [SerializeField]
        private GameObject _contentPanel = null;

        protected Button button { get { return _button; } }
        protected GameObject contentPanel { get { return _contentPanel; } }
        /// <summary>
        /// Both components are looked up on every access and nothing is cached; each is null when
        /// the content panel lacks that component.
        /// </summary>
        protected RectTransform contentRectTra { get { return contentPanel.GetComponent<RectTransform>(); } }
        protected CanvasGroup contentCanvasGroup { get { return contentPanel.GetComponent<CanvasGroup>(); } }

        protected bool isOpen { get; set; }
        protected bool animationing { get; private set; }

        protected virtual void Awake()
        {
            // The button is optional; without it, only a subclass calling OnClickButton or the
            // Immediate methods move the drawer.
            if (button != null)
            {
                button.onClick.AddListener(OnClickButton);
            }
        }

        protected abstract uTools.Tweener[] GetDrawerTweens();

        protected virtual void OnClickButton()
        {
            // Clicks during a slide are ignored, so a click never reverses a running tween midway.
            if (animationing)
            {
                return;
            }
            StartCoroutine(PlayTask(!isOpen));
        }

        IEnumerator PlayTask(bool open)
        {
            animationing = true;
            if (open)
            {
                OnOpenStart();
            }
            else
            {
                OnCloseStart();
            }
            // Fetched once: the wait loop below watches this same array, so tweens that
            // GetDrawerTweens returns later are not waited for.
            uTools.Tweener[] tweens = GetDrawerTweens();
            foreach (uTools.Tweener tween in tweens)
            {
                if (tween != null)
                {
                    tween.Play(open);
                }
            }
            bool playing = true;
            while (playing)
            {
                // Waits a frame before each check; a tween counts as playing while it stays
                // enabled, and with no non-null tweens the loop ends after one frame.
                yield return null;
                playing = false;
                foreach (uTools.Tweener tween in tweens)
                {
                    if (tween != null && tween.enabled)
                    {
                        playing = true;
                    }
                }
            }
            // Cleared before the finish hook runs, so the hook may start another slide; isOpen
            // keeps the old state until here.
            animationing = false;
            isOpen = open;
            if (open)
            {
                OnOpenFinish();
            }
            else
            {
                OnCloseFinish();
            }
        }

        protected virtual void OnOpenStart()
        {
        }

        protected virtual void OnOpenFinish()
        {
        }

        protected virtual void OnCloseStart()
        {
        }

        protected virtual void OnCloseFinish()
        {
        }

        /// <summary>Opens at once, without playing the tweens.</summary>
        public virtual void OpenImmediate()
        {
            // Stops a running PlayTask, whose finish hook then never runs, and also stops every
            // other coroutine on this component.
            StopAllCoroutines();
            OnOpenStart();
            foreach (uTools.Tweener tween in GetDrawerTweens())
            {
                if (tween != null)
                {
                    // Each tween is sampled at 1, the other end from CloseImmediate's 0, and then
                    // disabled, which is the state PlayTask's loop treats as finished.
                    tween.Sample(1f, true);
                    tween.enabled = false;
                }
            }
            // Needed because the stopped PlayTask never resets it; if it stayed true, every later
            // click would be ignored.
            animationing = false;
            isOpen = true;
            OnOpenFinish();
        }

        /// <summary>Closes at once, without playing the tweens.</summary>
        public virtual void CloseImmediate()
        {
            StopAllCoroutines();
            OnCloseStart();
            foreach (uTools.Tweener tween in GetDrawerTweens())
            {
                if (tween != null)
                {
                    tween.Sample(0f, true);
                    tween.enabled = false;
                }
            }
            animationing = false;
            isOpen = false;
            OnCloseFinish();
        }
    }
}
