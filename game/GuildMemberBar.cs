/*
 * Drives one row of the guild member list. SetInfo fills the labels from a GuildMemberInfo, marks
 * the leader or a sub-leader, and decides whether the join-permission toggle can be clicked. Awake
 * attaches a PermmisionButton to the join button, and SetInfo writes to it, so SetInfo has to run
 * after Awake. Update watches that toggle and relabels the row when it flips. The owning window
 * later calls IsPermmisionChanged and SendPermmision to push the change, and OnClick hands the bar
 * back to the receiver named in SetInfo.
 */
using UnityEngine;
using System.Collections;

public class GuildMemberBar : MonoBehaviour
{
	private const int WINDOW_HALF_SIZE = 155;
	private const string MASTER_ICON_NAME = "CrownIcon";
	private const string SUB_MASTER_ICON_NAME = "StarIcon";

	[SerializeField]
	private UILabel m_playerNoLabel;
	[SerializeField]
	private UILabel nameLabel;
	[SerializeField]
	private UILabel levelLabel;
	[SerializeField]
	private UILabel jobLabel;
	[SerializeField]
	private UILabel onlineLabel;
	[SerializeField]
	private GameObject joinButton;
	[SerializeField]
	private UISlicedSprite joinBack;
	[SerializeField]
	private UILabel joinLabel;
	[SerializeField]
	private UISprite masterMark;
	[SerializeField]
	private UILabel loginDateLabel;

	/// <summary>
	/// m_masterFlag and m_subMasterFlag come from SetInfo and hold the viewing player's rights,
	/// while m_member_master and m_member_sub_master describe the member shown in this row.
	/// </summary>
	GuildMemberInfo m_info;
	bool m_masterFlag;

	UIPanel m_panel;
	Transform parent;
	GameObject eventReceiver;
	string callWhenSelected;
	PermmisionButton joinPermmision;
	/// <summary>
	/// Holds the permission state currently shown. It starts as the server value and moves away
	/// from it each time the toggle is clicked.
	/// </summary>
	bool joinFlag;

	/// <summary>
	/// 副団長権限フラグ
	/// </summary>
	private bool m_subMasterFlag;

	/// <summary>
	/// 管理対象が副団長か
	/// </summary>
	private bool m_member_sub_master;

	/// <summary>
	/// 管理対象が団長か
	/// </summary>
	private bool m_member_master;

	public GuildMemberInfo GetMemberInfo()
	{
		return m_info;
	}

	public bool GetMasterFlag()
	{
		return m_masterFlag;
	}

	/// <summary>
	/// 副団長権限フラグ取得
	/// </summary>
	/// <returns>副団長権限フラグ</returns>
	public bool GetSubMasterFlag()
	{
		return m_subMasterFlag;
	}


	void Awake()
	{
		// Each click on the join button flips this component's flag. SetInfo and Update both
		// dereference it, so it must exist before SetInfo is called.
		joinPermmision = joinButton.AddComponent<PermmisionButton>();
	}

	void Start()
	{
		parent = transform.parent;
		m_panel = parent.parent.GetComponent<UIPanel>();
	}

	/// <summary>
	/// Only viewers with leader or sub-leader rights react to toggles. Once a leader or sub-leader
	/// row is switched to permit, its button is disabled, so that row cannot be switched back here.
	/// </summary>
	void Update()
	{
		if (m_masterFlag || m_subMasterFlag)
		{
			if (joinPermmision.permmisionFlag != joinFlag)
			{
				if (joinPermmision.permmisionFlag)
				{
					joinLabel.text = StringTable.GetStringTable(StringTable.TableData.GST_PERMMISION_PERMIT);
				}
				else
				{
					joinLabel.text = StringTable.GetStringTable(StringTable.TableData.GST_PERMMISION_REFUSE);
				}
				joinFlag = joinPermmision.permmisionFlag;
				if (joinFlag)
				{
					if( m_member_master || m_member_sub_master )
					{
						joinButton.GetComponent<Collider>().enabled = false;
						joinBack.enabled = false;
					}
				}
			}
		}
	}

