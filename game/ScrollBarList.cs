/*
 * A long row list shown through at most ViewMax reused bars of type T on a ScrollBarPanelInfo.
 * The list keeps the bars (list) and the number of rows (the scroll space); the window fills
 * the bars from the first row shown (topIndex) whenever the panel's BarScrollFunc tells it.
 * Bars made here send their clicks to BarClickFunc. SetFocusLink and SetFocusMoveAction join
 * the bars to the window's pad focus: the top and bottom bars lead to the given objects, and
 * moving the cursor onto an edge bar scrolls by one row.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ScrollBarList<T> where T : Component
{
	ScrollBarPanelInfo m_info;
	List<T> m_list = new List<T>();

	public List<T> list { get { return m_list; } }
	public int listCount { get { return m_list.Count; } }
	public int ViewMax { get { return m_info.ViewMax; } }
	public int topIndex { get { return m_info.BarRoot.topIndex; } }
	public ScrollBarPanelInfo.Grid BarRoot { get { return m_info.BarRoot; } }
	public UIScrollBar ScrollBar { get { return m_info.ScrollBar; } }
	public UIDraggablePanel draggablePanel { get { return m_info.draggablePanel; } }

	public Action<GameObject> BarClickFunc
	{
		get { return m_info.BarClickFunc; }
		set { m_info.BarClickFunc = value; }
	}

	public void Initialize(ScrollBarPanelInfo info)
	{
		m_info = info;
		UpdateCount();
	}

	void UpdateCount()
	{
		m_info.barCount = m_list.Count;
		m_info.spaceCount = Math.Max(m_info.spaceCount, m_list.Count);
	}

	/// <summary>count 行分のバーを（最大 ViewMax 個）作り、set_func で設定する</summary>
	public List<T> CreateAndSetBar(Action<T, int> set_func, int count, string res_path)
	{
		AllBarDestroy();
		for (int i = 0; i < count && i < ViewMax; ++i)
		{
			T bar = CreateBar(res_path);
			if (bar != null && set_func != null)
			{
				set_func(bar, i);
			}
		}
		m_info.spaceCount = count;
		UpdateCount();
		m_info.ScrollReset();
		return m_list;
	}

	T CreateBar(string res_path)
	{
		GameObject barObject = CommonApiBase.CreateUi(BarRoot.gameObject, BarRoot.name, res_path, true);
		if (barObject == null)
		{
			return null;
		}
		T bar = barObject.GetComponent<T>();
		AddBar(bar);
		return bar;
	}

	/// <summary>バーを一つ作って一行増やす</summary>
	public T CreateAddBar(string res_path)
	{
		int rows = m_info.spaceCount + 1;
		T bar = CreateBar(res_path);
		m_info.spaceCount = rows;
		UpdateCount();
		return bar;
	}

	/// <summary>よそで作ったバーを加える（クリックはこのリストへ）</summary>
	public void AddBar(T bar)
	{
		if (bar == null)
		{
			return;
		}
		bar.transform.parent = BarRoot.transform;
		bar.transform.localPosition = Vector3.zero;
		bar.transform.localScale = Vector3.one;
		UiComponentControl control = bar.GetComponent<UiComponentControl>();
		if (control == null)
		{
			control = bar.gameObject.AddComponent<UiComponentControl>();
		}
		control.panelControll = m_info;
		m_list.Add(bar);
		UpdateCount();
		BarRoot.repositionNow = true;
	}

	/// <summary>バーは作らずに一行増やす</summary>
	public void AddBar()
	{
		++m_info.spaceCount;
	}

	/// <summary>バーを使わずに一行減らす</summary>
	public void RemoveBarSpace()
	{
		m_info.spaceCount = Math.Max(m_list.Count, m_info.spaceCount - 1);
	}

	/// <summary>行数を count にし、バーを min(count, ViewMax) 個にそろえる</summary>
	public void SetBarSpaceSize(string res_path, int count)
	{
		int bar_count = Math.Min(count, ViewMax);
		while (m_list.Count > bar_count)
		{
			T bar = m_list[m_list.Count - 1];
			m_list.RemoveAt(m_list.Count - 1);
			UnityEngine.Object.DestroyImmediate(bar.gameObject);
		}
		while (m_list.Count < bar_count)
		{
			if (CreateBar(res_path) == null)
			{
				break;
			}
		}
		m_info.spaceCount = count;
		UpdateCount();
		RepositionHoldScroll();
	}

	/// <summary>バーを破棄して一行減らす</summary>
	public void DestroyBar(T bar)
	{
		if (bar == null || !m_list.Remove(bar))
		{
			return;
		}
		UnityEngine.Object.DestroyImmediate(bar.gameObject);
		m_info.spaceCount = Math.Max(0, m_info.spaceCount - 1);
		UpdateCount();
		BarRoot.repositionNow = true;
	}

	public void AllBarDestroy()
	{
		foreach (T bar in m_list)
		{
			if (bar != null)
			{
				UnityEngine.Object.DestroyImmediate(bar.gameObject);
			}
		}
		m_list.Clear();
		m_info.spaceCount = 0;
		UpdateCount();
		BarRoot.repositionNow = true;
	}

	public void ScrollReset()
	{
		m_info.ScrollReset();
	}

	public void RepositionBottom()
	{
		m_info.RepositionBottom();
	}

	public void RepositionHoldScroll()
	{
		m_info.RepositionHoldScroll();
	}

	public int FindIndex(T bar)
	{
		return m_list.IndexOf(bar);
	}

	public T Find(Predicate<T> match)
	{
		return m_list.Find(match);
	}

	public GameObject GetBarObject(int index)
	{
		return (index >= 0 && index < m_list.Count) ? m_list[index].gameObject : null;
	}

	public List<GameObject> GetFocusList()
	{
		return m_list.ConvertAll(bar => bar.gameObject);
	}

	/// <summary>一番上のバーの上を up_object へ、一番下のバーの下を down_object へつなぐ</summary>
	public void SetFocusLink(UIFocusableComponent focus, GameObject up_object, GameObject down_object)
	{
		if (m_list.Count == 0)
		{
			return;
		}
		focus.UpdateItemLinkElem(m_list[0].gameObject, UIFocusableComponent.PadInputDir.UP, up_object);
		focus.UpdateItemLinkElem(m_list[m_list.Count - 1].gameObject, UIFocusableComponent.PadInputDir.DOWN, down_object);
	}

	/// <summary>端のバーにカーソルが来たら一行スクロールする</summary>
	public void SetFocusMoveAction(UIFocusableComponent focus)
	{
		focus.OnCursorMoveAction += focused =>
		{
			int over = m_info.spaceCount - m_list.Count;
			if (over <= 0 || m_list.Count == 0 || m_info.ScrollBar == null)
			{
				return;
			}
			int top = topIndex;
			if (focused == m_list[0].gameObject && top > 0)
			{
				--top;
			}
			else if (focused == m_list[m_list.Count - 1].gameObject && top < over)
			{
				++top;
			}
			else
			{
				return;
			}
			m_info.ScrollBar.scrollValue = (float)top / over;
		};
	}
}
