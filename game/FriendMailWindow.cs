/*
 * Shows one mail in a popup window and lets the player act on it. Create builds the window from a
 * prefab and calls SetInfo. SetInfo stores the mail, the mode, the caller's callback and the count
 * of already protected mails, fills the labels and the description, and hides or disables buttons
 * by mode; SetText then sets the localized captions. Clicks arrive through OnChildClick, which
 * takes a click lock and routes by button name to the profile, reply, protect, delete or close
 * coroutine. Each path that ends the window first reports a MailMenuWindow.Result through m_Result
 * and then destroys the window, so SetInfo must run before any click.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class FriendMailWindow : UiPanelControl
{
	/// <summary>
	/// Friend and Guild show received mail. The two Transmission modes show the player's own sent
	/// or queued mail: the address caption becomes "to", the protect button is hidden, and delete
	/// can go to the queued-mail store.
	/// </summary>
	public enum MailMode
	{
		Friend,
		Transmission,
		Guild,
		GuildTransmission,
	}

	[SerializeField]
	protected UILabel		m_TitleLabel;
	[SerializeField]
	protected UILabel		m_ReplyButtonLabel;
	[SerializeField]
	protected UILabel		m_ProtectionButtonLabel;
	[SerializeField]
	protected UILabel		m_DeleteButtontLabel;
	[SerializeField]
	protected UILabel		m_CloseButtonLabel;
	[SerializeField]
	protected UILabel		m_AddressTextLabel;
	[SerializeField]
	protected UILabel		m_SubjectTextLabel;
	[SerializeField]
	protected GameObject	m_AddressButton;
	[SerializeField]
	protected UILabel		m_SubjectLabel;
	[SerializeField]
	protected GameObject	m_ReplyButtonObj;
	[SerializeField]
	protected GameObject	m_DeleteButtontObj;
	[SerializeField]
	protected UISprite		m_DeleteButtontBack;
	[SerializeField]
	protected GameObject	m_ProtectionButtonObj;
	[SerializeField]
	protected ItemDescPanel m_DescPanel;

	/// <summary>
	/// Set only in SetInfo and read by every handler.
	/// </summary>
	protected MailInfo					m_MailInfo;
	/// <summary>
	/// Close reports Back or InfoUpdate, protect reports InfoUpdate, delete reports Update, and a
	/// compose window that reports Close is passed on as Close.
	/// </summary>
	protected Action<MailMenuWindow.Result>		m_Result;
	/// <summary>
	/// Count of already protected mails, given by the caller. ProtectTask compares it with
	/// m_ProtectMax before it sends a protect request.
	/// </summary>
	private int		m_ProtectingCount;
	/// <summary>
	/// Set when SetInfo opens an unread received mail, so Close reports InfoUpdate instead of Back.
	/// </summary>
	protected bool						m_UnreadFlag = false;
	/// <summary>
	/// Click lock, set by OnChildClick. It is cleared by the confirm dialogs, by the profile
	/// window's close callback, by OnEnable, or by an unknown button name, so a second click is
	/// ignored while an action runs.
	/// </summary>
	protected bool						m_isClickUpdate = false;
	/// <summary>
	/// Dims the delete button's label and background once its collider is disabled.
	/// </summary>
	private readonly Color32			OFF_BUTTON_COLOR  = new Color32(121, 121, 121, 255);

	protected UIFocusableComponent m_FocusCom = null;
	private MailMode					m_MailMode = MailMode.Friend;

	/// <summary>
	/// Default protect cap. Awake replaces it with the first value of the MAIL_PROTECT_MAX constant
	/// entry when that entry exists.
	/// </summary>
	private int							m_ProtectMax = 30;
	/// <summary>
	/// Awake runs when the prefab is instantiated, which is before SetInfo, so Awake must not read
	/// mail data.
	/// </summary>
	public static FriendMailWindow Create( Action<MailMenuWindow.Result> res, MailInfo info, MailMode mode, int protectingCount )
	{
		GameObject	gobj = CommonApiBase.CreateUi( "UI Root (2D)", "ui/MailWindow/FriendMailWindow" );
		FriendMailWindow	window = gobj.GetComponent<FriendMailWindow>();
		window.SetInfo( res, info, mode, protectingCount );

		return window;
	}

	// Use this for initialization
	protected override void Awake()
	{
		base.Awake();

		// int.Parse throws if the table value is not an integer.
		ConstElement tableData = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.MAIL_PROTECT_MAX);
		if(tableData != null)
			m_ProtectMax = int.Parse(tableData.value[0]);

		transform.SetLocalPosZ(0.0f);
		// Focus is built here, before SetInfo hides or destroys any buttons, so the list follows
		// the prefab layout.
		SetFocus();
	}

	/// <summary>
	/// Captions depend on both the mode and the mail state. Example: GuildTransmission with
	/// is_failed gives the guild mail title plus the reserve suffix, "to" as the address caption,
	/// and the edit caption on the reply button.
	/// </summary>
	private void SetText()
	{
		// A queued or failed send is edited rather than replied to, and ReplyExec opens it for
		// editing.
		if (m_MailInfo.is_conserve || m_MailInfo.is_failed)
		{
			m_ReplyButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.WND_MAIL_RESERVE_EDIT);
		}
		else
		{
			m_ReplyButtonLabel.text	= StringTable.GetStringTable( StringTable.TableData.WND_MAIL_REPLY );
		}
		m_ProtectionButtonLabel.text= StringTable.GetStringTable( m_MailInfo.protected_flg ? StringTable.TableData.WND_MAIL_DO_PROTECT : StringTable.TableData.WND_MAIL_PROTECT );
		m_DeleteButtontLabel.text	= StringTable.GetStringTable( StringTable.TableData.WND_MAIL_DELETE );
		m_CloseButtonLabel.text		= StringTable.GetStringTable( StringTable.TableData.WND_MAIL_CLOSE );
		m_SubjectTextLabel.text		= StringTable.GetStringTable( StringTable.TableData.WND_MAIL_TITLE );

		if( m_MailMode == MailMode.Friend || m_MailMode == MailMode.Transmission )
		{
			m_TitleLabel.text = StringTable.GetStringTable( StringTable.TableData.WND_MAIL_FRIENDMAIL );
		}
		else
		{
			m_TitleLabel.text = StringTable.GetStringTable( StringTable.TableData.WND_MAIL_GUILD_MAIL );
		}

		if( m_MailMode == MailMode.Friend || m_MailMode == MailMode.Guild )
		{
			m_AddressTextLabel.text = StringTable.GetStringTable( StringTable.TableData.WND_MAIL_FROM );
		}
		else
		{
			m_AddressTextLabel.text = StringTable.GetStringTable( StringTable.TableData.WND_MAIL_TO );

			if( m_MailInfo.is_conserve || m_MailInfo.is_failed )
				m_TitleLabel.text += StringTable.GetStringTable( StringTable.TableData.WND_MAIL_RESERVE_TITLE );
			else
				m_TitleLabel.text += StringTable.GetStringTable( StringTable.TableData.WND_MAIL_SENDING_TITLE );
		}
	}

	protected virtual void SetInfo( Action<MailMenuWindow.Result> res, MailInfo info, MailMode mode, int protectingCount )
	{
		transform.SetLocalPosZ( 0.0f );
		m_ProtectingCount = protectingCount;
		m_Result		  = res;
		m_MailInfo		  = info;
		m_MailMode		  = mode;

		// With no sender name the address button is destroyed, so the profile action can't be
		// started.
		if (string.IsNullOrEmpty(m_MailInfo.player_name))
			UnityEngine.Object.Destroy(m_AddressButton);
		else
			m_AddressButton.transform.Find("Label").GetComponent<UILabel>().text = m_MailInfo.player_name;

		m_SubjectLabel.text	   = m_MailInfo.title;
		m_DescPanel.DescText   = m_MailInfo.messsage;

		string	msg = string.Empty;
		// Only manual attachment mails with an item number and a positive count list the item; for
		// example, a count of 3 gives "name x 3" under the item heading. An item number with a
		// count of zero or less shows the item-failed message instead, whatever the group.
		if (m_MailInfo.group == MailGroup.MANUAL_MAIL_ATTACHMENT && info.src_append_item_no > 0 && info.appended_item_count > 0)
		{
			ItemElement itemElem = GlobalResources.GLOBAL_RESOURCES.itemData.find(info.src_append_item_no);
			msg += '\n' + string.Format("{0}\n {1} x {2}", StringTable.GetStringTable(StringTable.TableData.MAIL_FR_DESC_ITEM_TEXT), itemElem.jpName, info.appended_item_count) + '\n';
		}
		else if(info.src_append_item_no > 0 && info.appended_item_count <= 0)
		{
			ItemElement itemElem = GlobalResources.GLOBAL_RESOURCES.itemData.find(info.src_append_item_no);
			msg += '\n' + string.Format(StringTable.GetStringTable(StringTable.TableData.MAIL_ITEM_GET_FAILED_TEXT), itemElem.jpName) + '\n';
		}

		// A default DateTime has zero ticks, so a mail without a creation time shows no date. The
		// date is formatted as year/month/day hour:minute.
		if(info.create_time.Ticks > 0)	msg += '\n' + StringTable.GetStringTable(StringTable.TableData.MAIL_SEND_DATE) + '\n' + ' ' + info.create_time.ToString("yyyy/MM/dd HH:mm") + '\n';
		// The extra text is appended after two line breaks, and only when an attachment line or a
		// date was built.
		if(msg != string.Empty)
			m_DescPanel.DescText += "\n\n" + msg;

		if( m_MailMode == MailMode.Friend || m_MailMode == MailMode.Guild )
		{
			// A protected mail can't be deleted, and the protect button then offers to remove
			// protection.
			if (m_MailInfo.protected_flg)
			{
				m_DeleteButtontObj.GetComponent<Collider>().enabled = false;
				m_DeleteButtontLabel.color = OFF_BUTTON_COLOR;
				m_DeleteButtontBack.color = OFF_BUTTON_COLOR;
				m_ProtectionButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.WND_MAIL_DO_PROTECT);
			}

			// Opening an unread received mail sets m_UnreadFlag and calls MailGainItemStart with
			// an empty callback, so its outcome is not checked here.
			if( !m_MailInfo.is_already_read )
			{
				m_UnreadFlag = true;
				CommonApi.MailGainItemStart( delegate( ServerApiResult dst ){}, m_MailInfo.group, m_MailInfo.mail_no, null, true );
			}
		}
		else
		{
			m_TitleLabel.text = StringTable.GetStringTable( StringTable.TableData.WND_MAIL_SENDING );

			// Sent mail can't be protected. The reply button stays only for queued or failed
			// sends, where it acts as edit.
			m_ProtectionButtonObj.SetActive( false );
			if( !m_MailInfo.is_conserve && !m_MailInfo.is_failed )
			{
				m_ReplyButtonObj.SetActive( false );
			}
		}

		SetText();
	}

	/// <summary>
	/// Waits for the sender's profile and fills the player record in the callback, then opens the
	/// detail window and hides this one. The detail window's first callback opens a report on the
	/// sender with the mail text. The second callback shows this window again, frees the click lock
	/// and destroys the detail window.
	/// </summary>
	protected IEnumerator ProfileExec()
	{
		BlackListSearchWindow.OPCInfo	player = new BlackListSearchWindow.OPCInfo();

		yield return CommonApi.GetCharacterProfileStart( delegate ( GetCharacterProfileRespons.CharacterProfileInfo prof )
		{
			player.name			= m_MailInfo.player_name;
			player.playerNo		= m_MailInfo.player_no;
			player.jobNo		= prof.job_no;
			player.level		= prof.level;
		}, m_MailInfo.player_no );

		// An empty or null message is passed to the report as a single space.
		string reportMessage = string.IsNullOrEmpty(m_MailInfo.messsage) ? " " : m_MailInfo.messsage;

		// Friend詳細画面
		BlackListDetailWindow detailWindow = CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, "ui/BlackList/BlackListDetailWindow" ).GetComponent<BlackListDetailWindow>();
		detailWindow.Player = player;

		StartCoroutine( detailWindow.Init( delegate( GameObject window )
		{
			GameObject manager = (GameObject) Instantiate(Resources.Load("ui/BlackList/BlackListManager"));
			manager.GetComponent<BlackListManager>().OpenReport(m_MailInfo.player_no, reportMessage, m_MailInfo.player_name, window);
		}, 
		delegate( GameObject window )
		{
			gameObject.SetActive( true );
			m_isClickUpdate = false;
			Destroy(window);
		} ) );
		// This window is hidden only after the detail window's Init has been started on this
		// component.
		gameObject.SetActive( false );
		yield break;
	}

	/// <summary>
	/// Hides this window, then opens a compose window for one of four cases: a friend mail or
	/// queued friend send, a queued guild send, a received guild mail, or any other mail. Each
	/// callback passes Close on and destroys this window; any other result shows it again. The
	/// click lock is not cleared here, so OnEnable must clear it when the window becomes active
	/// again.
	/// </summary>
	protected IEnumerator ReplyExec()
	{
		CommonUtilBase.SetActiveRecursively( gameObject, false );

		if( m_MailMode == MailMode.Friend || (m_MailMode == MailMode.Transmission && m_MailInfo.is_conserve) )//転送予約ならばフレンドを同じでよい
		{
			Action<MailMenuWindow.Result> res = delegate( MailMenuWindow.Result result )
			{
				if( result == MailMenuWindow.Result.Close )
				{
					m_Result.Invoke( MailMenuWindow.Result.Close );
					Destroy( gameObject );
				}
				else
				{
					CommonUtilBase.SetActiveRecursively( gameObject, true );
					// Showing the window again also activates the hidden protect button, so queued
					// mail hides it again.
					if( m_MailInfo.is_conserve )
						m_ProtectionButtonObj.SetActive( false );
				}
			};

			// Converse attachment mail hands the whole mail to MailMakeWindow. Other mail opens
			// MailMakeWindow2 prefilled with the subject and the raw message.
			if (m_MailInfo.isConverseAttachmentMail)
			{
				MailMakeWindow.Create(res, m_MailInfo);
			}
			else
			{
				MailMakeWindow2 window = MailMakeWindow2.Create(res);
				window.address_pull_down_selection = StringTable.GetStringTable(StringTable.TableData.WND_MAIL_SELECT_FRIEND);
				window.subject_input_text = m_MailInfo.title;
				window.message_input_text = m_MailInfo.messsage;
			}
		}
		else if( m_MailMode == MailMode.GuildTransmission && m_MailInfo.is_conserve )//転送予約ならばギルドを同じでよい
		{
			MailMakeWindow2 window = CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, MailMakeWindow2.kResourcePath ).GetComponent<MailMakeWindow2>();
			window.call_back = delegate( MailMenuWindow.Result result )
			{
				if( result == MailMenuWindow.Result.Close )
				{
					m_Result.Invoke( MailMenuWindow.Result.Close );
					Destroy( gameObject );
				}
				else
				{
					CommonUtilBase.SetActiveRecursively( gameObject, true );
					if( m_MailInfo.is_conserve )
						m_ProtectionButtonObj.SetActive( false );
				}
			};
			window.address_pull_down_selection = StringTable.GetStringTable( StringTable.TableData.WND_MAIL_SELECT_GUILD );
			window.subject_input_text = m_MailInfo.title;
			window.message_input_text = m_MailInfo.messsage;
			window.is_failed = m_MailInfo.is_failed;
			// The mail number is narrowed to int for the compose window.
			window.mail_no = (int)m_MailInfo.mail_no; // 返信で使うわけではないが、流用しておく
		}
		else if( m_MailMode == MailMode.Guild )
		{
			MailMakeWindow2 window = CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, MailMakeWindow2.kResourcePath ).GetComponent<MailMakeWindow2>();
			window.call_back = delegate( MailMenuWindow.Result result )
			{
				if( result == MailMenuWindow.Result.Close )
				{
					m_Result.Invoke( MailMenuWindow.Result.Close );
					Destroy( gameObject );
				}
				else
				{
					CommonUtilBase.SetActiveRecursively( gameObject, true );
				}
			};
			window.address_pull_down_selection = StringTable.GetStringTable( StringTable.TableData.WND_MAIL_SELECT_GUILD );
			window.subject_input_text = m_MailInfo.title;
			// Only the guild reply passes the text through ReplyTextSetting; the other paths copy
			// the message as it is.
			window.message_input_text = MailMakeWindow.ReplyTextSetting(m_MailInfo.messsage);
		}
		else
		{
			// Reached by a failed send that is not queued, in either Transmission mode. For
			// example, Transmission with is_failed set and is_conserve clear lands here.
			MailMakeWindow.Create( delegate( MailMenuWindow.Result res )
			{
				if( res == MailMenuWindow.Result.Close )
				{
					m_Result.Invoke( MailMenuWindow.Result.Close );
					Destroy( gameObject );
				}
				else
				{
					CommonUtilBase.SetActiveRecursively( gameObject, true );
					m_ProtectionButtonObj.SetActive( false );
				}
			}, m_MailInfo.messsage );
		}

		yield break;
	}

	/// <summary>
	/// Asks for confirmation. The caption depends on whether the mail is protected, and yes starts
	/// ProtectTask with the opposite state. Any answer frees the click lock.
	/// </summary>
	protected IEnumerator ProtectExec()
	{
		if( !m_MailInfo.protected_flg )
		{
			YesNoExec.Create( delegate( bool res )
			{
				m_isClickUpdate = false;
				if( res )
				{
					StartCoroutine( ProtectTask( true ) );
				}
			}, StringTable.GetStringTable( StringTable.TableData.WND_MAIL_PROTECT ), StringTable.GetStringTable( StringTable.TableData.WND_MAIL_PROTECT_YESNO ) );
		}
		else
		{
			YesNoExec.Create( delegate( bool res )
			{
				m_isClickUpdate = false;
				if( res )
				{
					StartCoroutine( ProtectTask( false ) );
				}
			}, StringTable.GetStringTable( StringTable.TableData.WND_MAIL_DO_PROTECT ), StringTable.GetStringTable( StringTable.TableData.WND_MAIL_DO_PROTECT_YESNO ) );
		}

		yield break;
	}

	/// <summary>
	/// Shows the connect dialog, sends the protect or unprotect request through MailGainItemStart
	/// with the flag, and picks the dialog text from the result. s_res starts as COMM_ERROR, so a
	/// callback that never runs counts as a failure. When the OK dialog closes, it reports
	/// InfoUpdate and destroys the window.
	/// </summary>
	private IEnumerator ProtectTask( bool protect )
	{
		string title = string.Empty;
		string message = string.Empty;
		CommonUtilBase.CreateConnectDialog();
		ServerApiResult s_res = ServerApiResult.COMM_ERROR;
		if( protect )
		{
			// The cap is checked locally. With a cap of 30 and 30 mails already protected, no
			// request is sent, and the window is shown again after OK.
			if (m_ProtectingCount >= m_ProtectMax)
			{
				CommonUtilBase.DeleteConnectDialog();
				CommonUtilBase.SetActiveRecursively(gameObject, false);
				OkWindowExec.Create(delegate(bool res)
				{
					CommonUtilBase.SetActiveRecursively(gameObject, true);
				}, StringTable.GetStringTable(StringTable.TableData.WND_MAIL_PROTECT_FAILED_TITLE), StringTable.GetStringTable(StringTable.TableData.WND_MAIL_PROTECT_MAX));
				yield break; 
			}

			yield return CommonApi.MailGainItemStart( delegate( ServerApiResult res ) { s_res = res; }, m_MailInfo.group, m_MailInfo.mail_no, true, null );

			if( s_res == ServerApiResult.SUCCESS )
			{
				title	= StringTable.GetStringTable( StringTable.TableData.WND_MAIL_PROTECT_SUCCEED_TITLE );
				message	= StringTable.GetStringTable( StringTable.TableData.WND_MAIL_PROTECT_SUCCEED_DESC );
			}
			else
			{
				title	= StringTable.GetStringTable( StringTable.TableData.WND_MAIL_PROTECT_FAILED_TITLE );
				// Any result other than success shows the max-over text.
				message	= StringTable.GetStringTable( StringTable.TableData.WND_MAIL_PROTECT_FAILED_MAXOVER_DESC );
			}
		}
		else
		{
			yield return CommonApi.MailGainItemStart( delegate( ServerApiResult res ) { s_res = res; }, m_MailInfo.group, m_MailInfo.mail_no, false, null );
			if( s_res == ServerApiResult.SUCCESS )
			{
				title	= StringTable.GetStringTable( StringTable.TableData.WND_MAIL_DO_PROTECT );
				message	= StringTable.GetStringTable( StringTable.TableData.WND_MAIL_DO_PROTECT_SUCCEED_DESC );
			}
			else
			{
				title	= StringTable.GetStringTable( StringTable.TableData.WND_MAIL_DO_PROTECT_FAILED_TITLE );
				message	= StringTable.GetStringTable( StringTable.TableData.WND_MAIL_DO_PROTECT_FAILED_NODATA_DESC );
			}
		}
		
		CommonUtilBase.DeleteConnectDialog();
		CommonUtilBase.SetActiveRecursively( gameObject, false );
		OkWindowExec.Create( delegate( bool res )
		{
			m_Result.Invoke( MailMenuWindow.Result.InfoUpdate );
			Destroy( gameObject );
		}, title, message );
	}

	/// <summary>
	/// Asks for confirmation; any answer frees the click lock, and yes starts DeleteTask.
	/// </summary>
	protected IEnumerator DeleteExec()
	{
		YesNoExec.Create( delegate( bool res )
		{
			m_isClickUpdate = false;
			if( res )
			{
				StartCoroutine( DeleteTask() );
			}
		}, StringTable.GetStringTable( StringTable.TableData.WND_MAIL_DELETE ), StringTable.GetStringTable( StringTable.TableData.WND_MAIL_DELETE_YESNO ) );

		yield break;
	}

	/// <summary>
	/// Queued and failed sends are removed through DeleteConserveMail with no server request.
	/// Failed is checked first, so a mail flagged as both is removed from the Failed store. Other
	/// mails go through MailDeleteStart: success reports Update and destroys the window, and
	/// failure shows the window again.
	/// </summary>
	private IEnumerator DeleteTask()
	{
		CommonUtilBase.CreateConnectDialog();
		// まず転送部分から、
		if (m_MailMode == MailMode.Transmission || m_MailMode == MailMode.GuildTransmission)
		{
			if (m_MailInfo.is_failed)
			{
				CommonUtilBase.DeleteConnectDialog();
				CommonUtilBase.SetActiveRecursively(gameObject, false);
				MailMenuWindow.DeleteConserveMail(MailMenuWindow.ConserveType.Failed, (int)m_MailInfo.mail_no);
				OkWindowExec.Create(delegate(bool res)
				{
					m_Result.Invoke(MailMenuWindow.Result.Update);
					Destroy( gameObject );
				}, StringTable.GetStringTable(StringTable.TableData.WND_MAIL_DELETE_SUCCEED_TITLE), StringTable.GetStringTable(StringTable.TableData.WND_MAIL_DELETE_SUCCEED_DESC));
				yield break;
			}

			if (m_MailInfo.is_conserve)
			{
				CommonUtilBase.DeleteConnectDialog();
				CommonUtilBase.SetActiveRecursively(gameObject, false);
				MailMenuWindow.DeleteConserveMail(MailMenuWindow.ConserveType.Conserve, (int)m_MailInfo.mail_no);
				OkWindowExec.Create(delegate(bool res)
				{
					m_Result.Invoke(MailMenuWindow.Result.Update);
					Destroy( gameObject );
				}, StringTable.GetStringTable(StringTable.TableData.WND_MAIL_DELETE_SUCCEED_TITLE), StringTable.GetStringTable(StringTable.TableData.WND_MAIL_DELETE_SUCCEED_DESC));
				yield break;
			}
		}

		// COMM_ERROR is kept if the callback never sets a result.
		ServerApiResult s_res
			= ServerApiResult.COMM_ERROR;

		yield return CommonApi.MailDeleteStart( delegate ( ServerApiResult res ){ s_res = res; }, m_MailInfo.group, m_MailInfo.mail_no );

		CommonUtilBase.DeleteConnectDialog();
		CommonUtilBase.SetActiveRecursively( gameObject, false );
		if( s_res == ServerApiResult.SUCCESS )
		{
			OkWindowExec.Create( delegate( bool res )
			{
				m_Result.Invoke( MailMenuWindow.Result.Update );
				Destroy( gameObject );
			}, StringTable.GetStringTable(StringTable.TableData.WND_MAIL_DELETE_SUCCEED_TITLE ), StringTable.GetStringTable(StringTable.TableData.WND_MAIL_DELETE_SUCCEED_DESC ) );
		}
		else
		{
			OkWindowExec.Create( delegate( bool res )
			{
				CommonUtilBase.SetActiveRecursively( gameObject, true );
			}, StringTable.GetStringTable(StringTable.TableData.WND_MAIL_DELETE_FAILED_TITLE ), StringTable.GetStringTable(StringTable.TableData.WND_MAIL_DELETE_FAILED_DESC ) );
		}
		
		yield return null;
	}

	/// <summary>
	/// Uses the same dimming that SetInfo applies to protected mail.
	/// </summary>
	protected void DeleteButtonOffMode()
	{
		m_DeleteButtontObj.GetComponent<Collider>().enabled = false;
		m_DeleteButtontLabel.color = OFF_BUTTON_COLOR;
		m_DeleteButtontBack.color = OFF_BUTTON_COLOR;
	}

	/// <summary>
	/// Reports InfoUpdate if this window marked the mail as read, otherwise Back, and destroys the
	/// window in both cases.
	/// </summary>
	protected IEnumerator Close()
	{
		if( m_UnreadFlag )
		{
			m_Result.Invoke( MailMenuWindow.Result.InfoUpdate );
		}
		else
		{
			m_Result.Invoke( MailMenuWindow.Result.Back );
		}
		Destroy( gameObject );

		yield break;
	}

	/// <summary>
	/// Only one action runs at a time; later clicks are dropped until the lock is cleared.
	/// </summary>
	public override void OnChildClick( GameObject component )
	{
		if( m_isClickUpdate ) return;
		m_isClickUpdate = true;
		StartCoroutine( OnClickTask( component ) );
	}

	/// <summary>
	/// Routes by the clicked object's name, so the names must match the prefab. Each action runs as
	/// a nested coroutine inside this one.
	/// </summary>
	protected virtual IEnumerator OnClickTask( GameObject component )
	{
		switch( component.name )
		{
		case "AddressButton":
			{
				yield return ProfileExec();
			}
			break;
			
		case "ReplyButton":
			{
				yield return ReplyExec();
			}
			break;

		case "ProtectionButton":
			{
				yield return ProtectExec();
			}
			break;

		case "DeleteButton":
			{
				yield return DeleteExec();
			}
			break;

		case "CloseButton":
			{
				yield return Close();
			}
			break;

		default:
			{
				m_isClickUpdate = false;
				break;
			}
		}

		yield break;
	}

	/// <summary>
	/// Clears the click lock whenever the window becomes active, which is how reply returns free
	/// it.
	/// </summary>
	private void OnEnable()
	{
		m_isClickUpdate = false;
	}

	// アンドロイドのバックキー処理
	public override void OnBackKey()
	{
		// オーバーレイUIが表示中ならば何もしない
		if( OverlayUiPanelControl.isExist )
		{
			return;
		}
		// The back key closes the window like the close button but skips the click lock.
		StartCoroutine( Close() );
	}

	protected void SetFocus()
	{
		// Left and right keys move focus through GetFocusObjList in its order.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.LeftRight, gameObject);
		
		// The cancel key moves focus to the close button, which is the parent of its label, rather
		// than closing.
		m_FocusCom.onCancelKeyAction = delegate ()
		{
			m_FocusCom.SelectObject(m_CloseButtonLabel.transform.parent.gameObject);
		};
	}
	
	/// <summary>
	/// The list order sets the left-to-right focus order, and subclasses may override it.
	/// </summary>
	protected virtual List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();

		list.Add( m_AddressButton );
		list.AddRange( m_DescPanel.GetFocusObjList() );
		list.Add( m_ReplyButtonObj );
		list.Add( m_ProtectionButtonObj );
		list.Add( m_DeleteButtontObj );
		list.Add( m_CloseButtonLabel.transform.parent.gameObject );

		return list;
	}
}
