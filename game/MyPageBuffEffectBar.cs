/*
 * One line of the effect details of My Page: the effect's text and, unless TimeHide, its time
 * left in seconds.
 */
using UnityEngine;

public class MyPageBuffEffectBar : MonoBehaviour
{
	[SerializeField]
	UILabel m_EffectLabel;
	[SerializeField]
	UILabel m_TimeLabel;

	bool m_TimeHide;

	public bool TimeHide
	{
		get { return m_TimeHide; }
		set { m_TimeHide = value; m_TimeLabel.enabled = !value; }
	}

	public void SetParameter(string effect, int time)
	{
		m_EffectLabel.text = effect;
		m_TimeLabel.text = CommonApi.GetRestTimeText(System.TimeSpan.FromSeconds(Mathf.Max(0, time)), false);
	}
}
