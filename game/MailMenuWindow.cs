/*
 * Mail menu. It lists the mails of one tab (received from friends, guild mail, notices, sent) as
 * MailListBar rows (named by their number from 0, the newest first), opens the mail tapped in its window (notice, friend, friend with an attached
 * item, sent), and opens a new mail to a friend or to the guild. Its result values tell the mail
 * windows (notice, make, friend, attach) what the menu should do when they close: Close closes
 * the menu, Back shows it again, Update and InfoUpdate show it with the tab read again. It also
 * keeps the mails saved on this device: drafts the player
 * conserves and mails that failed to send. They are kept in PlayerPrefs per ConserveType, at most
 * kConserveMax each, and every saved mail gets its own number so that it can be deleted again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MailMenuWindow : UiPanelControl
{
	/// <summary>メールウィンドウを閉じた時の結果</summary>
	public enum Result
	{
		Close,
		Back,
		Update,
		InfoUpdate,
	}

	/// <summary>端末に保存するメールの種類</summary>
	public enum ConserveType
	{
		Conserve,
		Failed,
	}

	public const string kResourcePath = "ui/MailWindow/MailMenuWindow";
	const string kBarPath = "ui/MailWindow/MailListBar";
	const short kReceiveCountPerPacket = 20;
	const int kReceiveCountMax = 100;

	[SerializeField]
	ScrollBarPanel_lambda m_ScrollBarPanel;

	/// <summary>The tab shown: FRIEND (received), GUILD, GIFT (notices) or SEND_FRIEND (sent)</summary>
	MailGroup m_Group = MailGroup.FRIEND;

	public static MailMenuWindow Create()
	{
		return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, kResourcePath).GetComponent<MailMenuWindow>();
	}

	void Start()
	{
		UIManager.MainUIVisible = false;
		MenuIconExec.DeleteIcon(MenuIconDatas.IconKind.Mail);
		m_ScrollBarPanel.BarClickFunc = bar => Open(bar.GetComponent<MailListBar>());
		StartCoroutine(Load(m_Group));
	}

	IEnumerator Load(MailGroup group)
	{
		m_Group = group;
		List<MailInfo> mails = new List<MailInfo>();
		CommonUtilBase.CreateConnectDialog();
		if (group == MailGroup.GIFT)
		{
			yield return CommonApi.MailLoadListStart((MailInfo[] infos) => mails.AddRange(infos), group);
			MailNotifyWindow.SetNotifyFlag(MailNotifyWindow.NotifyType.GM, false);
		}
		else
		{
			yield return CommonApi.MailLoadListStart_Division(list => mails = list, group, kReceiveCountPerPacket, kReceiveCountMax);
			if (group == MailGroup.FRIEND || group == MailGroup.GUILD)
			{
				MailNotifyWindow.SetNotifyFlag(group == MailGroup.FRIEND ? MailNotifyWindow.NotifyType.Friend : MailNotifyWindow.NotifyType.Guild, false);
			}
		}
		CommonUtilBase.DeleteConnectDialog();
		m_ScrollBarPanel.AllBarDestroy();
		m_ScrollBarPanel.CreateAndSetBar<MailListBar>((bar, i) =>
		{
			bar.name += i;
			if (i < mails.Count)
			{
				bar.MailInfo = mails[i];
			}
			else
			{
				bar.NotExist();
			}
		}, null, Math.Max(1, mails.Count), kBarPath, m_ScrollBarPanel);
	}

	/// <summary>Opens the mail of the bar in the window of its tab, hiding the menu meanwhile.</summary>
	void Open(MailListBar bar)
	{
		if (bar == null)
		{
			return;
		}
		MailInfo info = bar.MailInfo;
		int protecting = 0;
		foreach (GameObject other in m_ScrollBarPanel.BarList)
		{
			if (other.GetComponent<MailListBar>().MailInfo.protected_flg)
			{
				++protecting;
			}
		}
		gameObject.SetActive(false);
		if (m_Group == MailGroup.GIFT)
		{
			NoticeMailWindow.Create(OnResult, info);
		}
		else if (m_Group == MailGroup.SEND_FRIEND)
		{
			FriendMailWindow.Create(OnResult, info, FriendMailWindow.MailMode.Transmission, protecting);
		}
		else if (m_Group == MailGroup.GUILD)
		{
			FriendMailWindow.Create(OnResult, info, FriendMailWindow.MailMode.Guild, protecting);
		}
		else if (info.appended_item_no > 0 && info.appended_item_count > 0)
		{
			FriendAttachMailWindow.AttachCreate(OnResult, info, protecting);
		}
		else
		{
			FriendMailWindow.Create(OnResult, info, FriendMailWindow.MailMode.Friend, protecting);
		}
	}

	void OnResult(Result result)
	{
		if (result == Result.Close)
		{
			Close();
			return;
		}
		gameObject.SetActive(true);
		if (result != Result.Back)
		{
			StartCoroutine(Load(m_Group));
		}
	}

	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
		case "FriendButton":
			StartCoroutine(Load(MailGroup.FRIEND));
			break;
		case "GuildButton":
			StartCoroutine(Load(MailGroup.GUILD));
			break;
		case "NoticeButton":
			StartCoroutine(Load(MailGroup.GIFT));
			break;
		case "SendButton":
			StartCoroutine(Load(MailGroup.SEND_FRIEND));
			break;
		case "MakeButton":
			gameObject.SetActive(false);
			MailMakeWindow.Create(OnResult, string.Empty);
			break;
		case "GuildMailButton":
			gameObject.SetActive(false);
			MailMakeWindow2.Create(OnResult).address_pull_down_selection = StringTable.GetStringTable(StringTable.TableData.WND_MAIL_SELECT_GUILD);
			break;
		case "CloseButton":
			Close();
			break;
		}
	}

	public override void OnBackKey()
	{
		Close();
	}

	void Close()
	{
		UIManager.MainUIVisible = true;
		Destroy(gameObject);
	}

	/// <summary>種類毎に保存できる数</summary>
	public const int kConserveMax = 10;

	const string kKeyPrefix = "ConserveMail_";
	const string kNumberKey = "ConserveMailNo";
	const char kFieldSeparator = '\u001f';
	const char kMailSeparator = '\u001e';

	/// <summary>
	/// メールを端末に保存する（一杯なら保存せず false）
	/// </summary>
	public static bool SetConserveMail(ConserveType type, string subject, string message, MailGroup group, bool is_conserve)
	{
		List<string[]> mails = LoadConserveMails(type);
		if (mails.Count >= kConserveMax)
		{
			return false;
		}
		int mail_no = PlayerPrefs.GetInt(kNumberKey, 0) + 1;
		PlayerPrefs.SetInt(kNumberKey, mail_no);
		mails.Add(new string[] { mail_no.ToString(), Clean(subject), Clean(message), ((int)group).ToString(), is_conserve ? "1" : "0" });
		SaveConserveMails(type, mails);
		return true;
	}

	/// <summary>保存したメールを消す</summary>
	public static void DeleteConserveMail(ConserveType type, int mail_no)
	{
		List<string[]> mails = LoadConserveMails(type);
		mails.RemoveAll(fields => fields[0] == mail_no.ToString());
		SaveConserveMails(type, mails);
	}

	static List<string[]> LoadConserveMails(ConserveType type)
	{
		List<string[]> mails = new List<string[]>();
		string text = PlayerPrefs.GetString(kKeyPrefix + type.ToString(), string.Empty);
		foreach (string mail in text.Split(new char[] { kMailSeparator }, StringSplitOptions.RemoveEmptyEntries))
		{
			mails.Add(mail.Split(kFieldSeparator));
		}
		return mails;
	}

	static void SaveConserveMails(ConserveType type, List<string[]> mails)
	{
		List<string> texts = mails.ConvertAll(fields => string.Join(kFieldSeparator.ToString(), fields));
		PlayerPrefs.SetString(kKeyPrefix + type.ToString(), string.Join(kMailSeparator.ToString(), texts.ToArray()));
		PlayerPrefs.Save();
	}

	// 区切り文字は保存できない
	static string Clean(string text)
	{
		return (text ?? string.Empty).Replace(kFieldSeparator, ' ').Replace(kMailSeparator, ' ');
	}
}
