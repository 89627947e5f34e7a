/*
 * Wraps single request/response exchanges with the game server as static helpers. Each helper
 * builds a request object and hands it to NetManager.inst.ExchangePacket, or to GameCommandApi for
 * command-string calls. It forwards chosen response fields to the caller's dst callback and
 * returns the yield instruction so a calling coroutine can wait on it. A few helpers do more: the
 * character list helper listens on the shared packet event for follow-up avatar packets, the
 * monster book helper chains paged requests, the mapping task rewrites
 * ServerInfo.currentServerInfo, and the login task loops over hosts with growing timeouts and
 * token refresh. No state persists between calls except isLastAuthGm and the current server info.
 */
using Avabel.Context;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;


/// <summary>
/// API関数群
/// </summary>
public partial class CommonApi : CommonUtil
{

	//キャラクターステータス取得
	public static Coroutine GetCharaStatusStart_WaitDialog(Action<ChrStatResponsePacket> dst, Action cancel)
	{
		// Uses the dialog variant of the exchange, which also takes the cancel callback; the
		// response packet is passed to dst unchanged.
		return NetManager.inst.ExchangePacketWithDialog(response => dst(response), cancel, new ChrStatRequestPacket());
	}

	/// <summary>
	/// アカウントのキャラクター全員の簡易ステータスと、にキャラクターの簡易ステータスを取得
	/// </summary>
	public static Coroutine GetMyCharaDetailList(Action<PlayerInfo[]> dst)
	{
		// Runs the iterator below as a coroutine; dst receives the array only after every expected
		// avatar packet has arrived.
		return StartCoroutine(GetMyCharaDetailListInternal(dst));
	}

	private static IEnumerator GetMyCharaDetailListInternal(Action<PlayerInfo[]> dst)
	{
		//パケット受信イベント
		var chrAvatar2Packets = new List<ChrAvatar2ResponsePacket>();
		// Collects every CHR_AVATAR2 packet the network layer raises while this runs; packets of
		// other types are ignored.
		var chrAvatar2Handler = new PacketRecieveHandler((paketType, packet) =>
		{
			if(paketType == PacketType.CHR_AVATAR2)
			{
				chrAvatar2Packets.Add((ChrAvatar2ResponsePacket)packet);
			}
		});
		// Subscribed before the list request is sent so that avatar packets pushed by the server
		// right after the list are not missed.
		NetManager.inst.packetRecieveEvent += chrAvatar2Handler;

		//キャラクターリスト
		ChrListResponsePacket chrListPacket = null;
		yield return NetManager.inst.ExchangePacket(response => chrListPacket = response, new ChrListRequestPacket());

		//キャラクター数
		int chrCnt = chrListPacket.inChrNum;
		var playerInfos = new PlayerInfo[chrCnt];

		//複数キャラ連続送信
		if(chrCnt > 0)
		{
			//アバターの配置情報
			for (int i = 0; i < chrCnt; i++)
			{
				// The first pass fills each entry from the list's per-character info; the avatar
				// data is applied on top in the second pass.
				playerInfos[i].SetInfo(chrListPacket.inCharaInfo[i]);
			}

			//キャラクターリストの簡易ステータスと、キャラクターの簡易ステータスを順に受信し保存
			while (chrAvatar2Packets.Count < chrCnt)
			{
				yield return null;
			}
			for (int i = 0; i < chrCnt; i++)
			{
				// Avatar packets are matched to characters by arrival order, so the i-th packet
				// received is applied to the i-th listed character.
				playerInfos[i].SetInfo(chrAvatar2Packets[i]);
			}
		}

		//後片付け
		NetManager.inst.packetRecieveEvent -= chrAvatar2Handler;

		//結果をコールバック
		dst(playerInfos);
	}

	//パーティ募集中の編成情報を取得
	public static Coroutine AreaPartyGetMyAcceptParty(Action<PartyAcceptInfo> dst)
	{
		// Only the accept info is passed on; the rest of the response is dropped.
		return NetManager.inst.ExchangePacket(
			response => dst(response.AcceptInfo),
			new AreaPartyGetMyAcceptPartyRequest()
			);
	}

