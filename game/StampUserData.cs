/*
 * Tracks which stamp ids the player has unlocked and whether stamp icons are shown. The list
 * starts from the always-unlocked stamps in the global stamp data, then GetStampData appends the
 * server's ids once and sets getUnlockList so later runs skip the request. ClearUnlockIdList
 * resets both, so the next GetStampData call fetches again.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StampUserData
{
	public bool getUnlockList
	{
		get;
		set;
	}

	public bool stampDispEnable
	{
		get;
		private set;
	}
	
	private List<int> unlockIdList
	{
		get;
		set;
	}
	
	public StampUserData()
	{
		stampDispEnable = CommonApi.LoadStampIconEnable();
		ClearUnlockIdList();
	}

	public void AddUnlockId(int[] unlockIds)
	{
		unlockIdList.AddRange(unlockIds);
	}

	public void AddUnlockId(int unlockId)
	{
		unlockIdList.Add(unlockId);
	}

	/// <summary>
	/// Removes only the first match, so an id added twice stays unlocked.
	/// </summary>
	public bool RemoveUnlockID(int unlockId)
	{
		return unlockIdList.Remove(unlockId);
	}

	public void ClearUnlockIdList()
	{
		// Builds a new list rather than clearing the old one, so ids added from the server are
		// dropped.
		unlockIdList = GlobalResources.GLOBAL_RESOURCES.stampData.FindAll(element => element.unlockType == StampElement.UnlockType.ALLWAYS).ConvertAll(element => element.id);
		getUnlockList = false;
	}

	public int[] GetUnlockList()
	{
		return unlockIdList.ToArray();
	}

	public bool IsUnlocked(int stampId)
	{
		return unlockIdList.Contains(stampId);
	}

	public void SetStampSetting(bool disp)
	{
		stampDispEnable = disp;

		PlayerPrefs.SetInt("OptionControlStampIconEnbale", disp ? 1 : 0);
	}

	public static IEnumerator GetStampData()
	{
		if(GameSystem.inst.stampUserData.getUnlockList)
		{ 
			yield break;
		}
		
		StampListResponsePacket response = null;
		yield return NetManager.inst.ExchangePacket<StampListResponsePacket>(res => response = res, new StampListRequestPacket());
		// On a null response or a failed result the flag stays false, so the next call retries the
		// request.
		if(response != null && response.result == ServerApiResult.SUCCESS)
		{
			GameSystem.inst.stampUserData.AddUnlockId(response.stampNoS);
			GameSystem.inst.fixedChatMessageList.TrimData(GameSystem.inst.stampUserData.GetUnlockList());//解放していないスタンプIDが初期選択されるのを防ぐため
			GameSystem.inst.stampUserData.getUnlockList = true;
		}
	}
}
