/*
 * One row of a list. The list that builds it sets parentScroll to itself, and a click on the row
 * goes there as OnBarClick(bar). MetaData is the row's data; rows override it to fill their
 * labels. IsSelected is the row's selection state. Remove takes the row out of its list.
 */
using UnityEngine;

public abstract class BarBase : MonoBehaviour
{
	/// <summary>このバーを並べているリスト</summary>
	[System.NonSerialized]
	public GameObject parentScroll;

	object m_meta_data;
	bool m_is_selected;

	public virtual object MetaData
	{
		get { return m_meta_data; }
		set { m_meta_data = value; }
	}

	public virtual bool IsSelected
	{
		get { return m_is_selected; }
		set { m_is_selected = value; }
	}

	/// <summary>並べているリストからこのバーを外して破棄する</summary>
	protected void Remove()
	{
		BarListManager list = parentScroll != null ? parentScroll.GetComponent<BarListManager>() : null;
		if (list != null)
		{
			list.RemoveBar(this);
		}
		else
		{
			Destroy(gameObject);
		}
	}

	// クリックは並べているリストへ
	protected virtual void OnClick()
	{
		if (parentScroll != null)
		{
			parentScroll.SendMessage("OnBarClick", this, SendMessageOptions.DontRequireReceiver);
		}
	}
}
