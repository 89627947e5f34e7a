/*
 * A button with a text label. Its click goes to a window: the one given with SetPanelControl,
 * else the nearest window above it. label_text sets the text; is_enabled switches the button
 * (a disabled one greys out and takes no clicks).
 */
using UnityEngine;

public class UITextButton : MonoBehaviour
{
	[SerializeField]
	UILabel m_label;
	[SerializeField]
	BoxCollider m_collider;

	bool m_is_enabled = true;

	public string label_text
	{
		set { m_label.text = value; }
	}

	public bool is_enabled
	{
		get { return m_is_enabled; }
		set
		{
			m_is_enabled = value;
			m_collider.enabled = value;
			m_label.color = value ? Color.white : Color.gray;
		}
	}

	/// <summary>クリックを渡すウィンドウを決める</summary>
	public void SetPanelControl(UiPanelControl panel)
	{
		UiComponentControl control = GetComponent<UiComponentControl>();
		if (control == null)
		{
			control = gameObject.AddComponent<UiComponentControl>();
		}
		control.panelControll = panel;
	}

	void Start()
	{
		if (GetComponent<UiComponentControl>() == null && transform.parent != null)
		{
			SetPanelControl(transform.parent.GetComponentInParent<UiPanelControl>());
		}
	}
}
