/*
 * Wraps each game server request in a static helper that builds a request packet, hands it to
 * NetManager.inst together with a callback, and returns the Coroutine that runs the exchange. The
 * callback passes selected fields of the typed response on to the caller's dst. Most helpers use
 * ExchangePacket. Those that must pick one matching response pass a predicate through the Trap
 * variants, and the WaitDialog variants also forward a cancel callback. Several helpers read
 * PlayerController.inst.fieldPlayer.playerNo, so a field player must exist when they run. The
 * cache helpers turn a resource path into a file name with ConversionFileName, store downloaded
 * bytes under Application.persistentDataPath, and record the stored version in PlayerPrefs keyed
 * by the raw resource path.
 */
using System;
using System.Text;
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// 共通API
/// </summary>
public partial class CommonApi : CommonUtil
{
	/// <summary>
	/// ギルド倉庫の中身を突っ込むリストとか取ってくるリストから呼ぶと簡単に出来る！略称「rwg」
	/// </summary>
	/// <returns>The up inventory start.</returns>
	/// <param name="dst"></param>
	public static Coroutine ListupGuildGarageStart( Action<InventoryListResponsePacket.Bag[], int /*max capacity*/> dst ){
		// Only the bag array and the capacity reach dst; the rest of the response is dropped. Both
		// garage helpers therefore give the caller the same callback shape.
		return NetManager.inst.ExchangePacket<GuildGarageListResponsePacket> ((obj)=>{
			dst( obj.dataS, obj.capacity );
			
		}, new GuildGarageListRequest() );
	}

	/// <summary>
	/// 外装倉庫の中身を取得
	/// </summary>
	/// <returns></returns>
	public static Coroutine ListupAvatarGarageStart( Action<InventoryListResponsePacket.Bag[], int /*max capacity*/> dst ){
		// Maps GarageItems and Capacity onto the same (bags, capacity) callback used by
		// ListupGuildGarageStart, so one display routine can serve either storage.
		return NetManager.inst.ExchangePacket<AvatarGarage.AvatarGarageGetInfoResponsePacket> ((obj)=>{
			dst( obj.GarageItems, obj.Capacity );
		}, new AvatarGarage.AvatarGarageGetInfoRequestPacket() );
	}

    /// <summary>
    /// Sends the new profile message with null as the first request argument in every call; dst
    /// receives only the server result.
    /// </summary>
    public static Coroutine SetCharacterProfileStart(Action<ServerApiResult> dst, string message)
    {
        return NetManager.inst.ExchangePacket<SetCharacterProfileRespons>((obj) =>
        {
            dst(obj.result);
        }, new SetCharacterProfileRequest(null, message));
    }

    public static Coroutine GetCharacterProfileStart(Action<GetCharacterProfileRespons.CharacterProfileInfo> dst, int character_no)
    {
        // The third argument is a predicate over incoming profile responses. It returns true only
        // when info.character_no equals the requested character_no, so responses about other
        // characters are rejected.
        return NetManager.inst.ExchangePacketWithTrap<GetCharacterProfileRespons>((obj) =>
        {
            dst(obj.info);
        }, new GetCharacterProfileRequest(character_no), (GetCharacterProfileRespons obj) =>
        {
            //このキャラの情報が欲しい
            return (obj.info.character_no == character_no);
        });
    }

    /// <summary>
    /// Uses the same character-number predicate as GetCharacterProfileStart through the dialog
    /// variant of the exchange, which also takes the caller's cancel callback.
    /// </summary>
    public static Coroutine GetCharacterProfileStart_WaitDialog(Action<GetCharacterProfileRespons.CharacterProfileInfo> dst, Action cancel, int character_no)
    {
        return NetManager.inst.ExchangePacketWithTrapAndDialog<GetCharacterProfileRespons>((obj) =>
        {
            dst(obj.info);
        }, cancel, new GetCharacterProfileRequest(character_no), (GetCharacterProfileRespons obj) =>
        {
            //このキャラの情報が欲しい
            return (obj.info.character_no == character_no);
        });
    }

	/// <summary>
	/// [追加] 審査申請を行う
	/// </summary>
	public static void ActionInspectionNotifyStart()
	{
		// Sends without waiting for a response and returns nothing, so callers cannot learn the
		// outcome from this helper.
		NetManager.inst.SendPacket (new InspectionNotifyRequestPacket(), true);
	}

	/// <summary>
	/// [追加] 審査対象表示ON/OFFを行う
	/// </summary>
	/// <param name="isEnabled"> Is enabled. </param>
	public static Coroutine ChangeInspectionDisplayEnabledStart( Action<InspectionDisplayResponsePacket> dst, bool isEnabled )
	{
		// Hands the whole response packet to dst rather than a single field.
		return NetManager.inst.ExchangePacket<InspectionDisplayResponsePacket>(
			(obj)=>{ dst( obj ); },
			new InspectionDisplayRequestPacket( isEnabled ));
	}

	/// <summary>
	/// [追加] 審査対象表示リリースフラグを取得する
	/// </summary>
	public static Coroutine GetInspectionDisplayStart( Action<bool> dst )
	{
		// Of the whole response, dst receives only the IsRelease flag.
		return NetManager.inst.ExchangePacket<InspectionDisplayFlagResponsePacket>(
			(packet)=>{
				dst( packet.IsRelease );
			},
			new InspectionDisplayFlagRequestPacket());
	}