	// 新ギルドマスター申请
	public static Coroutine GuildChangeMasterAsk(Action<ServerApiResult> dst, int charNo)
	{
		// Like the other guild helpers here, this forwards only the result code; charNo is placed
		// in the request unchanged.
		return NetManager.inst.ExchangePacket(
			response => dst(response.result),
			new GuildChangeMasterAskRequest(charNo)
			);
	}
	
	// ギルドマスター变更允许・拒绝
	public static Coroutine GuildChangeMasterAns(Action<ServerApiResult> dst, int ans)
	{
		// ans goes into the request as given; this helper does not check its value.
		return NetManager.inst.ExchangePacket(
			response => dst(response.result),
			new GuildChangeMasterAnsRequest(ans)
			);
	}
	
	// ギルド副官设置
	public static Coroutine GuildSetSubLeader(Action<ServerApiResult> dst, int subLeaderNo, int flg)
	{
		// subLeaderNo and flg are both passed through unchanged; dst receives only the result
		// code.
		return NetManager.inst.ExchangePacket(
			response => dst(response.result),
			new GuildSetSubLeaderRequest(subLeaderNo, flg)
			);
	}

	//ドミネーション勢力情報取得
	public static Coroutine WvWGetforceInfo(Action<WvWForceInfo[]> dst)
	{
		// The overload without force_no uses the parameterless request; both overloads report the
		// same info array.
		return NetManager.inst.ExchangePacket(
			response => dst(response.infoS),
			new WvWGetforceInfoRequest()
		);
	}

	//ドミネーション勢力情報取得
	public static Coroutine WvWGetforceInfo(Action<WvWForceInfo[]> dst, int force_no)
	{
		// Differs from the overload above only in that the request carries force_no.
		return NetManager.inst.ExchangePacket(
			response => dst(response.infoS),
			new WvWGetforceInfoRequest(force_no)
		);
	}

	//ドミネーションエリア情報取得
	public static Coroutine WvWGetAreaInfo(Action<WvWAreaInfo[]> dst)
	{
		return NetManager.inst.ExchangePacket(
			response => dst(response.infoS),
			new WvWGetAreaInfoRequest()
		);
	}

	//ドミネーションフィールド情報取得
	public static Coroutine WvWGetFieldInfo(Action<WvWFieldInfo[], WvWFieldOBj[]> dst)
	{
		// One response yields two arrays, field info and field objects, which are passed to dst
		// together.
		return NetManager.inst.ExchangePacket(
			response => dst(response.infoS, response.objinfoS),
			new WvWGetFieldInfoRequest()
		);
	}

