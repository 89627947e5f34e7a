/*
 * One product of a recipe on the skill product detail window: the item's name, and a click that
 * sends the bar to the receiver's method given to InfoUpdate. GetInfos hands back its item and
 * index; BackColorCheck lights it when its index is the selected one.
 */
using System;
using UnityEngine;

public class ProductItemBar : MonoBehaviour
{
	static readonly Color SELECT_COLOR = new Color32(84, 255, 0, 255);

	[SerializeField]
	UILabel m_NameLabel;
	[SerializeField]
	UISprite m_Background;

	GameObject m_Receiver;
	string m_MethodName;
	ItemElement m_Element;
	int m_Index;

	public void InfoUpdate(GameObject receiver, string method_name, ItemElement element, int index)
	{
		m_Receiver = receiver;
		m_MethodName = method_name;
		m_Element = element;
		m_Index = index;
		m_NameLabel.text = element != null ? element.jpName : string.Empty;
	}

	public void GetInfos(Action<ItemElement, int> dst)
	{
		dst(m_Element, m_Index);
	}

	public void BackColorCheck(int selected_index)
	{
		m_Background.color = selected_index == m_Index ? SELECT_COLOR : Color.white;
	}

	void OnClick()
	{
		if (m_Receiver != null)
		{
			m_Receiver.SendMessage(m_MethodName, this, SendMessageOptions.DontRequireReceiver);
		}
	}
}
