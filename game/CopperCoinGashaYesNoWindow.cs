/*
 * Yes/no pop-up of the copper coin gacha: title, message and button texts, placed at depth z.
 * The answer goes to the callback and the window deactivates itself; the gacha's window manager
 * waits for that and destroys it. The back key answers no.
 */
using System;
using UnityEngine;

public class CopperCoinGashaYesNoWindow : UiPanelControl
{
	public const string kResourcePath = "ui/CopperCoinGasha/CopperCoinGashaYesNoWindow";

	[SerializeField]
	UILabel m_TitleLabel;
	[SerializeField]
	UILabel m_MessageLabel;
	[SerializeField]
	UILabel m_YesButtonLabel;
	[SerializeField]
	UILabel m_NoButtonLabel;

	Action<bool> m_Result;

	public static CopperCoinGashaYesNoWindow Create(string title, string message, float z, Action<bool> result, string yes_text, string no_text)
	{
		CopperCoinGashaYesNoWindow window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, kResourcePath, true).GetComponent<CopperCoinGashaYesNoWindow>();
		window.m_Result = result;
		window.m_TitleLabel.text = title;
		window.m_MessageLabel.text = message;
		if (!string.IsNullOrEmpty(yes_text))
		{
			window.m_YesButtonLabel.text = yes_text;
		}
		if (!string.IsNullOrEmpty(no_text))
		{
			window.m_NoButtonLabel.text = no_text;
		}
		Vector3 pos = window.transform.localPosition;
		window.transform.localPosition = new Vector3(pos.x, pos.y, z);
		window.SetYesNoButtons(window.m_YesButtonLabel, window.m_NoButtonLabel, window.Answer);
		return window;
	}

	public override void OnBackKey()
	{
		Answer(false);
	}

	void Answer(bool yes)
	{
		if (m_Result != null)
		{
			m_Result(yes);
		}
		gameObject.SetActive(false);
	}
}
