/*
 * Drives the lobby for player-versus-player rooms. It loads all on-screen text into one
 * integer-keyed table, counts online party and guild members, and decides which team types the
 * current shop's rules allow. It then builds five hidden windows and shows one of two: the detail
 * view of the room ID returned by the room listing, or the search view when no ID comes back. Only
 * one window is visible at a time; it is tracked in m_NowWindow, and the Open methods swap it.
 * Other windows reach this object through the static inst field to read its text table and counts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UGUI;
using UnityEngine;

public class PvRoomWindowManager : MonoBehaviour
{
	/// <summary>
	/// Builds m_TextDict so that key N holds the text for the TEXT_KEY member whose value is N,
	/// letting callers index it with (int)TEXT_KEY.X.
	/// </summary>
	private void LoadText()
	{
		this.m_TextDict = new CompactDictionary<int, string>();
		// First adds one entry per TEXT_KEY name (keys 0 through 103), so every key exists before
		// the lookups below overwrite them; a key with no lookup keeps this initial string.
		for (int i = 0; i < Enum.GetNames(typeof(PvRoomWindowManager.TEXT_KEY)).Length; i++)
		{
			string value = "aa";
			this.m_TextDict.Add(i, value);
		}
		this.m_TextDict[0] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_048);
		this.m_TextDict[1] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_067);
		this.m_TextDict[2] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_043);
		this.m_TextDict[3] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_040);
		this.m_TextDict[4] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_041);
		this.m_TextDict[5] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_044);
		this.m_TextDict[6] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_045);
		this.m_TextDict[7] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_046);
		this.m_TextDict[8] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_047);
		this.m_TextDict[9] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_049);
		this.m_TextDict[10] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_050);
		this.m_TextDict[11] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_051);
		this.m_TextDict[12] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_052);
		this.m_TextDict[13] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_053);
		this.m_TextDict[14] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_068);
		this.m_TextDict[15] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_069);
		this.m_TextDict[16] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_070);
		this.m_TextDict[17] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_071);
		this.m_TextDict[18] = StringTable.GetStringTable(StringTable.TableData.MSG_3166);
		this.m_TextDict[19] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_072);
		this.m_TextDict[20] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_073);
		this.m_TextDict[21] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_074);
		this.m_TextDict[22] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_054);
		this.m_TextDict[23] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_055);
		this.m_TextDict[24] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_056);
		this.m_TextDict[25] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_057);
		this.m_TextDict[26] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_058);
		this.m_TextDict[27] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_059);
		this.m_TextDict[28] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_075);
		// Keys are assigned slightly out of numeric order here and below (30 before 29, 40 before
		// 39, 55 after 61, 79 before 77). Each line writes its own key, so the order has no effect
		// on the result.
		this.m_TextDict[30] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_076);
		this.m_TextDict[29] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_060);
		this.m_TextDict[31] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_061);
		this.m_TextDict[32] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_062);
		this.m_TextDict[33] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_065);
		this.m_TextDict[34] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_066);
		this.m_TextDict[35] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_089);
		this.m_TextDict[36] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_094);
		this.m_TextDict[37] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_077);
		this.m_TextDict[38] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_096);
		this.m_TextDict[40] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_095);
		this.m_TextDict[39] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_097);
		this.m_TextDict[41] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_090);
		this.m_TextDict[42] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_098);
		this.m_TextDict[43] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_099);
		this.m_TextDict[44] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_100);
		this.m_TextDict[45] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_101);
		this.m_TextDict[46] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_102);
		this.m_TextDict[47] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_081);
		this.m_TextDict[48] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_082);
		this.m_TextDict[49] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_083);
		this.m_TextDict[50] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_086);
		this.m_TextDict[51] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_087);
		this.m_TextDict[52] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_088);
		this.m_TextDict[53] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_078);
		this.m_TextDict[54] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_079);
		this.m_TextDict[56] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_104);
		this.m_TextDict[57] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_105);
		this.m_TextDict[58] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_106);
		this.m_TextDict[59] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_107);
		this.m_TextDict[60] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_108);
		this.m_TextDict[61] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_109);
		this.m_TextDict[55] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_103);
		this.m_TextDict[62] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_114);
		this.m_TextDict[63] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_115);
		this.m_TextDict[64] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_116);
		this.m_TextDict[65] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_117);
		this.m_TextDict[66] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_119);
		this.m_TextDict[67] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_118);
		this.m_TextDict[68] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_137);
		this.m_TextDict[69] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_138);
		this.m_TextDict[70] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_139);
		this.m_TextDict[71] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_140);
		this.m_TextDict[72] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_141);
		this.m_TextDict[73] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_120);
		this.m_TextDict[74] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_121);
		this.m_TextDict[75] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_122);
		this.m_TextDict[76] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_123);
		this.m_TextDict[79] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_124);
		this.m_TextDict[77] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_125);
		this.m_TextDict[78] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_126);
		this.m_TextDict[80] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_127);
		this.m_TextDict[81] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_128);
		this.m_TextDict[82] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_129);
		this.m_TextDict[83] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_130);
		this.m_TextDict[84] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_131);
		this.m_TextDict[85] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_132);
		this.m_TextDict[86] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_133);
		this.m_TextDict[87] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_134);
		this.m_TextDict[88] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_135);
		this.m_TextDict[89] = StringTable.GetStringTable(StringTable.TableData.COLOSSEUM_JOB);
		this.m_TextDict[90] = StringTable.GetStringTable(StringTable.TableData.COLOSSEUM_GUILD);
		this.m_TextDict[91] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_147);
		this.m_TextDict[92] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_148);
		this.m_TextDict[93] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_149);
		this.m_TextDict[94] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_150);
		this.m_TextDict[95] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_151);
		this.m_TextDict[96] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_152);
		this.m_TextDict[97] = StringTable.GetStringTable(StringTable.TableData.COLOSSEUM_FAILURE);
		this.m_TextDict[98] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_092);
		this.m_TextDict[99] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_BACK);
		this.m_TextDict[101] = StringTable.GetStringTable(StringTable.TableData.EQP_INVENTORY_YES);
		this.m_TextDict[102] = StringTable.GetStringTable(StringTable.TableData.EQP_INVENTORY_NO);
		this.m_TextDict[100] = StringTable.GetStringTable(StringTable.TableData.EQP_INVENTORY_OK);
		this.m_TextDict[103] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_004);
	}

	public int PlayerLevel
	{
		get
		{
			return this.m_MyPlayerLevel;
		}
	}

	public string JobName
	{
		get
		{
			// Empty until Start's character-status exchange has filled m_jobInfo, and also when
			// the job ID is not found in the job data.
			return (this.m_jobInfo == null) ? string.Empty : this.m_jobInfo.name;
		}
	}

	public string GuildName
	{
		get
		{
			// Depends on GetGuildInfo having stored m_guildInfo, which Start does before the
			// windows are created.
			return this.m_guildInfo.name;
		}
	}

	public bool GuildEnable
	{
		get
		{
			return this.m_guildInfo.enable;
		}
	}

	public int PartyMemberCnt
	{
		get
		{
			return this.m_party_member_cnt;
		}
	}

	public int GuildMemberCnt
	{
		get
		{
			return this.m_guild_member_cnt;
		}
	}

	public bool isChooseableParty
	{
		get
		{
			// True only when at least one party member is logged in and CheckChooseableTeamType
			// found a party rule for this shop; a party rule with 0 members online still gives
			// false.
			return this.PartyMemberCnt > 0 && this._isChooseableParty;
		}
	}

	public bool isChooseableGuild
	{
		get
		{
			// Same rule as isChooseableParty, using the count of guild members with login_active.
			return this.GuildMemberCnt > 0 && this._isChooseableGuild;
		}
	}

	/// <summary>
	/// Selects the rule set that CheckChooseableTeamType reads, so it must be set before Start
	/// reaches that check.
	/// </summary>
	public int NPCShopNo
	{
		get
		{
			return this.m_shopNo;
		}
		set
		{
			this.m_shopNo = value;
		}
	}

	/// <summary>
	/// When true, CheckChooseableTeamType ignores rules whose shopNo is 0.
	/// </summary>
	public bool IsEventPvP
	{
		get
		{
			return this.m_isEventPvP;
		}
		set
		{
			this.m_isEventPvP = value;
		}
	}

	public bool isEnableLeagueMode
	{
		get
		{
			return this.m_enableLeagueMode;
		}
	}

	/// <summary>
	/// The text table and the static instance are ready here so that windows created later in Start
	/// can read them.
	/// </summary>
	private void Awake()
	{
		this.LoadText();
		PvRoomWindowManager.inst = this;
		this.m_enableLeagueMode = LeagueUtil.IsEnableLeagueMode();
	}

	/// <summary>
	/// Runs as a coroutine with the connect dialog shown throughout. It fetches the member counts
	/// first, then runs the team-type check, whose properties include those counts, then builds the
	/// windows, then fetches the player's level and job. PlayerLevel and JobName stay 0 and empty
	/// while the windows start up.
	/// </summary>
	private IEnumerator Start()
	{
		CommonUtilBase.CreateConnectDialog();
		yield return this.GetPartyMemberCnt();
		yield return this.GetGuildInfo();
		this.CheckChooseableTeamType();
		// CreateWindow runs as a nested coroutine, so the status request below starts only after
		// the opening window has been chosen; that window's own Init coroutine may still be
		// running.
		yield return base.StartCoroutine(this.CreateWindow());
		yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>(delegate(ChrStatResponsePacket response)
		{
			this.m_MyPlayerLevel = response.inBaseLv;
			this.m_MyPlayerJob = response.inJobNo;
			this.m_jobInfo = GlobalResources.GLOBAL_RESOURCES.jobData.FindByJobID(this.m_MyPlayerJob);
		}, new ChrStatRequestPacket());
		CommonUtilBase.DeleteConnectDialog();
		yield break;
	}

	/// <summary>
	/// Scans every rule for the current NPCShopNo and raises _isChooseableGuild or
	/// _isChooseableParty when it finds a rule of that team type. The flags are only ever set here
	/// and never cleared, so a second call cannot remove a choice.
	/// </summary>
	private void CheckChooseableTeamType()
	{
		List<PvRuleElement> list = GlobalResources.GLOBAL_RESOURCES.pvRuleData.findShopNoList(this.NPCShopNo);
		for (int i = 0; i < list.Count; i++)
		{
			// In event PvP, rules with shopNo 0 are skipped; otherwise every listed rule counts.
			if (!this.IsEventPvP || list[i].shopNo != 0)
			{
				// The test uses the public property, which also needs online members. With 0 guild
				// members online it stays false, so the flag is simply set again on each guild
				// rule.
				if (!this.isChooseableGuild && list[i].teamType == (int)PvRuleElement.TeamType.eGuild)
				{
					this._isChooseableGuild = true;
				}
				else if (!this.isChooseableParty && list[i].teamType == (int)PvRuleElement.TeamType.eParty)
				{
					this._isChooseableParty = true;
				}
			}
		}
	}

	/// <summary>
	/// Instantiates the five lobby windows under the UI root, moves each to z -1 and hides it, then
	/// picks the opening window from the room listing.
	/// </summary>
	private IEnumerator CreateWindow()
	{
		Transform trans = null;
		GameObject searchWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/PvRoomCreate/PvRoomSearchWindow");
		this.m_SearchWindow = searchWindow.GetComponent<PvRoomSearchWindow>();
		trans = this.m_SearchWindow.transform;
		// Only z changes; x and y keep the prefab's placement.
		trans.localPosition = new Vector3(trans.localPosition.x, trans.localPosition.y, -1f);
		this.m_SearchWindow.gameObject.SetActive(false);
		GameObject createWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/PvRoomCreate/PvRoomCreateWindow");
		this.m_CreateWindow = createWindow.GetComponent<PvRoomCreateWindow>();
		trans = this.m_CreateWindow.transform;
		trans.localPosition = new Vector3(trans.localPosition.x, trans.localPosition.y, -1f);
		this.m_CreateWindow.gameObject.SetActive(false);
		GameObject detailWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/PvRoomCreate/PvRoomDetailWindow");
		this.m_DetailWindow = detailWindow.GetComponent<PvRoomDetailWindow>();
		trans = this.m_DetailWindow.transform;
		trans.localPosition = new Vector3(trans.localPosition.x, trans.localPosition.y, -1f);
		this.m_DetailWindow.gameObject.SetActive(false);
		GameObject passInputWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/PvRoomCreate/PvRoomPassInputWindow");
		this.m_PassInputWindow = passInputWindow.GetComponent<PvRoomPassInputWindow>();
		trans = this.m_PassInputWindow.transform;
		trans.localPosition = new Vector3(trans.localPosition.x, trans.localPosition.y, -1f);
		this.m_PassInputWindow.gameObject.SetActive(false);
		GameObject resultWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/PvRoomCreate/PvRoomCountResultWindow");
		this.m_CountResultWindow = resultWindow.GetComponent<PvRoomCountResultWindow>();
		trans = this.m_CountResultWindow.transform;
		trans.localPosition = new Vector3(trans.localPosition.x, trans.localPosition.y, -1f);
		this.m_CountResultWindow.gameObject.SetActive(false);
		// Zero means no room ID came back; the callback overwrites it with the listing's first
		// argument.
		long joinTargetRoomID = 0L;
		yield return CommonApi.PvpListRoomStart(delegate(long reserveMapUid, PvpRoomInfo[] rooms)
		{
			joinTargetRoomID = reserveMapUid;
		}, 0, PvRuleElement.TeamType.eALL, false);
		// The second listing, with the last argument true, runs only when the first returned 0.
		// For example, 0 on the first call and 12345 on the second opens the detail window for
		// room 12345.
		if (joinTargetRoomID == 0L)
		{
			yield return CommonApi.PvpListRoomStart(delegate(long reserveMapUid, PvpRoomInfo[] rooms)
			{
				joinTargetRoomID = reserveMapUid;
			}, 0, PvRuleElement.TeamType.eALL, true);
		}
		// Both branches set m_NowWindow, which every Open method needs before it can hide the
		// current window.
		if (joinTargetRoomID != 0L)
		{
			this.m_DetailWindow.gameObject.SetActive(true);
			base.StartCoroutine(this.m_DetailWindow.Init(PvRoomDetailWindow.Mode.Remove, new long?(joinTargetRoomID)));
			this.m_NowWindow = this.m_DetailWindow.gameObject;
		}
		else
		{
			this.m_SearchWindow.gameObject.SetActive(true);
			this.m_SearchWindow.CreateBar();
			base.StartCoroutine(this.m_SearchWindow.Init());
			this.m_NowWindow = this.m_SearchWindow.gameObject;
		}
		yield break;
	}

	/// <summary>
	/// All Open methods follow the same order: hide the current window, show the target, start its
	/// Init, then record it as current. The Init coroutines run on this manager, so they stop if
	/// the manager is destroyed or disabled.
	/// </summary>
	public void OpenDetailWindow(PvRoomDetailWindow.Mode mode, long? uID)
	{
		this.m_NowWindow.SetActive(false);
		this.m_DetailWindow.gameObject.SetActive(true);
		base.StartCoroutine(this.m_DetailWindow.Init(mode, uID));
		this.m_NowWindow = this.m_DetailWindow.gameObject;
	}

	public void OpenSearchWindow()
	{
		this.m_NowWindow.SetActive(false);
		this.m_SearchWindow.gameObject.SetActive(true);
		base.StartCoroutine(this.m_SearchWindow.Init());
		this.m_NowWindow = this.m_SearchWindow.gameObject;
	}

	public void OpenCreateWindow(bool _countMode)
	{
		this.m_NowWindow.SetActive(false);
		this.m_CreateWindow.gameObject.SetActive(true);
		// Unlike the other windows, the create window initialises synchronously.
		this.m_CreateWindow.Init(_countMode);
		this.m_NowWindow = this.m_CreateWindow.gameObject;
	}

	/// <summary>
	/// Asks for the password of a room that has one; a right one opens the room's detail for joining.
	/// </summary>
	public void OpenPassInputWindow(PvpRoomInfo room)
	{
		this.m_RoomInfo = room;
		this.m_NowWindow.SetActive(false);
		this.m_PassInputWindow.gameObject.SetActive(true);
		this.m_PassInputWindow.Init(room);
		this.m_NowWindow = this.m_PassInputWindow.gameObject;
	}

	public void OpenCountResultWindow()
	{
		this.m_NowWindow.SetActive(false);
		this.m_CountResultWindow.gameObject.SetActive(true);
		base.StartCoroutine(this.m_CountResultWindow.Init());
		this.m_NowWindow = this.m_CountResultWindow.gameObject;
	}

	/// <summary>
	/// Same as OpenSearchWindow, but passes a count mode to the search window's Init.
	/// </summary>
	public void OpenSearchWindow_SetCountMode(PvRoomSearchWindow.COUNT_MODE mode)
	{
		this.m_NowWindow.SetActive(false);
		this.m_SearchWindow.gameObject.SetActive(true);
		base.StartCoroutine(this.m_SearchWindow.Init(mode));
		this.m_NowWindow = this.m_SearchWindow.gameObject;
	}

	/// <summary>
	/// Destroys the five windows and this manager and clears inst. Unity removes the objects at the
	/// end of the frame, but inst is null at once, so code that checks inst after Close sees no
	/// manager.
	/// </summary>
	public void Close()
	{
		UnityEngine.Object.Destroy(this.m_SearchWindow.gameObject);
		UnityEngine.Object.Destroy(this.m_CreateWindow.gameObject);
		UnityEngine.Object.Destroy(this.m_DetailWindow.gameObject);
		UnityEngine.Object.Destroy(this.m_PassInputWindow.gameObject);
		UnityEngine.Object.Destroy(this.m_CountResultWindow.gameObject);
		UnityEngine.Object.Destroy(base.gameObject);
		PvRoomWindowManager.inst = null;
	}

	/// <summary>
	/// Relies on the timer prefab's PvStartTimer running Awake during Instantiate, which sets
	/// PvStartTimer.inst so that Init can be called on the next line. time is the countdown in
	/// seconds and id is the room.
	/// </summary>
	public void TimeManagerCreate(int time, long id)
	{
		UnityEngine.Object.Instantiate(Resources.Load("ui/PvRoomCreate/PvStartTimer"));
		PvStartTimer.inst.Init(time, id);
	}

	/// <summary>
	/// Resets the count before asking, so repeated calls do not add up. Only members flagged
	/// logined are counted, and if the callback never runs the count stays 0.
	/// </summary>
	public IEnumerator GetPartyMemberCnt()
	{
		this.m_party_member_cnt = 0;
		yield return CommonApi.GetPartyMemberListStart(delegate(PartyMemberInfo[] in_memberInfoS, PartyMemberInfo in_leaderInfo)
		{
			for (int i = 0; i < in_memberInfoS.Length; i++)
			{
				if (in_memberInfoS[i].logined)
				{
					this.m_party_member_cnt++;
				}
			}
		}, true);
		yield break;
	}

	/// <summary>
	/// Counts guild members with login_active and keeps the returned GuildInfo for GuildName and
	/// GuildEnable; the count is reset first for the same reason as the party count.
	/// </summary>
	public IEnumerator GetGuildInfo()
	{
		this.m_guild_member_cnt = 0;
		yield return CommonApi.GetGuildInfoStart(delegate(GuildInfo in_info, GuildMemberInfo[] memberInfo)
		{
			for (int i = 0; i < memberInfo.Length; i++)
			{
				if (memberInfo[i].login_active)
				{
					this.m_guild_member_cnt++;
				}
			}
			this.m_guildInfo = in_info;
		}, 0, true, true, false);
		yield break;
	}

	/// <summary>
	/// Set in Awake and cleared in Close; windows use it to reach this manager.
	/// </summary>
	public static PvRoomWindowManager inst;

	/// <summary>
	/// The one window currently shown; null until CreateWindow has chosen the opening window.
	/// </summary>
	private GameObject m_NowWindow;

	private PvRoomSearchWindow m_SearchWindow;

	private PvRoomDetailWindow m_DetailWindow;

	private PvRoomCreateWindow m_CreateWindow;

	private PvRoomPassInputWindow m_PassInputWindow;

	private PvRoomCountResultWindow m_CountResultWindow;

	private PvpRoomInfo m_RoomInfo;

	private int m_MyPlayerLevel;

	private int m_MyPlayerJob;

	private JobElement m_jobInfo;

	private GuildInfo m_guildInfo;

	private int m_party_member_cnt;

	private int m_guild_member_cnt;

	private int m_shopNo;

	private bool m_enableLeagueMode;

	/// <summary>
	/// Set only by CheckChooseableTeamType and read through isChooseableParty and
	/// isChooseableGuild, which also require online members.
	/// </summary>
	private bool _isChooseableParty;

	private bool _isChooseableGuild;

	private bool m_isEventPvP;

	/// <summary>
	/// Public so that windows can look up text by (int)TEXT_KEY.
	/// </summary>
	public CompactDictionary<int, string> m_TextDict;

	/// <summary>
	/// Member values are the keys of m_TextDict; the explicit 19 equals the value that member would
	/// get anyway. Adding or reordering members shifts the keys, so LoadText must change with this
	/// enum.
	/// </summary>
	public enum TEXT_KEY
	{
		SCH_LEFT_TITLE,
		SCH_LEFT_COUNT_TITLE,
		SCH_RIGHT_TITLE,
		SCH_ROOM_CREATE,
		SCH_QUICK_IN,
		SCH_UPDATE,
		SCH_ALL,
		SCH_GUILD,
		SCH_TEAM_DEATH,
		SCH_LEADER,
		SCH_TEAM_DESTROY,
		SCH_GUILD_DEATH,
		SCH_WAIT,
		SCH_PLAYING,
		SCH_COUNT_RESULT,
		SCH_COUNT_MODE_LABEL,
		SCH_COUNT_MODE_OFF,
		SCH_COUNT_MODE_ON,
		SCH_LEAGUE_MODE_ON,
		SCH_CNTWIN_TITLE = 19,
		SCH_CNTWIN_MSG,
		SCH_CNTWIN_CHECK,
		BAR_NON_RULE,
		SCHD_NON_RULE_TITLE,
		SCHD_NON_RULE_MSG,
		SCHD_IN,
		SCHD_QUICK_TITLE,
		SCHD_QUICK_MSG,
		CRE_LEFT_TITLE,
		CRE_RIGHT_TITLE,
		CRE_CREATE,
		CRE_JOIN_NUM,
		CRE_HUNDRED,
		CRE_PASS,
		CRE_START_TIME,
		CRE_MEMBER_JOIN_NUM,
		CRE_KILL,
		CRE_MINUTES,
		CRE_PERSON,
		CRE_TARGET_KILL,
		CRE_LIMIT_TIME,
		CRE_MINUTE_LATER,
		CRE_MAP_SELECT,
		CRE_TEAM_TYPE_SELECT,
		CRE_TEAM_TYPE_FREE,
		CRE_TEAM_TYPE_PARTY,
		CRE_TEAM_TYPE_GUILD,
		PASSIN_TAP,
		PASS_TITLE,
		PASS_MSG,
		CRED_COMP_TITLE,
		CRED_ROOM_COMP_MSG,
		CRED_CREATE,
		CRED_GUILD_FAIL_MSG,
		CRED_FAIL_MSG,
		DET_RIGHT_TITLE,
		DET_PERSON_NUM,
		DET_START_TIME,
		DET_PLAYING,
		DET_REDIST_DEL,
		DET_REDIST,
		DET_IN,
		DET_RULE_SETTING,
		DET_RULE_DESC,
		DET_LIMIT_TIME,
		DET_TARGET_KILL,
		DET_MINUTES,
		DET_KILL,
		DET_FIELD_NAME,
		DET_TEAM_TYPE,
		DET_TEAM_TYPE_DESC_FREE,
		DET_TEAM_TYPE_DESC_PARTY,
		DET_TEAM_TYPE_DESC_GUILD,
		DETD_FILED_IN_TITILE,
		DETD_FAIL_IN,
		DETD_REDIST_TITLE,
		DETD_FAIL_REDIST_MSG,
		DETD_REDIST_DEL_TITLE,
		DETD_REDIST_DEL_MSG,
		DETD_CONECT_FAIL_MSG,
		DETD_YN_REDIST_DEL,
		DETD_REDIST_DEL_BUTTON,
		DETD_YN_IN,
		DETD_ROOM_DEL_TITLE,
		DETD_ROOM_DEL_MSG,
		DETD_PASS_FAIL_MSG,
		DETD_REDIST_FAIL_TITLE,
		DETD_ALREADY_GAMESET_MSG,
		DETD_GUILD_OVER_MSG,
		CNT_RESULT_JOB,
		CNT_RESULT_GUILD,
		CNT_RESULT_RESULT_TITLE,
		CNT_RESULT_TOTAL_PLAY_TITLE,
		CNT_RESULT_DAY_PLAY_TITLE,
		CNT_RESULT_WIN_RATE_TITLE,
		CNT_RESULT_KD_TITLE,
		CNT_RESULT_COUNT,
		CNT_RESULT_FAIL,
		CLOSE,
		BACK,
		OK,
		YES,
		NO,
		CANCEL
	}
}
