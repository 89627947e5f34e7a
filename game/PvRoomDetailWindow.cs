/*
 * The PvP room lobby's room detail: Init reads the room (its rule, players and limits) from the
 * server. In Join mode the join button reserves a place in the room and the count to its start
 * begins (PvStartTimer), a refusal is said and the list shown again; once in (Remove mode, also
 * when the lobby opens on the room the player already waits in) the same button cancels the
 * reservation (and its count) and goes back to the list. Back or the back key return to the list.
 */
using System.Collections;
using System.Text;
using UnityEngine;

public class PvRoomDetailWindow : UiPanelControl
{
	public enum Mode
	{
		/// <summary>入室する部屋を見ている</summary>
		Join,
		/// <summary>入室済み（取り消せる）</summary>
		Remove,
	}

	[SerializeField]
	UILabel m_RuleLabel;
	[SerializeField]
	UILabel m_PlayerLabel;
	[SerializeField]
	UILabel m_JoinButtonLabel;
	[SerializeField]
	GameObject m_JoinButton;
	[SerializeField]
	GameObject m_BackButton;

	Mode m_Mode;
	long m_RoomUid;
	int m_WaitTimeSec;
	bool m_IsTask;

	protected override void Awake()
	{
		base.Awake();
		AddRedirectComponentToChild(m_JoinButton);
		AddRedirectComponentToChild(m_BackButton);
	}

	public IEnumerator Init(Mode mode, long? uid)
	{
		m_Mode = mode;
		m_RoomUid = uid ?? 0L;
		m_JoinButtonLabel.text = StringTable.GetStringTable(mode == Mode.Join ? StringTable.TableData.COMMON_YES : StringTable.TableData.WINDOW_BACK);
		PvpRoomDetailInfo? detail = null;
		CommonUtilBase.CreateConnectDialog();
		yield return CommonApi.PvpGetRoomDetailStart(res => detail = res, m_RoomUid);
		CommonUtilBase.DeleteConnectDialog();
		if (!detail.HasValue)
		{
			m_RuleLabel.text = string.Empty;
			m_PlayerLabel.text = string.Empty;
			yield break;
		}
		PvpRoomDetailInfo info = detail.Value;
		m_WaitTimeSec = info.waitTime_sec;
		m_RuleLabel.text = info.rule + " Lv" + info.limit_lv_min + "-" + info.limit_lv_max;
		StringBuilder players = new StringBuilder();
		if (info.playerInfoS != null)
		{
			foreach (PvpRoomPalyerInfo player in info.playerInfoS)
			{
				players.Append(player.name).Append(" Lv").Append(player.base_lv).Append('\n');
			}
		}
		m_PlayerLabel.text = players.ToString();
	}

	public override void OnChildClick(GameObject component)
	{
		if (m_IsTask || PvRoomWindowManager.inst == null)
		{
			return;
		}
		if (component == m_JoinButton)
		{
			StartCoroutine(m_Mode == Mode.Join ? JoinTask() : CancelTask());
		}
		else if (component == m_BackButton)
		{
			PvRoomWindowManager.inst.OpenSearchWindow();
		}
	}

	public override void OnBackKey()
	{
		if (!m_IsTask && PvRoomWindowManager.inst != null)
		{
			PvRoomWindowManager.inst.OpenSearchWindow();
		}
	}

	IEnumerator JoinTask()
	{
		m_IsTask = true;
		ServerApiResult result = ServerApiResult.NONE;
		CommonUtilBase.CreateConnectDialog();
		yield return CommonApi.PvpReserveStart((ServerApiResult res) => result = res, m_RoomUid);
		CommonUtilBase.DeleteConnectDialog();
		if (result == ServerApiResult.OK)
		{
			m_IsTask = false;
			PvRoomWindowManager.inst.TimeManagerCreate(m_WaitTimeSec, m_RoomUid);
			yield return Init(Mode.Remove, m_RoomUid);
			yield break;
		}
		// refused (the room has started, is full or is not for the player): said so, then the list again
		PvRoomWindowManager manager = PvRoomWindowManager.inst;
		OkWindowExec okw = OkWindowExec.Create(res => { }, manager.m_TextDict[(int)PvRoomWindowManager.TEXT_KEY.DETD_FILED_IN_TITILE], manager.m_TextDict[(int)PvRoomWindowManager.TEXT_KEY.DETD_FAIL_IN]);
		while (okw)
		{
			yield return null;
		}
		m_IsTask = false;
		manager.OpenSearchWindow();
	}

	IEnumerator CancelTask()
	{
		m_IsTask = true;
		CommonUtilBase.CreateConnectDialog();
		yield return CommonApi.PvpCancelStart(res => { }, m_RoomUid);
		CommonUtilBase.DeleteConnectDialog();
		if (PvStartTimer.inst != null)
		{
			PvStartTimer.inst.Destroy();
		}
		m_IsTask = false;
		PvRoomWindowManager.inst.OpenSearchWindow();
	}
}
