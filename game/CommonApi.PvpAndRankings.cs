/*
 * Each public static helper sends one request packet through NetManager.inst and passes selected
 * fields of the typed response to the caller's callback. It also returns the Coroutine that runs
 * the exchange, so the caller can yield on it. No state is kept between calls, so the helpers can
 * run in any order. Room creation for every mode builds the same PvpMakeRoomRequest, and room
 * listing builds the same PvpListRequest; only the PvpRoomMode and a few fixed arguments differ.
 * PvpEnterMap is the one helper that issues a game command instead of a packet exchange.
 */
using UnityEngine;

public partial class CommonApi : CommonUtil
{
	/// <summary>
	/// Sends an argument-free request and forwards the response's infoS array to dst unchanged,
	/// with no filtering or copying.
	/// </summary>
	public static Coroutine PvpGetRoomPlayerDetailStart(System.Action<PvpRoomPalyerInfo[]> dst)
		{
			return NetManager.inst.ExchangePacket<PvpRoomPlayerDetailResponsePacket>(obj =>
			{
				dst(obj.infoS);
			},
			new PvpRoomPlayerDetailRequest());
		}
	
	/// <summary>
	/// Cancels a reservation for the given room_uid; the callback receives only the result code, so
	/// callers inspect it to see whether the cancel took effect.
	/// </summary>
	public static Coroutine PvpCancelStart(System.Action<ServerApiResult> dst, long room_uid)
		{
			return NetManager.inst.ExchangePacket<PvpCancelResponsePacket>(obj =>
			{
				dst(obj.result);
			},
			new PvpReserveCancelRequest(room_uid));
		}
	
	/// <summary>
	/// Enters a room's map by issuing a mapchange command rather than a packet exchange, so no
	/// Coroutine is returned and no callback is invoked.
	/// </summary>
	public static void PvpEnterMap(long room_uid)
	{
		// The map number is a fixed base plus the room uid cast to int, so room_uid 5 gives
		// 2100000005; the sum is an int, so the cast uid must stay small enough for the addition
		// to fit.
		GameCommandApi.RequestCommand("mapchange", NetManager.RoomMapNoBase + (int)room_uid);
	}
	
	/// <summary>
	/// Sends a request with no arguments and hands back only the result code from the response.
	/// </summary>
	public static Coroutine PvpForceStart(System.Action<ServerApiResult> dst)
		{
			return NetManager.inst.ExchangePacket<PvpForceStartResponsePacket>(obj =>
			{
				dst(obj.result);
			},
			new PvpForceStartRequest());
		}
	
	/// <summary>
	/// All three PvpGetTotalRankingStart overloads and the last-week variant read the same infoS
	/// field; they differ only in how many arguments reach the PvpTotalRankingRequest constructor.
	/// </summary>
	public static Coroutine PvpGetTotalRankingStart(System.Action<PvpTotalRanking[]> dst, PvpTotalRankingCorse corse)
		{
			return NetManager.inst.ExchangePacket<PvpTotalRankingResponsePacket>(obj =>
			{
				dst(obj.infoS);
			},
			new PvpTotalRankingRequest(corse));
		}
	
	public static Coroutine PvpGetTotalRankingStart(System.Action<PvpTotalRanking[]> dst, PvpTotalRankingCorse corse, int touNo)
		{
			return NetManager.inst.ExchangePacket<PvpTotalRankingResponsePacket>(obj =>
			{
				dst(obj.infoS);
			},
			new PvpTotalRankingRequest(corse, touNo));
		}
	
	/// <summary>
	/// Passes course, touNo and featureNo together; the last-week helper below sends the same three
	/// values plus true.
	/// </summary>
	public static Coroutine PvpGetTotalRankingStart(System.Action<PvpTotalRanking[]> dst, PvpTotalRankingCorse corse, int touNo, int featureNo)
		{
			return NetManager.inst.ExchangePacket<PvpTotalRankingResponsePacket>(obj =>
			{
				dst(obj.infoS);
			},
			new PvpTotalRankingRequest(corse, touNo, featureNo));
		}
	
