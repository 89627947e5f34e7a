/*
 * Page switcher under a list: left and right arrows and a page number input. The window sets
 * MaxPage (or CalcMaxPage from a row count) and NowPage; the arrows step the page (wrapping
 * round), a number entered in the input jumps to that page, and each such change calls
 * UpdateFunc with the new page (1-based). Setting NowPage from code only shows it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BarPageControl : UiPanelControl
{
	[SerializeField] private GameObject m_left_arrow = null;
	[SerializeField] private GameObject m_right_arrow = null;
	[SerializeField] private InputCheck m_page_input = null;
	[SerializeField] private UILabel m_max_page_label = null;

	private int m_now_page = 1;
	private int m_max_page = 1;

	/// <summary>ページが切り替わった時に呼ばれる（引数は新しいページ）</summary>
	public Action<int> UpdateFunc;

	public GameObject LeftArrowObject { get { return m_left_arrow; } }
	public GameObject RightArrowObject { get { return m_right_arrow; } }
	public GameObject PageInputObject { get { return m_page_input != null ? m_page_input.gameObject : null; } }

	public int MaxPage
	{
		get { return m_max_page; }
		set
		{
			m_max_page = Math.Max(1, value);
			if (m_now_page > m_max_page)
			{
				m_now_page = m_max_page;
			}
			UpdateView();
		}
	}

	public int NowPage
	{
		get { return m_now_page; }
		set
		{
			m_now_page = Mathf.Clamp(value, 1, m_max_page);
			UpdateView();
		}
	}

	/// <summary>0始まりのページ番号</summary>
	public int NowPageAsIdx { get { return m_now_page - 1; } }

	/// <summary>件数と1ページの件数から最大ページを求める（0件でも1ページ）</summary>
	public void CalcMaxPage(int count, int count_per_page)
	{
		MaxPage = count_per_page > 0 ? (count + count_per_page - 1) / count_per_page : 1;
	}

	protected override void Awake()
	{
		base.Awake();
		foreach (GameObject obj in GetFocusObjList())
		{
			UiComponentControl control = obj.GetComponent<UiComponentControl>();
			if (control == null)
			{
				control = obj.AddComponent<UiComponentControl>();
			}
			control.panelControll = this;
		}
		UpdateView();
	}

	public override void OnChildClick(GameObject component)
	{
		if (component == m_left_arrow)
		{
			ChangePage(m_now_page <= 1 ? m_max_page : m_now_page - 1);
		}
		else if (component == m_right_arrow)
		{
			ChangePage(m_now_page >= m_max_page ? 1 : m_now_page + 1);
		}
	}

	public override void OnChildSubmit(GameObject component)
	{
		int page;
		if (m_page_input != null && component == m_page_input.gameObject && int.TryParse(m_page_input.text, out page))
		{
			ChangePage(Mathf.Clamp(page, 1, m_max_page));
		}
		else
		{
			UpdateView();
		}
	}

	// ページ切り替え（利用側へ通知する）
	private void ChangePage(int page)
	{
		NowPage = page;
		if (UpdateFunc != null)
		{
			UpdateFunc(m_now_page);
		}
	}

	private void UpdateView()
	{
		if (m_page_input != null)
		{
			m_page_input.text = m_now_page.ToString();
		}
		if (m_max_page_label != null)
		{
			m_max_page_label.text = "/" + m_max_page.ToString();
		}
	}

	/// <summary>フォーカス対象：左矢印、ページ入力、右矢印</summary>
	public List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		foreach (GameObject obj in new GameObject[] { m_left_arrow, PageInputObject, m_right_arrow })
		{
			if (obj != null)
			{
				list.Add(obj);
			}
		}
		return list;
	}
}
