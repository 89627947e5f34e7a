/*
 * One category button of the creation window: its name and icon, the "new" mark, and the
 * selected background (BackColorCheck lights it when its index is the selected one). A click
 * sends its index to the receiver's method given to SetInfo.
 */
using UnityEngine;

public class CreateItemBar : MonoBehaviour
{
	static readonly Color SELECT_COLOR = new Color32(84, 255, 0, 255);

	[SerializeField]
	UILabel m_NameLabel;
	[SerializeField]
	UISprite m_Icon;
	[SerializeField]
	GameObject m_NewLabel;
	[SerializeField]
	UISprite m_Background;

	GameObject m_Receiver;
	string m_MethodName;
	int m_Index;

	/// <summary>表示と、クリックを送る先（receiver の method_name に index）</summary>
	public void SetInfo(GameObject receiver, string method_name, string name, int index, float half_width)
	{
		m_Receiver = receiver;
		m_MethodName = method_name;
		m_Index = index;
		m_NameLabel.text = name;
		m_Background.transform.localScale = new Vector3(half_width * 2f, m_Background.transform.localScale.y, 1f);
	}

	public void IconSet(UIAtlas atlas, string sprite_name)
	{
		m_Icon.atlas = atlas;
		m_Icon.spriteName = sprite_name;
	}

	public void NewLabelEnable(bool enable)
	{
		m_NewLabel.SetActive(enable);
	}

	/// <summary>選ばれているもの（index）なら色を変える</summary>
	public void BackColorCheck(int selected_index)
	{
		m_Background.color = selected_index == m_Index ? SELECT_COLOR : Color.white;
	}

	void OnClick()
	{
		if (m_Receiver != null)
		{
			m_Receiver.SendMessage(m_MethodName, m_Index, SendMessageOptions.DontRequireReceiver);
		}
	}
}
