/*
 * The window that writes a mail to the guild or to a friend (a queued or failed mail sent again,
 * a reply to a guild mail). The caller fills the address choice (address_pull_down_selection: the
 * guild's or a friend's entry), the subject and the text, and, for a mail that failed before,
 * is_failed and its number. For a friend's entry a tap on the address chooses the friend
 * (MailAddressSelectWindow, as MailMakeWindow does). Send posts it: to the guild as a guild mail,
 * else to the friend chosen (send_player_no), refused while none is; a guild mail goes to every member through MailGuildTransmissionManager. A failed post keeps the text as a failed mail; a mail that had failed
 * and now went out is taken off that list. The result is Close after a post, Back when closed
 * without sending; call_back gets it and the window is destroyed.
 */
using System;
using System.Collections;
using UnityEngine;

public class MailMakeWindow2 : UiPanelControl
{
	public const string kResourcePath = "ui/MailWindow/MailMakeWindow2";

	[SerializeField]
	UILabel m_AddressLabel;
	[SerializeField]
	InputCheck m_SubjectInput;
	[SerializeField]
	InputCheck m_MessageInput;
	[SerializeField]
	GameObject m_SendButton;
	[SerializeField]
	GameObject m_CloseButton;

	public Action<MailMenuWindow.Result> call_back;
	/// <summary>失敗したメールを送り直す時</summary>
	public bool is_failed;
	public int mail_no;
	/// <summary>フレンド宛ての時の相手</summary>
	public int send_player_no;

	bool m_IsSending;

	public static MailMakeWindow2 Create(Action<MailMenuWindow.Result> res)
	{
		MailMakeWindow2 window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, kResourcePath).GetComponent<MailMakeWindow2>();
		window.call_back = res;
		return window;
	}

	protected override void Awake()
	{
		base.Awake();
		AddRedirectComponentToChild(m_SendButton);
		AddRedirectComponentToChild(m_CloseButton);
		AddRedirectComponentToChild(m_AddressLabel.gameObject);
	}

	/// <summary>宛先の選択（ギルドかフレンドの項目）</summary>
	public string address_pull_down_selection
	{
		get { return m_AddressLabel.text; }
		set { m_AddressLabel.text = value; }
	}

	public string subject_input_text
	{
		get { return m_SubjectInput.text; }
		set { m_SubjectInput.text = value; }
	}

	public string message_input_text
	{
		get { return m_MessageInput.text; }
		set { m_MessageInput.text = value; }
	}

	bool IsGuildAddress
	{
		get { return address_pull_down_selection == StringTable.GetStringTable(StringTable.TableData.WND_MAIL_SELECT_GUILD); }
	}

	public override void OnChildClick(GameObject component)
	{
		if (m_IsSending)
		{
			return;
		}
		if (component == m_SendButton)
		{
			StartCoroutine(SendTask());
		}
		else if (component == m_CloseButton)
		{
			End(MailMenuWindow.Result.Back);
		}
		else if (component == m_AddressLabel.gameObject && !IsGuildAddress)
		{
			AddressSelectExec();
		}
	}

	void AddressSelectExec()
	{
		MailAddressSelectWindow.Create((res, info) =>
		{
			gameObject.SetActive(true);
			if (res && info.HasValue)
			{
				send_player_no = info.Value.inCharaNo;
				address_pull_down_selection = info.Value.inCharaName;
			}
		}, send_player_no);
		gameObject.SetActive(false);
	}

	public override void OnBackKey()
	{
		if (!m_IsSending)
		{
			End(MailMenuWindow.Result.Back);
		}
	}

	IEnumerator SendTask()
	{
		if (!IsGuildAddress && send_player_no == 0)
		{
			OkWindowExec.Create(null, StringTable.GetStringTable(StringTable.TableData.MailWindow_011), StringTable.GetStringTable(StringTable.TableData.MailWindow_016));
			yield break;
		}
		m_IsSending = true;
		string subject = subject_input_text;
		if (string.IsNullOrEmpty(subject))
		{
			subject = StringTable.GetStringTable(StringTable.TableData.MailWindow_017);
		}
		MailGroup group = IsGuildAddress ? MailGroup.GUILD_SEND : MailGroup.FRIEND;
		ServerApiResult result = ServerApiResult.NONE;
		if (IsGuildAddress)
		{
			// to every member of the guild at once
			bool sent = false;
			new MailGuildTransmissionManager().Transmission(dst => { result = dst; sent = true; }, subject, message_input_text);
			while (!sent)
			{
				yield return null;
			}
		}
		else
		{
			CommonUtilBase.CreateConnectDialog();
			yield return CommonApi.MailPostStart(dst => result = dst, group, send_player_no, subject, message_input_text, 0, 0);
			CommonUtilBase.DeleteConnectDialog();
		}
		if (result == ServerApiResult.MT_ITEM_MASTER_DELETE)
		{
			if (is_failed)
			{
				MailMenuWindow.DeleteConserveMail(MailMenuWindow.ConserveType.Failed, mail_no);
			}
			OkWindowExec.Create(res => End(MailMenuWindow.Result.Close), StringTable.GetStringTable(StringTable.TableData.MailWindow_013), StringTable.GetStringTable(StringTable.TableData.MailWindow_014));
		}
		else
		{
			MailMenuWindow.SetConserveMail(MailMenuWindow.ConserveType.Failed, subject_input_text, message_input_text, group, false);
			OkWindowExec.Create(res => End(MailMenuWindow.Result.Close), StringTable.GetStringTable(StringTable.TableData.MailWindow_011), StringTable.GetStringTable(StringTable.TableData.MailWindow_021));
		}
	}

	void End(MailMenuWindow.Result result)
	{
		Destroy(gameObject);
		if (call_back != null)
		{
			call_back(result);
		}
	}
}
