/*
 * A dialog with a countdown (revival offers, the return home wait): the title, the message, the
 * seconds left and one button. The button answers true; when the time runs out the answer is
 * false. Either way the answer goes to the callback and the dialog destroys itself; callers wait
 * until it is gone.
 */
using System;
using UnityEngine;

public class CountDownUI : UiPanelControl
{
	public const string kResourcePath = "ui/Common/CountDownUI";

	[SerializeField]
	UILabel m_TitleLabel;
	[SerializeField]
	UILabel m_MessageLabel;
	[SerializeField]
	UILabel m_CountLabel;
	[SerializeField]
	UILabel m_ButtonLabel;

	Action<bool> m_Result;
	float m_EndTime;

	public static CountDownUI Create(int seconds, string title, string message, string button_text, Action<bool> result)
	{
		CountDownUI window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, kResourcePath, true).GetComponent<CountDownUI>();
		window.m_Result = result;
		window.m_TitleLabel.text = title;
		window.m_MessageLabel.text = message;
		window.m_ButtonLabel.text = button_text;
		window.m_EndTime = Time.time + seconds;
		window.AddRedirectComponentToChild(window.m_ButtonLabel.transform.parent.gameObject);
		window.UpdateCount();
		return window;
	}

	void Update()
	{
		if (m_Result != null && UpdateCount() <= 0)
		{
			End(false);
		}
	}

	int UpdateCount()
	{
		int rest = Mathf.Max(0, Mathf.CeilToInt(m_EndTime - Time.time));
		m_CountLabel.text = rest.ToString();
		return rest;
	}

	public override void OnChildClick(GameObject component)
	{
		if (component == m_ButtonLabel.transform.parent.gameObject)
		{
			End(true);
		}
	}

	void End(bool yes)
	{
		Action<bool> result = m_Result;
		m_Result = null;
		Destroy(gameObject);
		if (result != null)
		{
			result(yes);
		}
	}
}