    /// <summary>
    /// オークションへ出品スタート
    /// </summary>
    /// <returns>The upload start.</returns>
    /// <param name="from_garage">取引場所のフラグ(true:ギルド倉庫【ギルドに加入しているときのみ】、false:MyURU）</param>
    /// <param name="item_uid">出品するアイテムのユニークID</param>
    /// <param name="amount">出品する個数（本来はアイテム個数</param>
    /// <param name="unitprice">一つ当たりの価格</param>
    /// <param name="limit_guild_no">販売したい相手のギルドNO（公開の場合は<c>null</c>）</param>
    /// <param name="limit_chara_no">販売したい相手のキャラNO（公開の場合は<c>null</c>）</param>
    /// <param name="password">パスワード（未入力時は<c>null</c>、設定する場合は数字4桁のみを入力、それ以外の場合はサーバーから不正な引数扱いで戻ってくる）</param>
    /// <param name="premium_uid">Premiumアイテムの場合にどのIDのプレミアムチケットを使って出品するか</param>
    public static Coroutine AuctionUploadStart( Action<ServerApiResult> dst, bool from_garage, long item_uid, int amount, int unitprice, int? limit_guild_no, int? limit_chara_no, string password, long? premium_uid)
    {
        // This overload takes a nullable premium_uid; pass null when no premium ticket applies. A
        // call that gives a long but no is_premium_buyer resolves to this overload.
        return NetManager.inst.ExchangePacket<AuctionUploadRespons>((obj)=>{
            dst( obj.result );
        }, new AuctionUploadRequest ( from_garage, item_uid, amount, unitprice, limit_guild_no, limit_chara_no, password, premium_uid ) );
    }

	/// <summary>
	/// オークションへ出品スタート
	/// </summary>
	/// <returns>The upload start.</returns>
	/// <param name="from_garage">取引場所のフラグ(true:ギルド倉庫【ギルドに加入しているときのみ】、false:MyURU）</param>
	/// <param name="item_uid">出品するアイテムのユニークID</param>
	/// <param name="amount">出品する個数（本来はアイテム個数</param>
	/// <param name="unitprice">一つ当たりの価格</param>
	/// <param name="limit_guild_no">販売したい相手のギルドNO（公開の場合は<c>null</c>）</param>
	/// <param name="limit_chara_no">販売したい相手のキャラNO（公開の場合は<c>null</c>）</param>
	/// <param name="password">パスワード（未入力時は<c>null</c>、設定する場合は数字4桁のみを入力、それ以外の場合はサーバーから不正な引数扱いで戻ってくる）</param>
	/// <param name="premium_uid">Premiumアイテムの場合にどのIDのプレミアムチケットを使って出品するか</param>
	public static Coroutine AuctionUploadStart( Action<ServerApiResult> dst, bool from_garage, long item_uid, int amount, int unitprice, int? limit_guild_no, int? limit_chara_no, string password, long premium_uid, bool is_premium_buyer)
	{
		// Differs from the overload above by taking a non-nullable premium_uid plus
		// is_premium_buyer. Both values are forwarded to the request.
		return NetManager.inst.ExchangePacket<AuctionUploadRespons>((obj)=>{
			dst( obj.result );
		}, new AuctionUploadRequest ( from_garage, item_uid, amount, unitprice, limit_guild_no, limit_chara_no, password, premium_uid, is_premium_buyer ) );
	}

    /// <summary>
    /// A purchase is sent as an AuctionDownloadRequest carrying the amount, the destination flag
    /// (garage or not) and the listing password.
    /// </summary>
    public static Coroutine AuctionBuyStart(Action<ServerApiResult> dst, AuctionDisplayNo auction_display_no, int amount, bool to_garage, string password)
    {
        return NetManager.inst.ExchangePacket<AuctionDownloadRespons>((obj) =>
        {
            dst(obj.result);
        }, new AuctionDownloadRequest(auction_display_no, amount, to_garage, password));
    }

	/// <summary>
	/// Same as the overload above, with the premium ticket UID appended as a fifth request
	/// argument.
	/// </summary>
	public static Coroutine AuctionBuyStart(Action<ServerApiResult> dst, AuctionDisplayNo auction_display_no, int amount, bool to_garage, string password, long premiumticket_uid)
	{
		return NetManager.inst.ExchangePacket<AuctionDownloadRespons>((obj) =>
		{
			dst(obj.result);
		}, new AuctionDownloadRequest(auction_display_no, amount, to_garage, password, premiumticket_uid ));
	}

    /// <summary>
    /// Withdrawal reuses the purchase request with amount -1 and a null password. Unlike the buy
    /// helpers, dst also receives gain_money from the response.
    /// </summary>
    public static Coroutine AuctionWithdrawalStart(Action<ServerApiResult, int> dst, AuctionDisplayNo auction_display_no, bool to_garage)
    {
        return NetManager.inst.ExchangePacket<AuctionDownloadRespons>((obj) =>
        {
            dst(obj.result, obj.gain_money);
        }, new AuctionDownloadRequest(auction_display_no, -1, to_garage, null));
    }

    /// <summary>
    /// The parameterless list request is what this helper sends for the caller's own listings; dst
    /// gets the infoS array unchanged.
    /// </summary>
    public static Coroutine AuctionDisplayListByOwnStart( Action<AuctionDisplayInfo[]> dst )
    {
        return NetManager.inst.ExchangePacket<AuctionDisplayListRespons> ((obj) =>
        {
            dst(obj.infoS);
        }, new AuctionDisplayListRequest ());
    }

    /// <summary>
    /// Dialog variant of the own-listing query; cancel is forwarded alongside the callback.
    /// </summary>
    public static Coroutine AuctionDisplayListByOwnStart_WaitDialog( Action<AuctionDisplayInfo[]> dst, System.Action cancel )
    {
        return NetManager.inst.ExchangePacketWithDialog<AuctionDisplayListRespons>( (obj) =>
        {
            dst(obj.infoS);
        }, cancel, new AuctionDisplayListRequest() );
    }

