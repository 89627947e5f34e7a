/*
 * One entry of a drop-down category list. The window gives it a number, a name (shown on its
 * label), and an event receiver with a method name; a click on the entry sends that method to
 * the receiver with the entry itself.
 */
using UnityEngine;

public class CategoryBar : MonoBehaviour
{
	[SerializeField]
	private UILabel m_NameLabel;
	[SerializeField]
	private UISprite m_BackGround;

	/// <summary>カテゴリ番号</summary>
	public int CategoryNo;

	/// <summary>選択された時に通知するオブジェクト</summary>
	public GameObject eventReceiver;

	/// <summary>選択された時に eventReceiver に送るメソッド名</summary>
	public string callWhenSelected;

	/// <summary>カテゴリ名（ラベルに表示）</summary>
	public string CategoryName
	{
		get { return m_NameLabel.text; }
		set { m_NameLabel.text = value; }
	}

	public UISprite BackGround
	{
		get { return m_BackGround; }
	}

	public Color UILableColor
	{
		set { m_NameLabel.color = value; }
	}

	void OnClick()
	{
		if (eventReceiver != null && !string.IsNullOrEmpty(callWhenSelected))
		{
			eventReceiver.SendMessage(callWhenSelected, this, SendMessageOptions.DontRequireReceiver);
		}
	}
}
