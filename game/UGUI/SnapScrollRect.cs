/*
 * Scroll view that moves page by page (hPageNum pages across, each as wide as the view). After a
 * drag the content snaps to the nearest page; ScrollTo moves to a page, animated over
 * kScrollTime unless immediate (animationing is true meanwhile). A change of page raises
 * onPageChangedH with the previous and the new page index (hIndex).
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UGUI
{
    public class SnapScrollRect : ScrollRect, IEndDragHandler
    {
        public const float kScrollTime = 0.25f;

        [Serializable]
        public class PageChangedEvent : UnityEvent<int, int>
        {
        }

        private readonly PageChangedEvent _onPageChangedH = new PageChangedEvent();
        private int _hPageNum = 1;
        private int _hIndex;

        public PageChangedEvent onPageChangedH { get { return _onPageChangedH; } }

        public int hPageNum
        {
            get { return _hPageNum; }
            set { _hPageNum = Mathf.Max(1, value); }
        }

        public int hIndex { get { return _hIndex; } }

        /// <summary>ページ移動のアニメーション中か</summary>
        public bool animationing { get; private set; }

        private float pageWidth { get { return this.RectTransform().rect.width; } }

        public void OnEndDrag(PointerEventData eventData)
        {
            float width = pageWidth;
            int page = width > 0f ? Mathf.RoundToInt(-content.anchoredPosition.x / width) : 0;
            ScrollTo(page, 0, false);
        }

        /// <summary>横 hPage、縦 vPage のページへ移動する（縦は 1 ページのみ）</summary>
        public void ScrollTo(int hPage, int vPage, bool immediate)
        {
            hPage = Mathf.Clamp(hPage, 0, _hPageNum - 1);
            if (immediate)
            {
                SetPosition(-hPage * pageWidth);
            }
            else
            {
                StartCoroutine(ScrollTask(-hPage * pageWidth));
            }
            if (hPage != _hIndex)
            {
                int prev = _hIndex;
                _hIndex = hPage;
                _onPageChangedH.Invoke(prev, hPage);
            }
        }

        private IEnumerator ScrollTask(float toX)
        {
            animationing = true;
            float fromX = content.anchoredPosition.x;
            for (float t = 0f; t < kScrollTime; t += Time.deltaTime)
            {
                SetPosition(Mathf.Lerp(fromX, toX, t / kScrollTime));
                yield return null;
            }
            SetPosition(toX);
            animationing = false;
        }

        private void SetPosition(float x)
        {
            content.anchoredPosition = new Vector2(x, content.anchoredPosition.y);
        }
    }
}