	/// <summary>
	/// Identical to the three-argument overload except for the trailing true in the request, and
	/// the response type is the same.
	/// </summary>
	public static Coroutine PvpGetLastWeekTotalRankingStart(System.Action<PvpTotalRanking[]> dst, PvpTotalRankingCorse corse, int touNo, int featureNo)
		{
			return NetManager.inst.ExchangePacket<PvpTotalRankingResponsePacket>(obj =>
			{
				dst(obj.infoS);
			},
			new PvpTotalRankingRequest(corse, touNo, featureNo, true));
		}
	
	/// <summary>
	/// The callback gets the rankingInfo array from the board-order response exactly as the server
	/// returned it.
	/// </summary>
	public static Coroutine GetInspectionRankingStart(System.Action<InspectionRankingBoardOrderResponsePacket.RankingData[]> dst)
		{
			return NetManager.inst.ExchangePacket<InspectionRankingBoardOrderResponsePacket>(obj =>
			{
				dst(obj.rankingInfo);
			},
			new InspectionRankingBoardOrderRequestPacket());
		}
	
	/// <summary>
	/// Unpacks three response fields into the callback in a fixed order (rank, characterName,
	/// inspection), so a caller's lambda must take them in that order.
	/// </summary>
	public static Coroutine GetMyInspectionRankingStart(System.Action<int, string, int> dst, int characterNo)
		{
			return NetManager.inst.ExchangePacket<InspectionRankingBoardMyRankResponsePacket>(obj =>
			{
				dst(obj.rank, obj.characterName, obj.inspection);
			},
			new InspectionRankingBoardMyRankRequestPacket(characterNo));
		}
	
	/// <summary>
	/// Builds a make-room request with mode Mission; rule and rule_option come from the caller,
	/// unlike the technical-battle helper, which fixes them.
	/// </summary>
	public static Coroutine MissionMakeRoomStart(
		System.Action<ServerApiResult> dst,
		int map_no,
		int maximum_jon,
		int timeLimit_sec,
		int waitTime_sec,
		string comment,
		string password,
		FieldVsRule rule,
		int rule_option,
		int mission_no,
		int limit_lv_min,
		int limit_lv_max)
	{
		// Only the result code is forwarded; any other response fields are dropped here.
		return NetManager.inst.ExchangePacket<PvpMakeRoomResponsePacket>(obj =>
		{
			dst(obj.result);
		},
		new PvpMakeRoomRequest(map_no, maximum_jon, timeLimit_sec, waitTime_sec, comment, password, rule, rule_option, PvpRoomMode.Mission, mission_no, limit_lv_min, limit_lv_max));
	}
	
	/// <summary>
	/// Every room-list helper sends false as the first PvpListRequest argument and changes only the
	/// mode; the callback also receives reserve_map_uid alongside the room array.
	/// </summary>
	public static Coroutine MissionListRoomStart(System.Action<long, PvpRoomInfo[]> dst, int serch_organize_type)
		{
			return NetManager.inst.ExchangePacket<PvpListRoomResponsePacket>(obj =>
			{
				dst(obj.reserve_map_uid, obj.infoS);
			},
			new PvpListRequest(false, serch_organize_type, PvpRoomMode.Mission));
		}
	
	/// <summary>
	/// Asks for the mission clear list and forwards infoS without changes.
	/// </summary>
	public static Coroutine MissionGetClearListStart(System.Action<MissionClearInfo[]> dst)
		{
			return NetManager.inst.ExchangePacket<MissionClearListResponsePacket>(obj =>
			{
				dst(obj.infoS);
			},
			new MissionClearListRequest());
		}
	
	/// <summary>
	/// The single, guild and party total-ranking helpers send the same MissionTotalRankingRequest
	/// for mission_no and each reads a different array of the one response; a caller who needs all
	/// three sends three requests.
	/// </summary>
	public static Coroutine MissionGetTotalSingleRankingStart(System.Action<MissionTotalRankingSingle[]> dst, int mission_no)
		{
			return NetManager.inst.ExchangePacket<MissionTotalRankingResponsePacket>(obj =>
			{
				dst(obj.single_dataS);
			},
			new MissionTotalRankingRequest(mission_no));
		}
	