	public void SetInfo(GameObject in_eventReceiver, string callName, GuildMemberInfo in_info, bool in_masterFlag, bool in_subMasterFlag)
	{
		eventReceiver = in_eventReceiver;
		callWhenSelected = callName;
		m_info = in_info;
		m_masterFlag = in_masterFlag;
		m_subMasterFlag = in_subMasterFlag;
		// Compares the guild's leader_no with this member's number. Set-up then relies on these
		// flags to choose the mark and the button state.
		m_member_master = ( GuildManager.m_inst.guildMenu.m_guildInfo.leader_no == m_info.charactor_no );
		m_member_sub_master = ( m_info.sub_leader_flg == 1 );
		
		// PlayerNo
		m_playerNoLabel.text = string.Format( "{0}{1:#,0}", StringTable.GetStringTable( StringTable.TableData.GST_PLAYER_ID ), m_info.charactor_no );
		// 名前
		nameLabel.text = m_info.name;
		// レベル
		levelLabel.text = m_info.lv.ToString();
		// 職業
		jobLabel.text = GlobalResources.GLOBAL_RESOURCES.jobData.GetShortName(m_info.job_no);
		// 最終ログイン日
		if (m_info.login_active) 
		{
			// An online member has no last-login date to show. Their channel appears in
			// onlineLabel instead, for example 3 becomes "3ch".
			loginDateLabel.text = "-----";
		}
		else
		{
			loginDateLabel.text = GuildUtil.GetLastLoginTimeString(m_info.login_date);
		}
		// オンライン状態
		if (m_info.login_active)
		{
			onlineLabel.text = m_info.login_channel + "ch";
		}
		else
		{
			onlineLabel.text = StringTable.GetStringTable(StringTable.TableData.GST_NOON_LINE);
		}
		// The leader check runs first, so a leader gets the crown even if sub_leader_flg is also
		// 1.
		if (GuildManager.m_inst.guildMenu.m_guildInfo.leader_no == m_info.charactor_no)
		{
			masterMark.enabled = true;
			masterMark.spriteName = MASTER_ICON_NAME;
		}
		else if( m_member_sub_master )
		{
			masterMark.enabled = true;
			masterMark.spriteName = SUB_MASTER_ICON_NAME;
		}
		else
		{
			masterMark.enabled = false;
		}
		if (m_info.permission_scout)
		{
			// 許諾
			joinLabel.text = StringTable.GetStringTable(StringTable.TableData.GST_PERMMISION_PERMIT);
		}
		else
		{
			// 拒否
			joinLabel.text = StringTable.GetStringTable(StringTable.TableData.GST_PERMMISION_REFUSE);
		}
		// Seeding both joinFlag and the toggle with the server value keeps IsPermmisionChanged
		// false and stops Update from seeing a change on the next frame.
		joinFlag = m_info.permission_scout;
		joinPermmision.permmisionFlag = joinFlag;
		// The button is disabled on the viewer's own row when permitted, for viewers without
		// rights, and on leader or sub-leader rows that are already permitted. Every other row
		// keeps it clickable.
		if (m_info.charactor_no == PlayerController.inst.fieldPlayer.playerNo && joinFlag)
		{
			joinButton.GetComponent<Collider>().enabled = false;
			joinBack.enabled = false;
		}
		// 団長でも副団長でもない or 参加権限を持っている and (団長 or 副団長)
		else if( ( !m_masterFlag && !m_subMasterFlag ) || ( joinFlag && ( m_member_master || m_member_sub_master ) ) )
		{
			joinButton.GetComponent<Collider>().enabled = false;
			joinBack.enabled = false;
		}
		else
		{
			joinButton.GetComponent<Collider>().enabled = true;
			joinBack.enabled = true;
		}

		if (m_info.charactor_no == PlayerController.inst.fieldPlayer.playerNo)
		{
			// Only the viewer's own row copies its server permission into the static GuildManager
			// flag.
			GuildManager.permmisionFlag = m_info.permission_scout;
		}
	}

	void OnClick()
	{
		// DontRequireReceiver keeps a missing receiver method from raising an error.
		eventReceiver.SendMessage(callWhenSelected, this, SendMessageOptions.DontRequireReceiver);
	}

	public IEnumerator SendPermmision(System.Action<ServerApiResult> res)
	{
		// Sends the toggled state for this member and passes the server result straight to res.
		yield return CommonApi.SetGuildPermmisionStart((ServerApiResult apiResult) => {
			res(apiResult);
		}, m_info.charactor_no, joinFlag, false );
	}

	public bool IsPermmisionChanged()
	{
		// Compares against the value SetInfo received, so an even number of clicks reports no
		// change.
		return ( m_info.permission_scout != joinFlag ) ? true : false;
	}
}
