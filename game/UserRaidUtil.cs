/*
 * Static helpers for user raids. UserRaidPortalExec is a coroutine that fetches a raid's info,
 * shows it in a yes/no window refreshed about every ten seconds and, on yes, asks the server to
 * accept the entry, then passes the outcome to a callback. SaveReceptionBackInfo stores field,
 * position and yaw in per-player PlayerPrefs keys, and ChangeMapUserRaidReception reads them back
 * to request a map change. Start, clear and fail notify flags live in PlayerPrefs, or in an
 * in-memory list when the USE_NEW_USER_RAID_NOTIFY constant is above zero.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// UserRaidに関わる便利ツール
/// </summary>
public sealed class UserRaidUtil
{
	/// <summary>
	/// Parses the constant's first value as an int; a missing constant gives 0, which keeps the
	/// PlayerPrefs store. int.Parse throws on non-numeric text.
	/// </summary>
	public static bool IsEnableNewUserRaidNotify()
	{
		var element = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.USE_NEW_USER_RAID_NOTIFY);
		var kenou = element != null ? int.Parse(element.value[0]) : 0;
		return kenou > 0;
	}

	/// <summary>
	/// ユーザレイドの情報を表示して参加確認を行い、受付へ参加する
	/// </summary>
	public static IEnumerator UserRaidPortalExec(Action<bool> _dst, int raid_uid)
	{
		bool _ret = false;

		UserRaidInfoResponsePacket response = null;
		yield return CommonApi.UserRaidGetInfoStart((res) => { response = res; }, raid_uid);

		bool yes = false;
		YesNoWindowWithFrame ynw = YesNoWindowWithFrame.Create((in_res) => { yes = in_res; });

		ynw.SetUserRaidInfoLayout();
		ynw.SetButtonLabel(StringTable.GetStringTable(StringTable.TableData.kGLBS_YESNO_YES), StringTable.GetStringTable(StringTable.TableData.kGLBS_YESNO_NO));
		ynw.SetMsgLabel(StringTable.GetStringTable(StringTable.TableData.kUR_MESSAGE_00), StringTable.GetStringTable(StringTable.TableData.kUR_MESSAGE_04), GetUserRaidInfoString(response), string.Empty);

		float intervalTime = 0.0f;
		// Loops until the window object is destroyed, since Unity's bool conversion of a destroyed
		// object is false.
		while (ynw)
		{
			intervalTime += Time.deltaTime;

			// Time builds up frame by frame; once past 10 seconds it resets and the info is
			// fetched again, so the message refreshes about every 10 seconds while the window
			// stays open.
			if (intervalTime > 10.0f)
			{
				intervalTime = 0.0f;

				yield return CommonApi.UserRaidGetInfoStart((res) =>
				{
					ynw.SetMsgLabel(
						StringTable.GetStringTable(StringTable.TableData.kUR_MESSAGE_00), StringTable.GetStringTable(StringTable.TableData.kUR_MESSAGE_04), GetUserRaidInfoString(res), string.Empty
					);
				}, 
				raid_uid);
			}

			yield return null;
		}

		if (yes)
		{
			CommonUtilBase.CreateConnectDialog();
			yield return CommonApi.UserRaidAcceptStart((res) =>
			{
				// An already-entered result also counts as success, so confirming a raid the
				// player already joined still reports true.
				_ret = res.result == ServerApiResult.SUCCESS || res.result == ServerApiResult.SERVER_API_RESULT_USER_RAID_ALREADY_ENTRY;
			}, 
			raid_uid);
			CommonUtilBase.DeleteConnectDialog();
		}
		else 
		{			
			_ret = false;
		}

		// Runs when the coroutine finishes, with true only when the player chose yes and the
		// server accepted or already had the entry.
		_dst(_ret);
	}

	/// <summary>
	/// ユーザレイド情報文字列に変換
	/// </summary>
	/// <param name="response">受付の応答状態</param>
	private static string GetUserRaidInfoString(UserRaidInfoResponsePacket response)
	{
		// A boss missing from monsterData leaves the name out instead of failing.
		Monster mon = GlobalResources.GLOBAL_RESOURCES.monsterData.find(response.bossMobNo);
		string bossName = mon != null ? " " + mon.monster_jname : string.Empty;
		// Example: restHpRate 0.456 gives (int)45.6 = 45 percent, and 12.9 remaining minutes shows
		// as 12; both values truncate rather than round.
		return string.Format 
		(
			"{0}{1}\n\n{2}:{3}%\n{4}:{5}",
			string.Format(StringTable.GetStringTable(StringTable.TableData.kUR_MESSAGE_12), response.receptionIndex),
			bossName,
			StringTable.GetStringTable(StringTable.TableData.kUR_MESSAGE_17),
			(int)(response.restHpRate * 100f),
			StringTable.GetStringTable(StringTable.TableData.kUR_MESSAGE_13),
			string.Format(StringTable.GetStringTable(StringTable.TableData.kUR_MESSAGE_15), (int)response.restTime.TotalMinutes)
		);
	}

	/// <summary>
	/// 受付前フィールドの位置、回転軸を記録する
	/// </summary>
	public static void SaveReceptionBackInfo()
	{
		Vector3 ppos = PlayerController.inst.transform.position;
		// Each key is the base name, a hyphen and the player number, so every player number keeps
		// its own return point.
		PlayerPrefs.SetInt(string.Format("{0}-{1}", "UserRaidBackFld", NetManager.inst.mainPlayer.playerNo), NetManager.inst.channelFieldNo);
		PlayerPrefs.SetFloat(string.Format("{0}-{1}", "UserRaidBackPosX", NetManager.inst.mainPlayer.playerNo), ppos.x);
		PlayerPrefs.SetFloat(string.Format("{0}-{1}", "UserRaidBackPosY", NetManager.inst.mainPlayer.playerNo), ppos.y);
		PlayerPrefs.SetFloat(string.Format("{0}-{1}", "UserRaidBackPosZ", NetManager.inst.mainPlayer.playerNo), ppos.z);
		PlayerPrefs.SetFloat(string.Format("{0}-{1}", "UserRaidBackRot", NetManager.inst.mainPlayer.playerNo), PlayerController.inst.transform.rotation.eulerAngles.y);
	}

	/// <summary>
	/// ユーザレイド受付またはユーザレイドマップにいる場合、記録した受付前の位置へ戻す
	/// </summary>
	public static void ChangeMapUserRaidReception()
	{
		ChangeMapUserRaidReception(null);
	}

	public static void ChangeMapUserRaidReception(PvpRoomDetailInfo? roomDetailInfo)
	{
		if(isUserRaidReceptionMap() || isUserRaidMap(roomDetailInfo))
		{
			int fieldNo = 0;
			Vector3 pos = new Vector3(0, 0, 0);
			float rotY = 0;
			// Missing keys give field -1 and a zero position and rotation.
			fieldNo	    = PlayerPrefs.GetInt(string.Format("{0}-{1}", "UserRaidBackFld", NetManager.inst.mainPlayer.playerNo), -1);
			pos.x		= PlayerPrefs.GetFloat(string.Format("{0}-{1}", "UserRaidBackPosX", NetManager.inst.mainPlayer.playerNo), 0);
			pos.y		= PlayerPrefs.GetFloat(string.Format("{0}-{1}", "UserRaidBackPosY", NetManager.inst.mainPlayer.playerNo), 0);
			pos.z		= PlayerPrefs.GetFloat(string.Format("{0}-{1}", "UserRaidBackPosZ", NetManager.inst.mainPlayer.playerNo), 0);
			rotY		= PlayerPrefs.GetFloat(string.Format("{0}-{1}", "UserRaidBackRot", NetManager.inst.mainPlayer.playerNo), 0);
			FieldElement fld = GlobalResources.GLOBAL_RESOURCES.fieldData.find(fieldNo);

			// A saved field that is not in fieldData sends the player to the home field instead.
			if(fld != null)
			{
				GameCommandApi.RequestCommand("mapchange", new object[]{fieldNo, pos.x, pos.y, pos.z, rotY});
			}
			else
			{
				GameCommandApi.RequestCommand("mapchange", new object[]{NetManager.inst.homeFieldNo});
			}
		}
	}

	public static bool isUserRaidReceptionMap()
	{
		int nowFieldNo = NetManager.inst.channelFieldNo;
		ConstElement HEADER_FLD_NO = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.USER_RAID_RECEPTION_FIELD_NO);
		ConstElement USER_RAID_MAX = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.USER_RAID_MAX_NUM);

		// Without both constants, no field counts as a reception field.
		if(HEADER_FLD_NO != null && USER_RAID_MAX != null)
		{
			int raidheaderNo = int.Parse(HEADER_FLD_NO.value[0]);
			int raidMax      = int.Parse(USER_RAID_MAX.value[0]);
			// Example: header 500 and max 10 accept fields 500 through 510, eleven fields, since
			// both ends are inclusive.
			return (nowFieldNo >= raidheaderNo && nowFieldNo <= raidheaderNo + raidMax);
		}

		return false;
	}

	/// <summary>
	/// pvpのルーム情報から、ユーザレイドモードのマップか判定する
	/// </summary>
	public static bool isUserRaidMap(PvpRoomDetailInfo? roomDetailInfo)
	{
		return roomDetailInfo.HasValue ? roomDetailInfo.Value.roomMode == PvpRoomMode.USER_RAID_FIELD_SMALL : false;
	}
	//ユーザーレイド開始/クリア/失敗の際の通知処理＝＝＝＝＝＝＝＝＝＝＝＝＝＝
	public static void SaveUserRaidTotalNum(int _num)
	{
		// The total is not tracked under the list-based store.
		if(IsEnableNewUserRaidNotify()) return;

		int tmp = PlayerPrefs.GetInt("UsrRTotal");

		// The total only grows, so a smaller count never lowers it; it bounds the raid uids that
		// UserRaidNotifyClear walks.
		if(tmp < _num)
		{
			PlayerPrefs.SetInt("UsrRTotal", _num);
		}
	}

	public static bool isExistUserRaidStartKey(int _player_no, int _raid_uid)
	{
		if(IsEnableNewUserRaidNotify())
		{
			// With the list store, the start, clear and fail existence checks all ask whether any
			// entry exists for the pair, not whether that particular flag was set.
			return FindNotifyInfo(_player_no, _raid_uid) != null;
		}

		// Legacy key: "UsrRSt-", player number, hyphen, raid uid; for example, player 7 and raid 3
		// give "UsrRSt-7-3".
		string UsrRSt	= "UsrRSt-"+_player_no+"-"+_raid_uid;
		return PlayerPrefs.HasKey(UsrRSt);
	}

	public static void SetIntUserRaidStart(int _player_no, int _raid_uid, int _num)
	{
		if(IsEnableNewUserRaidNotify())
		{
			// Under the list store, _num becomes a flag: 1 means true and any other value means
			// false (see AddNotifyInfo).
			AddNotifyInfo(_player_no, _raid_uid, _num, RaidNotifyInfo.NotifyType.Start);
			return;
		}

		string UsrRSt	= "UsrRSt-"+_player_no+"-"+_raid_uid;
		PlayerPrefs.SetInt(UsrRSt, _num);
	}

	public static bool isUserRaidStartNotify(int _player_no, int _raid_uid)
	{
		if(IsEnableNewUserRaidNotify())
		{
			var info = FindNotifyInfo(_player_no, _raid_uid);
			// True means not yet marked: no entry or a false flag here, or a stored 0 or missing
			// key under PlayerPrefs.
			return info != null ? info.notify_start == false : true;
		}

		string UsrRSt	= "UsrRSt-"+_player_no+"-"+_raid_uid;
		// GetInt returns 0 for a missing key, so an unset raid also reads as true.
		return PlayerPrefs.GetInt(UsrRSt) == 0;
	}

	public static bool isExistUserRaidClearKey(int _player_no, int _raid_uid)
	{
		if(IsEnableNewUserRaidNotify())
		{
			return FindNotifyInfo(_player_no, _raid_uid) != null;
		}

		string UsrRCl	= "UsrRCl-"+_player_no+"-"+_raid_uid;
		return PlayerPrefs.HasKey(UsrRCl);
	}

	public static void SetIntUserRaidClear(int _player_no, int _raid_uid, int _num)
	{
		if(IsEnableNewUserRaidNotify())
		{
			AddNotifyInfo(_player_no, _raid_uid, _num, RaidNotifyInfo.NotifyType.Clear);
			return;
		}

		string UsrRCl	= "UsrRCl-"+_player_no+"-"+_raid_uid;
		PlayerPrefs.SetInt(UsrRCl, _num);
	}

	public static bool isUserRaidClearNotify(int _player_no, int _raid_uid)
	{
		if(IsEnableNewUserRaidNotify())
		{
			var info = FindNotifyInfo(_player_no, _raid_uid);
			return info != null ? info.notify_clear == false : true;
		}

		string UsrRCl	= "UsrRCl-"+_player_no+"-"+_raid_uid;
		return PlayerPrefs.GetInt(UsrRCl) == 0;
	}

	public static bool isExistUserRaidFailKey(int _player_no, int _raid_uid)
	{
		if(IsEnableNewUserRaidNotify())
		{
			return FindNotifyInfo(_player_no, _raid_uid) != null;
		}

		string UsrRFa	= "UsrRFa-"+_player_no+"-"+_raid_uid;
		return PlayerPrefs.HasKey(UsrRFa);
	}

	public static void SetIntUserRaidFail(int _player_no, int _raid_uid, int _num)
	{
		if(IsEnableNewUserRaidNotify())
		{
			AddNotifyInfo(_player_no, _raid_uid, _num, RaidNotifyInfo.NotifyType.Fail);
			return;
		}

		string UsrRFa	= "UsrRFa-"+_player_no+"-"+_raid_uid;
		PlayerPrefs.SetInt(UsrRFa, _num);
	}

	public static bool isUserRaidFailNotify(int _player_no, int _raid_uid)
	{
		if(IsEnableNewUserRaidNotify())
		{
			var info = FindNotifyInfo(_player_no, _raid_uid);
			return info != null ? info.notify_fail == false : true;
		}

		string UsrRFa	= "UsrRFa-"+_player_no+"-"+_raid_uid;
		return PlayerPrefs.GetInt(UsrRFa) == 0;
	}

	public static void UserRaidNotifyClear(int _player_no)
	{
		if(IsEnableNewUserRaidNotify())
		{
			if(notifyList != null)
			{
				// Drops every entry for this player, whatever the raid.
				notifyList.RemoveAll(info => info.player_no == _player_no);
			}

			return;
		}

		// Legacy store: resets to 0 each existing start, clear and fail key for raid uids 1
		// through the saved total, and uids outside that range are untouched. Keys are reset, not
		// deleted, so the existence checks still return true afterwards.
		int raidTotalNum = PlayerPrefs.GetInt("UsrRTotal");
		for(int i = 1; i <= raidTotalNum; i++)
		{
			if(isExistUserRaidStartKey(_player_no, i))
			{
				SetIntUserRaidStart(_player_no, i, 0);
			}

			if(isExistUserRaidClearKey(_player_no, i))
			{
				SetIntUserRaidClear(_player_no, i, 0);
			}

			if(isExistUserRaidFailKey(_player_no, i))
			{
				SetIntUserRaidFail(_player_no, i, 0);
			}
		}
	}

	/// <summary>
	/// One in-memory record per player and raid pair holding the three notify flags; every flag
	/// starts false.
	/// </summary>
	private class RaidNotifyInfo
	{
		public int player_no;
		public int raid_uid;

		public bool notify_start;
		public bool notify_clear;
		public bool notify_fail;

		public RaidNotifyInfo(int player_no, int raid_uid)
		{
			this.raid_uid = raid_uid;
			this.player_no = player_no;
		}

		public override string ToString()
		{
			return string.Format("player_no:{0} raid_uid:{1} notify_start:{2} notify_clear:{3} notify_fail:{4}\n", player_no, raid_uid, notify_start, notify_clear, notify_fail);
		}

		public enum NotifyType
		{
			Start,
			Clear,
			Fail
		}
	}

	/// <summary>
	/// Static and held only in memory; nothing in this class writes it to PlayerPrefs.
	/// </summary>
	private static List<RaidNotifyInfo> notifyList = new List<RaidNotifyInfo>();

	private static RaidNotifyInfo FindNotifyInfo(int _player_no, int _raid_uid)
	{
		RaidNotifyInfo info = null;
		// Returns null when the list store is disabled, so callers treat the pair as not found.
		if(IsEnableNewUserRaidNotify() && notifyList != null)
		{
			int index = notifyList.FindIndex(i => i.player_no == _player_no && i.raid_uid == _raid_uid);
			if(index >= 0)
			{
				info = notifyList[index];
			}
		}

		return info;
	}

	private static void AddNotifyInfo(int _player_no, int _raid_uid, int _num, RaidNotifyInfo.NotifyType _type)
	{
		if(IsEnableNewUserRaidNotify())
		{
			// Only _num == 1 sets the flag true; 0 or any other number stores false.
			var nortifyType = (_num == 1);

			// An existing pair is updated in place, so the list holds at most one entry per player
			// and raid.
			int index = notifyList.FindIndex(i => i.player_no == _player_no && i.raid_uid == _raid_uid);
			if(index >= 0)
			{
				if(_type == RaidNotifyInfo.NotifyType.Start)
				{
					notifyList[index].notify_start = nortifyType;
				}
				else if(_type == RaidNotifyInfo.NotifyType.Clear)
				{
					notifyList[index].notify_clear = nortifyType;
				}
				else if(_type == RaidNotifyInfo.NotifyType.Fail)
				{
					notifyList[index].notify_fail = nortifyType;
				}

				return;
			}

			// A new entry gets only the requested flag; the other two stay false.
			RaidNotifyInfo info = new RaidNotifyInfo(_player_no, _raid_uid);

			if(_type == RaidNotifyInfo.NotifyType.Start)
			{
				info.notify_start = nortifyType;
			}
			else if(_type == RaidNotifyInfo.NotifyType.Clear)
			{
				info.notify_clear = nortifyType;
			}
			else if(_type == RaidNotifyInfo.NotifyType.Fail)
			{
				info.notify_fail = nortifyType;
			}

			notifyList.Add(info);
		}
	}
}