    /// <summary>
    /// recnt_count is passed as both of the first two request arguments, followed by the start
    /// index, the price range and the two ignore flags. exist_repeat is handed to dst unchanged.
    /// </summary>
    public static Coroutine AuctionDisplayListRecentStart( Action<AuctionDisplayInfo[], bool /*exist_repeat*/> dst, byte recnt_count, int order_start_index, int min_money, int max_money, bool isIgnoreTicket, bool isIgnorePasswordProduct )
    {
        return NetManager.inst.ExchangePacket<AuctionDisplayListRespons> ((obj) =>
        {
            dst(obj.infoS, obj.exist_repeat);
        }, new AuctionDisplayListRequest (recnt_count, recnt_count, order_start_index, min_money, max_money, isIgnoreTicket, isIgnorePasswordProduct ));
    }

    public static Coroutine AuctionDisplayListByItemNoStart( Action<AuctionDisplayInfo[], bool /*exist_repeat*/> dst,
                                                               byte limit, 
                                                               int[] item_noS,
                                                               AuctionOrder order, 
                                                               int order_start_index,
                                                               int min_money, int max_money, bool isIgnoreTicket, bool isIgnorePasswordProduct )
    {
        // Filters by an explicit array of item numbers, with the chosen order, start index, price
        // range and ignore flags.
        return NetManager.inst.ExchangePacket<AuctionDisplayListRespons> ((obj) =>
        {
            dst(obj.infoS, obj.exist_repeat);
        }, new AuctionDisplayListRequest (limit, item_noS, order, order_start_index, min_money, max_money, isIgnoreTicket, isIgnorePasswordProduct ));
    }

    public static Coroutine AuctionDisplayListByItemCategoryStart( Action<AuctionDisplayInfo[], bool /*exist_repeat*/> dst, 
                                                                    byte limit, 
                                                                    ItemElementBase.NewItemKind category,
                                                                    AuctionOrder order, 
                                                                    int order_start_index, 
                                                                    int min_money, int max_money, bool isIgnoreTicket, bool isIgnorePasswordProduct )
    {
        // Turns the category into an inclusive item-number range of width 1000: category 3 gives
        // 3000 to 3999. The casts to ushort keep only the low 16 bits, so the bounds are exact
        // only while 1000 * (category + 1) - 1 stays at or below 65535.
        return NetManager.inst.ExchangePacket<AuctionDisplayListRespons> ((obj) =>
        {
            dst(obj.infoS, obj.exist_repeat);
        }, new AuctionDisplayListRequest ( limit, 
                                           (ushort) ( 1000 * (int)category), (ushort) ( 1000 * ( (int)category + 1 ) - 1 ),
                                           order,
                                           order_start_index,
                                           min_money, max_money, isIgnoreTicket, isIgnorePasswordProduct ));
    }

    public static Coroutine AuctionDisplayListByItemCategoryStart( Action<AuctionDisplayInfo[], bool /*exist_repeat*/> dst, 
                                                                   byte limit, 
                                                                   ItemElementBase.NewItemKind category, 
                                                                   ItemElementBase.NewItemSubKind subcategory, 
                                                                   AuctionOrder order, 
                                                                   int order_start_index, 
																   int min_money, int max_money, bool isIgnoreTicket, bool isIgnorePasswordProduct )
    {
        // With a subcategory, the range collapses to one value used as both lower and upper bound:
        // category 3 with subcategory 5 gives 3005 to 3005. A subcategory value of 1000 or more
        // would fall into the next category's number range.
        return NetManager.inst.ExchangePacket<AuctionDisplayListRespons> ((obj) =>
        {
            dst(obj.infoS, obj.exist_repeat );
        }, new AuctionDisplayListRequest ( limit, 
                                          (ushort) ( 1000 * (int)category + (int)subcategory ), 
                                          (ushort) ( 1000 * (int)category + (int)subcategory ),
                                          order,
                                          order_start_index,
                                          min_money, max_money, isIgnoreTicket, isIgnorePasswordProduct ));
    }

    /// <summary>
    /// Zeros in the item, attribute, player and display-number positions leave those filters unset,
    /// and paging starts from start_bid_no.
    /// </summary>
    public static Coroutine AuctionBidListAllStart( Action<AuctionBidInfo[], bool /*exist_repeat*/> dst, byte limit, AuctionBidNo start_bid_no )
    {
        return NetManager.inst.ExchangePacket<AuctionBidListRespons> ((obj) =>
        {
            dst(obj.infoS, obj.exist_repeat);
        }, new AuctionBidListRequest ( limit, start_bid_no, 0, 0, 0, ((AuctionDisplayNo)0)));
    }

    public static Coroutine AuctionBidListByOwnSelStart( Action<AuctionBidInfo[], bool /*exist_repeat*/> dst, byte limit, AuctionBidNo start_bid_no )
    {
        // The attribute value sent in the fourth request position is 0 in this helper.
        int ownQueryPlayerAttr = 0;
        // Read once, when the helper is called, so a field player must already be present.
        int player_no = PlayerController.inst.fieldPlayer.playerNo;
        // The local player's number goes into the fifth request argument, next to the attribute
        // value in the fourth.
        return NetManager.inst.ExchangePacket<AuctionBidListRespons> ((obj) =>
        {
            dst(obj.infoS, obj.exist_repeat);
        }, new AuctionBidListRequest ( limit, start_bid_no, 0, ownQueryPlayerAttr, player_no, ((AuctionDisplayNo)0)));
    }

