/*
 * Menu for the sender of a chat line: see the sender's profile, or report the line (the black
 * list's report, as the mail windows open it). Close or the back key run the closing callback
 * (the chat log shows again) and destroy the menu.
 */
using System;
using UnityEngine;

public class ChatLogMenuWindow : UiPanelControl
{
	[SerializeField]
	UILabel m_NameLabel;
	[SerializeField]
	UILabel m_MessageLabel;
	[SerializeField]
	GameObject m_ProfileButton;
	[SerializeField]
	GameObject m_ReportButton;
	[SerializeField]
	GameObject m_CloseButton;

	int m_CharNo;
	string m_CharName;
	string m_Message;
	Action m_OnClose;

	protected override void Awake()
	{
		base.Awake();
		AddRedirectComponentToChild(m_ProfileButton);
		AddRedirectComponentToChild(m_ReportButton);
		AddRedirectComponentToChild(m_CloseButton);
	}

	public void Init(int char_no, string char_name, string message, Action on_close)
	{
		m_CharNo = char_no;
		m_CharName = char_name;
		m_Message = message;
		m_OnClose = on_close;
		m_NameLabel.text = char_name;
		m_MessageLabel.text = message;
	}

	public override void OnChildClick(GameObject component)
	{
		if (component == m_ProfileButton)
		{
			gameObject.SetActive(false);
			FriendProfileExec.Create(res => { if (this != null) { gameObject.SetActive(true); } }, m_CharNo);
		}
		else if (component == m_ReportButton)
		{
			GameObject manager = (GameObject)Instantiate(Resources.Load("ui/BlackList/BlackListManager"));
			manager.GetComponent<BlackListManager>().OpenReport(m_CharNo, string.IsNullOrEmpty(m_Message) ? " " : m_Message, m_CharName, gameObject);
		}
		else if (component == m_CloseButton)
		{
			Close();
		}
	}

	public override void OnBackKey()
	{
		Close();
	}

	void Close()
	{
		if (m_OnClose != null)
		{
			m_OnClose();
		}
		Destroy(gameObject);
	}
}