	public static Coroutine MissionGetTotalGuildRankingStart(System.Action<MissionTotalRankingGuild[]> dst, int mission_no)
		{
			return NetManager.inst.ExchangePacket<MissionTotalRankingResponsePacket>(obj =>
			{
				dst(obj.guild_dataS);
			},
			new MissionTotalRankingRequest(mission_no));
		}
	
	public static Coroutine MissionGetTotalPartyRankingStart(System.Action<MissionTotalRankingParty[]> dst, int mission_no)
		{
			return NetManager.inst.ExchangePacket<MissionTotalRankingResponsePacket>(obj =>
			{
				dst(obj.party_dataS);
			},
			new MissionTotalRankingRequest(mission_no));
		}
	
	/// <summary>
	/// The three best-ranking-list helpers differ only in the constant passed to the request (1, 2
	/// or 3); the response field read is always infoS.
	/// </summary>
	public static Coroutine MissionGetBestRankingListSingleStart(System.Action<MissionBestRankingInfo[]> dst)
		{
			return NetManager.inst.ExchangePacket<MissionBestRankingListResponsePacket>(obj =>
			{
				dst(obj.infoS);
			},
			new MissionBestRankingListRequest(1));
		}
	
	public static Coroutine MissionGetBestRankingListPartyStart(System.Action<MissionBestRankingInfo[]> dst)
		{
			return NetManager.inst.ExchangePacket<MissionBestRankingListResponsePacket>(obj =>
			{
				dst(obj.infoS);
			},
			new MissionBestRankingListRequest(2));
		}
	
	public static Coroutine MissionGetBestRankingListGuildStart(System.Action<MissionBestRankingInfo[]> dst)
		{
			return NetManager.inst.ExchangePacket<MissionBestRankingListResponsePacket>(obj =>
			{
				dst(obj.infoS);
			},
			new MissionBestRankingListRequest(3));
		}
	
	/// <summary>
	/// Same argument list and request shape as MissionMakeRoomStart, but with mode
	/// EvolutionDungeon.
	/// </summary>
	public static Coroutine EvolutionDungeonMakeRoomStart(
		System.Action<ServerApiResult> dst,
		int map_no,
		int maximum_jon,
		int timeLimit_sec,
		int waitTime_sec,
		string comment,
		string password,
		FieldVsRule rule,
		int rule_option,
		int mission_no,
		int limit_lv_min,
		int limit_lv_max)
	{
		return NetManager.inst.ExchangePacket<PvpMakeRoomResponsePacket>(obj =>
		{
			dst(obj.result);
		},
		new PvpMakeRoomRequest(map_no, maximum_jon, timeLimit_sec, waitTime_sec, comment, password, rule, rule_option, PvpRoomMode.EvolutionDungeon, mission_no, limit_lv_min, limit_lv_max));
	}
	
	/// <summary>
	/// Lists rooms in EvolutionDungeon mode; see the wait-dialog variant below for the version that
	/// takes a cancel action.
	/// </summary>
	public static Coroutine EvolutionDungeonListRoomStart(System.Action<long, PvpRoomInfo[]> dst, int serch_organize_type)
		{
			return NetManager.inst.ExchangePacket<PvpListRoomResponsePacket>(obj =>
			{
				dst(obj.reserve_map_uid, obj.infoS);
			},
			new PvpListRequest(false, serch_organize_type, PvpRoomMode.EvolutionDungeon));
		}
	
	/// <summary>
	/// Sends the same request as EvolutionDungeonListRoomStart, but through
	/// ExchangePacketWithDialog, which also receives the caller's cancel action; the success
	/// handling is identical.
	/// </summary>
	public static Coroutine EvolutionDungeonListRoomStart_WaitDialog(System.Action<long, PvpRoomInfo[]> dst, System.Action cancel, int serch_organize_type)
		{
			return NetManager.inst.ExchangePacketWithDialog<PvpListRoomResponsePacket>(obj =>
			{
				dst(obj.reserve_map_uid, obj.infoS);
			},
			cancel,
			new PvpListRequest(false, serch_organize_type, PvpRoomMode.EvolutionDungeon));
		}
	