    public static Coroutine AuctionBidListByOwnBuyStart( Action<AuctionBidInfo[], bool /*exist_repeat*/> dst, byte limit, AuctionBidNo start_bid_no )
    {
        int ownQueryPlayerAttr = 0;
        int player_no = PlayerController.inst.fieldPlayer.playerNo;
		// Builds exactly the same request as AuctionBidListByOwnSelStart: attribute 0 plus the
		// local player number read at call time.
		return NetManager.inst.ExchangePacket<AuctionBidListRespons> ((obj) =>
        {
            dst(obj.infoS, obj.exist_repeat);
		}, new AuctionBidListRequest (limit, start_bid_no, 0, ownQueryPlayerAttr, player_no, ((AuctionDisplayNo)0)));
    }

    public static Coroutine AuctionBidListByItemStart( Action<AuctionBidInfo[], bool /*exist_repeat*/> dst, byte limit, AuctionBidNo start_bid_no, int target_item_no )
    {
        // Only the item filter, target_item_no, is set; the attribute and player positions stay 0.
        return NetManager.inst.ExchangePacket<AuctionBidListRespons> ((obj) =>
        {
            dst(obj.infoS, obj.exist_repeat);
        }, new AuctionBidListRequest ( limit, start_bid_no, target_item_no, 0, 0, ((AuctionDisplayNo)0) ));
    }


    public static Coroutine AuctionBidListByDisplayNo( Action<AuctionBidInfo?> dst, AuctionDisplayNo display_no)
    {
        // Asks for at most one bid entry, filtered by display_no, with the start bid number 0. dst
        // receives the first entry, or null when the returned array is empty.
        return NetManager.inst.ExchangePacket<AuctionBidListRespons> ((obj) =>
        {
            //落札情報リスト情報は1種しか取ってこないはずだ！
            dst( obj.infoS.Length > 0 ? obj.infoS[0] : (AuctionBidInfo?)null );
        }, new AuctionBidListRequest ( 1, (AuctionBidNo)0, 0, 0, 0, display_no ));
    }

    /// <summary>
    /// オークションで取引する個別情報の特殊な詳細データ（強化度や付加効果）を取りに行く
    /// </summary>
    /// <returns>The item get datail start.</returns>
    public static Coroutine AuctionItemGetDatailStart(Action<ResponsePacket> dst, long item_uid ){
        // The response type is the ResponsePacket base. The predicate accepts a packet only when
        // it is a weapon, clothing or unknown-kind item info packet whose inUniqueNo equals
        // item_uid. dst receives the packet still typed as the base class, so the caller must test
        // for the concrete type.
        return NetManager.inst.ExchangePacketWithTrap<ResponsePacket>((obj) =>
        {
            dst(obj);
        }, new AuctionItemDetailRequest(item_uid),
        (ResponsePacket obj) =>
        {
            //このアイテムが欲しい
            return
                (
                    (
                        (obj is ItemInfoWeaponResponsePacket) && (obj as ItemInfoWeaponResponsePacket).inUniqueNo == item_uid
                    )
                    || 
                    (
                        (obj is ItemInfoClothingResponsePacket) && (obj as ItemInfoClothingResponsePacket).inUniqueNo == item_uid
                    )
                    || 
                    (
                        (obj is ItemInfoUnkownResponsePacket) && (obj as ItemInfoUnkownResponsePacket).inUniqueNo == item_uid
                    )
                );
        });
    }

	/// <summary>
	/// 死に戻りによる帰還
	/// </summary>
	/// <param name="dst"></param>
	/// <param name="force_entrance"></param>
	public static Coroutine DoDeadReturnStart( Action<ServerApiResult> dst, bool force_entrance ){
		// force_entrance is forwarded as is; dst gets only the result.
		return NetManager.inst.ExchangePacket<MobfieldDeadReturnResponse> ((obj) =>
	    {
			dst(obj.result);
	    }, new MobfieldDeadReturnRequest (force_entrance));
    }

	/// <summary>
	/// 指定されたフィールド番号該当のフィールド情報を取得開始
	/// </summary>
	/// <returns>The tower battle array info start.</returns>
	/// <param name="dst">Destination.</param>
	public static Coroutine GetMobfieldInfoStart( Action<MobfieldInfo[] /*mobfield_no が格納された情報達（同盟だと存在しない時間がある）*/> dst, int field_no )
	{
		// dst gets the infoS array as returned, which may hold fewer entries than expected.
		return NetManager.inst.ExchangePacket<MobfieldInfoRespons>((obj) =>
		{
			dst( obj.infoS );
		}, new MobfieldInfoRequest (field_no) );
	}
	/// <summary>
	/// クライアントログをサーバーに送信する
	/// </summary>
	/// <param name="text">Text.</param>
	public static void SendClientLog(string text)
	{
        // Issues the "clientlog" game command with no response handling. Unlike
        // SendClientLogBetaStart, it does not log in first.
        GameCommandApi.RequestCommand("clientlog", text);
	}


    private static void SendClientLogBeta(string text)
    {
        // Private; SendClientLogBetaTask calls it once a login is in place.
        GameCommandApi.RequestCommand("clientlog2", text);
    }

    public static Coroutine SendClientLogBetaStart(string text)
    {
        // When NetManager.inst is null, nothing is sent and null is returned, so callers must
        // accept a null Coroutine.
        if (NetManager.inst != null)
        {
            // Started on NetManager's MonoBehaviour, so the task runs only while that component is
            // active.
            return NetManager.inst.StartCoroutine(SendClientLogBetaTask(text));
        }

        return null;
    }

    /// <summary>
    /// Records whether a login already existed before sending, so that afterwards only a session
    /// opened here is closed.
    /// </summary>
    static System.Collections.IEnumerator SendClientLogBetaTask(string text)
    {
        //事前にログインしているかどうかのチェック
        bool needLogin = !NetManager.inst.isAuthLogin;


        // When no login exists, the task waits for StartAuth to finish before the command is
        // issued.
        if (needLogin)
        {
            yield return NetManager.inst.StartAuth();
        }

        // Sent only after any needed authentication has completed.
        SendClientLogBeta(text);

        //ログインしている状態で送信した場合は一通信完了してからログアウト
        if (needLogin)
        {
            // Ends the session only if this task opened it; an existing login is left untouched.
            NetManager.inst.EndAuth();
        }
    }

