/*
 * Wraps game-server calls as static helpers that each start a request and pass the decoded reply
 * to a caller-supplied callback, returning the Unity Coroutine or IEnumerator that drives it. Two
 * transports are used: NetManager.inst.ExchangePacket sends a typed request packet and gets back a
 * typed response object, while GameCommandApi.CallCommand sends a named command with arguments and
 * gets back a string array that each callback parses by position. GameCommandApi.RequestCommand
 * sends a command without waiting for a reply. The helpers keep no state of their own;
 * SetObjRecieveRadius writes onto PlayerController.inst, and mail paging chains several packet
 * calls inside one iterator.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Collections;
using static Avabel.Services;
using SkillBoost;

public partial class CommonApi : CommonUtil {

	public static Coroutine CharSpecialBonusInfoStart(System.Action<CharSpecialBonusInfo> dst)
	{
		// Unlike the plain exchanges below, this one goes through ExchangePacketWithTrap, which
		// also takes a predicate over the response packet.
		return NetManager.inst.ExchangePacketWithTrap<CharSpecialBonusInfoResponsePacket>(
			obj =>
			{
				dst(obj.info);
			},
			new CharSpecialBonusInfoRequest(),
			obj =>
			{
				// The predicate returns true only when the reply's seat_no equals the local
				// player's seatId, so the reply is tied to this player's seat.
				return obj.seat_no == PlayerController.inst.seatId;
			}
		);
	}

	public static Coroutine GetPrelifeBonusStart(System.Action<ServerApiResult> dst, string old_uid)
	{
		return GameCommandApi.CallCommand(
			res => {
				// The command reply is a string array; its first element is parsed as an integer
				// and cast to ServerApiResult, so a non-numeric reply makes int.Parse throw inside
				// the callback before dst runs.
				dst((ServerApiResult)int.Parse(res[0]));
			},
			"GetPrelifeBonus",
			new System.Object[] {
				old_uid
			}
		);
	}

	public static void SetObjRecieveRadius(float x)
	{
		// When this platform setting is on, the server is never told the radius and
		// PlayerController keeps whatever value it held before.
		if (AvabelSetting.Instance.IgnoreDrawRangeNoticeServerOnPlatform) {
			return;
		}

		PlayerController pc = PlayerController.inst;
		// The stored and sent radius is the drawn range plus 20, so a range of 30 goes to the
		// server as 50.
		pc.xxxx_recieve_radius = x + 20; // 十分広めにとる
		if (pc.xxxx_recieve_radius != null) {
			// The nullable Value is what goes out as the command argument.
			GameCommandApi.RequestCommand("SetObjRecieveRadius", pc.xxxx_recieve_radius.Value);
		}
	}

	public static Coroutine GetMapRadarStart(
		System.Action<MapRadarResponsePacket.MapRadarElement[]> dst,
		float max_radius,
		float min_radius = 0
	)
	{
		return NetManager.inst.ExchangePacket<MapRadarResponsePacket>(
			obj =>
			{
				// Only the element array from the response reaches the caller, not the packet
				// itself.
				dst(obj.dataS);
			},
			new MapRadarRequest(max_radius, min_radius)
		);
	}

	public static Coroutine ChangeHomeStart(System.Action<ServerApiResult> dst, int map_no, int entrance_no)
	{
		return GameCommandApi.CallCommand(
			res =>
			{
				// Same reply shape as GetPrelifeBonusStart: the first string is the result code.
				dst((ServerApiResult)int.Parse(res[0]));
			},
			"ChangeHome",
			new System.Object[] {
				map_no,
				entrance_no
			}
		);
	}

	public static Coroutine GetHomeInfoStart(System.Action<int, int> dst)
	{
		return GameCommandApi.CallCommand(
			res =>
			{
				// The reply carries two integers, handed to the callback in reply order as the
				// first and second arguments.
				dst(int.Parse(res[0]), int.Parse(res[1]));
			},
			"GetHomeInfo"
		);
	}

	public static Coroutine ListupInventoryFullStart(System.Action<InventoryFullListResponsePacket> dst, InventoryType inve)
	{
		return NetManager.inst.ExchangePacket<InventoryFullListResponsePacket>(
			obj =>
			{
				// The whole response packet is passed on, so the caller reads every field itself.
				dst(obj);
			},
			new InventoryFullListRequestPacket(inve, true)
		);
	}

	public static Coroutine ItemLockStart(System.Action<ServerApiResult> dst, long item_id, bool locked)
	{
		return NetManager.inst.ExchangePacket<ItemLockResponse>(
			obj =>
			{
				dst(obj.result);
			},
			new ItemLockRequest(item_id, locked)
		);
	}

	//ギルドメッセージポスト
	public static Coroutine GuildMessagePostStart(System.Action<ServerApiResult>dst, string text)
	{
		return NetManager.inst.ExchangePacket<GuildMessagePostResponse>(
			obj =>
			{
				dst(obj.result);
			},
			new GuildMessagePostRequest(text)
		);
	}
	//ギルドメッセージリスト
	public static Coroutine GuildMessageListStart(System.Action<GuildMessageElement[]>dst)
	{
		return NetManager.inst.ExchangePacket<GuildMessageListResponse>(
			obj =>
			{
				dst(obj.infoS);
			},
			new GuildMessageListRequest()
		);
	}
	//guild new版　limit_startから指定した数取る
	public static Coroutine GuildMessageListStart(System.Action<GuildMessageElement[],bool>dst,int limit_start, int row_count)
	{
		return NetManager.inst.ExchangePacket<GuildMessageListResponse>(
			obj =>
			{
				// This paged overload also passes isNext, which lets the caller decide whether to
				// request the next page starting after the rows already received.
				dst(obj.infoS,obj.isNext);
			},
			new GuildMessageListRequest(limit_start, row_count)
		);
	}
	//駆け出し支援機能停止
	public static Coroutine BeginnerStatusResetStart(Action<ServerApiResult> dst)
	{
		return GameCommandApi.CallCommand(
			res =>
			{
				dst((ServerApiResult)int.Parse(res[0]));
			},
			"BeginnerStatusReset"
		);
	}

	//駆け出し支援職業変更
	public static Coroutine BeginnerJobChangeStart(Action<ServerApiResult,int> dst,int job_no)
	{
		return GameCommandApi.CallCommand(
			res =>
			{
				// Two values come back: the result code first, then a second integer in res[1]; a
				// reply with only one element makes the indexing throw.
				dst((ServerApiResult)int.Parse(res[0]),int.Parse(res[1]));
			},
			"BeginnerJobChange",
			new System.Object[] {
				job_no
			}
		);
	}

	//room_team_name
	public static Coroutine GetRoomTeamNameStart(Action<string>dst,GameConstants.TeamType team_type)
	{
		return GameCommandApi.CallCommand(
			res =>
			{
				// The server echoes the team type first; the name is delivered only when that echo
				// matches the requested type, otherwise dst is never called.
				if((GameConstants.TeamType)int.Parse(res[0])==team_type) {
					dst(res[1]);
				}
			},
			"GetRoomTeamName",
			new System.Object[] {
				(int)team_type
			}
		);
	}

	//get_pvp_score
	public static Coroutine GetPvpScoreStart(Action<int>dst)
	{
		return GameCommandApi.CallCommand(
			res =>
			{
				dst(int.Parse(res[0]));
			},
			"GetPvpScore"
		);
	}

	//get_guild_pvp_score
	public static Coroutine GetGuildPvpScoreStart(Action<int>dst)
	{
		return GameCommandApi.CallCommand(
			res =>
			{
				dst(int.Parse(res[0]));
			},
			"GetGuildPvpScore"
		);
	}

	//ギルドスキル
	public static Coroutine GuildSkillUseStart(System.Action<ServerApiResult> dst, int skill_no)
	{
		return NetManager.inst.ExchangePacket<GuildSkillUseResponse>(
			obj =>
			{
				dst(obj.result);
			},
			new GuildSkillUseRequest( skill_no )
		);
	}


	//ギルドスキル一覧取得
	public static Coroutine GuildSkillListStart(System.Action<GuildSkillInfo[]>dst)
	{
		return NetManager.inst.ExchangePacket<GuildSkillListResponse>(
			obj =>
			{
				dst(obj.infoS);
			},
			new GuildSkillListRequest()
		);
	}

	//近くキャラクタ情報取得
	public static Coroutine NearCharacterListStart(System.Action<NearCharacterInfoResponse.NearCharacterInfo[]> dst)
	{
		return NetManager.inst.ExchangePacket<NearCharacterInfoResponse>(
			obj =>
			{
				dst(obj.infoS);
			},
			new NearCharacterInfoRequest()
		);
	}

	//ギルドレベルアップ
	public static Coroutine GuildLevelUpStart(System.Action<int>_dst)
	{
		return GameCommandApi.CallCommand(
			(_result) => {
				// The result is handed over as a raw integer rather than cast to ServerApiResult.
				_dst(int.Parse(_result[0]));
			},
			"GuildLevelUp"
		);
	}
	
	//ギルドレベルアップチェック
	public static Coroutine GuildLevelUpCheckStart(System.Action<ServerApiResult, GuildLevelUpCheckInfo[]>_dst)
	{
		return NetManager.inst.ExchangePacket<GuildLevelUpCheckResponse>(
			(_obj)=>{
				// Both the overall result and the per-item check array are forwarded together.
				_dst(_obj.result, _obj.infoS);
			},
			new GuildLevelUpCheckRequest()
		);
	}

	//////////////////////////
	//メール
	///////////////////////////
	public static Coroutine MailLoadListStart(System.Action<MailInfo[]> dst, MailGroup group)
	{
		return NetManager.inst.ExchangePacket<MailLoadResponse>(
			 obj =>
			 {
				 dst(obj.infoS);
			 },
			new MailLoadRequest(group)
		);
	}
	
	public static Coroutine MailLoadListStart(Action<MailInfo[], bool> dst, MailGroup group)
	{
		return NetManager.inst.ExchangePacket<MailLoadResponse>(
			obj =>
			{
				// The two-argument callback picks this overload and also receives isRestExist
				// alongside the same MailLoadRequest.
				dst(obj.infoS, obj.isRestExist);
			},
			new MailLoadRequest(group)
		);
	}


	// 複数回に分けてメール情報を受け取る
	public static IEnumerator MailLoadListStart_Division(System.Action<List<MailInfo>> dst, MailGroup group, short receiveCountPerPacket, int receiveCountMax)
	{
		// The list accumulates every page; it is handed to dst only once, after the loop ends.
		List<MailInfo> mailList = new List<MailInfo>();
		int receiveLength = 0;
		do
		{
			// Reset before each request so a page whose callback never runs counts as zero and
			// stops the loop.
			receiveLength = 0;
			// Asks for a full page unless fewer remain before the cap; with 20 per packet and a
			// cap of 50 the requests start at 0, 20 and 40 and ask for 20, 20 and 10.
			short reqestCount = (short)Mathf.Min(receiveCountMax - mailList.Count, receiveCountPerPacket);
			// The start index is the number of mails already collected, cast to short like the
			// count.
			yield return MailLoadListStartInternal(dest =>
			{
				receiveLength = dest.Count;
				mailList.AddRange(dest);
			}, group, (short)mailList.Count, reqestCount);
		} while (receiveLength >= receiveCountPerPacket);
		// Because this is an iterator, nothing is sent until the caller runs it as a coroutine or
		// yields it.
		dst(mailList);
	}

	static Coroutine MailLoadListStartInternal(System.Action<List<MailInfo>> dst, MailGroup group, short startIndex, short count)
	{
		// Each mail group maps to its own request and response packet pair, all taking a start
		// index and count and returning MailInfos as a list.
		switch (group)
		{
			case MailGroup.FRIEND:
				return NetManager.inst.ExchangePacket<FriendMailResponsePacket>(
					obj => { dst(obj.MailInfos); },
					new FriendMailRequestPacket(startIndex, count)
				);
			case MailGroup.GUILD:
				return NetManager.inst.ExchangePacket<GuildMailResponsePacket>(
					obj => { dst(obj.MailInfos); },
					new GuildMailRequestPacket(startIndex, count)
				);
			case MailGroup.SEND_FRIEND:
				return NetManager.inst.ExchangePacket<FriendSendMailResponsePacket>(
					obj => { dst(obj.MailInfos); },
					new FriendSendMailRequestPacket(startIndex, count)
				);
			case MailGroup.GUILD_SEND:
				return NetManager.inst.ExchangePacket<GuildSendMailResponsePacket>(
					obj => { dst(obj.MailInfos); },
					new GuildSendMailRequestPacket(startIndex, count)
				);
			default:
				// Other groups get null, so the caller's yield waits without a request, the
				// callback never runs and paging ends with what was collected.
				return null;
		}
	}

	public static Coroutine MailPostStart(System.Action<ServerApiResult>dst, MailGroup group, int tgt_no, string title, string message, long item_uid, int item_count)
	{
		return NetManager.inst.ExchangePacket<MailPostResponse>(
			 obj =>
			 {
				 dst(obj.result);
			 },
			new MailPostRequest(group, tgt_no, title, message, item_uid, item_count)
		);
	}

	public static Coroutine MailDeleteStart(System.Action<ServerApiResult>dst, MailGroup group, long id)
	{
		// Sent friend and guild mail use dedicated delete packets that take an array of int ids;
		// every other group uses the generic MailDeleteRequest with the long id.
		switch (group)
		{
			case MailGroup.SEND_FRIEND:
				{
					return NetManager.inst.ExchangePacket<DeleteSendFriendMailResponsePacket>(
					obj =>
					{
						dst(obj.Result);
					},
					new DeleteSendFriendMailRequestPacket(new[] { (int)id })
				);
				}
			case MailGroup.GUILD_SEND:
				{
					return NetManager.inst.ExchangePacket<DeleteSendGuildMailResponsePacket>(
						obj =>
						{
							dst(obj.Result);
						},
						new DeleteSendGuildMailRequestPacket(new[] { (int)id })
					);
				}
			default:
				{
					return NetManager.inst.ExchangePacket<MailDeleteResponse>(
						obj =>
						{
							dst(obj.result);
						},
						new MailDeleteRequest(group, id)
					);
				}
		}
	}

	public static Coroutine MailGainItemStart(System.Action<ServerApiResult>dst, MailGroup group, long id)
	{
		// The shorter gain overloads all build MailGainItemRequest, filling amount with 0 and
		// to_garage with false where the caller gives none.
		return NetManager.inst.ExchangePacket<MailGainItemResponse>(
			obj =>
			{
				dst(obj.result);
			},
			new MailGainItemRequest(group, id, 0, false)
		);
	}

	public static Coroutine MailGainItemStart(System.Action<ServerApiResult>dst, MailGroup group, long id, int amount)
	{
		return NetManager.inst.ExchangePacket<MailGainItemResponse>(
			obj =>
			{
				dst(obj.result);
			},
			new MailGainItemRequest(group, id, amount, false)
		);
	}

	public static Coroutine MailGainItemStart(System.Action<ServerApiResult>dst, MailGroup group, long id, bool to_garage)
	{
		return NetManager.inst.ExchangePacket<MailGainItemResponse>(
			obj =>
			{
				dst(obj.result);
			},
			new MailGainItemRequest(group, id, 0, to_garage)
		);
	}

	public static Coroutine MailGainItemStart(System.Action<ServerApiResult>dst, MailGroup group, long id, int amount, bool to_garage)
	{
		return NetManager.inst.ExchangePacket<MailGainItemResponse>(
			obj =>
			{
				dst(obj.result);
			},
			new MailGainItemRequest(group, id, amount, to_garage)
		);
	}

	public static Coroutine MailGainItemStart(System.Action<ServerApiResult> dst, MailGroup group, long id, bool? protected_flg, bool? already_flg)
	{
		// This overload shares the name but sends MailModifyRequest instead, passing the two
		// nullable flags straight through and returning its result.
		return NetManager.inst.ExchangePacket<MailModifyResponse>(
			obj =>
			{
				dst(obj.result);
			},
			new MailModifyRequest(group, id, protected_flg, already_flg)
		);
	}

	public static Coroutine GuildStyleUseStart(System.Action<GuildStyleUseResponse>dst, int _style_no, int _day)
	{
		return NetManager.inst.ExchangePacket<GuildStyleUseResponse>(
			_response => {
				dst(_response);
			},
			new GuildStyleUseRequest(_style_no,_day)
		);
	}
	
	public static Coroutine GuildStyleListStart(System.Action<GuildStyleListResponse>dst)
	{
		return NetManager.inst.ExchangePacket<GuildStyleListResponse>(
			_response => {
				dst(_response);
			},
			new GuildStyleListRequest()
		);
	}
	
	public static Coroutine GuildStyleCancelStart(System.Action<int>_dst, int _style_no)
	{
		// The style number is passed directly as the command argument rather than in an object
		// array.
		return GameCommandApi.CallCommand(
			(_result) => {
				_dst(int.Parse(_result[0]));
			},
			"GuildStyleCancel",
			_style_no
		);
	}
	
	public static Coroutine GuildStyleUseCheckStart(System.Action<int, int, float, float>_dst, int _style_effect)
	{
		return GameCommandApi.CallCommand(
			(_result) => {
				// Up to four integers come back; the third and fourth are divided by 1000, so
				// "1500" becomes 1.5, and each becomes 0 when the reply is too short to hold it.
				_dst(int.Parse(_result[0]), int.Parse(_result[1]), _result.Length>2?int.Parse(_result[2])/1000f:0, _result.Length > 3 ? int.Parse(_result[3]) / 1000f : 0);
			},
			"GuildStyleUseCheck",
			_style_effect
		);
	}

	public static void MapchangeRandomPos(int map_no)
	{
		GameCommandApi.RequestCommand(
			"mapchange_rpos",
			map_no
		);
	}
	public static void MapchangeRandomPos(int map_no, Vector3 pos)
	{
		// The position is sent as three separate floats after the map number on the same command
		// as the one-argument overload.
		GameCommandApi.RequestCommand(
			"mapchange_rpos",
			map_no, pos.x, pos.y, pos.z
		);
	}

	//ショップ
	public static Coroutine ShopCourseAffectStart(Action<ServerApiResult> dst)
	{
		return NetManager.inst.ExchangePacket<ShopCourseAffectResponse>(
			obj => { dst(obj.result); },
			new ShopCourseAffectRequest()
		);
	}

	//クエスト
	public static Coroutine QuestAcceptStart(Action<int> _dst, int _quest_id,bool _cache_upate)
	{
		return GameCommandApi.CallCommand(
			(_result) => {
				// The command argument list carries the cache flag as 1 or 0, since the bool is
				// converted before sending.
				int result = int.Parse(_result[0]);
				_dst(result);
			},
			"QuestOrderAccept",
			_quest_id,
			_cache_upate?1:0
		);
	}

	public static Coroutine QuestAcceptReserveStart(System.Action<int> _dst, int _quest_id, bool _cache_upate)
	{
		return GameCommandApi.CallCommand(
			(_result) => {
				_dst(int.Parse(_result[0]));
			},
			"QuestOrderAcceptReserve",
			_quest_id,
			_cache_upate?1:0
		);
	}

	public static Coroutine QuestStopStart(System.Action<int> _dst, int _quest_id, bool _cache_upate)
	{
		return GameCommandApi.CallCommand(
			(_result) => {
				int result = int.Parse(_result[0]);
				_dst(result);
			},
			"QuestOrderStop",
			_quest_id,
			_cache_upate ? 1 : 0
		);
	}

	public static Coroutine QuestRandomAutoAcceptStart(System.Action<QuestRandomAutoAcceptResponse> dst, int trigger_quest_id, bool cache_update)
	{
		return NetManager.inst.ExchangePacket<QuestRandomAutoAcceptResponse>(
			response => {
				dst(response);
			},
			new QuestRandomAutoAcceptRequest(trigger_quest_id, cache_update)
		);
	}

	public static Coroutine QuestFinishStart(System.Action<QuestFinishResponse> _dst, int _quest_id, long[] _finishItemSelect, bool _useOpenItem, int campaignId)
	{
		return NetManager.inst.ExchangePacket<QuestFinishResponse>(
			_response => {
				ServerApiResult result = _response.result;
				// The extra notification happens only on Success and only for this one quest id;
				// the reply reaches _dst either way.
				if (result == ServerApiResult.Success) 
				{
					if (_quest_id == 1120002)
					{
						// Runs before _dst, so the notification call goes out even if the caller's
						// handler later throws.
						appsFlyerService.SendDashQuestFinish();
					}
				}
				_dst(_response);
			},
			new QuestFinishRequest(_quest_id, _finishItemSelect, _useOpenItem, campaignId)
		);
	}

	public static Coroutine QuestClearReserveStart(System.Action<QuestClearReserveResponse> _dst, int _quest_id)
	{
		return NetManager.inst.ExchangePacket<QuestClearReserveResponse>(
			_response => {
				_dst(_response);
			},
			new QuestClearReserveRequest(_quest_id)
		);
	}

	public static Coroutine QuestWorldItemSendStart(System.Action<QuestWorldItemSendResponse> _dst, int _quest_id, QuestUtilInfo.WorldItemSendInfo[] _sendInfo)
	{
		return NetManager.inst.ExchangePacket<QuestWorldItemSendResponse>(
			_response => {
				_dst(_response);
			},
			new QuestWorldItemSendRequest(_quest_id, _sendInfo)
		);
	}

	public static Coroutine QuestAcceptListStart(System.Action<QuestAcceptListResponse> _dst)
	{
		return NetManager.inst.ExchangePacket<QuestAcceptListResponse>(
			_response => {
				_dst(_response);
			},
			new QuestAcceptListRequest()
		);
	}

	public static Coroutine QuestClearListStart(System.Action<QuestClearListResponse> _dst)
	{
		return NetManager.inst.ExchangePacket<QuestClearListResponse>(
			_response => {
				_dst(_response);
			},
			new QuestClearListRequest()
		);
	}

	public static Coroutine QuestClearListStart_WaitDialog(System.Action<QuestClearListResponse> _dst,System.Action cancel) {
		// Same request as QuestClearListStart, but routed through ExchangePacketWithDialog, which
		// also receives the caller's cancel action.
		return NetManager.inst.ExchangePacketWithDialog<QuestClearListResponse>(
			obj=>{
                _dst(obj);
            },cancel, new QuestClearListRequest()
			);
	}

	public static Coroutine QuestClearCheckStart(System.Action<int> _dst, int _quest_id)
	{
		return GameCommandApi.CallCommand(
			(_result) => {
				_dst(int.Parse(_result[0]));
			},
			"QuestClearCheck",
			_quest_id
		);
	}

	public static Coroutine QuestClearCheckStart(System.Action<int> _dst, int _quest_id1, int _quest_id2)
	{
		// Both quest ids go in one command, and a single integer comes back.
		return GameCommandApi.CallCommand(
			(_result) => {
				_dst(int.Parse(_result[0]));
			},
			"QuestClearCheck",
			_quest_id1, _quest_id2
		);
	}
	//アカウント利用可能な実績情報を取得するgetachiveall
	public static Coroutine AchiveAccountListGetStart(System.Action<AchieveClearInfo[], AchieveStatus[]> _dst)
	{
		return NetManager.inst.ExchangePacket<AchiveAccountListResponse>(
			_response =>
			{
				// The clear list and the status list come from one response and are passed
				// together.
				_dst(_response.clearS, _response.statusS);
			},
			new AchiveAccountListRequest()
		);
	}

	//最近の送付アイテムを取得するget_recent_appended_send_mail
	public static Coroutine GetRecentAppendedSendMail(Action<int> dst)
	{
		return GameCommandApi.CallCommand(
			res =>
			{
				dst(int.Parse(res[0]));
			},
			"GetRecentAppendedSendMail"
		);
	}



	//アドベンチャーポイント修復heal
	public static Coroutine HealAdventurePoint(System.Action<ServerApiResult> dst,int cost_item_no, int cost_item_amount)
	{
		return GameCommandApi.CallCommand(
			res =>
			{
				dst((ServerApiResult)int.Parse(res[0]));
			},
			"HealAdventurePoint",
			cost_item_no, cost_item_amount
		);
	}
	
	public static Coroutine HealAdventurePoint(System.Action<ServerApiResult> dst, int cost_item_no, int cost_item_amount,bool ignore_lock)
	{
		// ignore_lock is sent as 1 or 0 as a third integer argument after the item number and
		// amount.
		return GameCommandApi.CallCommand(
			res =>
			{
				dst((ServerApiResult)int.Parse(res[0]));
			},
			"HealAdventurePoint",
			cost_item_no, cost_item_amount,ignore_lock ? 1 : 0
		);
	}

	// 移送
	public static Coroutine MigrationStart(System.Action<ServerApiResult> dst, string migration_code, string src_garnorex_id)
	{
		return NetManager.inst.ExchangePacket<MigrationResponse>(
			obj => {
				dst(obj.result);
			},
			new MigrationRequest(migration_code, src_garnorex_id)
		);
	}

	public static IEnumerator GetServerVersionInfo(System.Action<string> callback)
	{
		// Being an iterator, this only sends when enumerated; it yields the packet coroutine so
		// the caller waits until the version string has been handed over.
		yield return NetManager.inst.ExchangePacket<ServerDebug.ServerDebugResponsePacket>(
			(obj) =>
			{
				callback(obj.ServerVersion);
			},
			new ServerDebug.ServerDebugRequestPacket()
		);
	}

	/// <summary>
	/// サーバー時刻を取得する
	/// </summary>
	public static Coroutine GetServerTime(System.Action<DateTime> dst)
	{
		return GameCommandApi.CallCommand(
			res =>
			{
				// The first reply string is parsed as a long Unix timestamp and converted by
				// CommonUtil.UnixTimeStampToDateTime.
				dst(CommonUtil.UnixTimeStampToDateTime(long.Parse(res[0])));
			},
			"GetSrvTime"
		);
	}

	/// <summary>
	/// サーバー時刻を取得する
	/// </summary>
	public static Coroutine GetServerTimeOnLocale(System.Action<DateTime> dst)
	{
		return GameCommandApi.CallCommand(
			res =>
			{
				// Same command and conversion as GetServerTime, with the result then passed
				// through CommonUtil.GetTimeOnLocale before the callback.
				dst(CommonUtil.GetTimeOnLocale(CommonUtil.UnixTimeStampToDateTime(long.Parse(res[0]))));
			},
			"GetSrvTime"
		);
	}

	// クライアントのWatchDogが300秒で通信タイムアウトするのを防ぐために使用する
	public static void SetServerSessionTimeOut(int time)
	{
		// Unlike the other commands, the timeout is sent as its string form.
		GameCommandApi.RequestCommand(
			"SetSesTimeout",
			time.ToString()
		);
	}

	public static void XigncodeEnable()
	{
		// Sent with no arguments and no reply.
		GameCommandApi.RequestCommand(
			"XigncodeEnable"
		);
	}

	//拡張職業stockからの選択
	public static Coroutine ModifyJobStrageInfo(System.Action<ServerApiResult> dst, int job_no, int master_skillitem_no)
	{
		return NetManager.inst.ExchangePacket<JobModifyResponse>(
			obj =>
			{
				dst(obj.result);
			},
			new JobModifyRequest(job_no, master_skillitem_no)
		);
	}

	//拡張職業取得
	public static Coroutine GetJobStrageList(System.Action<JobStrageRespons.JobStrageInfo[]> dst)
	{
		return NetManager.inst.ExchangePacket<JobStrageRespons>(
			obj =>
			{
				dst(obj.infoS);
			},
			new JobStrageRequest()
		);
	}

	//DungeonGetClearListInfoの取得
	public static Coroutine DungeonGetClearListStart(System.Action<DungeonClearInfo[]> dst)
	{
		return NetManager.inst.ExchangePacket<DungeonClearListResponsePacket>(
			obj =>
			{
				dst(obj.infoS);
			},
			new DungeonClearListRequest()
		);
	}

	public static Coroutine DungeonGetClearListStart_WaitDialog(System.Action<DungeonClearInfo[]> dst, System.Action cancel)
	{
		// Same request as DungeonGetClearListStart through ExchangePacketWithDialog, with the
		// caller's cancel action passed along.
		return NetManager.inst.ExchangePacketWithDialog<DungeonClearListResponsePacket>(
			obj =>
			{
				dst(obj.infoS);
			},
			cancel,
			new DungeonClearListRequest()
		);
	}

	public static Coroutine LiberationJobStart(System.Action<ServerApiResult> dst, int job_no)
	{
		return GameCommandApi.CallCommand(
			res =>
			{
				dst((ServerApiResult)int.Parse(res[0]));
			},
			"LiberationJob",
			job_no
		);
	}

	public static Coroutine LiberationJobStoneStart(System.Action<ServerApiResult> dst, int job_no)
	{
		// Same shape as LiberationJobStart but under its own command name.
		return GameCommandApi.CallCommand(
			res =>
			{
				dst((ServerApiResult)int.Parse(res[0]));
			},
			"LiberationJob_stone",
			job_no
		);
	}

    // セルフキャラ名を変更する
    public static Coroutine RenameSelfStart(System.Action<ServerApiResult> dst, int player_no, string new_name)
    {
        // The player number and new name are sent as two command arguments; the first reply string
        // is the result code.
        return GameCommandApi.CallCommand(
        res =>
        {
            dst((ServerApiResult)int.Parse(res[0]));
        },
        "RenameSelf",
        player_no,
        new_name
        );
    }
	
	//スキルブーストリスト取得
	public static Coroutine SkillBoostGetListStart(Action<SkillBoostInfo[]> dst)
	{
		return NetManager.inst.ExchangePacket<SkillBoostListResponsePacket>(
			obj =>
			{
				// Only SkillBoostArray from the response is handed on.
				dst(obj.SkillBoostArray);
			},
			new SkillBoostListRequestPacket()
		);
	}
	
	//スキルブースト使用
	public static Coroutine SkillBoostUseStart(Action<SkillBoostUseResponsePacket> dst, int skillItemNo)
	{
		return NetManager.inst.ExchangePacket<SkillBoostUseResponsePacket>(
			obj =>
			{
				dst(obj);
			},
			new SkillBoostUseRequestPacket(skillItemNo)
		);
	}

	//交換
	//空き・初回の出品
	public static Coroutine TradeFirstUploadStart(Action<ServerApiResult> dst, int limit_player_no, bool from_garage, int pay_money, MinimumItemInfo[] pay_itemS)
	{
		// Delegates to the fuller overload with no premium uids, passing null for that array.
		return TradeFirstUploadStart(dst, limit_player_no, from_garage, pay_money, pay_itemS, null);
	}

	public static Coroutine TradeFirstUploadStart(Action<ServerApiResult> dst, int limit_player_no, bool from_garage, int pay_money, MinimumItemInfo[] pay_itemS, long[] pay_premium_uidS)
	{
		// The first TradeUploadRequest argument is fixed at 0 on this path, and pay_premium_uidS
		// may be null when reached through the shorter overload.
		return NetManager.inst.ExchangePacket<TradeUploadResponse>(
			obj =>
			{
				dst(obj.result);
			},
			new TradeUploadRequest(0, limit_player_no, from_garage, pay_money, pay_itemS, pay_premium_uidS)
		);
	}
	//交換してみる
	public static Coroutine TradeResponseUploadStart(Action<ServerApiResult> dst, long target_display_no, bool from_garage, int pay_money, MinimumItemInfo[] pay_itemS)
	{
		// Forwards to the overload that also takes premium uids, passing null for them.
		return TradeResponseUploadStart(dst, target_display_no, from_garage, pay_money, pay_itemS, null);
	}

}