	/// <summary>
	/// Unlike the Mission and EvolutionDungeon helpers, the callback takes two values: result and
	/// result_as_mapapi from the same response, in that order.
	/// </summary>
	public static Coroutine SpecialDefeatQuestMakeRoomStart(
		System.Action<ServerApiResult, MapApiResult> dst,
		int map_no,
		int maximum_jon,
		int timeLimit_sec,
		int waitTime_sec,
		string comment,
		string password,
		FieldVsRule rule,
		int rule_option,
		int mission_no,
		int limit_lv_min,
		int limit_lv_max)
	{
		return NetManager.inst.ExchangePacket<PvpMakeRoomResponsePacket>(obj =>
		{
			dst(obj.result, obj.result_as_mapapi);
		},
		new PvpMakeRoomRequest(map_no, maximum_jon, timeLimit_sec, waitTime_sec, comment, password, rule, rule_option, PvpRoomMode.SpecialDefeat, mission_no, limit_lv_min, limit_lv_max));
	}
	
	/// <summary>
	/// Lists rooms in SpecialDefeat mode with the shared list request.
	/// </summary>
	public static Coroutine SpecialDefeatQuestListRoomStart(System.Action<long, PvpRoomInfo[]> dst, int serch_organize_type)
		{
			return NetManager.inst.ExchangePacket<PvpListRoomResponsePacket>(obj =>
			{
				dst(obj.reserve_map_uid, obj.infoS);
			},
			new PvpListRequest(false, serch_organize_type, PvpRoomMode.SpecialDefeat));
		}
	
	/// <summary>
	/// Same as SpecialDefeatQuestMakeRoomStart apart from mode WorldBoss, and it also forwards both
	/// result codes.
	/// </summary>
	public static Coroutine WorldBossQuestMakeRoomStart(
		System.Action<ServerApiResult, MapApiResult> dst,
		int map_no,
		int maximum_jon,
		int timeLimit_sec,
		int waitTime_sec,
		string comment,
		string password,
		FieldVsRule rule,
		int rule_option,
		int mission_no,
		int limit_lv_min,
		int limit_lv_max)
	{
		return NetManager.inst.ExchangePacket<PvpMakeRoomResponsePacket>(obj =>
		{
			dst(obj.result, obj.result_as_mapapi);
		},
		new PvpMakeRoomRequest(map_no, maximum_jon, timeLimit_sec, waitTime_sec, comment, password, rule, rule_option, PvpRoomMode.WorldBoss, mission_no, limit_lv_min, limit_lv_max));
	}
	
	/// <summary>
	/// Lists rooms in WorldBoss mode with the shared list request.
	/// </summary>
	public static Coroutine WorldBossQuestListRoomStart(System.Action<long, PvpRoomInfo[]> dst, int serch_organize_type)
		{
			return NetManager.inst.ExchangePacket<PvpListRoomResponsePacket>(obj =>
			{
				dst(obj.reserve_map_uid, obj.infoS);
			},
			new PvpListRequest(false, serch_organize_type, PvpRoomMode.WorldBoss));
		}
	
	/// <summary>
	/// The caller cannot choose the rule here: the request fixes FieldVsRule.CheckBattle with
	/// option 0, mode Technical and team type PVP, while level limits, party/guild restriction,
	/// rein limits and campaignId come from the parameters.
	/// </summary>
	public static Coroutine TechnicalBattleMakeRoomStart(
		System.Action<ServerApiResult> dst,
		int map_no,
		int maximum_jon,
		int timeLimit_sec,
		int waitTime_sec,
		string comment,
		string password,
		int mission_no,
		int limit_lv_min,
		int limit_lv_max,
		bool partyOnly,
		bool isGuildOnly,
		int limit_rein_min,
		int limit_rein_max,
		int campaignId
		)
	{
		return NetManager.inst.ExchangePacket<PvpMakeRoomResponsePacket>(obj =>
		{
			dst(obj.result);
		},
		new PvpMakeRoomRequest(
		map_no,
		maximum_jon,
		timeLimit_sec,
		waitTime_sec,
		comment,
		password,
		FieldVsRule.CheckBattle,
		0,
		PvpRoomMode.Technical,
		mission_no,
		limit_lv_min,
		limit_lv_max,
		false,
		PvRuleElement.TeamType.PVP,
		false,
		partyOnly,
		isGuildOnly,
		limit_rein_min,
		limit_rein_max,
		campaignId
		));
	}
	
