/*
 * Message box of NPC talk and guidance that shows a long text page by page (kLinesPerPage lines a
 * page; "<next>" in the text starts a new page) with the speaker's name. A tap (or submit, or the back key) turns to the next page; after
 * the last one the window closes and calls the close action. Taps are ignored for the first
 * delay seconds after it opens.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UGUI
{
    public class PagedMessageWindow : UIPanel
    {
        public const string ResourcePath = "UGUI/PagedMessageWindow";
        public const int kLinesPerPage = 3;

        [SerializeField]
        private Text _nameText;
        [SerializeField]
        private Text _messageText;
        [SerializeField]
        private UnityEngine.UI.Button _nextButton;

        private readonly List<string> _pages = new List<string>();
        private int _pageIndex;
        private Action _onClose;
        private float _openTime;
        private float _delay;

        public static PagedMessageWindow Create(Action onClose = null, float delay = 0f)
        {
            return Setup(UIUtil.CreatePanelUI<PagedMessageWindow>(ResourcePath, CanvasManager.Layer.Dialog), onClose, delay);
        }

        protected static T Setup<T>(T window, Action onClose, float delay) where T : PagedMessageWindow
        {
            window._onClose = onClose;
            window._delay = delay;
            window._openTime = Time.time;
            return window;
        }

        protected virtual void Awake()
        {
            _nextButton.onClick.AddListener(this.Next);
        }

        /// <summary>メッセージと話し手の名前を出す（最初のページから）</summary>
        public void SetMessageInfo(string message, string name = null)
        {
            _nameText.text = name ?? string.Empty;
            _pages.Clear();
            foreach (string part in UIUtil.GetModifiedMessage(message ?? string.Empty).Split(new[] { "<next>" }, StringSplitOptions.None))
            {
                string[] lines = part.Split('\n');
                for (int i = 0; i < lines.Length; i += kLinesPerPage)
                {
                    _pages.Add(string.Join("\n", lines, i, Math.Min(kLinesPerPage, lines.Length - i)));
                }
            }
            _pageIndex = 0;
            _messageText.text = _pages[0];
        }

        /// <summary>次のページへ（最後なら閉じる）</summary>
        public void Next()
        {
            if (Time.time - _openTime < _delay)
            {
                return;
            }
            if (_pageIndex + 1 < _pages.Count)
            {
                _pageIndex++;
                _messageText.text = _pages[_pageIndex];
                return;
            }
            if (_onClose != null)
            {
                _onClose();
            }
            Destroy(this.gameObject);
        }

        public override bool OnBackKey()
        {
            this.Next();
            return true;
        }
    }
}