	//回復オブジェクト使用
	public static Coroutine WvWObjectHealStart(Action<ServerApiResult> dst, int wvw_ctrl_object_id, int use_crystal)
	{
		// Object-use helpers take the control object id and a crystal amount and report only the
		// result code.
		return NetManager.inst.ExchangePacket(
			response => dst(response.result),
			new WvWObjectHealRequest(wvw_ctrl_object_id, use_crystal)
		);
	}
	//体力強化オブジェクト使用
	public static Coroutine WvWObjectAddMhpStart(Action<ServerApiResult> dst, int wvw_ctrl_object_id, int add_crystal)
	{
		// Unlike the defense helpers below, this uses WvWObjectAddStatusRequest with no level
		// argument and false as its last argument.
		return NetManager.inst.ExchangePacket(
			response => dst(response.result),
			new WvWObjectAddStatusRequest(wvw_ctrl_object_id, add_crystal, false)
		);
	}
	//ゲート通過
	public static Coroutine WvWPassFieldStart(Action<ServerApiResult> dst)
	{
		return NetManager.inst.ExchangePacket(
			response => dst(response.result),
			new WvWPassFieldRequest()
		);
	}
	//ワープゲートフィールド移動
	public static Coroutine WvWTransportFieldStart(Action<ServerApiResult> dst, int trans_field_no)
	{
		return NetManager.inst.ExchangePacket(
			response => dst(response.result),
			new WvWTransportFieldRequest(trans_field_no)
		);
	}
	//クリスタルチャージ
	public static Coroutine WvWChargeStart(Action<WvWChargeResponsePacket> dst, int wvw_ctrl_object_id)
	{
		// The whole response packet is returned, so the caller reads its fields directly.
		return NetManager.inst.ExchangePacket(
			response => dst(response),
			new WvWChargeRequest(wvw_ctrl_object_id)
		);
	}
	//特殊召喚オブジェクト使用
	public static Coroutine WvWSpecialSummonLv1Start(Action<ServerApiResult> dst, int wvw_ctrl_object_id, int add_crystal)
	{
		// The three summon helpers differ only in the level value, 1, 2 or 3, placed in the same
		// request.
		return NetManager.inst.ExchangePacket(
			response => dst(response.result),
			new WvWSpecialSummonRequest(wvw_ctrl_object_id, add_crystal, 1)
		);
	}
	public static Coroutine WvWSpecialSummonLv2Start(Action<ServerApiResult> dst, int wvw_ctrl_object_id, int add_crystal)
	{
		return NetManager.inst.ExchangePacket(
			response => dst(response.result),
			new WvWSpecialSummonRequest(wvw_ctrl_object_id, add_crystal, 2)
		);
	}
	public static Coroutine WvWSpecialSummonLv3Start(Action<ServerApiResult> dst, int wvw_ctrl_object_id, int add_crystal)
	{
		return NetManager.inst.ExchangePacket(
			response => dst(response.result),
			new WvWSpecialSummonRequest(wvw_ctrl_object_id, add_crystal, 3)
		);
	}
	//オブジェクトメニュー情報取得
	public static Coroutine WvWObjectMenuInfoGetStart(Action<WvWObjectMenuInfoGetResponsePacket> dst)
	{
		return NetManager.inst.ExchangePacket(
			response => dst(response),
			new WvWObjectMenuInfoGetRequest()
		);
	}
	//ロビーへ戻る
	public static Coroutine WvWReturnLobbyStart(Action<ServerApiResult> dst)
	{
		return NetManager.inst.ExchangePacket(
			response => dst(response.result),
			new WvWReturnLobbyRequest()
		);
	}
	//防御力、魔法防御力強化オブジェクト使用
	public static Coroutine WvWObjectAddDefMdefLv1Start(Action<ServerApiResult> dst, int wvw_ctrl_object_id, int add_crystal)
	{
		// The defense helpers follow the same pattern: level 1 to 3 in WvWObjectAddStatus2Request,
		// with true as the last argument.
		return NetManager.inst.ExchangePacket(
			response => dst(response.result),
			new WvWObjectAddStatus2Request(wvw_ctrl_object_id, add_crystal, 1, true)
		);
	}
	public static Coroutine WvWObjectAddDefMdefLv2Start(Action<ServerApiResult> dst, int wvw_ctrl_object_id, int add_crystal)
	{
		return NetManager.inst.ExchangePacket(
			response => dst(response.result),
			new WvWObjectAddStatus2Request(wvw_ctrl_object_id, add_crystal, 2, true)
		);
	}
	public static Coroutine WvWObjectAddDefMdefLv3Start(Action<ServerApiResult> dst, int wvw_ctrl_object_id, int add_crystal)
	{
		return NetManager.inst.ExchangePacket(
			response => dst(response.result),
			new WvWObjectAddStatus2Request(wvw_ctrl_object_id, add_crystal, 3, true)
		);
	}