	/// <summary>
	/// Lists rooms in Technical mode with the shared list request.
	/// </summary>
	public static Coroutine TechnicalBattleListRoomStart(System.Action<long, PvpRoomInfo[]> dst, int serch_organize_type)
		{
			return NetManager.inst.ExchangePacket<PvpListRoomResponsePacket>(obj =>
			{
				dst(obj.reserve_map_uid, obj.infoS);
			},
			new PvpListRequest(false, serch_organize_type, PvpRoomMode.Technical));
		}
	
	/// <summary>
	/// Returns the single info object from the response rather than an array.
	/// </summary>
	public static Coroutine TechnicalBattleGetResultStart(System.Action<TechnicalBattleResult> dst)
		{
			return NetManager.inst.ExchangePacket<TechnicalBattleResultResponsePacket>(obj =>
			{
				dst(obj.info);
			},
			new TechnicalBattleResultRequestPacket());
		}
	
	/// <summary>
	/// Fetches the technical-battle clear list and forwards infoS unchanged.
	/// </summary>
	public static Coroutine TechnicalBattleClearListStart(System.Action<TechnicalBattleClearInfo[]> dst)
		{
			return NetManager.inst.ExchangePacket<TechnicalBattleClearListResponsePacket>(obj =>
			{
				dst(obj.infoS);
			},
			new TechnicalBattleClearListRequestPacket());
		}
	
	/// <summary>
	/// The single and multi ranking helpers send an identical request (tech_id, false) and differ
	/// only in which array they read, single_dataS or multi_dataS.
	/// </summary>
	public static Coroutine TechnicalBattleGetSingleRankingStart(System.Action<TechnicalBattleRankingSingle[]> dst, int tech_id)
		{
			return NetManager.inst.ExchangePacket<TechnicalBattleRankingResponsePacket>(obj =>
			{
				dst(obj.single_dataS);
			},
			new TechnicalBattleRankingRequestPacket(tech_id, false));
		}
	
	public static Coroutine TechnicalBattleGetMultiRankingStart(System.Action<TechnicalBattleRankingMulti[]> dst, int tech_id)
		{
			return NetManager.inst.ExchangePacket<TechnicalBattleRankingResponsePacket>(obj =>
			{
				dst(obj.multi_dataS);
			},
			new TechnicalBattleRankingRequestPacket(tech_id, false));
		}
	
	/// <summary>
	/// The guild variant takes isLastWeek from the caller, whereas the single and multi variants
	/// fix it as false here and as true in the LastWeek helpers below.
	/// </summary>
	public static Coroutine TechnicalBattleGetGuildRankingStart(System.Action<TechnicalBattleRankingGuild[]> dst, int tech_id, bool isLastWeek)
		{
			return NetManager.inst.ExchangePacket<TechnicalBattleRankingResponsePacket>(obj =>
			{
				dst(obj.guild_dataS);
			},
			new TechnicalBattleRankingRequestPacket(tech_id, isLastWeek));
		}
	
	/// <summary>
	/// The first argument (1, 2 or 3) is the only difference among the three best-ranking-list
	/// helpers; the second is the last-week flag.
	/// </summary>
	public static Coroutine TechnicalBattleGetSingleBestRankingListStart(System.Action<TechnicalBattleBestRankingInfo[]> dst)
		{
			return NetManager.inst.ExchangePacket<TechnicalBattleBestRankingListResponsePacket>(obj =>
			{
				dst(obj.infoS);
			},
			new TechnicalBattleBestRankingListRequest(1, false));
		}
	
	public static Coroutine TechnicalBattleGetMultiBestRankingListStart(System.Action<TechnicalBattleBestRankingInfo[]> dst)
		{
			return NetManager.inst.ExchangePacket<TechnicalBattleBestRankingListResponsePacket>(obj =>
			{
				dst(obj.infoS);
			},
			new TechnicalBattleBestRankingListRequest(2, false));
		}
	
