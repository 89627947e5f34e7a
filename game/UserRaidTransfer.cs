/*
 * Fetches the raid uid of the player's start flag, asks for confirmation, then creates a raid
 * room, looks up the new room's uid and enters that map. A connect dialog covers each server call.
 * A failed lookup, a "no" answer or a failed room creation shows or ends in WindowClose, which
 * restores the main UI and gameplay flags and destroys this object. On success the map is entered
 * without calling WindowClose.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UserRaidTransfer : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		StartCoroutine(InitInfo());
	}
	
	private IEnumerator InitInfo()
	{
		CommonUtilBase.CreateConnectDialog();
		ServerApiResult result = ServerApiResult.FAILED;
		int raid_uid = 0;
		yield return CommonApi.UserRaidGetStartUID(delegate(UserRaidStartUIDResponsePacket response)
		{
			result = response.result;
			raid_uid = response.raid_uid;
		});
		CommonUtilBase.DeleteConnectDialog();
		if (result != ServerApiResult.SUCCESS)
		{
			string content = StringTable.GetStringTable(StringTable.TableData.XME_RAIDEVENT_FLAGTITLE);
			string message = string.Empty;
			// INVALID_INPUT gets the specific flag error message. Every other failure gets the
			// generic system message.
			if (result == ServerApiResult.INVALID_INPUT)
			{
				message = StringTable.GetStringTable(StringTable.TableData.XME_RAID_FLAGMSG_ERROR);
			}
			else
			{
				message = StringTable.SystemUI1;
			}
			OkWindowExec.Create(delegate(bool _ret)
			{
				WindowClose();
			}, content, message);
			yield break;
		}

		bool yes = false;
		YesNoExec ynw = YesNoExec.Create((bool _res) => {yes = _res;}, StringTable.GetStringTable(StringTable.TableData.XME_RAIDEVENT_FLAGTITLE), StringTable.GetStringTable(StringTable.TableData.XME_RAID_FLAGMSG_QUESTION));
		ynw.SetHelpBookElement(UiWindowNameEnum.USER_RAID_ERENA);

		// Waits until the prompt object is destroyed, after which yes holds the answer.
		while (ynw)
		{
		    yield return null;
		}
		if (yes)
		{
			CommonUtilBase.CreateConnectDialog();
			MapApiResult map_result = default(MapApiResult);
			// Uses the raid uid from the first call. The other arguments are fixed values passed
			// through unchanged.
			yield return CommonApi.UserRaidMakeRoomStart(delegate(ServerApiResult roomResult, MapApiResult roomMapResult)
			{
				result = roomResult;
				map_result = roomMapResult;
			}, 0, 200, 86400, 30, string.Empty, string.Empty, FieldVsRule.USER_RAID, 1, raid_uid, 1, 999);
			CommonUtilBase.DeleteConnectDialog();
			if (result == ServerApiResult.SUCCESS)
			{
				CommonUtilBase.CreateConnectDialog();
				long room_uid = 0;
				yield return CommonApi.UserRaidListRoomStart(delegate(long reserveMapUid, PvpRoomInfo[] rooms)
				{
					// Only the returned room uid is kept; the room list is ignored.
					room_uid = reserveMapUid;
				}, 0);
				CommonUtilBase.DeleteConnectDialog();
				CommonApi.PvpEnterMap(room_uid);
			}
			else
			{
				OkWindowExec _okw = OkWindowExec.Create(delegate(bool res)
				{
				}, StringTable.GetStringTable(StringTable.TableData.XME_RAIDEVENT_FLAGTITLE), StringTable.SystemUI1);
				// WindowClose waits until the error dialog has been dismissed.
				while (_okw)
				{
					yield return null;
				}
				WindowClose();
			}
		}
		else
		{
			WindowClose();
		}
		yield break;
	}

	private void WindowClose()
	{
		// Re-enables gameplay and the main UI before this object is destroyed.
		SceneManager.invalidGamePlay = false;
		UIManager.MainUIVisible = true;
		GameObject.Destroy(this.gameObject);
	}
}
