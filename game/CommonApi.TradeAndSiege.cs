/*
 * Static helpers that send game-server requests and pass one part of each reply to the caller's
 * callback. Most helpers build a request packet and hand it to NetManager.inst.ExchangePacket with
 * a response type, then pass a field such as result, info or infoS to dst. A few call
 * GameCommandApi.CallCommand with a command name and parse the returned string array themselves.
 * Every helper returns the Coroutine that carries the exchange, so callers can yield on it. The
 * helpers share no state, and the only multi-step flow is OPvPTask, which polls room details on a
 * timer until it can report a boolean.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Effect;

public partial class CommonApi : CommonUtil {
	/// <summary>
	/// Sends the trade offer and passes only the reply's result code to dst; the request's second
	/// argument is fixed at 0 and callers cannot set it.
	/// </summary>
	public static Coroutine TradeResponseUploadStart( Action<ServerApiResult> dst, long target_display_no, bool from_garage, int pay_money,
		MinimumItemInfo[] pay_itemS, long[] pay_premium_uidS ) {
		return NetManager.inst.ExchangePacket<TradeUploadResponse>( obj => {
			dst( obj.result );
		}, new TradeUploadRequest( target_display_no, 0, from_garage, pay_money, pay_itemS, pay_premium_uidS ) );
	}
	/// <summary>
	/// Both display numbers and the garage flag go unchanged into TradeDownloadRequest, and dst
	/// receives only the result code.
	/// </summary>
	public static Coroutine TradeDownloaddStart( Action<ServerApiResult> dst, long display_no, long exchange_display_no, bool to_garage ) {
		return NetManager.inst.ExchangePacket<TradeDownloadResponse>( obj => {
			dst( obj.result );
		}, new TradeDownloadRequest( display_no, exchange_display_no, to_garage ) );
	}
	public static Coroutine TradeExchangeStart( Action<ServerApiResult> dst, long display_no, long exchange_display_no ) {
		return NetManager.inst.ExchangePacket<TradeExchangeResponse>( obj => {
			dst( obj.result );
		}, new TradeExchangeRequest( display_no, exchange_display_no ) );
	}
	/// <summary>
	/// The request is built with the fixed values 0 and 100 ahead of type and the option numbers.
	/// dst receives the reply's info array together with its exist_repeat flag.
	/// </summary>
	public static Coroutine TradeListStart( Action<TradeListResponse.TradeDisplayInfo[], bool> dst, TradeListRequest.ListType type, long[] option_display_noS ) {
		return NetManager.inst.ExchangePacket<TradeListResponse>( obj => {
			dst( obj.infoS, obj.exist_repeat );
		}, new TradeListRequest( 0, 100, type, option_display_noS ) );
	}
	/// <summary>
	/// Runs the GetTradeDailyUpCnt command and expects at least two numeric strings back. res[0]
	/// and res[1] are parsed in that order into dst's two ints, and int.Parse throws on a
	/// non-numeric entry before dst is called.
	/// </summary>
	public static Coroutine TradeGetDailyUpCountStart( Action<int, int> dst ) {
		return GameCommandApi.CallCommand( res =>
			dst( int.Parse( res[0] ), int.Parse( res[1] ) ), "GetTradeDailyUpCnt" );
	}
	/// <summary>
	/// Reuses TradeExchangeRequest and its response type but passes display_no as both the display
	/// number and the exchange display number. That repeated number is the only difference from
	/// TradeExchangeStart.
	/// </summary>
	public static Coroutine TradeRefuseStart( Action<ServerApiResult> dst, long display_no ) {
		return NetManager.inst.ExchangePacket<TradeExchangeResponse>( obj => {
			dst( obj.result );
		}, new TradeExchangeRequest( display_no, display_no ) );
	}
	/// <summary>
	/// Same reply shape as TradeGetDailyUpCountStart: two numeric strings parsed in order into the
	/// two ints given to dst.
	/// </summary>
	public static Coroutine GetCreationBonusStart( Action<int, int> dst ) {
		return GameCommandApi.CallCommand( res =>
			dst( int.Parse( res[0] ), int.Parse( res[1] ) ), "GetCreationBonus" );
	}
	/// <summary>
	/// The GetCreationBonusL reply is a count followed by that many pairs of recipe number and
	/// remaining seconds, so entry i reads res[1+2*i] and res[2+2*i]. For example, res =
	/// {"2","10","3600","12","60"} yields recipe 10 with one hour left and recipe 12 with sixty
	/// seconds left. A count of 0 gives dst an empty array, and a reply shorter than its count
	/// throws IndexOutOfRangeException inside the callback.
	/// </summary>
	public static Coroutine GetCreationBonusListStart( Action<CreationBonusInfo[]> dst ) {
		return GameCommandApi.CallCommand( res => {
				var infoS = new CreationBonusInfo[int.Parse( res[0] )];
				for( int i=0; i<infoS.Length; ++i ) {
					infoS[i].recipe_no = int.Parse( res[1+2*i] );
					// Seconds are parsed as int before conversion, so the remaining time is always
					// whole seconds and cannot exceed int.MaxValue.
					infoS[i].rest_time = TimeSpan.FromSeconds( int.Parse( res[1+2*i+1] ) );
				}
				dst( infoS );
			}, "GetCreationBonusL" );
	}
	/// <summary>
	/// Parses the same reply layout as GetCreationBonusListStart but goes through
	/// CallCommand_WaitDialog, which also takes the cancel action. The parsing loop is written out
	/// in both methods, so a change to the reply layout must be made in each.
	/// </summary>
	public static Coroutine GetCreationBonusListStart_WaitDialog( Action<CreationBonusInfo[]> dst, Action cancel ) {
		return GameCommandApi.CallCommand_WaitDialog( res => {
				var infoS = new CreationBonusInfo[int.Parse( res[0] )];
				for( int i=0; i<infoS.Length; ++i ) {
					infoS[i].recipe_no = int.Parse( res[1+2*i] );
					infoS[i].rest_time = TimeSpan.FromSeconds( int.Parse( res[1+2*i+1] ) );
				}
				dst( infoS );
			}, cancel, "GetCreationBonusL" );
	}

	//攻城戦_スーパー課金攻城戦対応_2019/12/05_ここから
	public static Coroutine MakeOfficialPvPTeam( Action<ServerApiResult> dst, String name, int tounNo ) {
		// Sends the team name with the tournament number, and dst gets only the result code.
		return NetManager.inst.ExchangePacket<OffisialPvPMakeTeamResponse>( obj => {
			dst( obj.result );
		}, new OfficialPvPTeamEntryRequestPacket( name, tounNo ) );
	}
	public static Coroutine OPvPRecruitFlgOnOff( Action<ServerApiResult> dst, int tounNo ) {
		return NetManager.inst.ExchangePacket<OffisialPvPRecuitFlgOnOffResponse>( obj => {
			dst( obj.result );
		}, new OfficialPvPRecruitOnOffRequestPacket( tounNo ) );
	}
	/// <summary>
	/// Here the reply's infoS field is a single OfficialPvpTeamdata, not an array, and it goes
	/// straight to dst.
	/// </summary>
	public static Coroutine OPvPGetTeamInfo( Action<OfficialPvpTeamdata> dst, int tounNo, int teamNo ) {
		return NetManager.inst.ExchangePacket<OffisialPvPGetTeaminfoResponse>( obj => {
			dst( obj.infoS );
		}, new OPvPGetTeamInfoRequest( tounNo, teamNo ) );
	}
	public static Coroutine OPvPGetCallForJob( Action<OfficialPvpTeamdata[]> dst, int tounNo ) {
		return NetManager.inst.ExchangePacket<OPvPGetCallForJobListResponse>( obj => {
			dst( obj.infoS );
		}, new OPvPGetCallForJobRequest( tounNo ) );
	}
	/// <summary>
	/// The argument order is teamNo then tounNo, the reverse of the neighbouring helpers, and
	/// OPvPAppRequest receives them in that same order.
	/// </summary>
	public static Coroutine OPvPApplication( Action<ServerApiResult> dst, int teamNo, int tounNo ) {
		return NetManager.inst.ExchangePacket<OPvPAppResponse>( obj => {
			dst( obj.result );
		}, new OPvPAppRequest( teamNo, tounNo ) );
	}
	public static Coroutine OPvPRecApplist( Action<OfficialPvpAppData[]> dst, int tounNo ) {
		return NetManager.inst.ExchangePacket<OPvPappListResponse>( obj => {
			dst( obj.infoS );
		}, new OPvPGetAppListRequest( tounNo ) );
	}
	/// <summary>
	/// charNo and the int answer res go unchanged into OPvPAnsAppResultSendRequest along with
	/// tounNo, and dst sees only the result code.
	/// </summary>
	public static Coroutine OPvPAppResSend( Action<ServerApiResult> dst, int charNo, int res, int tounNo ) {
		return NetManager.inst.ExchangePacket<OPvPAppResSendResponse>( obj => {
			dst( obj.result );
		}, new OPvPAnsAppResultSendRequest( charNo, res, tounNo ) );
	}
	public static Coroutine OPvPRecAppAns( Action<OfficialPvPAppRecData> dst, int tounNo ) {
		return NetManager.inst.ExchangePacket<OPvPRecAppResponse>( obj => {
			dst( obj.info );
		}, new OfficialPvPRecAppAnsRequest( tounNo ) );
	}
	public static Coroutine OPvPGetMemberinfo( Action<OfficialPvPteamMemberData[]> dst, int tounNo ) {
		return NetManager.inst.ExchangePacket<OPvPTeamMemberInfoResponse>( obj => {
			dst( obj.infoS );
		}, new OPvPTeamMemberRequest( tounNo ) );
	}
	/// <summary>
	/// Overload of the tounNo-only version that also sends teamNo. Both build OPvPTeamMemberRequest
	/// and read the same response type.
	/// </summary>
	public static Coroutine OPvPGetMemberinfo( Action<OfficialPvPteamMemberData[]> dst, int tounNo, int teamNo ) {
		return NetManager.inst.ExchangePacket<OPvPTeamMemberInfoResponse>( obj => {
			dst( obj.infoS );
		}, new OPvPTeamMemberRequest( tounNo, teamNo ) );
	}
	public static Coroutine OPvPSecession( Action<ServerApiResult> dst, string teamName, int tounNo ) {
		return NetManager.inst.ExchangePacket<OPvPSecessionResponse>( obj => {
			dst( obj.result );
		}, new OPvPSecessionRequest( teamName, tounNo ) );
	}
	/// <summary>
	/// The team name, character number, character name and tournament number are all sent together
	/// in that order.
	/// </summary>
	public static Coroutine OPvPForcedSecession( Action<ServerApiResult> dst, string teamName, int char_no, string charName, int tounNo ) {
		return NetManager.inst.ExchangePacket<OPvPForcedSecessionResponse>( obj => {
			dst( obj.result );
		}, new OPvPForcedSecessionRequest( teamName, char_no, charName, tounNo ) );
	}
	public static Coroutine OPvPGetAffTable( Action<OPvPGetAffTableData> dst, int tounNo ) {
		return NetManager.inst.ExchangePacket<OPvPGetAffTableResponse>( obj => {
			dst( obj.info );
		}, new OPvPGetAffTableRequest( tounNo ) );
	}
	public static Coroutine OPvPFinalFirst( Action<ServerApiResult> dst, int tounNo ) {
		return NetManager.inst.ExchangePacket<OPvPFinalFirstResponse>( obj => {
			dst( obj.result );
		}, new OPvPFinalFirstRequest( tounNo ) );
	}
	/// <summary>
	/// Runs OPvPTask through StartCoroutine and returns its handle, so a caller can stop the
	/// polling with that handle.
	/// </summary>
	public static Coroutine OPvPOvservStart( Action<bool> dst, long room_uid, int team_no ) {
		return StartCoroutine( OPvPTask( dst, room_uid, team_no ) );
	}
	/// <summary>
	/// Polling loop. Each pass asks for the room's details by room_uid and ends with false if no
	/// detail is held. It ends with true as soon as any team whose guild_no differs from team_no
	/// has a team_type other than TeamState.NONE. Otherwise it waits and repeats, so dst is called
	/// at most once, when the loop ends.
	/// </summary>
	public static IEnumerator OPvPTask( Action<bool> dst, long room_uid, int team_no ) {
		for( ;; ) {
			// Reset to null at the start of every pass so a detail from an earlier pass is never
			// reused.
			PvpRoomDetailInfo? foundRoomDetil = null;
			yield return CommonApi.PvpGetRoomDetailStart( roomdetil => foundRoomDetil = roomdetil, room_uid );
			if( !foundRoomDetil.HasValue ) {
				dst(false);
				yield break;
			}
			// The team whose guild_no equals team_no is skipped, so only other teams can end the
			// wait; an empty teamInfoS lets the loop keep waiting.
			for( int i=0; i<foundRoomDetil.Value.teamInfoS.Length; ++i ) {
				if( team_no != foundRoomDetil.Value.teamInfoS[i].guild_no ) {
					if( TeamState.NONE != foundRoomDetil.Value.teamInfoS[i].team_type ) {
						dst( true );
						yield break;
					}
				}
			}
			// Ten seconds between passes. The loop has no other exit, so it runs until one of the
			// two conditions above holds or the coroutine is stopped.
			yield return new WaitForSeconds( 10.0f );
		}
	}
	public static Coroutine OPvPFriendTeaminfo( Action<OfficialPvpTeamdata[]> dst, int tounNo ) {
		return NetManager.inst.ExchangePacket<OPvPFriendTeamInfoResponse>( obj => {
			dst( obj.infoS );
		}, new OPvPFriendTeamInfoRequest( tounNo ) );
	}
	public static Coroutine OGvGMake( Action<ServerApiResult> dst, int tounNo ) {
		return NetManager.inst.ExchangePacket<OGvGMakeResponse>( obj => {
			dst( obj.result );
		}, new OGvGMakeRequest( tounNo ) );
	}
	public static Coroutine OGvGGetAffTable( Action<OGvGGetAffTableData> dst, int tounNo ) {
		return NetManager.inst.ExchangePacket<OGvGGetAffTableResponse>( obj => {
			dst( obj.info );
		}, new OGvGGetAffTableRequest( tounNo ) );
	}
	/// <summary>
	/// dst receives the reply's single info record for the tournament, not an array.
	/// </summary>
	public static Coroutine OGvGGetGuild( Action<OfficialPvpTeamdata> dst, int tounNo ) {
		return NetManager.inst.ExchangePacket<OGvGGetGuildResponse>( obj => {
			dst( obj.info );
		}, new OGvGGetGuildRequest( tounNo ) );
	}

	/// <summary>
	/// Unlike the outside variant below, this asks by team number as well and returns one
	/// TournamentData through the reply's info field.
	/// </summary>
	public static Coroutine OTPvPGetNextBattleInfo( Action<TournamentData> dst, int tounNo, int team_no ) {
		return NetManager.inst.ExchangePacket<OTPvPGetNextBattleInfoResponse>( obj => {
			dst( obj.info );
		}, new OTPvPGetNextBattleInfoRequest( tounNo, team_no ) );
	}

	//攻城戦戦闘シーン内ギルド情報表示対応_2019/12/20_
	public static Coroutine OTPvPGetNextBattleInfoOutSide( Action<OTPvPGetBattleInfoListResponse.BattleInfo[]> dst, int tounNo ) {
		// Takes no team number, and dst receives the whole battleInfoList array from the reply.
		return NetManager.inst.ExchangePacket<OTPvPGetBattleInfoListResponse>( obj => {
			dst( obj.battleInfoList );
		}, new OTPvPGetNextBattleInfoRequestTeamOutside( tounNo ) );
	}
	//攻城戦_スーパー課金攻城戦対応_2019/12/05_ここまで

	/// <summary>
	/// 武器に装備を着ける
	/// </summary>
	/// <param name="dst"></param>
	/// <param name="weapon_uid">装備武器uid</param>
	/// <param name="insitem_no">追加する装備No。0だと空き枠のみ解放し、追加処理はなし</param>
	/// <param name="removeitem_no">剥ぎ取る装備No。0だと剥ぎ取り処理なし</param>
	/// <param name="remove_slotitem_no">増設解放に使う枠No</param>
	/// <returns></returns>
	public static Coroutine WeaponSlotInstalling( Action<ServerApiResult> dst, long weapon_uid, int insitem_no, int removeitem_no, int remove_slotitem_no ) {
		// All four values go into the request in the order given. The zero conventions described
		// above are handled by the request and are not checked here.
		return NetManager.inst.ExchangePacket<WeaponSlotInstallingResponse>( obj => {
			dst( obj.result );
		}, new WeaponSlotInstallingRequest( weapon_uid, insitem_no, removeitem_no, remove_slotitem_no));
	}
	/// <summary>
	/// 武器の装備枠のロックを解除する
	/// </summary>
	/// <param name="dst"></param>
	/// <param name="weapon_uid">装備武器uid</param>
	/// <param name="slot_unlock_item_no">解除するために使うアイテムNo</param>
	/// <returns></returns>
	public static Coroutine WeaponSlotLockRelease( Action<ServerApiResult> dst, long weapon_uid, int slot_unlock_item_no ) {
		return NetManager.inst.ExchangePacket<WeaponSlotLockReleaseResponse>( obj => {
			dst( obj.result );
		}, new WeaponSlotLockReleaseRequest( weapon_uid, slot_unlock_item_no ) );
	}

	/// <summary>
	/// プラスステータス増設
	/// </summary>
	/// <param name="dst"></param>
	/// <param name="weapon_uid"></param>
	/// <param name="insitem_no"></param>
	/// <returns></returns>
	public static Coroutine WeaponElementAdd( Action<ServerApiResult> dst, long weapon_uid, int insitem_no ) {
		// Same arguments as WeaponElementStr, a weapon uid and an item number, but a different
		// packet and response type. Calling the wrong one of the pair sends the other operation.
		return NetManager.inst.ExchangePacket<WeaponElementAddResponse>( obj => {
			dst( obj.result );
		}, new WeaponElementAddRequest( weapon_uid, insitem_no ) );
	}
	/// <summary>
	/// プラスステータス増強
	/// </summary>
	/// <param name="dst"></param>
	/// <param name="weapon_uid"></param>
	/// <param name="insitem_no"></param>
	/// <returns></returns>
	public static Coroutine WeaponElementStr( Action<ServerApiResult> dst, long weapon_uid, int insitem_no ) {
		return NetManager.inst.ExchangePacket<WeaponElementStrResponse>( obj => {
			dst( obj.result );
		}, new WeaponElementStrRequest( weapon_uid, insitem_no ) );
	}

	/// <summary>
	/// The ReleaseItemLv command returns its status as a numeric string, and res[0] is cast
	/// straight to ServerApiResult. A code the enum does not name still reaches dst as that raw
	/// number.
	/// </summary>
	public static Coroutine ReleaseEquipingLevelStart( Action<ServerApiResult> dst, long item_uid ) {
		return GameCommandApi.CallCommand( res => {
				dst( (ServerApiResult)int.Parse( res[0] ) );
			}, "ReleaseItemLv", item_uid );
	}
	/// <summary>
	/// Same command with cost_item_no added as an extra argument; the reply is read the same way.
	/// </summary>
	public static Coroutine ReleaseEquipingLevelStart( Action<ServerApiResult> dst, long item_uid, int cost_item_no ) {
		return GameCommandApi.CallCommand( res => {
				dst( (ServerApiResult)int.Parse( res[0] ) );
			}, "ReleaseItemLv", item_uid, cost_item_no );
	}
	/// <summary>
	/// new_type is sent as its underlying int value, so the enum's numbers must match what the
	/// ChangeUnevenType command expects.
	/// </summary>
	public static Coroutine ChangeUnevenTypeStart( Action<ServerApiResult> dst, long item_uid, UnevenType new_type ) {
		return GameCommandApi.CallCommand( res => {
				dst( (ServerApiResult)int.Parse( res[0] ) );
			}, "ChangeUnevenType", item_uid, (int)new_type );
	}
	//攻城戦_連合機能実装_2019/12/05_ここから
	//連合作成
	public static Coroutine SiegeMakeAlliance( Action<ServerApiResult> dst ) {
		// Takes no arguments and passes only the result code to dst.
		return NetManager.inst.ExchangePacket<SiegeMakeAllianceResponse>( obj => {
			dst( obj.result );
		}, new SiegeMakeAllianceRequest() );
	}
	//連合参加登録
	public static Coroutine SiegeRecuitFlgOnOff( Action<ServerApiResult> dst ) {
		return NetManager.inst.ExchangePacket<SiegeRecuitFlgOnOffResponse>( obj => {
			dst( obj.result );
		}, new SiegeRecuitFlgOnOffRequest() );
	}
	//連合参加者一覧情報取得
	public static Coroutine SiegeGetCallForJobList( Action<AllianceData[]> dst ) {
		return NetManager.inst.ExchangePacket<SiegeGetCallForJobListResponse>( obj => {
			dst( obj.infoS );
		}, new SiegeGetCallForJobListRequest() );
	}
	//攻城戦_連合機能修正_2020/01/7_ここから
	//連合参加者一覧endpoint分割
	public static Coroutine SiegeGetCallForJobListFromName( Action<AllianceData[]> dst, String guild_name ) {
		// Narrows the list by guild_name through its own request and response types, but returns
		// the same AllianceData array shape as SiegeGetCallForJobList.
		return NetManager.inst.ExchangePacket<SiegeGetCallForJobListFromNameResponse>( obj => {
			dst( obj.infoS );
		}, new SiegeGetCallForJobListFromNameRequest( guild_name ) );
	}
	//攻城戦_連合機能修正_2020/01/7_ここまで
	//連合情報取得
	public static Coroutine SiegeGetAllianceInfo( Action<AllianceData> dst, int alli_no = 0 ) {
		return NetManager.inst.ExchangePacket<SiegeGetAllianceInfoResponse>( obj => {
			dst( obj.info );
		}, new SiegeGetAllianceInfoRequest( alli_no ) );
	}
	//申請送信
	public static Coroutine SiegeSendApp( Action<ServerApiResult> dst, int alliance_no ) {
		return NetManager.inst.ExchangePacket<SiegeSendAppResponse>( obj => {
			dst( obj.result );
		}, new SiegeSendAppRequest( alliance_no ) );
	}
	//連合加入希望者一覧情報取得
	public static Coroutine SiegeGetAppList( Action<AllianceData[]> dst ) {
		return NetManager.inst.ExchangePacket<SiegeGetAppListResponse>( obj => {
			dst( obj.infoS );
		}, new SiegeGetAppListRequest() );
	}
	//申請受信者回答
	public static Coroutine SiegeAnsAppRes( Action<ServerApiResult> dst, int ans, int to_guild_no ) {
		// ans is sent as a plain int together with the target guild number; neither is checked on
		// the client.
		return NetManager.inst.ExchangePacket<SiegeAnsAppResResponse>( obj => {
			dst( obj.result );
		}, new SiegeAnsAppResRequest( ans, to_guild_no ) );
	}
	//回答受信
	public static Coroutine SiegeRecAppAns( Action<AllianceApp> dst ) {
		return NetManager.inst.ExchangePacket<SiegeRecAppAnsResponse>( obj => {
			dst( obj.info );
		}, new SiegeRecAppAnsRequest() );
	}
	//連合加入のギルド一覧取得
	public static Coroutine SiegeGetAllianceGuild( Action<AllianceData[]> dst, int alli_no ) {
		return NetManager.inst.ExchangePacket<SiegeGetAllianceGuildResponse>( obj => {
			dst( obj.infoS );
		}, new SiegeGetAllianceGuildRequest( alli_no ) );
	}
	//連合離脱
	public static Coroutine SiegeAllianceRelease( Action<ServerApiResult> dst, int guild_no, int alli_no ) {
		// Both guild_no and alli_no are sent, so the call names which guild leaves which alliance.
		return NetManager.inst.ExchangePacket<SiegeAllianceReleaseResponse>( obj => {
			dst( obj.result );
		}, new SiegeAllianceReleaseRequest( guild_no, alli_no ) );
	}
	//攻城戦_連合機能実装_2019/12/05_ここまで

	//攻城戦_ギルド守護獣実装_2019/12/05_ここから
	public static Coroutine GuildGuardianDelive( Action<ServerApiResult> dst, int item_no, int amout, int guardian_no ) {
		// The item number, amount and guardian number pass unchanged into the request, and dst
		// sees only the result code.
		return NetManager.inst.ExchangePacket<GuildGuardianDeliveResponse>( obj => {
			dst( obj.result );
		}, new GuildGuardianDeliveRequest( item_no, amout, guardian_no ) );
	}
	public static Coroutine GuildGuardianGetDelive( Action<GuardianDeliveData[]> dst ) {
		return NetManager.inst.ExchangePacket<GuildGuardianGetDeliveResponse>( obj => {
			dst( obj.infoS );
		}, new GuildGuardianGetDeliveRequest() );
	}
	public static Coroutine GuildGuardianGet( Action<GuardianGetData> dst, int guardian_no ) {
		return NetManager.inst.ExchangePacket<GuildGuardianGetResponse>( obj => {
			// This response exposes its payload as Info with a capital I, unlike the info fields
			// read elsewhere.
			dst( obj.Info );
		}, new GuildGuardianGetRequest( guardian_no ) );
	}
	public static Coroutine GuildGuardianGetInfo( Action<GuardianData[]> dst ) {
		return NetManager.inst.ExchangePacket<GuildGuardianGetInfoResponse>( obj => {
			dst( obj.infoS );
		}, new GuildGuardianGetInfoRequest() );
	}
	public static Coroutine GuildGuardianLvUp( Action<ServerApiResult> dst, long uid ) {
		return NetManager.inst.ExchangePacket<GuildGuardianLvUpResponse>( obj => {
			dst( obj.result );
		}, new GuildGuardianLvUpRequest( uid ) );
	}
	/// <summary>
	/// The six stat values are passed to the request by position in the order mhp, atk, matk, def,
	/// mdef, cri. Swapping two arguments sends each value to the other stat.
	/// </summary>
	public static Coroutine GuildGuardianStUp( Action<ServerApiResult> dst, long uid, int mhp, int atk, int matk, int def, int mdef, int cri ) {
		return NetManager.inst.ExchangePacket<GuildGuardianStUpResponse>( obj => {
			dst( obj.result );
		}, new GuildGuardianStUpRequest( uid, mhp, atk, matk, def, mdef, cri ) );
	}
	/// <summary>
	/// Takes the same seven values as GuildGuardianStUp but uses the confirm packet. dst receives
	/// the reply's proxy_text string alongside the result code.
	/// </summary>
	public static Coroutine GuildGuardianStUpConfirm( Action<ServerApiResult, string> dst, long uid, int mhp, int atk, int matk, int def, int mdef, int cri ) {
		return NetManager.inst.ExchangePacket<GuildGuardianStUpConfirmResponse>( obj => {
			dst( obj.result, obj.proxy_text );
		}, new GuildGuardianStUpConfirmRequest( uid, mhp, atk, matk, def, mdef, cri ) );
	}
	/// <summary>
	/// The entry count sent is item_no.Length, so amout must hold a value for every index of
	/// item_no. A null item_no throws NullReferenceException before any request is built.
	/// </summary>
	public static Coroutine GuildGuardianFacilityUp( Action<ServerApiResult> dst, int[] item_no, int[] amout ) {
		return NetManager.inst.ExchangePacket<GuildGuardianFacilityUpResponse>( obj => {
			dst( obj.result );
		}, new GuildGuardianFacilityUpRequest( item_no.Length, item_no, amout ) );
	}
	/// <summary>
	/// Same as the two-array overload with an added type array, which must also line up index for
	/// index with item_no.
	/// </summary>
	public static Coroutine GuildGuardianFacilityUp( Action<ServerApiResult> dst, int[] item_no, int[] amout, int[] type ) {
		return NetManager.inst.ExchangePacket<GuildGuardianFacilityUpResponse>( obj => {
			dst( obj.result );
		}, new GuildGuardianFacilityUpRequest( item_no.Length, item_no, amout, type ) );
	}
	public static Coroutine GuildGuardianGetFacilityInfo( Action<FacilityData[]> dst ) {
		return NetManager.inst.ExchangePacket<GuildGuardianGetFacilityInfoResponse>( obj => {
			dst( obj.infoS );
		}, new GuildGuardianGetFacilityInfoRequest() );
	}
	public static Coroutine GuildGuardianChange( Action<ServerApiResult> dst, long uid ) {
		return NetManager.inst.ExchangePacket<GuildGuardianChangeResponse>( obj => {
			dst( obj.result );
		}, new GuildGuardianChangeRequest( uid ) );
	}
	public static Coroutine GuildGuardianRelease( Action<ServerApiResult> dst, long uid ) {
		return NetManager.inst.ExchangePacket<GuildGuardianReleaseResponse>( obj => {
			dst( obj.result );
		}, new GuildGuardianReleaseRequest( uid ) );
	}
	/// <summary>
	/// obj_id is sent next to the guardian uid, and dst sees only the result code.
	/// </summary>
	public static Coroutine GuildGuardianRebirth( Action<ServerApiResult> dst, long uid, int obj_id ) {
		return NetManager.inst.ExchangePacket<GuildGuardianRebirthResponse>( obj => {
			dst( obj.result );
		}, new GuildGuardianRebirthRequest( uid, obj_id ) );
	}
	/// <summary>
	/// Guardian list for one alliance, given by alliance_no. GuildGuardianGetInfoLAllAlli below
	/// takes no argument and uses its own request and response types.
	/// </summary>
	public static Coroutine GuildGuardianGetInfoLAlli( Action<GuardianData[]> dst, int alliance_no ) {
		return NetManager.inst.ExchangePacket<GuildGuardianGetInfoLAlliResponse>( obj => {
			dst( obj.infoS );
		}, new GuildGuardianGetInfoLAlliRequest( alliance_no ) );
	}
	public static Coroutine GuildGuardianGetInfoLAllAlli( Action<GuardianData[]> dst ) {
		return NetManager.inst.ExchangePacket<GuildGuardianGetInfoLAllAllianceResponse>( obj => {
			dst( obj.infoS );
		}, new GuildGuardianGetInfoLAllAllianceRequest() );
	}
	//攻城戦_ギルド守護獣実装_2019/12/05_ここまで

	public static Coroutine HairSalonStart( Action<HairSalonStartResponse.Lineup> dst ) {
		return null;
	}
	/// <summary>
	/// Shorter overload that always sends false for useMakeupStone, otherwise identical to the one
	/// below.
	/// </summary>
	public static Coroutine HairSalonModify( Action<ServerApiResult> dst, ushort hairType, byte hairColor, byte skinColor, short faceType ) {
		return NetManager.inst.ExchangePacket<HairSalonModifyResponse>( obj => {
			dst( obj.result );
		}, new HairSalonModifyRequest( hairType, hairColor, skinColor, faceType, false ) );
	}
	public static Coroutine HairSalonModify( Action<ServerApiResult> dst, ushort hairType, byte hairColor, byte skinColor, short faceType, bool useMakeupStone ) {
		return NetManager.inst.ExchangePacket<HairSalonModifyResponse>( obj => {
			dst( obj.result );
		}, new HairSalonModifyRequest( hairType, hairColor, skinColor, faceType, useMakeupStone ) );
	}
	/// <summary>
	/// dst receives the reply's info for the item given by target_item_uid.
	/// </summary>
	public static Coroutine CollectBookAnalyze( Action<CollectBookAnalyzeResponse.Info> dst, long target_item_uid ) {
		return NetManager.inst.ExchangePacket<CollectBookAnalyzeResponse>( obj => {
			dst( obj.info );
		}, new CollectBookAnalyzeRequest( target_item_uid ) );
	}
}
