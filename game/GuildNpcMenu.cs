/*
 * A guild NPC menu panel. At start it hides itself, fetches the player's guild data from the
 * server, and enables or greys out buttons by membership, leadership and guild level before
 * showing itself. Clicks go through OnChildClick, which is guarded by m_isProcessing, to
 * OnClickTask, which picks an action from the clicked object's name. Each sub-window hides this
 * panel. When the sub-window returns, the panel calls WindowDisp to show itself again, or, on a
 * Close result, destroys itself and restores the main UI.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuildNpcMenu : UiPanelControl
{
	/// <summary>
	/// Each Back/Label pair is tinted between ON_BUTTON_COLOR and OFF_BUTTON_COLOR, and its
	/// collider is toggled with it, so a disabled button looks grey and ignores clicks.
	/// </summary>
	[SerializeField] private GameObject CreateButton;
	[SerializeField] private UISlicedSprite CreateBack;
	[SerializeField] private UILabel CreateLabel;
	[SerializeField] private UISlicedSprite PointGetBack;
	[SerializeField] private UILabel PointGetLabel;
	[SerializeField] private GameObject m_helpBookButton = null;
	[SerializeField] private GameObject m_guildStyleButton = null;
	[SerializeField] private UISlicedSprite m_guildStyleBack = null;
	[SerializeField] private UILabel m_guildStyleLabel = null;
	[SerializeField] private GameObject m_guildRoomButton = null;
	[SerializeField] private UISlicedSprite m_guildRoomBack = null;
	[SerializeField] private UILabel m_guildRoomLabel = null;

	/// <summary>
	/// Set by GuildBelongCheck. Any value above zero counts as belonging to a guild, so the default
	/// 0 means not in a guild.
	/// </summary>
	int leaderNo;
	int m_guildLv;
	bool m_isLeader;
	bool m_isSubLeader;
	string m_guildName;
	/// <summary>
	/// Chooses between the guild creation flow and the breakup flow in GuildCreateTask.
	/// </summary>
	public bool m_belongFlag = false;
	/// <summary>
	/// Cleared while a point-get shop window is open, so OnBackKey ignores the back key until that
	/// window is destroyed.
	/// </summary>
	public bool m_enableBack = true;
	public GuildPointGetBag guildPointGetBag;
	public GuildPointGetDetail guildPointGetDetail;

	/// <summary>
	/// True while OnClickTask runs, so extra clicks are dropped. WindowDisp also resets it.
	/// </summary>
	bool m_isProcessing;

	HelpBookElement m_helpBookElement = null;
	/// <summary>
	/// Awake writes indices 0 to 5, so the inspector must assign at least six labels.
	/// </summary>
	[SerializeField] private UILabel[] WordingLabels;
	private readonly Color32 OFF_BUTTON_COLOR = new Color32(141, 141, 141, 255);
	private readonly Color32 ON_BUTTON_COLOR = new Color32(255, 255, 255, 255);

	#region framework functions
	protected override void Awake()
	{
		base.Awake ();

		WordingLabels[0].text = StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_WORDING748);
		WordingLabels[1].text = StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_WORDING749);
		WordingLabels[2].text = StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_WORDING751);
		WordingLabels[3].text = StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_WORDING752);
		WordingLabels[4].text = StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_WORDING758);
		WordingLabels[5].text = StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_WORDING759);

		SetHelpBookElement();

		SetFocus();
	}

	void SetHelpBookElement()
	{
		// A help book is loaded only when an invite entry exists for GUILD_NPC and is enabled.
		// Otherwise the help button is hidden.
		var invite = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.GUILD_NPC);
		if (invite != null)
		{
			if (invite.Value.isEnable)
			{
				m_helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(invite.Value.help_book_id);
			}
		}
		if (m_helpBookElement == null)
		{
			m_helpBookButton.SetActive(false);
		}
	}
	/// <summary>
	/// 起動時
	/// </summary>
	IEnumerator Start()
	{
		// Hides every child until the server reply is in, so buttons never show in the wrong
		// enabled state.
		CommonUtilBase.SetChildActiveRecursively(gameObject, false);
		
		// WindowDisp must run after this check, because it reads m_isLeader, m_isSubLeader and
		// m_guildLv, which the check fills in.
		yield return GuildBelongCheck();

		WindowDisp ();
		
	}

	void ChangeGuildStyleButton(bool _b)
	{
		if (_b)
		{
			m_guildStyleButton.GetComponent<Collider>().enabled = true;
			m_guildStyleBack.color = ON_BUTTON_COLOR;
			m_guildStyleLabel.color = ON_BUTTON_COLOR;
		}
		else
		{
			m_guildStyleButton.GetComponent<Collider>().enabled = false;
			m_guildStyleBack.color = OFF_BUTTON_COLOR;
			m_guildStyleLabel.color = OFF_BUTTON_COLOR;
		}
	}

	IEnumerator GuildBelongCheck()
	{
		// The connect dialog covers the request and is removed at the end of this method.
		CommonUtilBase.CreateConnectDialog();
		GuildMemberInfo[] m_members = null;
		yield return CommonApi.GetGuildInfoStart((info , member) => 
		{
			leaderNo = info.leader_no;
			m_guildLv = info.lv;
			m_guildName = info.name;
			m_members = member;
		}, 0, true);
		
		// 所属してる
		if (leaderNo > 0)
		{
			CreateLabel.text = StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_WORDING750);

			// 自分がリーダー以外
			if (leaderNo != PlayerController.inst.fieldPlayer.playerNo)
			{
				CreateButton.GetComponent<Collider>().enabled = false;
				CreateBack.color = OFF_BUTTON_COLOR;
				CreateLabel.color = OFF_BUTTON_COLOR;

				ChangeGuildStyleButton(false);
			}
			
			m_belongFlag = true;

			m_isLeader = (leaderNo == PlayerController.inst.fieldPlayer.playerNo);
			if (m_members != null)
			{
				// Finds the player's own member entry to read the sub-leader flag.
				GuildMemberInfo memberInfo = System.Array.Find (m_members, info => PlayerController.inst.fieldPlayer.playerNo == info.charactor_no);
				m_isSubLeader = (memberInfo.sub_leader_flg == 1);
			}
		}
		// 所属していない
		else
		{
			CreateLabel.text = StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_WORDING749);
			m_belongFlag = false;
			// The point-get button's collider sits on the parent of PointGetBack, not on the
			// sprite itself.
			PointGetBack.transform.parent.GetComponent<Collider>().enabled = false;
			PointGetBack.color = OFF_BUTTON_COLOR;
			PointGetLabel.color = OFF_BUTTON_COLOR;

			// ギルドルームは所属していないの時に触らせない
			m_guildRoomBack.transform.parent.GetComponent<Collider>().enabled = false;
			m_guildRoomBack.color = OFF_BUTTON_COLOR;
			m_guildRoomLabel.color = OFF_BUTTON_COLOR;

			ChangeGuildStyleButton(false);
		}
		CommonUtilBase.DeleteConnectDialog();
	}

	public new void WindowDisp()
	{
		CommonUtilBase.SetActiveRecursively(gameObject, true);
		// Recomputed on every display, which overrides the earlier style-button settings. The
		// button is enabled only for a leader or sub-leader whose guild is level 2 or higher. For
		// example, a leader at level 1 is greyed out and a sub-leader at level 3 is enabled.
		ChangeGuildStyleButton((m_isLeader || m_isSubLeader) && (!(m_guildLv < 2)));
		if (m_helpBookElement == null) {
			m_helpBookButton.SetActive(false);
		}
		m_isProcessing = false;
	}

	// ギルド班
	public IEnumerator GuildCreateTask()
	{
		// Having a value means a guild application result came back. That application is then
		// cancelled, and the cancel callback is ignored.
		bool? last_result = null;
		bool enable = false;

		CommonUtilBase.CreateConnectDialog();
		yield return CommonApi.GetGuildApplicationStart((in_enable, in_no, in_result) => 
		{
			enable = in_enable;
			last_result = in_result;
		});
		if (last_result.HasValue)
		{
			CommonApi.CancelGuildApplicationStart(obj =>
			{
				
			});
		}
		CommonUtilBase.DeleteConnectDialog();
		// When enable is true, the player only gets a notice and then returns to this menu. No
		// create or breakup window opens.
		if (enable)
		{
			CommonUtilBase.SetActiveRecursively(gameObject, false);
			OkWindowExec.Create(res =>
			{
				WindowDisp();
			}, StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_WORDING753), StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_WORDING754) + "\n" + StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_WORDING755));
		}
		else
		{
			CommonUtilBase.SetActiveRecursively(gameObject, false);
			// A non-member gets the creation window and a member gets the breakup window. In both,
			// Close destroys the panel and any other result shows it again.
			if (!m_belongFlag)
			{
				GuildCreateExec.Create(res =>
				{
					if (res == GuildManager.Result.Close)
					{
						UIManager.MainUIVisible = true;
						DestroyImmediate(this.gameObject);
					}
					else
					{
						WindowDisp();
					}
				});
			}
			else
			{
				GuildBreakupExec.Create(res =>
				{
					if (res == GuildManager.Result.Close)
					{
						UIManager.MainUIVisible = true;
						DestroyImmediate(this.gameObject);
					}
					else
					{
						WindowDisp();
					}
				});
			}
		}
	}
	#endregion

	#region override
	public override void OnChildClick( GameObject component )
	{
		if (m_isProcessing)
		{
			return;
		}
		StartCoroutine(OnClickTask(component));
	}
	
	/// <summary>
	/// MENUの子供のオブジェクトがクリックされたとき
	/// </summary>
	private IEnumerator OnClickTask( GameObject component )
	{
		m_isProcessing = true;
		// Chooses by the child GameObject's name, which must match the scene object exactly.
		// Unknown names do nothing.
		switch( component.name )
		{
		case "CreateButton":
			yield return GuildCreateTask();
			break;
		case "PointGetButton":
			CommonUtilBase.SetActiveRecursively(gameObject, false);
			// The selection window takes two callbacks, one for single point-get and one for bulk
			// point-get. It is not awaited, so m_isProcessing is cleared below while the panel
			// stays hidden until the chosen coroutine calls WindowDisp.
			GuildPointGetSelect.Create((IsNoDetailCheck, IsCntCheck, IsNoUpgradeItemCheck, IsNoRareItemCheck) => 
			{
				CommonUtilBase.StartCoroutine(PointGetExec(IsNoDetailCheck, IsCntCheck, IsNoUpgradeItemCheck, IsNoRareItemCheck));
			},
			(IsNoDetailCheck, IsCntCheck, IsNoUpgradeItemCheck, IsNoRareItemCheck) =>
			{
				CommonUtilBase.StartCoroutine(PointBulkGetExec(IsNoDetailCheck, IsCntCheck, IsNoUpgradeItemCheck, IsNoRareItemCheck));
			});
			break;
		case "CloseButton":
			UIManager.MainUIVisible = true;
			DestroyImmediate(this.gameObject);
			break;
		case "StyleSelectButton":
			CommonUtilBase.SetActiveRecursively(gameObject, false);

			// After the message is confirmed, two style windows are created. This panel is not
			// redisplayed here.
			OkWindowExec.Create(_res =>
			{
				CommonApiBase.CreateUi(
					GameConstants.UI_ROOT_PATH, 
					"ui/GuildWindow/GuildStyleMenuWindow"
				);
				CommonApiBase.CreateUi(
					GameConstants.UI_ROOT_PATH, 
					"ui/GuildWindow/GuildStyleDetailWindow"
				);
			}, StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_WORDING963), StringTable.TrimDoubleQuotes(StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_WORDING964)));
			break;
		case "GuildRoomButton":
			yield return GuildRoomExec();
			break;

		case "HelpBookButton":
			OnClickHelpBook();
			break;

		default:
			break;
		}
		m_isProcessing = false;
	}

	/// <summary>
	/// Closes the panel and restores the main UI, unless a point-get shop window has disabled the
	/// back key.
	/// </summary>
	public override void OnBackKey()
	{
		if (!m_enableBack)
		{
			return;
		}
		UIManager.MainUIVisible = true;
		DestroyImmediate(this.gameObject);
	}

	void OnClickHelpBook()
	{
		if (m_helpBookElement == null) {
			return;
		}
		// Only the panel's own object is hidden while help content shows. The callback turns it
		// back on.
		gameObject.SetActive(false);
		var exec = HelpContentExec.Create(_res => {
			gameObject.SetActive(true);
		}, m_helpBookElement);
	}

	void SetFocus()
	{
		// Focus moves vertically in this order: create, style, point-get, room, close and help.
		// The close button is found by its child name.
		List<GameObject> focus_list = new List<GameObject>();
		focus_list.Add (CreateButton.gameObject);
		focus_list.Add (m_guildStyleButton.gameObject);
		focus_list.Add (PointGetLabel.transform.parent.gameObject);
		focus_list.Add (m_guildRoomButton.gameObject);
		focus_list.Add (this.transform.Find("CloseButton").gameObject);
		focus_list.Add (m_helpBookButton.gameObject);
		UIFocusableComponent.CreateAndSetFocus(focus_list.ToArray(), UIFocusableComponent.OperationMode.VERTICAL, gameObject);
	}

	IEnumerator PointGetExec(bool IsNoDetailCheck, bool IsCntCheck, bool IsNoUpgradeItemCheck, bool IsNoRareItemCheck)
	{
		// Creates the shop window and passes on the four filter flags from the selection window.
		Object shopPrefab = Resources.Load("ui/ShopWindow/ShopWindowManager");
		GameObject shopUI = (GameObject)Instantiate(shopPrefab);
		shopUI.name = shopPrefab.name;
		ShopWindowManager shopMane = shopUI.GetComponent<ShopWindowManager>();
		shopMane.IsNoDetailCheck = IsNoDetailCheck;
		shopMane.IsCntCheck = IsCntCheck;
		shopMane.IsNoUpgradeItemCheck = IsNoUpgradeItemCheck;
		shopMane.IsNoRareItemCheck = IsNoRareItemCheck;
		shopMane.SetGuildPointGet();
		m_enableBack = false;
		// Polls every frame. Unity reports a destroyed object as null, so the loop ends when the
		// shop window closes.
		while(shopUI != null){
			yield return null;
		}
		m_enableBack = true;
		// Keeps the main UI hidden, because the menu is shown again on top of it.
		UIManager.MainUIVisible = false;
		WindowDisp();
	}

	IEnumerator PointBulkGetExec(bool IsNoDetailCheck, bool IsCntCheck, bool IsNoUpgradeItemCheck, bool IsNoRareItemCheck)
	{
		Object shopPrefab = Resources.Load("ui/ShopWindow/ShopWindowManager");
		GameObject shopUI = (GameObject)Instantiate(shopPrefab);
		shopUI.name = shopPrefab.name;
		ShopWindowManager shopMane = shopUI.GetComponent<ShopWindowManager>();
		shopMane.IsNoDetailCheck = IsNoDetailCheck;
		shopMane.IsCntCheck = IsCntCheck;
		shopMane.IsNoUpgradeItemCheck = IsNoUpgradeItemCheck;
		shopMane.IsNoRareItemCheck = IsNoRareItemCheck;
		// The only difference from PointGetExec: the shop is set up for bulk point-get.
		shopMane.SetGuildPointBulkGet();
		m_enableBack = false;
		while(shopUI != null){
			yield return null;
		}
		m_enableBack = true;
		UIManager.MainUIVisible = false;
		WindowDisp();
	}

	IEnumerator GuildRoomExec()
	{
		CommonUtilBase.SetActiveRecursively(gameObject, false);
		// If the guild room is open, a yes/no prompt names the guild. Yes destroys the panel and
		// enters the room, and no shows the menu again. Otherwise the room creation window opens.
		if (NetManager.inst.isGuildRoomOpen)
		{
			YesNoExec.Create(result =>
			{
				if (result)
				{
					UIManager.MainUIVisible = true;
					DestroyImmediate(gameObject);
					CommonApi.GuildRoomEntry();
				}
				else
				{
					WindowDisp();
				}
			}, StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_WORDING805), string.Format(StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_WORDING806), m_guildName))
				.SetButtonText(StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_WORDING807), StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_WORDING808));
			// Waits one frame only. The dialog's answer arrives through the callback, not through
			// this coroutine.
			yield return null;
		}
		else
		{
			GuildRoomCreateExec.Create(result =>
			{
				if (result == GuildManager.Result.Close)
				{
					UIManager.MainUIVisible = true;
					DestroyImmediate(gameObject);
				}
				else
				{
					WindowDisp();
				}
			});
			yield return null;
		}
	}

	#endregion

}