	/// <summary>
	/// 職業への転職
	/// </summary>
	/// <param name="dst"></param>
	/// <param name="job_no"></param>
	/// <returns></returns>
	public static Coroutine JobChangeStart( Action<ServerApiResult, int /*takeOff ID*/> dst, int job_no ){
		// dst gets the result together with the takeOff value from the response.
		return NetManager.inst.ExchangePacket<JobChangeRespons> ((obj) =>
		{
			dst( obj.result, obj.takeOff );
		}, new JobChangeRequest (job_no));
	}

	/// <summary>
	/// 能力値を再分配してみて、どんな感じになるかを計算する。
	/// </summary>
	/// <returns>The change status start.</returns>
	/// <param name="dst">Destination.</param>
	/// <param name="in_DEX">In DE.</param>
	/// <param name="in_STR">In st.</param>
	/// <param name="in_INT">In in.</param>
	/// <param name="in_MEN">In ME.</param>
	/// <param name="in_VIT">In vi.</param>
	public static Coroutine CalcChangeStatusStart( Action<StatusApplyResponsepPacket.Result, ChrStatResponsePacket> dst, short in_DEX, short in_STR, short in_INT, short in_MEN, short in_VIT, bool wvw_mode = false )
	{
		// Values are sent in the order DEX, STR, INT, MEN, VIT, followed by wvw_mode, which
		// defaults to false. dst receives the calculation result and the resulting status packet.
		return NetManager.inst.ExchangePacket<ChrStatCalcResponsePacket> ((obj) =>
	    {
			dst( obj.result, obj.status );
	    }, new ChrStatCalcRequestPacket (in_DEX, in_STR, in_INT, in_MEN, in_VIT, wvw_mode));
    }

	/// <summary>
	/// 所持しているスキル習得アイテムリストを取ってくる ApplicationFacadeで完結する処理を呼ぶ
	/// </summary>
	/// <returns>The lerning skill load list start.</returns>
	/// <param name="dst">Destination.</param>
	public static Coroutine LerningSkillLoadListStart( Action<int[]> dst ){
		// Requests without the all flag and without gauge data. The predicate accepts a response
		// whose player_no is 0 or the local player's number. That number is read from
		// PlayerController each time a response is checked, so responses about other players are
		// passed over.
		return NetManager.inst.ExchangePacketWithTrap<LerningSkillLoadResponsePacket> ((obj) =>
		{
			dst( obj.skillitem_noS );
		}, new LerningSkillLoadRequest( false, false ), ( LerningSkillLoadResponsePacket obj ) => {
            //自分のスキル習得の場合
            return ( (obj.player_no == 0) || (obj.player_no == PlayerController.inst.fieldPlayer.playerNo ) );
        });
	}

    /// <summary>
    /// 所持しているスキル習得アイテムリストを、従来よりも大きなサイズで取ってくる関数
    /// </summary>
    /// <returns>The lerning skill load list start.</returns>
    /// <param name="dst">Destination.</param>
    /// <param name="request_all">romCommandが入っていないスキルも取ってくるか</param>
    public static Coroutine LerningSkillLoadListStart( Action<int[]> dst, bool request_all ){
        // Same player filter as above; request_all is forwarded, and gauge data is still not
        // requested.
        return NetManager.inst.ExchangePacketWithTrap<LerningSkillLoadResponsePacket>((obj) =>
        {
            dst(obj.skillitem_noS);
        }, new LerningSkillLoadRequest(request_all, false), (LerningSkillLoadResponsePacket obj) =>
        {
            //自分のスキル習得の場合
            return ((obj.player_no == 0) || (obj.player_no == PlayerController.inst.fieldPlayer.playerNo));
        });
    }

	/// <summary>
	/// 所持しているスキル習得アイテムリストをゲージ情報付きで取ってくる関数
	/// </summary>
	/// <returns>The lerning skill load list start.</returns>
	/// <param name="dst">Destination.</param>
    /// <param name="request_all">romCommandが入っていないスキルも取ってくるか</param>
	public static Coroutine LerningSkillLoadListStart( Action<LerningSkillLoadResponsePacket.LerningSkillInfo[]> dst, bool request_all, bool request_gage )
	{
		// Forwards both flags and hands dst the detailed infoS array instead of plain skill item
		// numbers.
		return NetManager.inst.ExchangePacketWithTrap<LerningSkillLoadResponsePacket>((obj) =>
		{
			dst(obj.infoS);
		}, new LerningSkillLoadRequest(request_all, request_gage), (LerningSkillLoadResponsePacket obj) =>
		{
			//自分のスキル習得の場合
			return ((obj.player_no == 0) || (obj.player_no == PlayerController.inst.fieldPlayer.playerNo));
		});
	}

	/// <summary>
	/// 所持しているスキル習得アイテムリストを、従来よりも大きなサイズで取ってくる関数
	/// </summary>
	/// <returns>The lerning skill load list start.</returns>
	/// <param name="dst">Destination.</param>
	/// <param name="request_all">romCommandが入っていないスキルも取ってくるか</param>
	public static Coroutine LerningSkillLoadListStart( Action<int[], int[], int[]> dst, bool request_all = false, bool request_gage = false ){
		// dst receives three arrays in this order: skillitem_noS, slot_skillitem_noS and
		// reincarnation_bonus_skillitem_noS. The same player filter as above applies.
		return NetManager.inst.ExchangePacketWithTrap<LerningSkillLoadResponsePacket>((obj) =>
		{
            dst(obj.skillitem_noS, obj.slot_skillitem_noS, obj.reincarnation_bonus_skillitem_noS);
		}, new LerningSkillLoadRequest(request_all, request_gage), (LerningSkillLoadResponsePacket obj) =>
		{
			//自分のスキル習得の場合
			return ((obj.player_no == 0) || (obj.player_no == PlayerController.inst.fieldPlayer.playerNo));
		});
	}

