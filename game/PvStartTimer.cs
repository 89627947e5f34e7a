/*
 * Counts down to a PvP room's start in an object that survives scene loads. After Init, each frame
 * ticks m_Time down, shows a warning once 30 seconds remain, and every 10 seconds replaces the
 * local time with the server's wait time for the room. Once the countdown passes below zero, it
 * waits out the server's remaining wait plus 5 seconds, checks whether the room is still listed,
 * shows a notice if it is not, and destroys itself.
 */
using System;
using System.Collections;
using UGUI;
using UnityEngine;

public class PvStartTimer : MonoBehaviour
{
	private void LoadText()
	{
		this.m_TextDict = new CompactDictionary<int, string>();
		for (int i = 0; i < Enum.GetNames(typeof(PvStartTimer.TEXT_KEY)).Length; i++)
		{
			string value = "aa";
			this.m_TextDict.Add(i, value);
		}
		this.m_TextDict[0] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_143);
		this.m_TextDict[1] = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_144);
	}

	/// <summary>
	/// Init must come before the first Update; until then the else branch in Update treats the
	/// timer as finished.
	/// </summary>
	public void Init(int time, long id)
	{
		this.m_Time = (float)time;
		this.m_RoomID = id;
		this.m_isInit = true;
	}

	private void Awake()
	{
		this.m_isInit = false;
		PvStartTimer.inst = this;
		this.m_RoomID = 0L;
		UnityEngine.Object.DontDestroyOnLoad(base.transform.gameObject);
		this.isEndTask = false;
	}

	private void Start()
	{
		this.LoadText();
	}

	private void Update()
	{
		// For example, after Init(45, id) the warning shows about 15 seconds in, and at 10 seconds
		// elapsed m_Time is replaced by the server's waitTime_sec.
		if (this.m_isInit && 0f <= this.m_Time)
		{
			this.m_Time -= Time.deltaTime;
			this.m_GetTimeCnt += Time.deltaTime;
			if (!this.m_isMsg && this.m_Time <= 30f)
			{
				InformTextWindow.ShowText(this.m_TextDict[0], true);
				this.m_isMsg = true;
			}
			if (ADJUST_TIME <= this.m_GetTimeCnt)
			{
				base.StartCoroutine(this.GetTime());
				this.m_GetTimeCnt = 0f;
			}
		}
		else if (!this.isEndTask)
		{
			// isEndTask lets the end check start only once.
			this.isEndTask = true;
			base.StartCoroutine(this.CheckRoomInfo());
		}
	}

	public void Destroy()
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public bool isStart()
	{
		return this.m_Time <= 0f;
	}

	private IEnumerator GetTime()
	{
		int time = -1;
		yield return CommonApi.PvpGetRoomDetailStart(delegate(PvpRoomDetailInfo? detail)
		{
			if (detail != null)
			{
				time = detail.Value.waitTime_sec;
			}
		}, this.m_RoomID);
		// -1 means no room detail was returned, and the timer destroys itself.
		if (time == -1)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
		else
		{
			this.m_Time = (float)time;
		}
		yield break;
	}

	private IEnumerator CheckRoomInfo()
	{
		int time = 0;
		yield return CommonApi.PvpGetRoomDetailStart(delegate(PvpRoomDetailInfo? detail)
		{
			if (detail != null)
			{
				time = detail.Value.waitTime_sec;
			}
		}, this.m_RoomID);
		yield return new WaitForSeconds(5f + (float)time);
		bool isExist = false;
		yield return CommonApi.PvpListRoomStart(delegate(long reserveMapUid, PvpRoomInfo[] rooms)
		{
			foreach (PvpRoomInfo pvpRoomInfo in rooms)
			{
				if (pvpRoomInfo.room_uid == this.m_RoomID)
				{
					isExist = true;
				}
			}
		});
		if (!isExist)
		{
			InformTextWindow.ShowText(this.m_TextDict[1], true);
		}
		this.Destroy();
		yield break;
	}

	private const float ADJUST_TIME = 10f;

	private float m_Time;

	public static PvStartTimer inst;

	private bool m_isInit;

	private bool m_isMsg;

	private long m_RoomID;

	private float m_GetTimeCnt;

	private bool isEndTask;

	private CompactDictionary<int, string> m_TextDict;

	public enum TEXT_KEY
	{
		MSG_1,
		MSG_2
	}
}