	public static Coroutine TechnicalBattleGetGuildBestRankingListStart(System.Action<TechnicalBattleBestRankingInfo[]> dst, bool isLastWeek)
		{
			return NetManager.inst.ExchangePacket<TechnicalBattleBestRankingListResponsePacket>(obj =>
			{
				dst(obj.infoS);
			},
			new TechnicalBattleBestRankingListRequest(3, isLastWeek));
		}
	
	/// <summary>
	/// Same request shape as the current-week single ranking, with the flag set to true.
	/// </summary>
	public static Coroutine TechnicalBattleGetLastWeekSingleRankingStart(System.Action<TechnicalBattleRankingSingle[]> dst, int tech_id)
		{
			return NetManager.inst.ExchangePacket<TechnicalBattleRankingResponsePacket>(obj =>
			{
				dst(obj.single_dataS);
			},
			new TechnicalBattleRankingRequestPacket(tech_id, true));
		}
	
	public static Coroutine TechnicalBattleGetLastWeekMultiRankingStart(System.Action<TechnicalBattleRankingMulti[]> dst, int tech_id)
		{
			return NetManager.inst.ExchangePacket<TechnicalBattleRankingResponsePacket>(obj =>
			{
				dst(obj.multi_dataS);
			},
			new TechnicalBattleRankingRequestPacket(tech_id, true));
		}
	
	/// <summary>
	/// The LastWeek best-list helpers reuse constants 1 and 2 with the flag set to true.
	/// </summary>
	public static Coroutine TechnicalBattleGetLastWeekSingleBestRankingListStart(System.Action<TechnicalBattleBestRankingInfo[]> dst)
		{
			return NetManager.inst.ExchangePacket<TechnicalBattleBestRankingListResponsePacket>(obj =>
			{
				dst(obj.infoS);
			},
			new TechnicalBattleBestRankingListRequest(1, true));
		}
	
	public static Coroutine TechnicalBattleGetLastWeekMultiBestRankingListStart(System.Action<TechnicalBattleBestRankingInfo[]> dst)
		{
			return NetManager.inst.ExchangePacket<TechnicalBattleBestRankingListResponsePacket>(obj =>
			{
				dst(obj.infoS);
			},
			new TechnicalBattleBestRankingListRequest(2, true));
		}
	
	/// <summary>
	/// Passes the whole response packet to the caller instead of a single field, so the caller
	/// reads whatever members it needs.
	/// </summary>
	public static Coroutine TechnicalBattleGuildMenberListStart(System.Action<TechnicalBattleGuildMemberListResponsePacket> dst, int tech_id, int guildNo, bool isLastWeek)
		{
			return NetManager.inst.ExchangePacket<TechnicalBattleGuildMemberListResponsePacket>(obj =>
			{
				dst(obj);
			},
			new TechnicalBattleGuildMemberListRequest(tech_id, guildNo, isLastWeek));
		}
	
	/// <summary>
	/// Fetches the block list and forwards infoS unchanged.
	/// </summary>
	public static Coroutine BlackListGetStart(System.Action<BlackListElement[]> dst)
		{
			return NetManager.inst.ExchangePacket<BlackListGetResponsePacket>(obj =>
			{
				dst(obj.infoS);
			},
			new BlackListGetRequest());
		}
	
	
	/// <summary>
	/// Same request as BlackListGetStart, routed through ExchangePacketWithDialog with the caller's
	/// cancel action.
	/// </summary>
	public static Coroutine BlackListGetStart_WaitDialog(System.Action<BlackListElement[]> dst, System.Action cancel)
		{
			return NetManager.inst.ExchangePacketWithDialog<BlackListGetResponsePacket>(obj =>
			{
				dst(obj.infoS);
			},
			cancel,
			new BlackListGetRequest());
		}
	
	/// <summary>
	/// enable is sent as-is with character_no; the callback sees only the result code.
	/// </summary>
	public static Coroutine BlackListChangeStart(System.Action<ServerApiResult> dst, int character_no, bool enable)
		{		
			return NetManager.inst.ExchangePacket<BlackListChangeResponsePacket>(obj =>
			{
				dst(obj.result);
			},
			new BlackListChangeRequest(character_no, enable));
		}
	