	//モブ図鑑データ取得
	public static Coroutine MobBookListGet(Action<ServerApiResult, MobBookListGetResponse.MobBookListData> dst, int offset = 0, bool ascending = true, int limit = 300)
	{
		// The defaults fetch the first page of up to 300 entries in ascending order. dst receives
		// the result code and the raw page data, including the next offset and the hasNext flag
		// that MobBookListGetAll relies on.
		return NetManager.inst.ExchangePacket(
			response => dst(response.result, response.data),
			new MobBookListGetRequest(offset, ascending, limit)
		);
	}
	//モブ図鑑用データ取得(全部取得)
	public static IEnumerator MobBookListGetAll(Action<ServerApiResult, MobBookListGetResponse.MobInfo[]> dst)
	{
		// next starts true, so at least one page is always requested.
		var next = true;
		var offset = 0;
		var result = ServerApiResult.TCP_SUCCEED;
		var ret = new MobBookListGetResponse.MobInfo[0];
		while(next)
		{
			yield return MobBookListGet((pageResult, page) =>
			{
				result = pageResult;
				// On any result other than normal status the loop stops; the entries gathered so
				// far are still handed to dst together with that result.
				if(result != ServerApiResult.HTTP_SUCCEED_SERVER_STATUS_NORMAL)
				{
					next = false;
					return;
				}
				// Each page is appended by allocating a larger array and copying both parts into
				// it. For example, pages of 300, 300 and 50 grow it from 0 to 300, then 600, then
				// 650 entries.
				var addedRet = new MobBookListGetResponse.MobInfo[ret.Length + page.mobInfoS.Length];
				ret.CopyTo(addedRet, 0);
				page.mobInfoS.CopyTo(addedRet, ret.Length);
				ret = addedRet;
				next = page.hasNext;
				// The offset for the next request is taken from the server's response rather than
				// computed locally.
				offset = page.offset;
			}, offset, true, 300);
		}
		dst(result, ret);
	}

	/// <sumarry>
	/// ServerInfo.currentServerInfo.serverMappingInfoListの修正
	/// </sumarry>
	public static IEnumerator UpdateServerMappingTask()
	{
		// サーバーグループに対応したマッピング情報を含むか確認
		{
			// Mappings from the global resources that match the current server group take
			// precedence; if any exist they replace the list and the task ends.
			ServerMappingInfoList mappingList = GlobalResources.GLOBAL_RESOURCES.serverMappingInfoList;
			var info = mappingList.FindAll(obj => obj.serverGroupNo == ServerInfo.currentServerInfo.serverGroupNo);
			if(info.Count != 0)
			{
				// マッピング情報があれば再度設定する
				ServerInfo.currentServerInfo.serverMappingInfoList = new ServerMappingInfoList(info);
				yield break;
			}
		}

		// 存在しないサーバーグループの場合は登録されているマッピング情報を使用する
		var infoList = new List<ServerMappingInfo>(GameSystemBase.OptionalServerMapping.FindAll(obj => obj.serverGroupNo == ServerInfo.currentServerInfo.serverGroupNo));
		// Otherwise the task falls back to optional mappings for the group. When none match, it
		// builds a single entry from the current server's host and port, with false as the last
		// argument, so the list is never left empty.
		if(infoList.Count == -0)
		{
			// マッピングでも見つからない場合はサーバーリストの情報から作る
			infoList.Add(new ServerMappingInfo(
				ServerInfo.currentServerInfo.serverGroupNo,
				ServerInfo.currentServerInfo.host,
				ServerInfo.currentServerInfo.port,
				false
				));
		}

		// 再設定
		ServerInfo.currentServerInfo.serverMappingInfoList = new ServerMappingInfoList(infoList);
		// The task never waits; all of its work is done on its first step.
		yield break;
	}

	/// <sumarry>
	/// NOPタスク
	/// </sumarry>
	public static IEnumerator NopTask()
	{
		// Finishes on its first step without doing anything.
		yield break;
	}


	/// <summary>
	/// Set by AuthLoginTask from the gmFlag of the last response received; it is reset to false at
	/// the start of each call, so it stays false when no response arrives.
	/// </summary>
	public static bool isLastAuthGm{get;set;}

