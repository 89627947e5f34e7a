/*
 * One stat row of a status point window: the points placed on the stat (m_NowValue) with plus
 * and minus buttons, and the resulting value. Plus takes a free point of the window (up to the
 * window's STATUS_CAP), minus gives one back (not below the points placed when the row was set);
 * either way the window's UpdateStatusPt runs.
 */
using UnityEngine;

public class StatusUpBar : UiPanelControl
{
	[SerializeField]
	UILabel m_PointLabel;
	[SerializeField]
	UILabel m_ValueLabel;
	[SerializeField]
	GameObject m_PlusButton;
	[SerializeField]
	GameObject m_MinusButton;

	/// <summary>この行のウィンドウ</summary>
	public StatusUpWindowBase StUpWindow;

	/// <summary>振ったポイント</summary>
	public int m_NowValue;

	int m_DefaultValue;

	public GameObject PlusButtonObj { get { return m_PlusButton; } }
	public GameObject MinusButtonObj { get { return m_MinusButton; } }

	protected override void Awake()
	{
		base.Awake();
		m_PlusButton.AddComponent<UiComponentControl>().panelControll = this;
		m_MinusButton.AddComponent<UiComponentControl>().panelControll = this;
	}

	/// <summary>振ってあるポイントと、その時の値を出す</summary>
	public void SetValue(int point, int value)
	{
		m_DefaultValue = m_NowValue = point;
		m_PointLabel.text = point.ToString();
		m_ValueLabel.text = value.ToString();
	}

	public void SetPlusButtonEnable(bool enable)
	{
		m_PlusButton.GetComponent<Collider>().enabled = enable;
	}

	public override void OnChildClick(GameObject component)
	{
		if (component == m_PlusButton && StUpWindow.currentStatusPt > 0 && m_NowValue < StUpWindow.STATUS_CAP)
		{
			m_NowValue++;
			StUpWindow.currentStatusPt--;
		}
		else if (component == m_MinusButton && m_NowValue > m_DefaultValue)
		{
			m_NowValue--;
			StUpWindow.currentStatusPt++;
		}
		else
		{
			return;
		}
		m_PointLabel.text = m_NowValue.ToString();
		StUpWindow.UpdateStatusPt();
	}
}