	/// <summary>
	/// Sends the reported character, the reporter's comment and the chat text in one request; only
	/// the result is returned.
	/// </summary>
	public static Coroutine BlackReportStart(System.Action<ServerApiResult> dst, int character_no, string comment, string chat_text)
		{
			return NetManager.inst.ExchangePacket<BlackReportResponsePacket>(obj =>
			{
				dst(obj.result);
			},
			new BlackReportRequest(character_no, comment, chat_text));
		}
	
	/// <summary>
	/// Forwards the response's dataS array of achievement statuses without changes.
	/// </summary>
	public static Coroutine AchieveGetStatusListStart(System.Action<AchieveStatus[]> dst)
		{
			return NetManager.inst.ExchangePacket<AchieveStatusListResponsePacket>(obj =>
			{
				dst(obj.dataS);
			},
			new AchieveStatusListRequest());
		}
	
	/// <summary>
	/// Converts the clear list into plain achievement numbers, keeping the server's order and
	/// length.
	/// </summary>
	public static Coroutine AchieveGetClearListStart(System.Action<int[]> dst)
		{
			return NetManager.inst.ExchangePacket<AchieveClearListResponsePacket>(obj =>
			{
				// The array is sized from the response, so an empty clear list yields an empty
				// array rather than null.
				int[] achivements = new int[obj.clear_achieveS.Length];
				for (int i = 0; i < achivements.Length; i++)
				{
					achivements[i] = obj.clear_achieveS[i].achive_no;
				}
				dst(achivements);
			},
			new AchieveClearListRequest());
		}
	
	/// <summary>
	/// Uses the same request as AchieveGetClearListStart but forwards the full AchieveClearInfo
	/// entries instead of extracting numbers.
	/// </summary>
	public static Coroutine AchieveGetClearInfoListStart(System.Action<AchieveClearInfo[]> dst)
		{
			return NetManager.inst.ExchangePacket<AchieveClearListResponsePacket>(obj =>
			{
				dst(obj.clear_achieveS);
			},
			new AchieveClearListRequest());
		}

	/// <summary>
	/// Overload that asks for the clear list of the given character_no.
	/// </summary>
	public static Coroutine AchieveGetClearInfoListStart(System.Action<AchieveClearInfo[]> dst, int character_no)
	{
		return NetManager.inst.ExchangePacket<AchieveClearListResponsePacket>(obj =>
		{
			dst(obj.clear_achieveS);
		},
		new AchieveClearListRequest(character_no));
	}

	/// <summary>
	/// Wait-dialog form of the parameterless clear-info request; the cancel action goes to
	/// ExchangePacketWithDialog.
	/// </summary>
	public static Coroutine AchieveGetClearInfoListStart_WaitDialog(System.Action<AchieveClearInfo[]> dst, System.Action cancel)
		{
			return NetManager.inst.ExchangePacketWithDialog<AchieveClearListResponsePacket>(obj =>
			{
				dst(obj.clear_achieveS);
			},
			cancel,
			new AchieveClearListRequest());
		}
	
	/// <summary>
	/// Reports an NPC talk as an achievement event, sending event type MAP_TALK_NPC with npc_id.
	/// </summary>
	public static Coroutine AchieveNpcTalkEventStart(System.Action<ServerApiResult> dst, int npc_id)
		{
			return NetManager.inst.ExchangePacket<AchieveEventResponsePacket>(obj =>
			{
				dst(obj.result);
			},
			new AchieveEventRequest(AchieveEvent.MAP_TALK_NPC, npc_id));
		}
	
	/// <summary>
	/// Shorthand for the overload below with to_garage set to false; both return the whole response
	/// packet.
	/// </summary>
	public static Coroutine AchieveGainStart(System.Action<AchieveGainResponsePacket> dst, int achieve_id)
		{
			return NetManager.inst.ExchangePacket<AchieveGainResponsePacket>(obj =>
			{
				dst(obj);
			},
			new AchieveGainRequest(achieve_id, false));
		}
	