	// 認証タスク
	public static IEnumerator AuthLoginTask(Action<AuthResponse, TcpSocketWrapper> dst, AccountInfo accinfo, HostAndPort[] trying_hostS, float eachTimeout, MonoBehaviour corutineHolder)
	{
		isLastAuthGm = false;

		AuthResponse	authResult	 = null;
		TcpSocketWrapper	socket		 = null;

		var all_start_unity_time = Time.time;


		// Sets the minimum number of connection attempts before giving up: twice the host count,
		// capped at 3. For example, one host gives 2 attempts, and two or more hosts give 3.
		int io_retry_count_min_limit = Math.Min(3, trying_hostS.Length * 2);
		int io_retry_count = 0;
		int token_retry_count = 0;
		int badtiming_retry_count = 0;
		// Keeps the initial per-attempt timeout as the minimum total time to keep trying, because
		// eachTimeout grows on later attempts.
		float minTimeout = eachTimeout;

		for (;;)
		{
			// Without a unique id no attempt is made, and dst is called with a null result and a
			// null socket.
			if (string.IsNullOrEmpty(accinfo.unique_id)) { break; }

			// Hosts are tried in turn, advancing only on connection-level failures. With hosts A
			// and B, attempts go A, B, A, and so on, while bad-timing and token retries reuse the
			// same host.
			var connectTo = trying_hostS[io_retry_count % trying_hostS.Length];

			// Any socket left from a previous pass is closed before a new one is created.
			if (socket != null) {
				socket.closeSocket();
			}
			//　通信用ソケットライブラリの作成
			socket = new TcpSocketWrapper();
			// When setup fails, the socket is dropped and the loop pauses 10 seconds on
			// development servers or 1 second otherwise. The pass then counts as a connection
			// failure because authResult stays null.
			if(!socket.setupSocket(connectTo.host, connectTo.port))
			{
				socket = null;
				yield return new WaitForSeconds(GameSystemBase.isDevelopServer ? 10 : 1);
			}

			// Reset so that a response from a previous pass is not mistaken for this one.
			authResult = null;

			if (socket != null) {
				// 認証パケットをサーバに送る
				yield return corutineHolder.StartCoroutine(socket.exchangePaketTask<AuthResponse>(
					(obj, e) => authResult = obj,
					new AuthRequest(accinfo, ServerInfo.currentServerInfo.proxyWebSiteCode),
					eachTimeout));

				// On success the socket is kept open and later handed to the caller.
				if (authResult != null && authResult.inResult == (int)ServerApiResult.TCP_SUCCEED) {
					// Success
				}
				else {
					// 通信切断エラー時はリトライ
					if (authResult == null || authResult.inResult != (int)ServerApiResult.ERROR_END_GM_MAINTENANCE || !authResult.gmFlag)
					{
						// The socket is also kept when the server reports GM maintenance with
						// gmFlag set; every other failure closes it.
						socket.closeSocket();
						socket = null;
					}
				}
			}

			if (authResult == null) {
				// リトライ
				io_retry_count++;
				// A missing response from timeout, disconnect or setup failure is retried until
				// the attempt count reaches the minimum and the time since the start also reaches
				// the initial timeout; only then does the loop fall through and stop.
				if (io_retry_count >= io_retry_count_min_limit && Time.time - all_start_unity_time >= minTimeout) {
					// 一定回数を超えたのでダメですね
				} else {
					// Each connection retry gives the next attempt 3 more seconds and resets the
					// bad-timing budget; for example, a 5-second timeout becomes 8, then 11.
					eachTimeout += 3f;
					badtiming_retry_count = 0;
					continue;
				}
			}
			else {
				// 失敗したら即リトライ
				if (authResult != null && authResult.inResult == (int)ServerApiResult.ERROR_END_BADTIMING && badtiming_retry_count < 5)
				{
					// A bad-timing reply is retried at once on the same host, at most 5 times
					// between connection failures.
					badtiming_retry_count += 1;
					continue;
				}
				// トークン違反
				if (authResult != null && authResult.inResult == (int)ServerApiResult.ERROR_END_INVALID_TOKEN && token_retry_count < 5)
				{
					// トークンをリフレッシュして即リトライ
					yield return AlvotoAuthService.RefreshToken(res => {
						// A successful refresh replaces the shared default token; if the refresh
						// fails, the old default stays in place.
						if(res) AccountInfo.default_garnorex_token = AlvotoAuthService.garnorexToken;
					});
					// The account takes its token from the shared default either way, then retries
					// the same host, up to 5 times per call.
					accinfo.token = AccountInfo.default_garnorex_token;

					token_retry_count += 1;
					continue;
				}
			}

			// Any other outcome ends the loop: success, exhausted connection retries, exhausted
			// bad-timing or token retries, or another error code.
			break;
		}

		if (authResult != null) {
			isLastAuthGm = authResult.gmFlag;
		}

		if (dst != null) {
			// dst receives the last response, or null if none arrived, and the socket, which is
			// non-null only on success or in the GM maintenance case.
			dst(authResult, socket);
		}
	}


