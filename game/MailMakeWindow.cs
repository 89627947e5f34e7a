/*
 * Runs the mail-writing window: a static Create instantiates the prefab and calls SetInfo, which
 * fills recipient, subject and body either from given text or from a mail being replied to. Awake
 * localizes labels and reads the attachment weight cap, and Start reads the attachment count cap
 * and applies the level lock. Every button click goes through OnChildClick, which routes by
 * GameObject name to one coroutine at a time, guarded by m_isClickUpdate. Sending goes through
 * TransmissionExec, then a confirm dialog, then TransmissionTask, which posts to the server and,
 * on failure, stores the text as a failed mail through MailMenuWindow.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

public class MailMakeWindow : UiPanelControl
{
	[SerializeField]
	private UILabel m_TitleLabel;

	[SerializeField]
	private UILabel m_TransmissionButtonLabel;

	[SerializeField]
	private UILabel m_MessageResetButtonLabel;

	[SerializeField]
	private UILabel m_ConserveButtonLabel;

	[SerializeField]
	private UILabel m_CloseButtonLabel;

	[SerializeField]
	private UILabel m_AddressTextLabel;

	[SerializeField]
	private UILabel m_SubjectTextLabel;

	[SerializeField]
	private UILabel m_AddressLabel;

	[SerializeField]
	private GameObject m_AddressObj;

	[SerializeField]
	private UISprite m_AddressBack;

	[SerializeField]
	private UILabel m_AttachTextLabel;

	[SerializeField]
	private GameObject m_AttachItemObj;

	[SerializeField]
	private UILabel m_AttachItemNameLabel;

	[SerializeField]
	private UISprite m_AttachItemTexture;

	[SerializeField]
	private UISprite m_AttachFrameTexture;

	[SerializeField]
	private UIGrid m_RankRoot;

	[SerializeField]
	private UILabel m_SlashLabel;

	[SerializeField]
	private InputCheck m_SubjectInput;

	[SerializeField]
	private InputCheck m_MessageInput;

	[SerializeField]
	private ItemDescPanel m_DescPanel;

	/// <summary>
	/// Recipient's player number; 0 means no recipient is chosen yet, and TransmissionExec refuses
	/// to send in that state.
	/// </summary>
	private int m_SendPlayerNo;

	/// <summary>
	/// Inventory entry picked for attachment; null means nothing is attached, so TransmissionTask
	/// sends uid 0 and count 0.
	/// </summary>
	private InventoryListResponsePacket.Bag? m_AttachSelectItem;

	private int m_AttachItemCount;

	private string m_QuoteText = string.Empty;

	/// <summary>
	/// Re-entry guard for clicks; set in OnChildClick and cleared by dialog callbacks, by the
	/// default switch case, or by OnEnable when a hidden window is shown again.
	/// </summary>
	private bool m_isClickUpdate;

	private readonly string NON_SELECT_SPRITE = "windowFrame";

	private Action<MailMenuWindow.Result> m_Result;

	private MailInfo? m_MailInfo;

	/// <summary>
	/// Attachment count cap; the field value is only used until Start replaces it from constants
	/// plus course bonuses.
	/// </summary>
	private int m_MailAttachMaxCount = 10;

	private bool m_IsNotAttach;

	private UIFocusableComponent m_FocusCom;

	private bool m_IsGetCourseInfo;

	/// <summary>
	/// Total weight allowed for the attachment (item weight times count); replaced in Awake from
	/// constants, with 900 as the fallback.
	/// </summary>
	private int m_AttachWeightMax = 900;

	protected ItemBarCommonParts CommonParts;

	/// <summary>
	/// Both factories call SetInfo right after instantiation, so it runs after Awake, which has set
	/// the default address text, and before Start on the next frame, so reply values overwrite the
	/// defaults.
	/// </summary>
	public static MailMakeWindow Create(Action<MailMenuWindow.Result> res, string quote_text, string subject = "")
	{
		MailMakeWindow window = CommonApiBase.CreateUi("UI Root (2D)", "ui/MailWindow/MailMakeWindow").GetComponent<MailMakeWindow>();
		window.SetInfo(res, quote_text, subject);
		return window;
	}

	public static MailMakeWindow Create(Action<MailMenuWindow.Result> res, MailInfo? reply_mail)
	{
		MailMakeWindow window = CommonApiBase.CreateUi("UI Root (2D)", "ui/MailWindow/MailMakeWindow").GetComponent<MailMakeWindow>();
		window.SetInfo(res, reply_mail);
		return window;
	}

	protected override void Awake()
	{
		base.Awake();
		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.MailWindow_001);
		m_TransmissionButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.MailWindow_002);
		m_MessageResetButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.MailWindow_003);
		m_ConserveButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.MailWindow_004);
		m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.MailWindow_027);
		m_AddressTextLabel.text = StringTable.GetStringTable(StringTable.TableData.MailWindow_005);
		m_SubjectTextLabel.text = StringTable.GetStringTable(StringTable.TableData.MailWindow_006);
		m_AttachTextLabel.text = StringTable.GetStringTable(StringTable.TableData.MailWindow_036);
		m_AddressLabel.text = StringTable.GetStringTable(StringTable.TableData.MailWindow_030);
		m_SubjectInput.m_placeholderText = StringTable.GetStringTable(StringTable.TableData.MailWindow_009);
		m_MessageInput.m_placeholderText = StringTable.GetStringTable(StringTable.TableData.MailWindow_012);
		// A missing constant falls back to 900; a present but non-numeric value makes int.Parse
		// throw.
		ConstElement constElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.MAIL_ATTACH_WEIGHT_MAX);
		if (constElement != null)
		{
			m_AttachWeightMax = int.Parse(constElement.value[0]);
		}
		else
		{
			m_AttachWeightMax = 900;
		}
		// In blocked languages the attachment row is hidden, so no item can be picked in them.
		if (GameConstants.CheckMailTradeBlockLang(StringTable.languageType))
		{
			m_AttachTextLabel.gameObject.SetActive(false);
			m_AttachItemObj.SetActive(false);
		}
		CommonParts.GetRankIcon(m_RankRoot, m_SlashLabel);
		SetFocus();
	}

	private IEnumerator Start()
	{
		m_SubjectInput.defaultText = string.Empty;
		m_MessageInput.defaultText = string.Empty;
		// Players below level 10 get the locked attachment state; the flag must be set before
		// AttachItemUpdate so the lock is drawn.
		if (PlayerController.inst.playerStatus.level < 10)
		{
			m_IsNotAttach = true;
		}
		AttachItemUpdate();
		CommonUtilBase.CreateConnectDialog();
		ConstElement ele = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.MAIL_ATTACH_MAX);
		if (ele != null)
		{
			m_MailAttachMaxCount = int.Parse(ele.value[0]);
		}
		else
		{
			m_MailAttachMaxCount = 10;
		}
		// Course info is fetched only once per window instance, and the empty callback ignores the
		// result of the fetch itself.
		if (!m_IsGetCourseInfo)
		{
			yield return GameSystem.inst.StartCoroutine(MyPageCourseInfo.UpdateCourseInfo(delegate
			{
			}, GameSystem.inst));
			m_IsGetCourseInfo = true;
		}
		int course_type = 0;
		yield return MyPageCourseInfo.GetEnableCourseType_1Day(delegate(int ret)
		{
			course_type = ret;
		}, AccountInfo.inst.user_course_types);
		// The bonus checks are independent ifs, so several can stack: for example a base of 10,
		// plus 5 from a 500 course, plus 3 from the all-course bonus gives 18, if the course type
		// matches both. A missing constant adds nothing.
		if (MyPageCourseInfo.IsCourseType_Normal300_(course_type) || MyPageCourseInfo.IsCourseType_Normal350_(course_type))
		{
			ConstElement constElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.MAIL_APPEND_ADD_NUM_COURSE_300);
			if (constElement != null)
			{
				m_MailAttachMaxCount += int.Parse(constElement.value[0]);
			}
		}
		if (MyPageCourseInfo.IsCourseType_Normal500_(course_type))
		{
			ConstElement constElement2 = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.MAIL_APPEND_ADD_NUM_COURSE_500);
			if (constElement2 != null)
			{
				m_MailAttachMaxCount += int.Parse(constElement2.value[0]);
			}
		}
		if (MyPageCourseInfo.IsCourseType_Normal700_(course_type))
		{
			ConstElement constElement3 = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.MAIL_APPEND_ADD_NUM_COURSE_700);
			if (constElement3 != null)
			{
				m_MailAttachMaxCount += int.Parse(constElement3.value[0]);
			}
		}
		if (MyPageCourseInfo.IsCouseType_All_(course_type))
		{
			ConstElement constElement4 = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.MAIL_APPEND_ADD_NUM_COURSE_ALL);
			if (constElement4 != null)
			{
				m_MailAttachMaxCount += int.Parse(constElement4.value[0]);
			}
		}
		CommonUtilBase.DeleteConnectDialog();
	}

	/// <summary>
	/// Prefixes every line with "&gt;" and starts the quote on a new line: "hi\nyo" becomes
	/// "\n&gt;hi\n&gt;yo". Empty input returns empty.
	/// </summary>
	public static string ReplyTextSetting(string in_text)
	{
		if (in_text.Length <= 0 || in_text == string.Empty)
		{
			return string.Empty;
		}
		string arg = ">" + in_text;
		return "\n" + arg.Replace("\n", "\n>");
	}

	private void SetInfo(Action<MailMenuWindow.Result> res, string quote_text, string subject)
	{
		m_QuoteText = quote_text;
		m_Result = res;
		m_MailInfo = null;
		m_MessageInput.text = m_QuoteText;
		m_SubjectInput.text = subject;
	}

	/// <summary>
	/// A null reply_mail leaves every field at its default. BLACK_COAT mails, such as saved drafts
	/// and failed mails, reload subject and body unquoted and keep the address editable. Other
	/// groups quote the body, lock the recipient by disabling its collider and greying its sprite.
	/// </summary>
	private void SetInfo(Action<MailMenuWindow.Result> res, MailInfo? reply_mail)
	{
		m_Result = res;
		m_MailInfo = reply_mail;
		if (m_MailInfo.HasValue)
		{
			if (m_MailInfo.Value.group != MailGroup.BLACK_COAT)
			{
				m_QuoteText = m_MailInfo.Value.messsage;
				m_SendPlayerNo = m_MailInfo.Value.player_no;
				m_AddressLabel.text = m_MailInfo.Value.player_name;
				m_AddressObj.GetComponent<Collider>().enabled = false;
				m_AddressBack.spriteName = NON_SELECT_SPRITE;
				m_SubjectInput.text = m_MailInfo.Value.title;
				m_MessageInput.text = ReplyTextSetting(m_QuoteText);
			}
			else
			{
				m_QuoteText = m_MailInfo.Value.messsage;
				m_SubjectInput.text = m_MailInfo.Value.title;
				m_MessageInput.text = m_QuoteText;
			}
		}
	}

	private IEnumerator TransmissionExec()
	{
		// The label check covers the case where a player number is set but the name was cleared.
		if (m_SendPlayerNo == 0 || m_AddressLabel.text == string.Empty)
		{
			OkWindowExec.Create(delegate (bool res)
			{
				m_isClickUpdate = false;
			}, StringTable.GetStringTable(StringTable.TableData.MailWindow_011), StringTable.GetStringTable(StringTable.TableData.MailWindow_016));
		}
		else
		{
			if (m_AttachSelectItem.HasValue)
			{
				ItemElement ele2 = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_AttachSelectItem.Value.itemNo);
				// The check is strict: weight 100 with count 9 gives 900 and passes a cap of 900,
				// while count 10 gives 1000 and is blocked.
				if (ele2.weight * m_AttachItemCount > m_AttachWeightMax)
				{
					OkWindowExec.Create(delegate (bool res)
					{
						m_isClickUpdate = false;
					}, StringTable.GetStringTable(StringTable.TableData.MailWindow_011), string.Format(StringTable.GetStringTable(StringTable.TableData.MailWindow_028), m_AttachWeightMax));
					yield break;
				}
			}
			// m_isClickUpdate is cleared when the confirm dialog closes, so the send coroutine
			// started on "yes" runs without the click guard.
			YesNoExec.Create(delegate (bool res)
			{
				m_isClickUpdate = false;
				if (res)
				{
					StartCoroutine(TransmissionTask());
				}
			}, StringTable.GetStringTable(StringTable.TableData.MailWindow_002), StringTable.GetStringTable(StringTable.TableData.MailWindow_008));
		}
	}

	private IEnumerator TransmissionTask()
	{
		CommonUtilBase.CreateConnectDialog();
		string subject = m_SubjectInput.text;
		// An empty subject is replaced with a default string before posting; the input field
		// itself is left empty.
		if (subject == string.Empty)
		{
			subject = StringTable.GetStringTable(StringTable.TableData.MailWindow_017);
		}
		ServerApiResult s_res = ServerApiResult.NONE;
		long attach_uid = 0L;
		int attach_num = 0;
		if (m_AttachSelectItem.HasValue)
		{
			attach_uid = m_AttachSelectItem.Value.itemUniqueNo;
			attach_num = m_AttachItemCount;
		}
		yield return CommonApi.MailPostStart(delegate (ServerApiResult dst)
		{
			s_res = dst;
		}, MailGroup.PLAYER, m_SendPlayerNo, subject, m_MessageInput.text, attach_uid, attach_num);
		// After MT_ITEM_MASTER_DELETE the attached item was consumed, so a shortcut pointing at
		// its unique number is refreshed before the connect dialog closes.
		if (s_res == ServerApiResult.MT_ITEM_MASTER_DELETE && attach_uid > 0 && ShortCutManager.m_inst.myCharaShortcut.IsShortCut(attach_uid))
		{
			yield return ShortCutManager.m_inst.ItemShortCutUpdate(attach_uid);
		}
		CommonUtilBase.DeleteConnectDialog();
		// MT_ITEM_MASTER_DELETE is the only result that does not store the text as a failed mail.
		// If the mail being sent was itself a failed mail, that stored copy is deleted; otherwise
		// quest target info is refreshed.
		if (s_res == ServerApiResult.MT_ITEM_MASTER_DELETE)
		{
			if (m_MailInfo.HasValue)
			{
				if (m_MailInfo.Value.group == MailGroup.BLACK_COAT && m_MailInfo.Value.is_failed)
				{
					MailMenuWindow.DeleteConserveMail(MailMenuWindow.ConserveType.Failed, (int)m_MailInfo.Value.mail_no);
				}
				else
				{
					CommonUtilBase.StartCoroutine(SceneManager.questProgressManager.UpdateTargetInfo(null, null));
				}
			}
			else
			{
				CommonUtilBase.StartCoroutine(SceneManager.questProgressManager.UpdateTargetInfo(null, null));
			}
			OkWindowExec.Create(delegate
			{
				m_Result(MailMenuWindow.Result.Close);
				UnityEngine.Object.Destroy(base.gameObject);
			}, StringTable.GetStringTable(StringTable.TableData.MailWindow_013), StringTable.GetStringTable(StringTable.TableData.MailWindow_014));
		}
		else if (s_res == ServerApiResult.MT_SIGN_IN_OUT_LIMIT)
		{
			MailMenuWindow.SetConserveMail(MailMenuWindow.ConserveType.Failed, m_SubjectInput.text, m_MessageInput.text, MailGroup.BLACK_COAT, true);
			OkWindowExec.Create(delegate
			{
				m_Result(MailMenuWindow.Result.Close);
				UnityEngine.Object.Destroy(base.gameObject);
			}, StringTable.GetStringTable(StringTable.TableData.MailWindow_011), StringTable.GetStringTable(StringTable.TableData.MailWindow_029));
		}
		else
		{
			MailMenuWindow.SetConserveMail(MailMenuWindow.ConserveType.Failed, m_SubjectInput.text, m_MessageInput.text, MailGroup.BLACK_COAT, false);
			OkWindowExec.Create(delegate
			{
				m_Result(MailMenuWindow.Result.Close);
				UnityEngine.Object.Destroy(base.gameObject);
			}, StringTable.GetStringTable(StringTable.TableData.MailWindow_011), StringTable.GetStringTable(StringTable.TableData.MailWindow_021));
		}
		// The window is hidden while the result dialog is shown; that dialog's callback reports
		// Close and destroys the window.
		base.gameObject.SetActive(false);
	}

	private IEnumerator ConserveExec()
	{
		YesNoExec.Create(delegate (bool res)
		{
			m_isClickUpdate = false;
			if (res)
			{
				// SetConserveMail returns whether the draft was stored; either way the window
				// hides during the notice and reappears on OK, and OnEnable then clears the click
				// guard.
				if (MailMenuWindow.SetConserveMail(MailMenuWindow.ConserveType.Conserve, m_SubjectInput.text, m_MessageInput.text, MailGroup.BLACK_COAT, true))
				{
					OkWindowExec.Create(delegate
					{
						base.gameObject.SetActive(true);
					}, StringTable.GetStringTable(StringTable.TableData.MailWindow_023), StringTable.GetStringTable(StringTable.TableData.MailWindow_024));
				}
				else
				{
					OkWindowExec.Create(delegate
					{
						base.gameObject.SetActive(true);
					}, StringTable.GetStringTable(StringTable.TableData.MailWindow_031), StringTable.GetStringTable(StringTable.TableData.MailWindow_032));
				}
				base.gameObject.SetActive(false);
			}
		}, StringTable.GetStringTable(StringTable.TableData.MailWindow_004), StringTable.GetStringTable(StringTable.TableData.MailWindow_022));
		yield break;
	}

	private IEnumerator MessageResetExec()
	{
		YesNoExec.Create(delegate (bool res)
		{
			m_isClickUpdate = false;
			if (res)
			{
				m_MessageInput.text = string.Empty;
			}
		}, StringTable.GetStringTable(StringTable.TableData.MailWindow_003), StringTable.GetStringTable(StringTable.TableData.MailWindow_019));
		yield break;
	}

	private IEnumerator AddressSelectExec()
	{
		// The current recipient is passed in so the picker can preselect it. Cancelling or
		// returning no friend keeps the old recipient.
		MailAddressSelectWindow.Create(delegate (bool res, FriendInfo? info)
		{
			m_isClickUpdate = false;
			base.gameObject.SetActive(true);
			if (res && info.HasValue)
			{
				m_SendPlayerNo = info.Value.inCharaNo;
				m_AddressLabel.text = info.Value.inCharaName;
			}
		}, m_SendPlayerNo);
		base.gameObject.SetActive(false);
		yield break;
	}

	/// <summary>
	/// The current selection is passed in; only an OK result replaces the item and count, and a
	/// null selectItem clears the attachment.
	/// </summary>
	private void CreateItemAttachWindow()
	{
		AttachItemSelectBagWindow.Create(delegate (GameConstants.WindowResult res, InventoryListResponsePacket.Bag? selectItem, int count)
		{
			base.gameObject.SetActive(true);
			if (res == GameConstants.WindowResult.OK)
			{
				m_AttachSelectItem = selectItem;
				m_AttachItemCount = count;
				AttachItemUpdate();
			}
		}, m_AttachSelectItem);
	}

	private IEnumerator AttachItemSelectExec()
	{
		CreateItemAttachWindow();
		// The click guard is not cleared here; showing the window again from the picker callback
		// runs OnEnable, which clears it.
		base.gameObject.SetActive(false);
		yield break;
	}

	/// <summary>
	/// Reports Back rather than Close to the caller, the same result as the back key.
	/// </summary>
	private IEnumerator Close()
	{
		m_Result(MailMenuWindow.Result.Back);
		UnityEngine.Object.Destroy(base.gameObject);
		yield break;
	}

	/// <summary>
	/// Draws one of three states: the selected item as "name x count" with its icon, the
	/// level-locked notice in red with the label moved and the row made unclickable, or an empty
	/// prompt. A selected item missing from item data leaves the previous visuals unchanged.
	/// </summary>
	private void AttachItemUpdate()
	{
		if (m_AttachSelectItem.HasValue)
		{
			ItemElement ele = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_AttachSelectItem.Value.itemNo);
			if (ele != null)
			{
				m_AttachItemNameLabel.text = ele.jpName + "x" + m_AttachItemCount;
				AtlasResources.inst.SetItemSpriteAtlas(m_AttachItemTexture, ele.iconPath);
				m_AttachFrameTexture.atlas = m_AttachItemTexture.atlas;
				// The frame sprite shows only for item kinds 6 and 7 and shares the icon's atlas.
				m_AttachFrameTexture.enabled = ((ele.itemKind == 6 || ele.itemKind == 7) ? true : false);
				CommonParts.SetInfoEx(m_AttachSelectItem.Value);
			}
		}
		else if (m_IsNotAttach)
		{
			Vector3 localPosition = m_AttachItemNameLabel.transform.localPosition;
			m_AttachItemNameLabel.transform.localPosition = new Vector3(localPosition.x, -15f, localPosition.z);
			m_AttachItemNameLabel.text = StringTable.GetStringTable(StringTable.TableData.MailWindow_035);
			m_AttachItemNameLabel.color = Color.red;
			m_AttachItemTexture.atlas = AtlasResources.inst.item_atlas1;
			m_AttachItemTexture.spriteName = "skill";
			m_AttachFrameTexture.enabled = false;
			CommonParts.Reset();
			m_AttachItemObj.GetComponent<Collider>().enabled = false;
		}
		else
		{
			m_AttachItemNameLabel.text = StringTable.GetStringTable(StringTable.TableData.MailWindow_026);
			m_AttachItemTexture.atlas = AtlasResources.inst.item_atlas1;
			m_AttachItemTexture.spriteName = "skill";
			m_AttachFrameTexture.enabled = false;
			CommonParts.Reset();
		}
	}

	/// <summary>
	/// Walks text elements (grapheme clusters) instead of chars, so a character outside the Basic
	/// Multilingual Plane, sent as a surrogate pair, becomes a single "?": "a😀b" becomes "a?b".
	/// Empty input is returned as is.
	/// </summary>
	public static string ReplaceInvalidChars(string text)
	{
		if (text.Length <= 0)
		{
			return text;
		}
		string invalidChar = "?";
		StringBuilder stringBuilder = new StringBuilder();
		TextElementEnumerator textElementEnumerator = StringInfo.GetTextElementEnumerator(text);
		while (textElementEnumerator.MoveNext())
		{
			string textElement = textElementEnumerator.GetTextElement();
			if (char.IsSurrogate(textElement[0]))
			{
				stringBuilder.Append(invalidChar);
			}
			else
			{
				stringBuilder.Append(textElement);
			}
		}
		return stringBuilder.ToString();
	}

	public override void OnChildClick(GameObject component)
	{
		// Clicks that arrive while a task is running are dropped.
		if (!m_isClickUpdate)
		{
			m_isClickUpdate = true;
			StartCoroutine(OnChildTask(component));
		}
	}

	private IEnumerator OnChildTask(GameObject component)
	{
		switch (component.name)
		{
		case "AddressInput":
			yield return AddressSelectExec();
			break;
		case "AttachItem":
			yield return AttachItemSelectExec();
			break;
		case "TransmissionButton":
			yield return TransmissionExec();
			break;
		case "MessageResetButton":
			yield return MessageResetExec();
			break;
		case "ConserveButton":
			yield return ConserveExec();
			break;
		case "CloseButton":
			yield return Close();
			break;
		// Unknown names clear the guard at once, or every later click would be ignored.
		default:
			m_isClickUpdate = false;
			break;
		}
	}

	/// <summary>
	/// Hiding and reshowing the window counts as the end of a pending task, so clicks are allowed
	/// again.
	/// </summary>
	private void OnEnable()
	{
		m_isClickUpdate = false;
	}

	/// <summary>
	/// On submit, both fields pass through the NG-word filter and then invalid-character
	/// replacement. The body uses this class's version, the subject the one in CommonUtilBase.
	/// </summary>
	public override void OnChildSubmit(GameObject component)
	{
		switch (component.name)
		{
		case "MessageInput":
			m_MessageInput.text = ReplaceInvalidChars(GlobalResources.GLOBAL_RESOURCES.wordNGChatData.changeString(m_MessageInput.text));
			break;
		case "SubjectInput":
			m_SubjectInput.text = CommonUtilBase.ReplaceInvalidChars(GlobalResources.GLOBAL_RESOURCES.wordNGChatData.changeString(m_SubjectInput.text));
			break;
		}
	}

	public override void OnBackKey()
	{
		// The back key is ignored while an overlay panel such as a dialog is open, so it cannot
		// destroy the window under a dialog.
		if (!OverlayUiPanelControl.isExist)
		{
			m_Result(MailMenuWindow.Result.Back);
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.LIST, base.gameObject);
		// Submitting on the drag area sends focus and an OnClick to the message input so it can be
		// typed into.
		m_FocusCom.onSubmitKeyAction = delegate(GameObject obj)
		{
			if (obj.name == "DragCol")
			{
				m_MessageInput.selected = true;
				m_MessageInput.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			}
		};
		// Cancel moves focus to the close button and does not close the window.
		m_FocusCom.onCancelKeyAction = delegate
		{
			m_FocusCom.SelectObject(m_CloseButtonLabel.transform.parent.gameObject, false);
		};
	}

	/// <summary>
	/// List order is the focus navigation order: address, subject, attachment, description-panel
	/// controls, then the four buttons. Each button entry is the label's parent object.
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		list.Add(m_AddressObj);
		list.Add(m_SubjectInput.gameObject);
		list.Add(m_AttachItemObj);
		list.AddRange(m_DescPanel.GetFocusObjList());
		list.Add(m_TransmissionButtonLabel.transform.parent.gameObject);
		list.Add(m_MessageResetButtonLabel.transform.parent.gameObject);
		list.Add(m_ConserveButtonLabel.transform.parent.gameObject);
		list.Add(m_CloseButtonLabel.transform.parent.gameObject);
		return list;
	}
}
