/*
 * Dialog with three buttons (SetButtonLabel names them left to right) that reports the chosen
 * one as a number and destroys itself; callers wait until it is gone. The middle button and the
 * back key answer 0. Create answers 2 for the left button and 1 for the right one (e.g. status /
 * no / yes on the rescue board); CreateWithButton2 answers 1 for the left and 2 for the right
 * (e.g. OK / cancel / refuse on a guild application).
 */
using System;
using UnityEngine;

public class YesNoWindowWithButton : UiPanelControl
{
	public const string kResourcePath = "ui/Common/YesNoWindowWithButton";

	[SerializeField]
	UILabel m_TitleLabel;
	[SerializeField]
	UILabel m_MsgLabel;
	[SerializeField]
	UILabel m_LeftButtonLabel;
	[SerializeField]
	UILabel m_MiddleButtonLabel;
	[SerializeField]
	UILabel m_RightButtonLabel;

	UILabel[] m_ButtonLabels { get { return new UILabel[] { m_LeftButtonLabel, m_MiddleButtonLabel, m_RightButtonLabel }; } }

	Action<sbyte> m_Result;
	sbyte[] m_Answers;

	public static YesNoWindowWithButton Create(Action<sbyte> res)
	{
		return Create(res, new sbyte[] { 2, 0, 1 });
	}

	public static YesNoWindowWithButton CreateWithButton2(Action<sbyte> res)
	{
		return Create(res, new sbyte[] { 1, 0, 2 });
	}

	static YesNoWindowWithButton Create(Action<sbyte> res, sbyte[] answers)
	{
		YesNoWindowWithButton window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, kResourcePath).GetComponent<YesNoWindowWithButton>();
		window.m_Result = res;
		window.m_Answers = answers;
		foreach (UILabel label in window.m_ButtonLabels)
		{
			window.AddRedirectComponentToChild(label.transform.parent.gameObject);
		}
		return window;
	}

	public void SetMsgLabel(string title, string msg)
	{
		m_TitleLabel.text = title;
		m_MsgLabel.text = msg;
	}

	public void SetButtonLabel(string left, string middle, string right)
	{
		m_LeftButtonLabel.text = left;
		m_MiddleButtonLabel.text = middle;
		m_RightButtonLabel.text = right;
	}

	public override void OnChildClick(GameObject component)
	{
		UILabel[] labels = m_ButtonLabels;
		for (int i = 0; i < labels.Length; ++i)
		{
			if (component == labels[i].transform.parent.gameObject)
			{
				Answer(m_Answers[i]);
				return;
			}
		}
	}

	public override void OnBackKey()
	{
		Answer(0);
	}

	void Answer(sbyte answer)
	{
		Action<sbyte> result = m_Result;
		m_Result = null;
		Destroy(gameObject);
		if (result != null)
		{
			result(answer);
		}
	}
}
