/*
 * Button that opens a pull-down list of labels. Init gives the labels and the callback; a click
 * on the button opens or closes the list, a click on a label closes it, shows that label on the
 * button and calls the callback with it (choosing the label already shown calls it only with
 * PermitSameSelect). SelectBar picks a label from code. While the list is open its labels are
 * among the focus objects. A window that shows all its children again (SetChildActiveRecursively)
 * leaves a closed list closed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PullDownListButton : UiPanelControl
{
	public const string kBarResourcePath = "ui/Common/PullDownListBar";

	[SerializeField]
	UILabel m_ButtonLabel;
	[SerializeField]
	UIGrid m_ListRoot;

	readonly List<GameObject> m_Bars = new List<GameObject>();
	Action<string> m_SelectFunc;
	bool m_IsOpen = false;

	/// <summary>表示中と同じ項目を選んでも通知する</summary>
	public bool PermitSameSelect = false;
	/// <summary>左右キーの既定の移動をしない（フォーカスを作る側が使う）</summary>
	public bool disableDefaultLR = false;

	public UILabel ButtonLabel { get { return m_ButtonLabel; } }
	public GameObject ButtonObj { get { return m_ButtonLabel.transform.parent.gameObject; } }

	protected override void Awake()
	{
		base.Awake();
		ButtonObj.AddComponent<UiComponentControl>().panelControll = this;
		m_ListRoot.gameObject.SetActive(false);
	}

	protected override void LateUpdate()
	{
		// 窓が子をまとめて表示し直しても、一覧は開閉の状態に従う
		if (m_ListRoot.gameObject.activeSelf != m_IsOpen)
		{
			m_ListRoot.gameObject.SetActive(m_IsOpen);
		}
		base.LateUpdate();
	}

	void SetOpen(bool open)
	{
		m_IsOpen = open;
		m_ListRoot.gameObject.SetActive(open);
	}

	public void Init(List<string> labels, Action<string> select_func)
	{
		m_SelectFunc = select_func;
		foreach (GameObject bar in m_Bars)
		{
			Destroy(bar);
		}
		m_Bars.Clear();
		GameObject prefab = Resources.Load<GameObject>(kBarResourcePath);
		foreach (string label in labels)
		{
			GameObject bar = Instantiate(prefab);
			bar.name = label;
			bar.transform.parent = m_ListRoot.transform;
			bar.transform.localScale = Vector3.one;
			bar.GetComponentInChildren<UILabel>().text = label;
			bar.AddComponent<UiComponentControl>().panelControll = this;
			m_Bars.Add(bar);
		}
		m_ListRoot.repositionNow = true;
		if (labels.Count > 0 && string.IsNullOrEmpty(m_ButtonLabel.text))
		{
			m_ButtonLabel.text = labels[0];
		}
	}

	/// <summary>項目を選ぶ</summary>
	public void SelectBar(string label)
	{
		SetOpen(false);
		bool same = m_ButtonLabel.text == label;
		m_ButtonLabel.text = label;
		if ((!same || PermitSameSelect) && m_SelectFunc != null)
		{
			m_SelectFunc(label);
		}
	}

	/// <summary>今選ばれている項目で選択時の処理を一度行う</summary>
	public void ExecuteCallBack()
	{
		if (m_SelectFunc != null)
		{
			m_SelectFunc(m_ButtonLabel.text);
		}
	}

	public override void OnChildClick(GameObject component)
	{
		if (component == ButtonObj)
		{
			SetOpen(!m_IsOpen);
		}
		else if (m_Bars.Contains(component))
		{
			SelectBar(component.GetComponentInChildren<UILabel>().text);
		}
	}

	public override void OnBackKey()
	{
		SetOpen(false);
	}

	/// <summary>フォーカス対象：ボタンと開いている時は項目</summary>
	public List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject> { ButtonObj };
		if (m_IsOpen)
		{
			list.AddRange(m_Bars);
		}
		return list;
	}
}
