/*
 * Friend mail view that carries an attached item, built on FriendMailWindow. AttachCreate builds
 * the prefab and runs SetInfo, which turns the delete button off and looks up the attached item to
 * fill in its name, icon, frame and rank parts. OnClickTask routes clicks by button name. Claiming
 * asks for confirmation, asks the server to move the item to the bag or to storage, shows the
 * outcome, then sends Update to the menu callback and destroys the window. The address button
 * opens the sender's profile for reporting and hides this window until that detail window closes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FriendAttachMailWindow : FriendMailWindow
{
	[SerializeField]
	private UILabel m_ReceiptButtonLabel;
	[SerializeField]
	private UILabel m_AttachTextLabel;
	[SerializeField]
	private UILabel m_AttachItemNameLabel;
	[SerializeField]
	private UISprite m_AttachItemTexture;
	[SerializeField]
	private UISprite m_AttachFrameTexture;
	[SerializeField]
	private UIGrid m_RankRoot;
	private ItemElement m_Element;
	/// <summary>
	/// Used by Awake for the rank icons and by AttachItemSet for the item details.
	/// </summary>
	protected ItemBarCommonParts CommonParts;

	public static FriendAttachMailWindow AttachCreate(
		System.Action<MailMenuWindow.Result> res, MailInfo info,
		int protectingCount)
	{
		var ui = CommonApiBase.CreateUi(
			"UI Root (2D)",
			"ui/MailWindow/FriendAttachMailWindow");
		var result = ui.GetComponent<FriendAttachMailWindow>();
		result.SetInfo(res, info, MailMode.Friend, protectingCount);
		return result;
	}

	protected override void Awake()
	{
		base.Awake();
		m_ReceiptButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.bmp_difstring_2571);
		m_AttachTextLabel.text = StringTable.GetStringTable(StringTable.TableData.bmp_difstring_2570);
		CommonParts.GetRankIcon(m_RankRoot);
	}

	protected override void SetInfo(System.Action<MailMenuWindow.Result> res,
		MailInfo info, MailMode mode, int protectingCount)
	{
		base.SetInfo(res, info, mode, protectingCount);
		DeleteButtonOffMode();
		// Runs after the base SetInfo call, since AttachItemSet reads m_MailInfo.
		AttachItemSet();
	}

	private void AttachItemSet()
	{
		m_Element = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_MailInfo.appended_item_no);
		// An item number missing from the table leaves m_Element null and the attachment display
		// unset.
		if (m_Element == null)
		{
			return;
		}

		// The name is followed by x and the count, e.g. a count of 3 appends x3.
		m_AttachItemNameLabel.text = m_Element.jpName + "x"
			+ m_MailInfo.appended_item_count;
		AtlasResources.inst.SetItemSpriteAtlas(
			m_AttachItemTexture,
			m_Element.iconPath);
		// The frame shares the icon's atlas, so the frame sprite names below are looked up in that
		// atlas.
		m_AttachFrameTexture.atlas = m_AttachItemTexture.atlas;
		// Item kinds 6 and 7 get the blue frame; all other kinds get the plain one.
		if (m_Element.itemKind == 6 || m_Element.itemKind == 7)
		{
			m_AttachFrameTexture.spriteName = "waku_blue";
		}
		else
		{
			m_AttachFrameTexture.spriteName = "waku";
		}
		CommonParts.SetInfo(m_Element);
	}

	private IEnumerator ReceiptExec()
	{
		// Total weight is item weight times count. When it reaches the player's max weight, e.g.
		// weight 5 times 20 = 100 against a max of 100, the prompt uses another message and claims
		// into storage.
		if (m_Element.weight * m_MailInfo.appended_item_count >=
		    PlayerController.inst.playerStatus.maxWeight)
		{
			YesNoExec.Create(
				(res) =>
				{
					// Either answer clears the click flag; only yes starts the claim.
					m_isClickUpdate = false;
					if (res)
					{
						StartCoroutine(
							ReceiptTask(to_garage: true));
					}
				},
				StringTable.GetStringTable(StringTable.TableData.bmp_difstring_2572),
				StringTable.GetStringTable(StringTable.TableData.bmp_difstring_2525));
		}
		else
		{
			YesNoExec.Create(
				(res) =>
				{
					m_isClickUpdate = false;
					if (res)
					{
						StartCoroutine(
							ReceiptTask(to_garage: false));
					}
				},
				StringTable.GetStringTable(StringTable.TableData.bmp_difstring_2572),
				StringTable.GetStringTable(StringTable.TableData.bmp_difstring_2573));
		}
		yield break;
	}

	private IEnumerator ReceiptTask(bool to_garage)
	{
		CommonUtilBase.CreateConnectDialog();
		// Starts as ERROR, so a callback that never runs counts as a failure.
		var s_res = ServerApiResult.ERROR;
		yield return CommonApi.MailGainItemStart((res) =>
			{
				s_res = res;
			},
			m_MailInfo.group, m_MailInfo.mail_no, to_garage: to_garage);
		// The shortcut is refreshed only on success and only for kind 1 items flagged isShortCut,
		// before the dialog closes.
		if (s_res == ServerApiResult.SUCCESS &&
		    m_Element.itemKind == 1 &&
		    m_Element.isShortCut == 1)
		{
			yield return ShortCutManager.m_inst.ItemShortCutUpdate(
					m_Element.itemNo);
		}
		CommonUtilBase.DeleteConnectDialog();
		// The window is hidden while the result box is up; every outcome's OK reports Update and
		// destroys it.
		CommonUtilBase.SetActiveRecursively(gameObject, false);
		if (s_res == ServerApiResult.SUCCESS)
		{
			// Quest item tracking is told only about items claimed into the bag.
			if (!to_garage)
			{
				SceneManager.questProgressManager.SetTargetItemInfo(
					m_Element.itemNo,
					m_MailInfo.appended_item_count);
			}
			OkWindowExec.Create(
				(res) =>
				{
					m_Result(MailMenuWindow.Result.Update);
					Destroy(gameObject);
				},
				StringTable.GetStringTable(StringTable.TableData.bmp_difstring_2574),
				StringTable.GetStringTable(StringTable.TableData.bmp_difstring_2575));
		}
		else if (s_res == ServerApiResult.FULL_STACK ||
				s_res == ServerApiResult.BAG_IS_EXCEEDED||
				s_res == ServerApiResult.BAG_RECEIVE_OVER||
				s_res == ServerApiResult.FRIEND_MAX_LIMIT_OVER)
		{
			// Capacity failures get a message chosen by destination; any other failure gets the
			// general message below.
			string message = to_garage ?
			    StringTable.GetStringTable(StringTable.TableData.bmp_difstring_2581):
			    StringTable.GetStringTable(StringTable.TableData.bmp_difstring_2577);
			OkWindowExec.Create(
				(res) =>
				{
					m_Result(MailMenuWindow.Result.Update);
					Destroy(gameObject);
				},
				StringTable.GetStringTable(StringTable.TableData.bmp_difstring_2576),
				message);
		}
		else
		{
			OkWindowExec.Create(
				(res) =>
				{
					m_Result(MailMenuWindow.Result.Update);
					Destroy(gameObject);
				},
				StringTable.GetStringTable(StringTable.TableData.bmp_difstring_2576),
				StringTable.GetStringTable(StringTable.TableData.bmp_difstring_2578));
		}
		yield return null;
	}

	protected IEnumerator ProfileExec()
	{
		// Filled only inside the profile callback, including the sender's name and number.
		BlackListSearchWindow.OPCInfo player = default(BlackListSearchWindow.OPCInfo);

		yield return CommonApi.GetCharacterProfileStart (
				(prof) =>
				{
					player.name = m_MailInfo.player_name;
					player.playerNo = m_MailInfo.player_no;
					player.jobNo = prof.job_no;
					player.level = prof.level;
				},
		m_MailInfo.player_no);

		// An empty mail body is passed to the report as a single space.
		var reportMessage = string.IsNullOrEmpty(m_MailInfo.messsage) ? " " : m_MailInfo.messsage;
		var detailWindow  = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/BlackList/BlackListDetailWindow").GetComponent<BlackListDetailWindow>();
		detailWindow.Player = player;


		// One callback builds a BlackListManager from resources and opens a report on the sender.
		// The other re-shows this window, re-enables clicks and destroys the detail window.
		StartCoroutine (detailWindow.Init (
				(window) =>
				{
					var BlackListManagerPrefab = (GameObject)Instantiate (Resources.Load ("ui/BlackList/BlackListManager") );
					var BlackListManager       = BlackListManagerPrefab.GetComponent<BlackListManager>();
					BlackListManager.OpenReport(m_MailInfo.player_no, reportMessage, m_MailInfo.player_name, window);
				},
				(window) =>
				{
					gameObject.SetActive(true);
					m_isClickUpdate = false;
					Destroy(window);
				}
			)
		);

		// Hidden after Init starts; OnEnable resets the click flag when the window is shown again.
		gameObject.SetActive(false);
	}


	protected override IEnumerator OnClickTask(GameObject component)
	{
		switch (component.name)
		{
			case "AddressButton":
				yield return ProfileExec();
				break;
			case "ReceiptButton":
				yield return ReceiptExec();
				break;
			case "ReplyButton":
				yield return ReplyExec();
				break;
			case "ProtectionButton":
				yield return ProtectExec();
				break;
			case "DeleteButton":
				yield return DeleteExec();
				break;
			case "CloseButton":
				yield return Close();
				break;
			default:
				// Unmatched button names clear the flag here so clicks are not left blocked.
				m_isClickUpdate = false;
				break;
		}
		yield return null;
	}

	void OnEnable()
	{
		// Runs each time the window becomes active, including when the profile flow re-shows it.
		m_isClickUpdate = false;
	}

	protected override List<GameObject> GetFocusObjList()
	{
		// Objects are added in screen order: address, claim, description, reply, protect, delete,
		// close.
		var list = new List<GameObject>();
		list.Add(m_AddressButton);
		list.Add(m_ReceiptButtonLabel.transform.parent.gameObject);
		list.AddRange(m_DescPanel.GetFocusObjList());
		list.Add(m_ReplyButtonObj);
		list.Add(m_ProtectionButtonObj);
		list.Add(m_DeleteButtontObj);
		list.Add(m_CloseButtonLabel.transform.parent.gameObject);
		return list;
	}
}
