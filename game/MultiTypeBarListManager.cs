/*
 * Builds one page of bars from a BarInfo array under a UIGrid, and rebuilds it whenever the array
 * is set or the page control changes page. It also tracks selection over the bars currently shown.
 * Each bar gets a MultiTypeBarCommand, so a click runs that bar's own IBarCommand with the bar
 * itself.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// バー一覧管理クラス
/// </summary>
public class MultiTypeBarListManager : MonoBehaviour
{
	// Inspector Setting
	[SerializeField] private UIGrid m_grid = null;

	[SerializeField] private UIScrollBar m_scroll_bar = null;

	[SerializeField] private BarPageControl m_bar_page_control = null;
	/// <summary>
	/// Number of bars per page; zero or less shows every BarInfo on a single page.
	/// </summary>
	[SerializeField] private int m_max_bar_count = 0;
	[SerializeField] private bool m_is_multi_select = false;

	// バーリスト
	private List<BarBase> m_bar_list = new List<BarBase>();

	// バー情報格納変数
	private BarInfo[] m_bar_infos = null;
	public virtual BarInfo[] bar_infos
	{
		set
		{
			// Setting the array rebuilds the first page and resets paging, but does not raise the
			// list change event.
			m_bar_infos = value;
			AllDestroy();
			CreateBar(0);
			if(m_bar_page_control != null)
			{
				m_bar_page_control.NowPage = 1;
				if(m_bar_infos.Length > 0 && m_max_bar_count > 0)
				{
					// The page count rounds up: 23 infos at 10 per page give 2 + 1 = 3 pages.
					m_bar_page_control.MaxPage = (m_bar_infos.Length / m_max_bar_count) + ((m_bar_infos.Length % m_max_bar_count) == 0 ? 0 : 1);
				}
				else
				{
					m_bar_page_control.MaxPage = 1;
				}
			}
		}
	}

	public BarBase[] bar_list
	{
		get
		{
			// Returns a copy, so changing the returned array does not alter the list.
			return m_bar_list.ToArray();
		}
	}
	// 連結しているリストが変更された時にコールバックを呼ぶ
	private System.Action m_list_change_event = null;
	public System.Action list_chagne_event
	{
		protected get { return m_list_change_event; }
		set { m_list_change_event = value; }
	}

	public void Start()
	{
		// ページを切り替えた時にバーの生成を行う処理を仕込む
		if(m_bar_page_control != null)
		{
			m_bar_page_control.UpdateFunc += (int page) =>
			{
				if(m_max_bar_count > 0)
				{
					// Pages count from 1, so page 3 with 10 bars per page starts at index 20.
					var start_index = (page - 1) * m_max_bar_count;
					AllDestroy();
					CreateBar(start_index);
					if(m_scroll_bar != null)
					{
						m_scroll_bar.scrollValue = 0;
					}
					if(m_list_change_event != null)
					{
						// This event fires only on page changes, after the new bars have been
						// built.
						m_list_change_event();
					}
				}
			};
		}
	}

	private void CreateBar(int start_index)
	{
		int create_num = (m_max_bar_count <= 0) ? m_bar_infos.Length : m_max_bar_count;
		// 生成
		for(int i = 0; i < create_num; ++i)
		{
			int index = start_index + i;
			// The last page stops at the end of the array, so it may hold fewer bars than the
			// others.
			if(index >= m_bar_infos.Length) { break; }
			var bar_object = (Instantiate(m_bar_infos[index].bar_prefab) as GameObject);
			var bar = bar_object.GetComponent<BarBase>();
			// Names count from Bar0 on each page rather than following the array index.
			bar.name = "Bar" + i.ToString();
			bar.transform.parent = transform;
			bar.parentScroll = gameObject;
			bar.transform.localPosition = Vector3.zero;
			bar.transform.localScale = Vector3.one;
			bar.MetaData = m_bar_infos[index].meta_data;
			bar.gameObject.AddComponent<MultiTypeBarCommand>().command = m_bar_infos[index].command;
			m_bar_list.Add(bar);
		}
		// バーの表示位置を調整する
		m_grid.repositionNow = true;
	}

	/// <summary>
	/// バーの1番目をクリックした時と同じ処理を行う (ugui同等機能)
	/// </summary>
	public void FirstBarClick()
	{
		if(m_bar_list.Count > 0)
		{
			OnBarClick(m_bar_list[0]);
		}
	}

	/// <summary>
	/// 生成してあるバーを破棄する
	/// </summary>
	public void AllDestroy()
	{
		foreach(var bar in m_bar_list)
		{
			// DestroyImmediate takes the old bars out of the hierarchy at once, before new ones
			// are added under the same transform.
			DestroyImmediate(bar.gameObject);
		}
		m_bar_list.Clear();
	}

	/// <summary>
	/// 個々のバーがクリックされた場合このメソッドを呼ぶ
	/// </summary>
	/// <param name="bar"></param>
	public void OnBarClick(BarBase bar)
	{
		if(bar != null)
		{
			// In multi-select mode a click toggles that bar; otherwise the clicked bar becomes the
			// only selected one.
			if (m_is_multi_select)
			{
				//	選択状態を切り替える
				bar.IsSelected = !bar.IsSelected;
			}
			else
			{
				foreach (var target_bar in m_bar_list)
				{
					target_bar.IsSelected = (target_bar == bar) ? true : false;
				}
			}
			// Selection is updated before the bar's button command runs.
			var command = bar.GetComponent<ButtonCommandComponent>();
			if(command != null)
			{
				command.Execute();
			}
		}
	}

	/// <summary>
	/// ページ送りのボタンも含めバー一覧かつページ送りUIのオブジェクトを取得する
	/// </summary>
	/// <returns></returns>
	public GameObject[] GetFocusObjects()
	{
		// フォーカス判定を取る場合の優先順位
		// ボタンを押しやすいように表だった優先順位をバー > ページ送りボタン　にしておく
		var objects = m_bar_list.ConvertAll<GameObject>((BarBase item) => { return item.gameObject; });
		// Bars are listed in reverse creation order, followed by the page control's objects, so
		// bars take priority over the paging buttons.
		objects.Reverse();
		if(m_bar_page_control != null)
		{
			objects.AddRange(m_bar_page_control.GetFocusObjList().ToArray());
		}
		return objects.ToArray();
	}

	// バー情報
	public class BarInfo
	{
		// プレファブリソース
		public UnityEngine.Object bar_prefab = null;

		// 各バーのメタ情報
		public object meta_data = null;

		// 各バーのコマンド
		public IBarCommand command = null;
	}
}
