/*
 * A scrolling list of bars under a UIGrid (BarRoot) inside a draggable panel. CreateAndSetBar
 * builds count bars from one prefab path, lets the caller fill each one (bar, index), hands the
 * caller the list of bars, and rewinds the scroll. AddBar takes in a bar made elsewhere; with an
 * owner window, the bar's clicks go to that window. DestroyBar and AllBarDestroy take bars out
 * again. ScrollReset repositions the grid and rewinds the scroll to the top.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ScrollBarPanel : UiPanelControl
{
	[SerializeField]
	protected UIGrid m_BarRoot;
	[SerializeField]
	protected UIDraggablePanel m_DraggablePanel;
	[SerializeField]
	protected UIScrollBar m_ScrollBar;

	protected List<GameObject> m_BarList = new List<GameObject>();

	public UIGrid BarRoot { get { return m_BarRoot; } }
	public UIDraggablePanel draggablePanel { get { return m_DraggablePanel; } }
	public UIScrollBar ScrollBar { get { return m_ScrollBar; } }
	public List<GameObject> BarList { get { return m_BarList; } }

	public List<T> CreateAndSetBar<T>(Action<T, int> set_func, int count, string res_path) where T : Component
	{
		return CreateAndSetBar<T>(set_func, null, count, res_path, null);
	}

	public List<T> CreateAndSetBar<T>(Action<T, int> set_func, Action<List<T>> list_func, int count, string res_path) where T : Component
	{
		return CreateAndSetBar<T>(set_func, list_func, count, res_path, null);
	}

	/// <summary>
	/// res_path のバーを count 個作り、set_func で設定し、list_func に一覧を渡す（owner があればクリックは owner へ）
	/// </summary>
	public List<T> CreateAndSetBar<T>(Action<T, int> set_func, Action<List<T>> list_func, int count, string res_path, UiPanelControl owner) where T : Component
	{
		GameObject prefab = Resources.Load<GameObject>(res_path);
		List<T> bars = new List<T>();
		for (int i = 0; i < count; ++i)
		{
			GameObject barObject = Instantiate(prefab);
			barObject.name = prefab.name;
			T bar = barObject.GetComponent<T>();
			AddBar(barObject, owner);
			if (set_func != null)
			{
				set_func(bar, i);
			}
			bars.Add(bar);
		}
		if (list_func != null)
		{
			list_func(bars);
		}
		ScrollReset(true);
		return bars;
	}

	/// <summary>バーを一覧に加える（owner があればクリックは owner へ）</summary>
	public void AddBar(GameObject bar, UiPanelControl owner = null)
	{
		bar.transform.parent = m_BarRoot.transform;
		bar.transform.localPosition = Vector3.zero;
		bar.transform.localScale = Vector3.one;
		if (owner != null)
		{
			UiComponentControl control = bar.GetComponent<UiComponentControl>();
			if (control == null)
			{
				control = bar.AddComponent<UiComponentControl>();
			}
			control.panelControll = owner;
		}
		m_BarList.Add(bar);
		m_BarRoot.repositionNow = true;
	}

	public void DestroyBar(GameObject bar)
	{
		m_BarList.Remove(bar);
		DestroyImmediate(bar);
		m_BarRoot.repositionNow = true;
	}

	public void AllBarDestroy()
	{
		foreach (GameObject bar in m_BarList)
		{
			if (bar != null)
			{
				DestroyImmediate(bar);
			}
		}
		m_BarList.Clear();
		m_BarRoot.repositionNow = true;
	}

	/// <summary>並べ直して先頭までスクロールを戻す（reposition が false なら並べ直しは次のフレーム）</summary>
	public void ScrollReset(bool reposition = true)
	{
		if (reposition)
		{
			m_BarRoot.Reposition();
		}
		else
		{
			m_BarRoot.repositionNow = true;
		}
		if (m_DraggablePanel != null)
		{
			m_DraggablePanel.ResetPosition();
		}
		if (m_ScrollBar != null)
		{
			m_ScrollBar.scrollValue = 0f;
		}
	}
}
