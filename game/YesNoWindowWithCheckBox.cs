/*
 * Yes/no dialog with a check box (e.g. "don't ask again"): SetMsgLabel sets the title, the
 * message and the check box's text. The answer and whether the box is checked go to the callback
 * and the dialog destroys itself; the back key answers no.
 */
using System;
using UnityEngine;

public class YesNoWindowWithCheckBox : UiPanelControl
{
	public const string kResourcePath = "ui/Common/YesNoWindowWithCheckBox";

	[SerializeField]
	UILabel m_TitleLabel;
	[SerializeField]
	UILabel m_MsgLabel;
	[SerializeField]
	UILabel m_CheckLabel;
	[SerializeField]
	UICheckbox m_CheckBox;
	[SerializeField]
	UILabel m_YesButtonLabel;
	[SerializeField]
	UILabel m_NoButtonLabel;
	[SerializeField]
	BoxCollider m_Collider;

	Action<bool, bool> m_Result;

	public static YesNoWindowWithCheckBox Create(Action<bool, bool> res)
	{
		YesNoWindowWithCheckBox window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, kResourcePath).GetComponent<YesNoWindowWithCheckBox>();
		window.m_Result = res;
		window.SetYesNoButtons(window.m_YesButtonLabel, window.m_NoButtonLabel, window.Answer);
		return window;
	}

	public void SetMsgLabel(string title, string msg, string check_text)
	{
		m_TitleLabel.text = title;
		m_MsgLabel.text = msg;
		m_CheckLabel.text = check_text;
	}

	public void SetButtonLabel(string yes_text, string no_text)
	{
		m_YesButtonLabel.text = yes_text;
		m_NoButtonLabel.text = no_text;
	}

	/// <summary>画面全体の入力を塞ぐ</summary>
	public void SetModal()
	{
		m_Collider.size = new Vector3(GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight, 0f);
	}

	public override void OnBackKey()
	{
		Answer(false);
	}

	void Answer(bool yes)
	{
		Action<bool, bool> result = m_Result;
		m_Result = null;
		Destroy(gameObject);
		if (result != null)
		{
			result(yes, m_CheckBox.isChecked);
		}
	}
}
