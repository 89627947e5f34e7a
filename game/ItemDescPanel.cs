/*
 * Scrolling description text of an item or job: DescText (or SetDescText) puts the text in the
 * label and rewinds the scroll to the top; SetTextNonScroll shows text that needs no scrolling
 * and turns the scroll area off. The scroll area's collider (ColObj) is the panel's focus object.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemDescPanel : MonoBehaviour
{
	[SerializeField]
	protected UILabel m_Desc;
	[SerializeField]
	protected UIDraggablePanel m_DraggablePanel;
	[SerializeField]
	protected UIScrollBar m_ScrollBar;
	[SerializeField]
	protected GameObject m_ColObj;

	/// <summary>説明ラベル</summary>
	public UILabel Desc { get { return m_Desc; } }

	/// <summary>スクロール領域のコライダー</summary>
	public GameObject ColObj { get { return m_ColObj; } }

	public string DescText
	{
		get { return m_Desc.text; }
		set { SetDescText(value); }
	}

	protected virtual void Awake()
	{
	}

	public void SetDescText(string text)
	{
		m_Desc.text = text;
		m_ColObj.SetActive(true);
		ScrollReset();
	}

	/// <summary>スクロールしない文字を出す</summary>
	public void SetTextNonScroll(string text)
	{
		m_Desc.text = text;
		ScrollReset();
		m_ColObj.SetActive(false);
	}

	/// <summary>スクロールを先頭に戻す</summary>
	public void ScrollReset()
	{
		if (m_DraggablePanel != null)
		{
			m_DraggablePanel.ResetPosition();
		}
		if (m_ScrollBar != null)
		{
			m_ScrollBar.scrollValue = 0f;
		}
	}

	public List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		if (m_ColObj != null && m_ColObj.activeSelf)
		{
			list.Add(m_ColObj);
		}
		return list;
	}
}