	public static Coroutine AchieveGainStart(System.Action<AchieveGainResponsePacket> dst, int achieve_id, bool to_garage)
		{
			return NetManager.inst.ExchangePacket<AchieveGainResponsePacket>(obj =>
			{
				dst(obj);
			},
			new AchieveGainRequest(achieve_id, to_garage));
		}
	
	/// <summary>
	/// The plain overload uses ExchangePacket; the two below use ExchangePacketWithOwner and pass
	/// the given MonoBehaviour with the request.
	/// </summary>
	public static Coroutine MainTowerTransportStart(System.Action<ServerApiResult> dst, int transport_id)
		{
			return NetManager.inst.ExchangePacket<MainTowerTransportResponsePacket>(
			(packet) =>
			{
				dst(packet.result);
			},
			new MainTowerTransportRequest(transport_id));
		}
	
	public static Coroutine MainTowerTransportStart(System.Action<ServerApiResult> dst, int transport_id, MonoBehaviour monoBehaviour)
		{
			return NetManager.inst.ExchangePacketWithOwner<MainTowerTransportResponsePacket>(
			(packet) =>
			{
				dst(packet.result);
			},
			new MainTowerTransportRequest(transport_id), monoBehaviour);
		}
	
	/// <summary>
	/// Adds item_uid to the transport request; the result handling matches the other overloads.
	/// </summary>
	public static Coroutine MainTowerTransportStart(System.Action<ServerApiResult> dst, int transport_id, MonoBehaviour monoBehaviour, long item_uid)
		{
			return NetManager.inst.ExchangePacketWithOwner<MainTowerTransportResponsePacket>(
			(packet) =>
			{
				dst(packet.result);
			},
			new MainTowerTransportRequest(transport_id, item_uid), monoBehaviour);
		}
	
	/// <summary>
	/// The callback receives chain_total_gain_count first and chain_total_login_count second.
	/// </summary>
	public static Coroutine EverydayLoginGetInfoStart(System.Action<int /*chain_total_gain_count*/, int /*chain_total_login_count*/> dst)
		{
			return NetManager.inst.ExchangePacket<EverydayLoginGetInfoResponsePacket>((obj) =>
			{
				dst(obj.chain_total_gain_count, obj.chain_total_login_count);
			}, new EverydayLoginGetInfoRequest());
		}
	
	/// <summary>
	/// Sends the same request as EverydayLoginGetInfoStart but reads the optional total-login
	/// fields instead.
	/// </summary>
	public static Coroutine TotalLoginGetInfoStart(System.Action<int /*total_login_gain_count*/, int /*total_login_count*/> dst)
	{
		// Both counts start at 0 and are captured by the lambda, so a field the response leaves
		// empty is reported as 0.
		int gain_count = 0;
		int login_count = 0;
		return NetManager.inst.ExchangePacket<EverydayLoginGetInfoResponsePacket>((obj) =>
		{
			// Example: total_login_gain_count 3 with total_login_count absent calls dst(3, 0).
			if (obj.total_login_gain_count.HasValue)
				gain_count = obj.total_login_gain_count.Value;

			if (obj.total_login_count.HasValue)
				login_count = obj.total_login_count.Value;

			dst(gain_count, login_count);
		}, new EverydayLoginGetInfoRequest());
	}
	
	/// <summary>
	/// Zero or a negative timeout_time uses the ExchangePacket overload without a timeout; any
	/// positive value is passed through as the timeout.
	/// </summary>
	public static Coroutine LoginBonusGetStart(System.Action<LoginBonusGetResponsePacket> dst, float timeout_time = 0f)
		{
			// The default argument 0f lands in this branch, so callers that omit the timeout get
			// the call form without one.
			if (timeout_time <= 0f)
			{
				return NetManager.inst.ExchangePacket<LoginBonusGetResponsePacket>(obj =>
				{
					dst(obj);
				},
				new LoginBonusGetRequestPacket());
			}
			else
			{
				return NetManager.inst.ExchangePacket<LoginBonusGetResponsePacket>(obj =>
				{
					dst(obj);
				},
				new LoginBonusGetRequestPacket(), timeout_time);
			}
		}
	
}