	/// <summary>
	/// 実績報酬受取
	/// </summary>
	public static YieldInstruction AchieveGainAllStart(Action<AchieveGainAllResponsePacket> dst, bool to_garage)
	{
		// to_garage is forwarded unchanged, and dst receives the whole response packet.
		return NetManager.inst.ExchangePacket(response => dst(response), new AchieveGainAllRequest(to_garage));
	}

	public static void ConfirmNewSale()
	{
		// Sends a fixed command string through GameCommandApi and returns nothing to wait on.
		GameCommandApi.RequestCommand("ConfirｍSale");
	}


	/// <summary>
	/// ペット売却
	/// </summary>
	public static YieldInstruction PetSellStart(Action<ServerApiResult> dst, long pet_uid)
	{
		// The single-pet overload wraps the id in a one-element array and discards the sum price
		// from the response.
		return CommonApi.PetSellStart((result, price) => dst(result), new [] { pet_uid });
	}
	/// <summary>
	/// ペット売却
	/// </summary>
	public static YieldInstruction PetSellStart(Action<ServerApiResult, int> dst, long[] pet_uidS)
	{
		return NetManager.inst.ExchangePacket((PetSellResponse response) => dst(response.result, response.sum_price), new PetSellRequest(pet_uidS));
	}

	/// <summary>
	/// ペットの出撃/撤退状態を変更
	/// </summary>
	public static YieldInstruction PetChangeTakingStart(Action<ServerApiResult> dst, long pet_uid, bool state)
	{
		// PetChangeStateRequest takes named arguments, so each helper sets only one: taking as 1
		// or 0 here, and locked in the helper below.
		return NetManager.inst.ExchangePacket(
			response => dst(response.result),
			new PetChangeStateRequest(pet_uid, taking:(state?1:0))
		);
	}

	/// <summary>
	/// ペットのロック状態を変更
	/// </summary>
	public static YieldInstruction PetChangeLockStart(Action<ServerApiResult> dst, long pet_uid, bool state)
	{
		return NetManager.inst.ExchangePacket(
			response => dst(response.result),
			new PetChangeStateRequest(pet_uid, locked:state)
		);
	}


	/// <summary>
	/// ペット一覧取得
	/// </summary>
	public static YieldInstruction PetListingStart(Action<PetData[]> dst)
	{
		return NetManager.inst.ExchangePacket(response => dst(response.infoS), new PetListingRequest());
	}


	/// <summary>
	/// ペット引く
	/// </summary>
	public static YieldInstruction PetDrawAllFromShopStart(Action<ServerApiResult> dst)
	{
		return NetManager.inst.ExchangePacket(response => dst(response.result), new PetDrawAllFromShopRequest());
	}


	/// <summary>
	/// 様子見
	/// </summary>
	public static YieldInstruction PetGetStatusEffectStart(Action<PetGetStatusEffectResponse.Info?> dst, long pet_uid)
	{
		// This overload sends the uid with zeros for the number and level; the overload below
		// sends uid 0 with a number and level. Info is nullable, so dst may receive null.
		return NetManager.inst.ExchangePacket(response => dst(response.info), new PetGetStatusEffectRequest(pet_uid, 0, 0));
	}
	public static YieldInstruction PetGetStatusEffectStart(Action<PetGetStatusEffectResponse.Info?> dst, int pet_no, int pet_lv)
	{
		return NetManager.inst.ExchangePacket(response => dst(response.info), new PetGetStatusEffectRequest(0, pet_no, pet_lv));
	}


