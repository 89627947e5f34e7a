/*
 * The parts of a scrolling list that shows a long row list through a few reused bars
 * (ScrollBarList<T>): the bar grid (BarRoot, which keeps the index of the first row shown),
 * the draggable panel and its scroll bar. The list tells it how many rows there are
 * (spaceCount) and how many bars exist (barCount); when the scroll moves so that another row
 * comes first, BarScrollFunc gets the new first row so the window refills the bars. Clicks on
 * the bars arrive here and go to BarClickFunc.
 */
using System;
using UnityEngine;

public class ScrollBarPanelInfo : UiPanelControl
{
	/// <summary>バーを並べるグリッド（表示中の先頭の行番号を持つ）</summary>
	public class Grid : UIGrid
	{
		public int topIndex;
	}

	[SerializeField]
	Grid m_BarRoot;
	[SerializeField]
	UIDraggablePanel m_DraggablePanel;
	[SerializeField]
	UIScrollBar m_ScrollBar;
	/// <summary>作るバーの最大数</summary>
	[SerializeField]
	int m_ViewMax = 6;

	/// <summary>スクロールで先頭の行が変わった時（先頭の行番号）</summary>
	public Action<int> BarScrollFunc;
	/// <summary>バーがクリックされた時</summary>
	public Action<GameObject> BarClickFunc;

	/// <summary>リストの行数</summary>
	[NonSerialized]
	public int spaceCount;
	/// <summary>作ってあるバーの数</summary>
	[NonSerialized]
	public int barCount;

	public Grid BarRoot { get { return m_BarRoot; } }
	public UIDraggablePanel draggablePanel { get { return m_DraggablePanel; } }
	public UIScrollBar ScrollBar { get { return m_ScrollBar; } }
	public int ViewMax { get { return m_ViewMax; } }

	void Update()
	{
		UpdateTopIndex();
	}

	// スクロール位置から先頭の行を求め、変わっていれば知らせる
	void UpdateTopIndex()
	{
		int over = spaceCount - barCount;
		int top = (over <= 0 || m_ScrollBar == null) ? 0 : Mathf.Clamp(Mathf.RoundToInt(m_ScrollBar.scrollValue * over), 0, over);
		if (top == m_BarRoot.topIndex)
		{
			return;
		}
		m_BarRoot.topIndex = top;
		if (BarScrollFunc != null)
		{
			BarScrollFunc(top);
		}
	}

	/// <summary>並べ直して先頭までスクロールを戻す</summary>
	public void ScrollReset()
	{
		m_BarRoot.Reposition();
		if (m_DraggablePanel != null)
		{
			m_DraggablePanel.ResetPosition();
		}
		if (m_ScrollBar != null)
		{
			m_ScrollBar.scrollValue = 0f;
		}
		m_BarRoot.topIndex = 0;
	}

	/// <summary>並べ直して一番下までスクロールする</summary>
	public void RepositionBottom()
	{
		m_BarRoot.Reposition();
		if (m_ScrollBar != null)
		{
			m_ScrollBar.scrollValue = 1f;
		}
		UpdateTopIndex();
	}

	/// <summary>スクロール位置を保ったまま並べ直す</summary>
	public void RepositionHoldScroll()
	{
		float value = (m_ScrollBar != null) ? m_ScrollBar.scrollValue : 0f;
		m_BarRoot.Reposition();
		if (m_ScrollBar != null)
		{
			m_ScrollBar.scrollValue = value;
		}
		UpdateTopIndex();
	}

	public override void OnChildClick(GameObject component)
	{
		if (BarClickFunc != null)
		{
			BarClickFunc(component);
		}
	}
}