	/// <summary>
	/// 所持しているスキル習得アイテムリストを、従来よりも大きなサイズで取ってくる関数
	/// </summary>
	/// <returns>The lerning skill load list start.</returns>
	/// <param name="dst">Destination.</param>
	/// <param name="request_all">romCommandが入っていないスキルも取ってくるか</param>
	public static Coroutine LerningSkillLoadListStart( Action<LerningSkillLoadResponsePacket.LerningSkillInfo[], int[], int[]> dst, bool request_all, bool request_gage ){
		// Like the overload above, except that the first callback argument is the detailed infoS
		// array.
		return NetManager.inst.ExchangePacketWithTrap<LerningSkillLoadResponsePacket>((obj) =>
		{
			dst(obj.infoS, obj.slot_skillitem_noS, obj.reincarnation_bonus_skillitem_noS);
		}, new LerningSkillLoadRequest(request_all, request_gage), (LerningSkillLoadResponsePacket obj) =>
		{
			//自分のスキル習得の場合
			return ((obj.player_no == 0) || (obj.player_no == PlayerController.inst.fieldPlayer.playerNo));
		});
	}

	/// <summary>
	/// メンバーの未習得のスキル習得レベルをリセット
	/// </summary>
	/// <param name="dst"></param>
	/// <returns></returns>
	public static Coroutine LerningSkillResetStart( Action<ServerApiResult> dst )
    {
        // Takes no parameters; dst gets only the result.
        return NetManager.inst.ExchangePacket<LerningSkillResetResponsePacket>((obj) =>
        {
            dst(obj.result);
        }, new LerningSkillResetRequest());
    }

	/// <summary>
	/// 特定のスキルを習得
	/// </summary>
	/// <param name="dst"></param>
	/// <param name="skillitem_no"></param>
	/// <returns></returns>
	public static Coroutine LerningSkillLernStart( Action<ServerApiResult> dst, int skillitem_no )
	{
		// Forwards one skill item number; dst gets only the result.
		return NetManager.inst.ExchangePacket<LerningSkillLernResponsePacket>((obj) =>
		{
			dst(obj.result);
		}, new LerningSkillLernRequest( skillitem_no));
	}

	/// <summary>
	/// スロットへのセットあるいは取り外し
	/// </summary>
	/// <param name="dst"></param>
	/// <param name="skillitem_no"></param>
	/// <param name="enable"></param>
	/// <returns></returns>
	public static Coroutine LerningSkillUseStart( Action<ServerApiResult> dst, int skillitem_no, bool enable  )
	{
		// enable is forwarded with the skill item number; dst gets only the result.
		return NetManager.inst.ExchangePacket<LerningSkillUseResponse>((obj) =>
		{
			dst(obj.result);
		}, new LerningSkillUseRequest( skillitem_no, enable));
	}

    /// <summary>
    /// チュートリアルアイテムゲット
    /// </summary>
    /// <returns>The call tutorial special get item start.</returns>
    /// <param name="dst">Destination.</param>
    /// <param name="item_no">Item no.</param>
    public static Coroutine CallTutorialSpecialGetItemStart(Action<ServerApiResult> dst, int item_no, int amount)
    {
        // Arguments travel as one space-separated string after the "GetItem" command name: item
        // 100 with amount 3 becomes "100 3".
        return NetManager.inst.ExchangePacket<TutorialSpecialResponsePacket>((obj) =>
        {
            dst(obj.result);
        }, new TutorialSpecialRequest("GetItem", string.Format("{0} {1}", item_no, amount)));
    }

    /// <summary>
    /// チュートリアルMOB召喚
    /// </summary>
    /// <returns>The call tutorial special pop mob start.</returns>
    /// <param name="dst">Destination.</param>
    /// <param name="mob_no">Mob no.</param>
    /// <param name="mob_lv">Mob lv.</param>
    /// <param name="pos">Position.</param>
    public static Coroutine CallTutorialSpecialPopMobStart(Action<ServerApiResult> dst, int mob_no, int mob_lv, Vector3 pos)
    {
        // Mob number, level and the three position coordinates are joined with spaces by
        // string.Format. Mob 7 at level 5 at position (1.5, 0, 2) becomes "7 5 1.5 0 2".
        return NetManager.inst.ExchangePacket<TutorialSpecialResponsePacket>((obj) =>
        {
            dst(obj.result);
        }, new TutorialSpecialRequest("PopMob", string.Format("{0} {1} {2} {3} {4}", mob_no, mob_lv, pos.x, pos.y, pos.z)));
    }

    /// <summary>
    /// チュートリアルMOB全削除
    /// </summary>
    /// <returns>The call tutorial special rem mob all start.</returns>
    /// <param name="dst">Destination.</param>
    public static Coroutine CallTutorialSpecialRemMobAllStart(Action<ServerApiResult> dst)
    {
        // "RemMobAll" takes no arguments, so an empty argument string is sent.
        return NetManager.inst.ExchangePacket<TutorialSpecialResponsePacket>((obj) =>
        {
            dst(obj.result);
        }, new TutorialSpecialRequest("RemMobAll", string.Empty));
    }

