/*
 * Count picker: up and down arrows and a number input between MinCnt and MaxCnt. The arrows step
 * the count by one (staying within the range), a number entered in the input is taken clamped
 * to the range; every change shows the count and calls CountChangeFunc with it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CountInput : UiPanelControl
{
	[SerializeField]
	GameObject m_UpArrow;
	[SerializeField]
	GameObject m_DownArrow;
	[SerializeField]
	InputCheck m_Input;

	int m_NowCnt = 1;
	int m_MinCnt = 1;
	int m_MaxCnt = 1;
	// the count last asked for: a range set after it (MaxCnt = NowCnt = n) keeps it within the new range
	int m_AskedCnt = 1;

	/// <summary>個数が変わった時</summary>
	public Action<int> CountChangeFunc;

	public GameObject UpArrowObj { get { return m_UpArrow; } }
	public GameObject DownArrowObj { get { return m_DownArrow; } }
	public GameObject InputObj { get { return m_Input.gameObject; } }

	public int MinCnt
	{
		get { return m_MinCnt; }
		set { m_MinCnt = value; NowCnt = m_AskedCnt; }
	}

	public int MaxCnt
	{
		get { return m_MaxCnt; }
		set { m_MaxCnt = value; NowCnt = m_AskedCnt; }
	}

	public int NowCnt
	{
		get { return m_NowCnt; }
		set
		{
			// 範囲内に収める（最大が最小より小さい時は最小）
			m_AskedCnt = value;
			m_NowCnt = Math.Max(m_MinCnt, Math.Min(value, m_MaxCnt));
			m_Input.text = m_NowCnt.ToString();
		}
	}

	protected override void Awake()
	{
		base.Awake();
		foreach (GameObject obj in GetFocusObjList())
		{
			obj.AddComponent<UiComponentControl>().panelControll = this;
		}
		NowCnt = m_NowCnt;
	}

	public override void OnChildClick(GameObject component)
	{
		if (component == m_UpArrow)
		{
			ChangeCount(m_NowCnt + 1);
		}
		else if (component == m_DownArrow)
		{
			ChangeCount(m_NowCnt - 1);
		}
	}

	public override void OnChildSubmit(GameObject component)
	{
		int count;
		ChangeCount(int.TryParse(m_Input.text, out count) ? count : m_NowCnt);
	}

	void ChangeCount(int count)
	{
		NowCnt = count;
		if (CountChangeFunc != null)
		{
			CountChangeFunc(m_NowCnt);
		}
	}

	/// <summary>フォーカス対象：上矢印、入力、下矢印</summary>
	public List<GameObject> GetFocusObjList()
	{
		return new List<GameObject> { m_UpArrow, m_Input.gameObject, m_DownArrow };
	}
}
