/*
 * Framed yes/no dialog: a title, a message and two more lines (SetMsgLabel), yes/no button labels
 * (SetButtonLabel). Yes or no (the back key counts as no) goes to the callback and the dialog
 * destroys itself; callers wait until it is gone. CreateWihtScroll opens the variant whose message
 * scrolls; SetModal blocks the whole screen behind it; SetUserRaidInfoLayout shows the raid
 * information area (the third line) of the user raid invitation.
 */
using System;
using UnityEngine;

public class YesNoWindowWithFrame : UiPanelControl
{
	public const string kResourcePath = "ui/Common/YesNoWindowWithFrame";
	public const string kScrollResourcePath = "ui/Common/YesNoWindowWithFrameScroll";

	[SerializeField]
	UILabel m_TitleLabel;
	[SerializeField]
	UILabel m_MsgLabel;
	[SerializeField]
	UILabel m_SubMsgLabel;
	[SerializeField]
	UILabel m_InfoLabel;
	[SerializeField]
	GameObject m_InfoRoot;
	[SerializeField]
	UILabel m_YesButtonLabel;
	[SerializeField]
	UILabel m_NoButtonLabel;
	[SerializeField]
	BoxCollider m_Collider;

	Action<bool> m_Result;

	public UILabel Msg { get { return m_MsgLabel; } }

	public static YesNoWindowWithFrame Create(Action<bool> res)
	{
		return Create(res, kResourcePath);
	}

	public static YesNoWindowWithFrame CreateWihtScroll(Action<bool> res)
	{
		return Create(res, kScrollResourcePath);
	}

	static YesNoWindowWithFrame Create(Action<bool> res, string path)
	{
		YesNoWindowWithFrame window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, path).GetComponent<YesNoWindowWithFrame>();
		window.m_Result = res;
		return window;
	}

	protected override void Awake()
	{
		base.Awake();
		SetYesNoButtons(m_YesButtonLabel, m_NoButtonLabel, Answer);
		m_InfoRoot.SetActive(false);
		UIFocusableComponent.CreateAndSetFocus(
			new GameObject[] { m_NoButtonLabel.transform.parent.gameObject, m_YesButtonLabel.transform.parent.gameObject },
			UIFocusableComponent.OperationMode.LEFT_RIGHT, gameObject);
	}

	public void SetMsgLabel(string title, string msg, string sub_msg, string info)
	{
		m_TitleLabel.text = title;
		m_MsgLabel.text = msg;
		m_SubMsgLabel.text = sub_msg;
		m_InfoLabel.text = info;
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

	/// <summary>ユーザーレイドの情報欄を出す</summary>
	public void SetUserRaidInfoLayout()
	{
		m_InfoRoot.SetActive(true);
	}

	public override void OnBackKey()
	{
		Answer(false);
	}

	void Answer(bool yes)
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
