/*
 * Builds the rows of a list from an array of row data (meta_datas), one bar prefab for all rows,
 * under a UIGrid. With a page control and m_max_bar_count > 0 it shows one page at a time and
 * rebuilds on a page change; otherwise every row is shown. A click on a row updates the selection
 * (toggle in multi-select, else only that row), then runs bar_command and the click action with
 * the row. list_chagne_event is raised after every rebuild, so windows can rebuild focus.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BarListManager : MonoBehaviour
{
	[SerializeField] private GameObject m_bar_prefab = null;
	[SerializeField] private UIGrid m_grid = null;
	[SerializeField] private UIScrollBar m_scroll_bar = null;
	[SerializeField] private BarPageControl m_bar_page_control = null;
	/// <summary>1ページのバー数（0以下は全て1ページ）</summary>
	[SerializeField] private int m_max_bar_count = 0;
	[SerializeField] private bool m_is_multi_select = false;

	private List<BarBase> m_bar_list = new List<BarBase>();
	private object[] m_meta_datas = new object[0];
	private Action<BarBase> m_bar_click_action = null;

	/// <summary>バーがクリックされた時のコマンド</summary>
	public IBarCommand bar_command { get; set; }

	/// <summary>リストが作り直された時に呼ばれる</summary>
	public Action list_chagne_event { get; set; }

	public object[] meta_datas
	{
		get { return m_meta_datas; }
		set
		{
			m_meta_datas = value ?? new object[0];
			if (m_bar_page_control != null)
			{
				m_bar_page_control.CalcMaxPage(m_meta_datas.Length, m_max_bar_count > 0 ? m_max_bar_count : Math.Max(1, m_meta_datas.Length));
				m_bar_page_control.NowPage = 1;
			}
			CreatePage(0);
		}
	}

	void Start()
	{
		if (m_bar_page_control != null)
		{
			m_bar_page_control.UpdateFunc += page =>
			{
				if (m_max_bar_count > 0)
				{
					CreatePage((page - 1) * m_max_bar_count);
					if (m_scroll_bar != null)
					{
						m_scroll_bar.scrollValue = 0;
					}
				}
			};
		}
	}

	private void CreatePage(int start_index)
	{
		AllDestroy();
		int count = (m_max_bar_count <= 0) ? m_meta_datas.Length : m_max_bar_count;
		for (int i = 0; i < count && start_index + i < m_meta_datas.Length; ++i)
		{
			object meta_data = m_meta_datas[start_index + i];
			GameObject bar_object = m_bar_prefab != null ? (GameObject)Instantiate(m_bar_prefab) : new GameObject();
			bar_object.SetActive(true);
			BarBase bar = bar_object.GetComponent<BarBase>();
			// 行データはそのバーのクラスの中で宣言されている（MainBar.BarMetaData など）
			if (bar == null && meta_data != null && meta_data.GetType().DeclaringType != null && typeof(BarBase).IsAssignableFrom(meta_data.GetType().DeclaringType))
			{
				bar = (BarBase)bar_object.AddComponent(meta_data.GetType().DeclaringType);
			}
			if (bar == null)
			{
				Destroy(bar_object);
				continue;
			}
			bar.name = "Bar" + i.ToString();
			bar.transform.parent = transform;
			bar.parentScroll = gameObject;
			bar.transform.localPosition = Vector3.zero;
			bar.transform.localScale = Vector3.one;
			bar.MetaData = meta_data;
			m_bar_list.Add(bar);
		}
		if (m_grid != null)
		{
			m_grid.repositionNow = true;
		}
		if (list_chagne_event != null)
		{
			list_chagne_event();
		}
	}

	/// <summary>生成してあるバーを破棄する</summary>
	public void AllDestroy()
	{
		foreach (BarBase bar in m_bar_list)
		{
			if (bar != null)
			{
				DestroyImmediate(bar.gameObject);
			}
		}
		m_bar_list.Clear();
	}

	/// <summary>バーを一覧から外して破棄する（行データも外す）</summary>
	public void RemoveBar(BarBase bar)
	{
		if (!m_bar_list.Remove(bar))
		{
			return;
		}
		m_meta_datas = Array.FindAll(m_meta_datas, meta_data => meta_data != bar.MetaData);
		Destroy(bar.gameObject);
		if (m_grid != null)
		{
			m_grid.repositionNow = true;
		}
		if (list_chagne_event != null)
		{
			list_chagne_event();
		}
	}

	/// <summary>表示中のバーの内容を行データから描き直す</summary>
	public void UpdateBar()
	{
		foreach (BarBase bar in m_bar_list)
		{
			bar.MetaData = bar.MetaData;
		}
	}

	/// <summary>クリックされた時の処理を追加で設定する</summary>
	public void SetBarClickAction(Action<BarBase> action)
	{
		m_bar_click_action = action;
	}

	/// <summary>表示中の一番目のバーをクリックした時と同じ処理を行う</summary>
	public void FirstBarClick()
	{
		if (m_bar_list.Count > 0)
		{
			OnBarClick(m_bar_list[0]);
		}
	}

	/// <summary>meta_datas の index 番目のバーをクリックした時と同じ処理を行う（表示中のページのみ）</summary>
	public void BarClick(int index)
	{
		int start_index = (m_bar_page_control != null && m_max_bar_count > 0) ? m_bar_page_control.NowPageAsIdx * m_max_bar_count : 0;
		int bar_index = index - start_index;
		if (bar_index >= 0 && bar_index < m_bar_list.Count)
		{
			OnBarClick(m_bar_list[bar_index]);
		}
	}

	/// <summary>個々のバーがクリックされた場合（BarBase から）</summary>
	public void OnBarClick(BarBase bar)
	{
		if (bar == null)
		{
			return;
		}
		if (m_is_multi_select)
		{
			bar.IsSelected = !bar.IsSelected;
		}
		else
		{
			foreach (BarBase target_bar in m_bar_list)
			{
				target_bar.IsSelected = target_bar == bar;
			}
		}
		if (bar_command != null)
		{
			bar_command.Execute(bar);
		}
		if (m_bar_click_action != null)
		{
			m_bar_click_action(bar);
		}
	}

	/// <summary>フォーカス対象：表示中のバー（上から順）</summary>
	public GameObject[] GetFocusObjects()
	{
		return m_bar_list.ConvertAll(bar => bar.gameObject).ToArray();
	}

	/// <summary>表示中のバーと buttons（この順）のカーソルキー用フォーカスを window に作り直す（古い old_focus は破棄）</summary>
	public UIFocusableComponent CreateFocus(UIFocusableComponent old_focus, GameObject window, params GameObject[] buttons)
	{
		List<GameObject> objects = new List<GameObject>(GetFocusObjects());
		objects.AddRange(buttons);
		if (old_focus != null)
		{
			Destroy(old_focus.gameObject);
		}
		return UIFocusableComponent.CreateAndSetFocus(objects.ToArray(), UIFocusableComponent.OperationMode.CURSOR_KEY, window);
	}
}