	/// <summary>
	/// サーバー上のリソースを読み込む
	/// </summary>
	/// <returns>The www resource.</returns>
	/// <param name="resourcePath">Resource path.</param>
	public static WWW LoadWWWResource( string resourcePath )
	{
        // The URL is ResourceServerUrl followed directly by resourcePath, with no separator added,
        // so the path must fit that base as written. A one-byte body and a headers dictionary
        // select the WWW constructor that takes post data. The Cache-Control: no-cache header is
        // sent with the request.
        return new UnityEngine.WWW( string.Format("{0}{1}", ServerInfo.currentServerInfo.ResourceServerUrl, resourcePath), /*Byte[] postData*/ new byte[1], /*Dictionary<string,string> headers*/ new Dictionary<string, string>( ){ { "Cache-Control", "no-cache" } } );
	}

    /// <summary>
    /// Packs the bits of the name into 5-bit groups and maps each group through alphatable. Every
    /// output character therefore comes from an index in the range 0 to 31.
    /// </summary>
    public static string ConversionFileName(string fileName)
    {
        //fileNameのバイトチップを取得して32文字列にする
        byte[] hashBytes = System.Text.Encoding.Default.GetBytes(fileName.Replace(".unity3d",string.Empty));
       
        // Every ".unity3d" occurrence is removed before the name is encoded with the system
        // default encoding. Two names that differ only by that text therefore map to the same file
        // name. bitCount is the byte count times 8.
        int bitCount = hashBytes.Length * 8;

        // There is one group per 5 bits, plus one extra: a 2-byte name has 16 bits and gets 16 / 5
        // + 1 = 4 groups. When bitCount is a multiple of 5, the last group is never written and
        // stays 0; for example, 5 bytes give 40 bits and 9 groups.
        byte[] results = new byte[bitCount / 5 + 1];

        for (int i = 0; i < bitCount; i++)
        {
            // Bit i is read most-significant first from byte i / 8 and placed at position 4 - i %
            // 5 of group i / 5. With 16 bits, groups 0 to 2 fill completely, and group 3 receives
            // only bit 15 in its top position, leaving its lower four bits zero.
            results[i / 5] |= (byte)(((hashBytes[i / 8] >> (7 - i % 8) & 1) << (4 - i % 5)));
        }

        char[] ary = new char[results.Length];


        for (int i = 0; i < results.Length; i++)
        {
            // Each group value lies between 0 and 31 and indexes alphatable; the output has one
            // character per group.
            ary[i] = alphatable[results[i]]; 
        }

        return new string(ary);
    }

    /// <summary>
    /// Writes the downloaded bytes only when the version recorded in PlayerPrefs for resourcePath
    /// differs from version, or when the converted file is missing.
    /// </summary>
    public static void WriteCacheInStorage(UnityEngine.WWW obj, string resourcePath , int version)
    {
        //リソース名をBASE32文字に変換
        string name = ConversionFileName(resourcePath);

        //保存パスをつくる
        string path = Application.persistentDataPath + ASSET_SAVE_PATH + name;

        // PlayerPrefs.GetInt returns 0 for a key that was never set, so a first download with
        // version 0 is written only because the file does not exist yet. For example, recorded 3
        // and passed 4 causes a rewrite; recorded 4, passed 4 and the file present means nothing
        // is done.
        if (UnityEngine.PlayerPrefs.GetInt(resourcePath) != version || !File.Exists(path))
        {
            //バージョンが違うかファイルがない場合は保存する
            //ディレクトリを作る
            string dir = Path.GetDirectoryName(path);
            // Creates any missing folders along the target path before writing.
            if (!Directory.Exists(dir))
            {
                DirectoryInfo di = System.IO.Directory.CreateDirectory(dir);
            }

            try
            {
                // The version is recorded only after WriteAllBytes succeeds. A failed write leaves
                // the old number in place, so the next call tries again.
                File.WriteAllBytes(path, obj.bytes);
                UnityEngine.PlayerPrefs.SetInt(resourcePath, version);
            }
            catch (Exception)
            {
                // Any exception from the write or the version update is caught here and never
                // reaches the caller.
                if (GameSystemBase.EnableDebugLog)
                {
                }
            }
        }

    }

    public static UnityEngine.WWW ReadCacheInStorage(string resourcePath)
    {
        //保存パスをつくる
        string path = "file:///" + Application.persistentDataPath + ASSET_SAVE_PATH + resourcePath;

        return new UnityEngine.WWW(path);
    }
		
	/// <summary>
	/// PvP部屋立て
	/// </summary>
	/// <param name="dst"></param>
	/// <param name="map_no"></param>
	/// <param name="maximum_jon"></param>
	/// <param name="timeLimit_sec"></param>
	/// <param name="waitTime_sec"></param>
	/// <param name="password"></param>
	/// <returns></returns>
	public static Coroutine PvpMakeRoomStart( Action<ServerApiResult> dst, int map_no, int maximum_jon,int timeLimit_sec , int waitTime_sec, string comment, string password, FieldVsRule rule, int rule_option, int id, int limit_lv_min, int limit_lv_max, bool inspection_ok, PvRuleElement.TeamType teamType, bool countMode, int limit_rein_min, int limit_rein_max, string roomName  )
	{
		// Player-made room: the mode argument is 0, followed by id, the level limits,
		// inspection_ok, team type, count mode, the reincarnation limits and the room name. The
		// last two arguments are always false and 0.
		return NetManager.inst.ExchangePacket<PvpMakeRoomResponsePacket> ((obj) =>
		{
			dst(obj.result);
		}, new PvpMakeRoomRequest (map_no, maximum_jon, timeLimit_sec, waitTime_sec, comment, password, rule, rule_option, 0, id, limit_lv_min, limit_lv_max, inspection_ok, teamType, countMode, limit_rein_min, limit_rein_max, roomName, false, 0));
	}