	/// <summary>
	/// ペット餌付け
	/// </summary>
	public static YieldInstruction PetFeedStart(Action<ServerApiResult> dst, long pet_uid, MinimumItemInfo[] cost_itemS)
	{
		return NetManager.inst.ExchangePacket(response => dst(response.result), new PetFeedRequest(pet_uid, cost_itemS));
	}


	/// <summary>
	/// ペット融合
	/// </summary>
	public static YieldInstruction PetMixStart(Action<ServerApiResult, bool> dst, long pet_uid, long[] cost_pet_uidS)
	{
		// The mix and the mix calculation send the same request. The last argument is false for
		// the real mix, which reports critical success, and true for the calculation, which
		// reports the level afterwards, the gained exp and the money cost.
		return NetManager.inst.ExchangePacket(
			(PetMixResponse response) => dst(response.result, response.critical_suc), new PetMixRequest(pet_uid, cost_pet_uidS, false)
		);
	}
	/// <summary>
	/// ペット融合計算を開始
	/// </summary>
	public static YieldInstruction PetMixCalcStart(Action<ServerApiResult, int/*after_lv*/, int/*gain_exp*/, int/*cost_money*/> dst, long pet_uid, long[] cost_pet_uidS)
	{
		return NetManager.inst.ExchangePacket(
			(PetMixResponse response) => dst(response.result, response.after_lv, response.gain_exp, response.cost_money), new PetMixRequest(pet_uid, cost_pet_uidS, true)
		);
	}


	/// <summary>
	/// ほしがたを進化
	/// </summary>
	public static YieldInstruction PetEvolveStart(Action<ServerApiResult> dst, long pet_uid)
	{
		return NetManager.inst.ExchangePacket((PetEvolveResponse response) => dst(response.result), new PetEvolveRequest(pet_uid));
	}



	/// <summary>
	/// 所持していないほしがた情報を取得
	/// </summary>
	public static YieldInstruction PetCollectionListingStart(Action<PetCollectionData[]> dst)
	{
		return NetManager.inst.ExchangePacket(
			(PetCollectionListingResponse response) => dst(response.infoS), new PetCollectionListingRequest()
		);
	}




	/// <summary>
	/// ほしがたドロー抽出
	/// </summary>
	public static YieldInstruction PetDrawFromSpecialEventStart(Action<ServerApiResult> dst, int pet_no)
	{
		return NetManager.inst.ExchangePacket(
			(PetDrawSpecialEventResponse response) => dst(response.result), new PetDrawSpecialEventRequest(pet_no)
		);
	}


	/// <summary>
	/// ペット BOX容量取得
	/// </summary>
	public static YieldInstruction PetGetBoxLimitStart(Action<int/*max*/> dst)
	{
		// The command reply arrives as strings; the first is parsed as the limit, and int.Parse
		// throws if it is not numeric.
		return GameCommandApi.CallCommand(res => dst(int.Parse(res[0])), "GetPetLimit");
	}

	/// <summary>
	/// ペット BOX情報取得
	/// </summary>
	public static YieldInstruction PetGetBoxAmountStart(Action<int/*max*/, int/*current*/> dst)
	{
		// The first reply value is parsed as the maximum and the second as the current amount.
		return GameCommandApi.CallCommand(res => dst(int.Parse(res[0]), int.Parse(res[1])), "GetPetAmount");
	}






	// 世界分割 キャラコピー（全コピー）開始関数
	public static YieldInstruction	WorldOverCharacterCopyStart(Action<ServerApiResult> dst, MinimumItemInfo[] take_itemS)
	{
		// The overload without send_money sends 0 as the money amount.
		return NetManager.inst.ExchangePacket(response => dst(response.result), new WorldOverCopyRequest(take_itemS, 0));
	}

	// 世界分割 キャラコピー（全コピー）開始関数
	public static YieldInstruction	WorldOverCharacterCopyStart(Action<ServerApiResult> dst, MinimumItemInfo[] take_itemS, int send_money)
	{
		return NetManager.inst.ExchangePacket(response => dst(response.result), new WorldOverCopyRequest(take_itemS, send_money));
	}