    public static Coroutine OfficialPvpMakeRoomStart(Action<ServerApiResult> dst, int map_no, int maximum_jon, int timeLimit_sec, int waitTime_sec, string comment, string password, FieldVsRule rule, int rule_option, int tournament_no, int limit_lv_min, int limit_lv_max)
    {
        return NetManager.inst.ExchangePacket<PvpMakeRoomResponsePacket>((obj) =>
        {
            // Official room: mode is PvpRoomMode.Official and tournament_no takes the id position.
            // inspection_ok is true, team type 0, count mode false, the reincarnation limits 0 and
            // -1, and the room name empty.
            dst(obj.result);
        }, new PvpMakeRoomRequest(map_no, maximum_jon, timeLimit_sec, waitTime_sec, comment, password, rule, rule_option, PvpRoomMode.Official, tournament_no, limit_lv_min, limit_lv_max, true, 0, false, 0, -1, string.Empty, false, 0));
    }

	/// <summary>
	/// PvP部屋リスト取得
	/// </summary>
	/// <param name="dst"></param>
	/// <returns></returns>
	public static Coroutine PvpListRoomStart( Action<long, PvpRoomInfo[]> dst, int serch_organize_type, PvRuleElement.TeamType search_teamType, bool is_count_mode )
	{
		// Sends a non-inspection listing with mode 0 plus the caller's organize type, team type
		// and count mode. dst gets reserve_map_uid together with the room array.
		return NetManager.inst.ExchangePacket<PvpListRoomResponsePacket> ((obj) =>
		{
			dst(obj.reserve_map_uid, obj.infoS);
		}, new PvpListRequest(false, serch_organize_type, 0, search_teamType, is_count_mode));
	}

	/// <summary>
	/// PvP部屋リスト取得
	/// </summary>
	/// <param name="dst"></param>
	/// <returns></returns>
	public static Coroutine PvpListRoomStart( Action<long, PvpRoomInfo[]> dst )
	{
		//上限なしで取ってくる
		return NetManager.inst.ExchangePacket<PvpListRoomResponsePacket> ((obj) =>
		{
			// Uses organize type 0, mode 0, TeamType.Num and count mode off as its unfiltered
			// settings.
			dst(obj.reserve_map_uid, obj.infoS);
		}, new PvpListRequest(false, 0, 0, PvRuleElement.TeamType.Num, false));
	}

	/// <summary>
	/// [公式]PvP部屋リスト取得
	/// </summary>
	/// <param name="dst"></param>
	/// <returns></returns>
	public static Coroutine OfficialPvpListRoomStart( Action<long, PvpRoomInfo[]> dst, int serch_organize_type, int touNo )
    {
        // Official-mode listing for tournament touNo, with the inspection flag off.
        return NetManager.inst.ExchangePacket<PvpListRoomResponsePacket>((obj) =>
        {
            dst(obj.reserve_map_uid, obj.infoS);
        }, new PvpListRequest(false, serch_organize_type, PvpRoomMode.Official, touNo));
    }

	/// <summary>
    /// [公式]PvP部屋リスト取得
    /// </summary>
    /// <param name="dst"></param>
    /// <returns></returns>
    public static Coroutine OfficialPvpListRoomStart(Action<long, PvpRoomInfo[]> dst, bool is_inspection, int serch_organize_type, int touNo)
    {
        // Same official listing as above, with the inspection flag supplied by the caller.
        return NetManager.inst.ExchangePacket<PvpListRoomResponsePacket>((obj) =>
        {
            dst(obj.reserve_map_uid, obj.infoS);
        }, new PvpListRequest(is_inspection, serch_organize_type, PvpRoomMode.Official, touNo));
    }

    /// <summary>
    /// PvP部屋詳細を取得
    /// </summary>
    /// <returns>The room detail start.</returns>
    /// <param name="dst">Destination.</param>
    /// <param name="room_uid">Room uid.</param>
    public static Coroutine PvpGetRoomDetailStart( Action<PvpRoomDetailInfo?> dst, long room_uid ){
		// dst receives the nullable room info exactly as the response holds it.
		return NetManager.inst.ExchangePacket<PvpRoomDetailResponsePacket> ((obj) =>
		{
			dst( obj.info );
		}, new PvpRoomDetailRequest (room_uid));
	}

    /// <summary>
    /// PvP部屋詳細を取得（部屋指定なし）
    /// </summary>
    /// <returns>The room detail start.</returns>
    /// <param name="dst">Destination.</param>
    public static Coroutine PvpGetRoomDetailStart( Action<PvpRoomDetailInfo?> dst ){
		// Room uid 0L names no specific room.
		return NetManager.inst.ExchangePacket<PvpRoomDetailResponsePacket> ((obj) =>
		{
			dst( obj.info );
		}, new PvpRoomDetailRequest (0L));
	}

	/// <summary>
	/// PvP入場予約
	/// </summary>
	/// <returns>The room start.</returns>
	/// <param name="dst">Destination.</param>
	/// <param name="room_uid">Room uid.</param>
	public static Coroutine PvpReserveStart( Action<ServerApiResult> dst, long room_uid )
	{
		// Only the result reaches dst.
		return NetManager.inst.ExchangePacket<PvpReserveResponsePacket> ((obj) =>
		{
			dst( obj.result );
		}, new PvpReserveRequest (room_uid));
	}

	/// <summary>
    /// PvP入場予約
    /// </summary>
    /// <returns>The room start.</returns>
    /// <param name="dst">Destination.</param>
    /// <param name="room_uid">Room uid.</param>
    public static Coroutine PvpReserveStart(Action<PvpReserveResponsePacket> dst, long room_uid)
    {
        // Differs from the overload above only in handing dst the whole response packet instead of
        // its result.
        return NetManager.inst.ExchangePacket<PvpReserveResponsePacket>((obj) =>
        {
            dst(obj);
        }, new PvpReserveRequest(room_uid));
    }

}