	// 世界分割 キャラコピー（新規立ち上げ）2重送信確認経由
	public static YieldInstruction	WorldOverCharacterCopy2Start(Action<ServerApiResult> dst)
	{
		return NetManager.inst.ExchangePacket(response => dst(response.result), new WorldOverCopy2Request());
	}

	// 世界分割 キャラコピー作成済み取得
	public static YieldInstruction	WorldOverCharacterInfoGetStart(Action<ServerApiResult, WvwSimpleCopyCharacterInfo?> dst)
	{
		// info is nullable, so dst may receive null alongside the result.
		return NetManager.inst.ExchangePacket(response => dst(response.result, response.info), new WorldOverInfoGetRequest());
	}
	// 世界分割 キャラコピー作成済みセット
	public static YieldInstruction	WorldOverCharacterInfoSetStart(Action<ServerApiResult> dst, int? team_no, int? field_no)
	{
		// team_no and field_no are nullable and are passed to the request unchanged.
		return NetManager.inst.ExchangePacket(response => dst(response.result), new WorldOverInfoSetRequest(team_no, field_no));
	}




	//大Raid　開始UID取得
	public static Coroutine UserRaidGetStartUID(Action<UserRaidStartUIDResponsePacket> dst)
	{
		return NetManager.inst.ExchangePacket(
			response => dst(response),
			new UserRaidStartUIDRequestPacket());
	}

	//大Raid　ルーム作成
	public static Coroutine UserRaidMakeRoomStart(Action<ServerApiResult, MapApiResult> dst, int map_no, int maximum_jon, int timeLimit_sec, int waitTime_sec, string comment, string password, FieldVsRule rule, int rule_option, int mission_no, int limit_lv_min, int limit_lv_max)
	{
		// Room creation reuses the PvP make-room request in USER_RAID mode; save_mensuration and
		// the other trailing arguments are fixed here, so callers cannot change them.
		var save_mensuration		= false;

		return NetManager.inst.ExchangePacket(
			response => dst(response.result, response.result_as_mapapi),
			new PvpMakeRoomRequest(map_no, maximum_jon, timeLimit_sec, waitTime_sec, comment, password, rule, rule_option, PvpRoomMode.USER_RAID, mission_no, limit_lv_min, limit_lv_max, false, PvRuleElement.TeamType.NONE, false, 0, -1, string.Empty, save_mensuration, 0));
	}
	//大Raid　上級/初級 ルーム一覧の取得.
	public static Coroutine UserRaidListRoomStart(Action<long, PvpRoomInfo[]> dst, int serch_organize_type)
	{
		// Requests rooms in USER_RAID mode for all team types; dst receives the reserved map uid
		// together with the room list.
		return NetManager.inst.ExchangePacket(
			response => dst(response.reserve_map_uid, response.infoS),
			new PvpListRequest(false, serch_organize_type, PvpRoomMode.USER_RAID, PvRuleElement.TeamType.ALL, false));
	}

	//大Raid　報酬情報取得
	public static Coroutine UserRaidRewardStart(Action<UserRaidRewardResponsePacket> dst, int raid_uid)
	{
		// The raid helpers pass raid_uid in their request and return the whole response packet to
		// dst.
		return NetManager.inst.ExchangePacket(
			response => dst(response),
			new UserRaidRewardRequestPacket(raid_uid));
	}

	//Raid開始
	public static Coroutine UserRaidAcceptStart(Action<UserRaidAcceptResponsePacket> dst, int raid_uid)
	{
		return NetManager.inst.ExchangePacket(
			response => dst(response),
			new UserRaidAcceptRequestPacket(raid_uid));
	}

	//Raid情報取得
	public static Coroutine UserRaidGetInfoStart(Action<UserRaidInfoResponsePacket> dst, int raid_uid)
	{
		return NetManager.inst.ExchangePacket(
			response => dst(response),
			new UserRaidInfoRequestPacket(raid_uid));
	}
}
