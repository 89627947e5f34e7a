/*
 * Wraps server requests as static helpers: each builds a request packet, hands it with a callback
 * to NetManager.inst.ExchangePacket and returns the resulting Coroutine, so a caller can yield on
 * it. Most wrappers either pass the whole response packet on or reduce it to its result code. A
 * few iterator methods chain several requests, such as summing item counts across inventory and
 * garage, or dumping every rune box entry in turn. The rest drive UI and scene state. Logout and
 * dungeon-exit confirmations hide UIManager.MainUIVisible around a yes/no dialog, text is clipped
 * by text elements, and camera bloom is switched from the scene's render settings.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityStandardAssets.ImageEffects;
using System.Globalization;

public partial class CommonApi : CommonUtil
{
    /// <summary>
    /// Reports only the result code; the response packet's other fields are dropped.
    /// </summary>
    public static Coroutine FinishMyRoomLayoutChange(System.Action<ServerApiResult> dst)
    {
        return NetManager.inst.ExchangePacket<MyRoomFinishLayoutChangeResponsePacket>( obj => {
            dst(obj.Result);
        }, new MyRoomFinishLayoutChangeRequestPacket() );
    }

    /// <summary>
    /// Hands the whole garage response packet to the caller, unlike the result-only wrappers around
    /// it.
    /// </summary>
    public static Coroutine GetMyRoomGarage( Action<MyRoomGetHouseGarageResponsePacket> dst )
    {
        return NetManager.inst.ExchangePacket<MyRoomGetHouseGarageResponsePacket>(
            packet => {
				dst( packet );
			},
			new MyRoomGetHouseGarageRequestPacket() );
    }

    /// <summary>
    /// Sends product_id and item_count as given; no range check is made here, so a zero or negative
    /// count goes out unchanged.
    /// </summary>
    public static Coroutine PurchaseMyRoomItem( Action<MyRoomPurchaseFurniureResponsePacket> dst, Int32 product_id, Int32 item_count )
    {
		return NetManager.inst.ExchangePacket<MyRoomPurchaseFurniureResponsePacket>( packet => {
				dst( packet );
			},
			new MyRoomPurchaseFurniureRequestPacket( product_id, item_count ) );
    }

    /// <summary>
    /// Sells by item_unique_no, the number of one owned item, not by product id.
    /// </summary>
    public static Coroutine SellMyRoomItem(Action<MyRoomSellFurniureResponsePacket> dst, Int64 item_unique_no)
    {
		return NetManager.inst.ExchangePacket<MyRoomSellFurniureResponsePacket>(packet =>
			{
				dst(packet);
			},
			new MyRoomSellFurniureRequestPacket(item_unique_no));
    }

    /// <summary>
    /// open_flg is sent straight through and only the result code comes back, so a caller needing
    /// the new state must keep open_flg itself.
    /// </summary>
    public static Coroutine ChangeMyRoomFriendOpen( Action<ServerApiResult> dst, bool open_flg)
    {
        return NetManager.inst.ExchangePacket<MyRoomChangeOpenStatusResponsePacket>(obj =>
        {
            dst(obj.Result);
        },
            new MyRoomChangeOpenStatusRequestPacket(open_flg));
    }

    /// <summary>
    /// The answer for character_no's room is carried only in the result code.
    /// </summary>
    public static Coroutine CheckMyRoomEnter(Action<ServerApiResult> dst, Int32 character_no)
    {
        return NetManager.inst.ExchangePacket<MyRoomCheckEnterResponsePacket>(obj =>
        {
            dst(obj.Result);
        },
            new MyRoomCheckEnterRequestPacket(character_no));
    }

    /// <summary>
    /// Passes the result and the Infos array together; this wrapper does not test Infos for null,
    /// so the caller should check the result first.
    /// </summary>
    public static Coroutine GetMyRoomFriendInfo(Action<ServerApiResult, MyRoomFriendInfo[]> dst)
    {
        return NetManager.inst.ExchangePacket<MyRoomGetFriendResponsePacket>(obj =>
        {
            dst(obj.Result, obj.Infos);
        },
            new MyRoomGetFriendRequestPacket());
    }

    /// <summary>
    /// Same callback shape as GetMyRoomFriendInfo but sends the enable-rooms request.
    /// </summary>
    public static Coroutine GetMyRoomEnableRooms(Action<ServerApiResult, MyRoomFriendInfo[]> dst)
    {
        return NetManager.inst.ExchangePacket<MyRoomGetEnableRoomsResponsePacket>(obj =>
        {
            dst(obj.Result, obj.Infos);
        },
            new MyRoomGetEnableRoomsRequestPacket());
    }

    /// <summary>
    /// Single-friend form; AddMyRoomFriends sends many character numbers in one request.
    /// </summary>
    public static Coroutine AddMyRoomFriend(Action<ServerApiResult> dst, Int32 friend_character_no)
    {
        return NetManager.inst.ExchangePacket<MyRoomAddFriendResponsePacket>(obj =>
        {
            dst(obj.Result);
        },
            new MyRoomAddFriendRequestPacket(friend_character_no));
    }

    public static Coroutine RemoveMyRoomFriend(Action<ServerApiResult> dst, Int32 friend_character_no)
    {
        return NetManager.inst.ExchangePacket<MyRoomRemoveFriendResponsePacket>(obj =>
        {
            dst(obj.Result);
        },
            new MyRoomRemoveFriendRequestPacket(friend_character_no));
    }

    /// <summary>
    /// params lets callers pass numbers one by one or as an array; the array, possibly empty, goes
    /// out in one request and one result code covers the whole batch.
    /// </summary>
    public static Coroutine AddMyRoomFriends(Action<ServerApiResult> dst, params Int32[] friend_character_nos)
    {
        return NetManager.inst.ExchangePacket<MyRoomAddFriendsResponsePacket>(obj =>
        {
            dst(obj.Result);
        },
            new MyRoomAddFriendsRequestPacket(friend_character_nos));
    }

    /// <summary>
    /// Batch counterpart of RemoveMyRoomFriend, with one result code for all the numbers sent.
    /// </summary>
    public static Coroutine RemoveMyRoomFriends(Action<ServerApiResult> dst, params Int32[] friend_character_nos)
    {
        return NetManager.inst.ExchangePacket<MyRoomRemoveFriendsResponsePacket>(obj =>
        {
            dst(obj.Result);
        },
            new MyRoomRemoveFriendsRequestPacket(friend_character_nos));
    }

    /// <summary>
    /// Sends the capacity-registration request with person as its only value and returns just the
    /// result code.
    /// </summary>
    public static Coroutine ChangeMyRoomProfileOpen(Action<ServerApiResult> dst, Int32 person)
    {
        return NetManager.inst.ExchangePacket<MyRoomRegistCapacityResponsePacket>(obj =>
        {
            dst(obj.Result);
        },
                new MyRoomRegistCapacityRequestPacket(person));
    }

    /// <summary>
    /// Passes dst itself as the callback, so the caller receives the full response packet with no
    /// wrapping lambda.
    /// </summary>
    public static Coroutine GetMyRoomCreateInfo(Action<MyRoomGetCreateInfoResponsePacket> dst)
    {
        return NetManager.inst.ExchangePacket<MyRoomGetCreateInfoResponsePacket>(dst,
                new MyRoomGetCreateInfoRequestPacket());
    }

    /// <summary>
    /// Like GetMyRoomCreateInfo, dst is handed on directly.
    /// </summary>
    public static Coroutine GetMyRoomDeliveryInfo(Action<MyRoomGetDeliveryInfoResponsePacket> dst)
    {
        return NetManager.inst.ExchangePacket<MyRoomGetDeliveryInfoResponsePacket>(dst,
                new MyRoomGetDeliveryInfoRequestPacket());
    }

    /// <summary>
    /// Sends recipe_id with the array of delivered items; only the result code is forwarded and any
    /// other response fields are dropped.
    /// </summary>
    public static Coroutine MyRoomDeliveryItem( Action<ServerApiResult> dst, int recipe_id, MyRoomDeliveryItemInfo[] delivery_items )
    {
        return NetManager.inst.ExchangePacket<MyRoomDeliveryItemResponsePacket>( obj => {
				dst(obj.Result);
			},
			new MyRoomDeliveryItemRequestPacket( recipe_id, delivery_items ) );
    }

    /// <summary>
    /// Starts recipe_id in slot_id; AcceptMyRoomRecipe later names the same slot_id to collect the
    /// output.
    /// </summary>
    public static Coroutine CreateStartMyRoomRecipe( Action<ServerApiResult> dst, int recipe_id, int  slot_id )
    {
        return NetManager.inst.ExchangePacket<MyRoomStartCreateResponsePacket>( obj => {
				dst(obj.Result);
			},
			new MyRoomStartCreateRequestPacket( recipe_id, slot_id ) );
    }

    public static Coroutine AcceptMyRoomRecipe( Action<ServerApiResult> dst, int  slot_id )
    {
        return NetManager.inst.ExchangePacket<MyRoomReceiveCreateItemResponsePacket>( obj => {
				dst(obj.Result);
			},
			new MyRoomReceiveCreateItemRequestpacket( slot_id ) );
    }

    //個数制アイテムのスタッツを所持しているものでまとめて合計値で用意する
    public static Coroutine GetItemStacksStart(Action<CompactDictionary<Int32, Int32>> dst, Boolean exclude_lock_item)
    {
        // Starts the totalling task with StartCoroutine and returns its Coroutine;
        // exclude_lock_item chooses whether locked stacks count.
        return StartCoroutine(GetItemStacksTask(dst, exclude_lock_item));
    }
    /// <summary>
    /// Overload that always excludes locked items.
    /// </summary>
    public static Coroutine GetItemStacksStart(Action<CompactDictionary<Int32, Int32>> dst )
    {
        return StartCoroutine(GetItemStacksTask(dst, true));
    }
	/// <summary>
	/// Builds a map from item number to total count over the inventory, then the garage, and only
	/// then calls dst. For example, unlocked stacks of 5 and 3 of item 100 in the bag plus 2 in the
	/// garage give result[100] = 10; a locked stack is skipped when exclude_lock_item is true.
	/// </summary>
	public static IEnumerator GetItemStacksTask(Action<CompactDictionary<Int32, Int32>> dst, bool exclude_lock_item)
    {
        var result = new CompactDictionary<Int32, Int32>();
		// Yielding here makes the garage request wait until the inventory request has finished, so
		// both passes add into the same dictionary in order.
		yield return GetInventoryItemListStart( obj => {
            foreach( InventoryListResponsePacket.Bag b in obj.inBag ) {
                // Both conditions must hold to skip; with exclude_lock_item false, locked stacks
                // are counted too.
                if( b.locked &&  exclude_lock_item ) {
                    continue;
                }
                Int32 total = 0;
                // On a miss TryGetValue sets total to 0, so the first stack of an item starts the
                // total at its own count.
                result.TryGetValue(b.itemNo, out total );
                total += b.itemCount;
                result[b.itemNo] = total;
			}
		} );

		// Applies the same lock rule and adds into the same result; in_capacity is not used.
		yield return ListupGarageStart( (in_bags, in_capacity) => {
			foreach( InventoryListResponsePacket.Bag b in in_bags ) {
				if( b.locked && exclude_lock_item ) {
					continue;
				}
				Int32 total = 0;
				result.TryGetValue(b.itemNo, out total );
				total += b.itemCount;
				result[b.itemNo] = total;
			}
		});

		// dst runs once, after both requests were yielded; an empty bag and garage give an empty
		// dictionary.
		dst( result );
	}

	/// <summary>
	/// runeboxだけだが、個数の足りない回収不可部位がありエラーになるケースあり
	/// </summary>
	public static IEnumerator AllDumpInSubbagItem( )
    {
		// Stays null unless the listing callback assigns it, which the guard below covers.
		InventoryListResponsePacket.Bag[] bag = null;
        yield return ListupSubBagStart((in_bags, in_capacity) => {
			bag = in_bags;
		}, InventoryType.Runebox );

		// A null or empty rune box means no dump request is sent.
		if( bag != null && bag.Length > 0 ) {
			InventoryItemDumpResponsePacket.Result result = InventoryItemDumpResponsePacket.Result.Success;
			
			// Dumps entries one at a time, each request yielded before the next, always passing
			// the entry's full itemCount from the Runebox inventory.
			for( int i = 0; i < bag.Length; ++ i ) {
				// result is overwritten by each response, and the loop moves on to the next entry
				// whatever the result.
				yield return InventoryItemDump( res => { result = res; }, bag[i].itemUniqueNo, bag[i].itemCount, InventoryType.Runebox );
				switch( result ) {
					case InventoryItemDumpResponsePacket.Result.Success:
					case InventoryItemDumpResponsePacket.Result.Error:
					case InventoryItemDumpResponsePacket.Result.TutorialError:
					case InventoryItemDumpResponsePacket.Result.BagFull:
						break;
				}
			}
		}
	}

    /// <summary>
    /// reinItemCount defaults to 0 when omitted and is sent as an Int16.
    /// </summary>
    public static Coroutine ReincarnationExecStart(Action<ReinCarnationExecResponsePacket> dst, Int16 reinItemCount = 0)
    {
        return NetManager.inst.ExchangePacket<ReinCarnationExecResponsePacket>(obj =>
        {
            dst(obj);
        },
            new ReinCarnationExecRequestPacket(reinItemCount));
    }

    /// <summary>
    /// Takes no arguments and hands the full history packet to the caller.
    /// </summary>
    public static Coroutine ReincarnationHistoryStart(Action<ReinCarnationHistoryResponsePacket> dst)
    {
        return NetManager.inst.ExchangePacket<ReinCarnationHistoryResponsePacket>(obj =>
        {
            dst(obj);
        },
            new ReinCarnationHistoryRequestPacket());
    }

    //覚醒後スキルの付け替え
    public static Coroutine ReincarnationBonusSkillChangeStart(Action<ReinCarnationChangeBonusSkillResponsePacket> dst, Int64 itemUID, Int32 srcBonusSkillItemNo, Int32 changeBonusSkillItemNo)
    {
        // Names the item by itemUID, the bonus skill item number to replace and the one to put in
        // its place.
        return NetManager.inst.ExchangePacket<ReinCarnationChangeBonusSkillResponsePacket>(obj =>
        {
            dst(obj);
        },
            new ReinCarnationChangeBonusSkillRequestPacket(itemUID, srcBonusSkillItemNo, changeBonusSkillItemNo));
    }

    //学習開始
    public static Coroutine ReincarnationBonusSkillLearningStart(Action<ReinCarnationLearningBonusSkillResponsePacket> dst)
    {
        return NetManager.inst.ExchangePacket<ReinCarnationLearningBonusSkillResponsePacket>(obj =>
        {
            dst(obj);
        },
            new ReinCarnationLearningBonusSkillRequestPacket());
    }

    //付け替え可能チェック
    public static Coroutine ReincarnationBonusSkillChangeCheckStart(Action<ReinCarnationChangeCheckBonusSkillResponsePacket> dst)
    {
        // Takes no arguments; the caller reads the check outcome from the returned packet.
        return NetManager.inst.ExchangePacket<ReinCarnationChangeCheckBonusSkillResponsePacket>(obj =>
        {
            dst(obj);
        },
            new ReinCarnationChangeCheckBonusSkillRequestPacket());
    }

    /// <summary>
    // 戦国ランキング情報取得
    /// </summary>
    public static Coroutine WvWGetRankInfo(Action<WvWGetRankInfoResponsePacket> dst)
    {
        // dst is passed directly as the callback.
        return NetManager.inst.ExchangePacket<WvWGetRankInfoResponsePacket>(dst,
            new WvWGetRankInfoRequestPacket());
    }

    /// <summary>
    // 戦国ランキング登録
    /// </summary>
    public static Coroutine WvWRegisterRank(Action<ServerApiResult> dst, int rank_id)
    {
        // Registers rank_id and reduces the reply to its result code.
        return NetManager.inst.ExchangePacket<WvWRegisterRankResponsePacket>(response =>
        {
            dst(response.Result);
        }, new WvWRegisterRankRequestPacket(rank_id));
    }

    //戦国InAでのWorldMove
    public static Coroutine WvWMoveStart(Action<WvWMoveResponsePacket> dst, int wvw_move_id)
    {
        // wvw_move_id is sent as is and the caller receives the full move response.
        return NetManager.inst.ExchangePacket<WvWMoveResponsePacket>(dst,
            new WvWMoveRequestPacket(wvw_move_id));
    }

    //ResourceExchange
    public static Coroutine ItemExchangeStart(Action<ItemExchangeExecResponsePacket> dst, int item_exchagne_id)
    {
        // item_exchagne_id is sent unchanged in a single request.
        return NetManager.inst.ExchangePacket<ItemExchangeExecResponsePacket>(dst,
            new ItemExchangeExecRequestPacket(item_exchagne_id));
    }

	//元素封入
    public static Coroutine ElementCaseInStart(Action<ServerApiResult> dst, Int64 item_uid, Int32 amount, InventoryType src_inventory )
    {
		// Sends amount of item item_uid taken from src_inventory; only the response's lower-case
		// result field is forwarded.
		return NetManager.inst.ExchangePacket<ElementCaseInResponse>( obj => {
				dst( obj.result );
			},
			new ElementCaseInRequest(item_uid, amount, src_inventory ) );
	}

	//元素封印アウト
    public static Coroutine ElementCaseOutStart(Action<ServerApiResult> dst, Int64 item_uid, Int32 amount, InventoryType dst_inventory )
    {
		// Mirror of ElementCaseInStart; dst_inventory here names the inventory receiving the
		// items, not the callback.
		return NetManager.inst.ExchangePacket<ElementCaseOutResponse>( obj => {
				dst( obj.result );
			},
			new ElementCaseOutRequest(item_uid, amount, dst_inventory ) );
    }

	//元素封印リストアップ
    public static Coroutine ListupElementCaseStart(Action<InventoryListResponsePacket.Bag[], Int32> dst)
    {
		// Uses the same (bags, capacity) callback shape as ListupGarageStart and
		// ListupSubBagStart, so handlers written for one fit the others.
		return NetManager.inst.ExchangePacket<ElementCaseListResponse>( obj => {
				dst(obj.dataS, obj.capacity);
			},
			new ElementCaseListRequest() );
    }

    public static Coroutine ElementCaseGetAddStatusStart(Action<ElementCaseGetAddStatusResponse> dst)
    {
        return NetManager.inst.ExchangePacket<ElementCaseGetAddStatusResponse>(obj =>
            {
                dst(obj);
            }, new ElementCaseGetAddStatusRequest());
    }


    //個人回収ポイント状態取得
    public static Coroutine RecyclePointGetPoint(Action<Recycle.RecycleGetInfoResponsePacket> dst)
    {
        // Returns the player's recycle point state as the full packet.
        return NetManager.inst.ExchangePacket<Recycle.RecycleGetInfoResponsePacket>(obj =>
        {
            dst(obj);
        },
            new Recycle.RecycleGetInfoRequestPacket());
    }

    //回収ポイントへの変換要求
    public static Coroutine RecyclePointConvertPoint(Action<Recycle.RecycleExchageItemForPointResponsePacket> dst, Recycle.ExchangeItemInfo[] changeItems)
    {
        // All items to convert go out in one array and one response covers the batch.
        return NetManager.inst.ExchangePacket<Recycle.RecycleExchageItemForPointResponsePacket>(obj =>
        {
            dst(obj);
        },
            new Recycle.RecycleExchageItemForPointRequestPacket(changeItems));
    }

    //回収ポイントからのアイテム交換要求
    public static Coroutine RecyclePointTradeItem(Action<Recycle.RecycleExchagePointForItemResponsePacket> dst, Int32 shopItemID, Byte tradeCount)
    {
        // tradeCount is a Byte, so it holds 0 to 255; an int must be cast explicitly to pass it,
        // and an unchecked cast wraps larger values.
        return NetManager.inst.ExchangePacket<Recycle.RecycleExchagePointForItemResponsePacket>(obj =>
        {
            dst(obj);
        },
            new Recycle.RecycleExchagePointForItemRequestPacket(shopItemID, tradeCount));
    }

    //預かり更新処理(預かり)
    public static Coroutine BankDepositStart(Action<BankDepositResponse> dst, int depositMoney)
    {
        // No sign or range check is made here; depositMoney goes out as given and the full
        // response comes back.
        return NetManager.inst.ExchangePacket<BankDepositResponse>(obj =>
        {
            dst(obj);
        },
            new BankDepositRequest(depositMoney));
    }

    public static Coroutine BankWithdrawStart(Action<BankWithdrawResponse> dst, int withdrawMoney)
    {
        // Counterpart of BankDepositStart with the same unchecked amount handling.
        return NetManager.inst.ExchangePacket<BankWithdrawResponse>(obj =>
        {
            dst(obj);
        },
            new BankWithdrawRequest(withdrawMoney));
    }

    //預かり状態取得
    public static Coroutine BankGetStatusStart(Action<BankStatusResponse> dst)
    {
        // Takes no arguments and returns the whole status packet.
        return NetManager.inst.ExchangePacket<BankStatusResponse>(obj =>
        {
            dst(obj);
        },
            new BankStatusRequest());
    }

    //PartyBonus情報の取得
    public static Coroutine PartyGetBonusInfoStart(Action<PartyGetBonusInfoResponse> dst)
    {
        // Returns the party bonus packet unchanged.
        return NetManager.inst.ExchangePacket<PartyGetBonusInfoResponse>(obj =>
        {
            dst(obj);
        },
            new PartyGetBonusInfoRequest());
    }

    //救済設定/解除
    public static Coroutine ReliefSetting(Action<ReliefSetingsResponsePacket> dst, long roomUid, bool relief)
    {
        //データ登録
        return NetManager.inst.ExchangePacket<ReliefSetingsResponsePacket>(obj =>
        {
            // relief selects setting or clearing for roomUid; the caller gets the whole response.
            dst(obj);
        },
            new ReliefSetingsRequestPacket(roomUid, relief));
    }

    //救済申請一覧
    public static Coroutine ReliefList(Action<ReliefListResponsePacket> dst)
    {
        // Takes no arguments; the list arrives inside the full packet.
        return NetManager.inst.ExchangePacket<ReliefListResponsePacket>(obj =>
        {
            dst(obj);
        },
            new ReliefListRequestPacket());
    }
    #region UIExec

    /// <summary>
    /// The dialog body depends on the current world: WvW servers get one string, others two strings
    /// joined by a newline.
    /// </summary>
    public static YesNoExec CreateLogoutDialog(System.Action<bool> dst ) {
		string end_message;
		if( GameConstants.IsWvWServer(ServerInfo.currentServerInfo.worldNo) ) {
			end_message = StringTable.GetStringTable( 4130 );
		} else {
			end_message = StringTable.GetStringTable( 1082 ) // 現在の冒険を終了し
						+ "\n"
						+ StringTable.GetStringTable( 1083 ); // セーブポイントに戻りますか
		}
        
		// dst runs first with the answer; logout starts only on yes, after the caller's callback
		// has returned.
		return YesNoExec.Create(new Action<Boolean>((result) => {
			dst(result);
			if( result ) {
				NetManager.inst.LogoutStart();
			}
		}),
            StringTable.GetStringTable( 1081 ), // 終了確認
			end_message);
    }
    #endregion

    /// <summary>
    /// 文字数によるテキスト成形
    /// </summary>
    public static string StringLengthCheck(string in_text , int textMax)
    {
        string outText = in_text;
        // Null input yields an empty string rather than null.
        if (outText == null)
            return string.Empty;

        // Counts text elements rather than chars, so a surrogate pair or a letter with combining
        // marks counts as one and is never split. With textMax 3, a five-element string keeps its
        // first three elements, while a two-element string is returned unchanged.
        StringInfo info = new StringInfo(outText);
        if (info.LengthInTextElements > textMax)
        {
            outText = info.SubstringByTextElements(0, textMax);
        }
        return outText;
    }

    public static IEnumerator DebugInputTask( System.Action<string> text ) {
		// Creates the input window under the UI root, hands it the text callback and moves it to z
		// -30 while keeping x and y.
		InputMessageExec ui = CommonApi.CreateUi( "UI Root (2D)", "ui/ChatWindow/InputMessage" ).GetComponent<InputMessageExec>();
        ui.inputText = text;
        var pos = ui.transform.localPosition;
        ui.transform.localPosition = new Vector3( pos.x, pos.y, -30f );
        // A destroyed Unity object tests false, so this yields each frame until the window is
        // gone, and a caller yielding this task waits for the window to close.
        while( ui )
            yield return null;
    }

    public static T GetOrAddComponent<T>(GameObject game_object) where T : Component
    {
        // Reuses an existing component of type T and adds one only when none is found, so repeated
        // calls never stack duplicates.
        T component = game_object.GetComponent<T>();
        if (component == null)
        {
            component = game_object.AddComponent<T>();
        }
        return component;
    }

    public static void LogoutTask() {
        // The main UI is hidden before asking; a yes leaves it hidden because CreateLogoutDialog
        // then starts logout, while a no restores it.
        UIManager.MainUIVisible = false;
        CreateLogoutDialog(
            result => {
                if (false == result ) {
                    UIManager.MainUIVisible = true;
                }
            }
        );   
    }

    public static void ExitRoomStart() {
        StartCoroutine( ExitRoomTask() );
    }

    public static IEnumerator ExitRoomTask() {
        // Stays empty when the field is not found or is neither a random dungeon nor a non-rule
        // map, so the dialog then gets an empty message.
        string message_text = string.Empty;
        var field = GlobalResources.GLOBAL_RESOURCES.fieldData.find(NetManager.inst.channelFieldNo);
        if (field != null) {
            var special_flag = field.is_non_rule_map;
            // A random dungeon takes priority over the non-rule flag when both are set.
            if (field.is_random_dungeon)
            {
                message_text = StringTable.GetStringTable( 38 ); // 現在の冒険は途中で終了すると
            } else if (special_flag) {
                message_text = StringTable.GetStringTable( 39 ); // 現在の冒険は途中で終了すると
            }
        }

        // The main UI is hidden while the dialog is up and shown again at the end whatever the
        // answer.
        UIManager.MainUIVisible = false;

        bool result_flag = false;
        // Yielding waits for the answer; result_flag stays false unless the callback sets it.
        yield return GuildManager.CreateYesNoWindowTask(
            flag => { result_flag = flag; },
            StringTable.GetStringTable( 37 ), // このダンジョンから退出しますか？
            message_text
        );

        if( result_flag ) {

            // PvP fields go through MapchangeRandomPos to the PvP reception field with
            // PV_RETURN_CENTER_POS; other fields go back by entrance.
            if( field != null && field.field_rule == FieldVsRule.PvP ) {
                MapchangeRandomPos(FieldSpecialInfo.SystemFieldPvpReception.fieldId, PvController.PV_RETURN_CENTER_POS );
            } else {
                byte entrance = field != null && field.field_rule == FieldVsRule.PvP ? GameConstants.GetPvPEntranceNo() : GameConstants.GetDungeonEntranceNo();
                // Entrance data is looked up by the last entered field and the entrance number; on
                // a match the map change carries that entrance's position and angle.
                var en = GlobalResources.GLOBAL_RESOURCES.fieldEntranceData.find( NetManager.inst.LastEnteredFieldNo, entrance );
                
                if( en != null ) {
                    GameCommandApi.RequestCommand("mapchange", en.field_no, en.position_x, en.position_y, en.position_z, en.angle );
                } else {
                    // Without entrance data only the field number is sent with the map change
                    // command.
                    GameCommandApi.RequestCommand("mapchange", NetManager.inst.LastEnteredFieldNo );
                }
            }

            // The exit button is removed only after a map change was requested; on no it stays.
            UIManager.DestroyExitButton();
        }
        UIManager.MainUIVisible = true;
    }

    public static void SetBloom(bool flag)
    {
        // Enabling needs a SceneRenderSettings object with bloomNotUsed false; otherwise nothing
        // changes, not even HDR. The existing bloom component is reused, and on each enabling call
        // its shader is loaded from Resources and threshold and intensity are copied from the
        // settings.
        GameObject cameraObject = Camera.main.gameObject;
        BloomOptimized blmOptimized = cameraObject.GetComponent<BloomOptimized>();
        if (flag)
        {
            var render_settings = FindObjectOfType<SceneRenderSettings>();
            if (render_settings != null && render_settings.bloomNotUsed == false)
            {
                Camera.main.hdr = true;
                if (blmOptimized == null)
                {
                    blmOptimized = cameraObject.AddComponent<BloomOptimized>();
                }
                // The as-cast gives null if the resource is missing or is not a Shader.
                blmOptimized.fastBloomShader = UnityEngine.Resources.Load("Shaders/ImageEffect/MobileBloom") as Shader;
                blmOptimized.threshold = render_settings.bloomThreshold;
                blmOptimized.intensity = render_settings.bloomIntensity;
            }
        }
        else
        {
            // Disabling always clears HDR and destroys the bloom component only if one exists.
            Camera.main.hdr = false;
            if (blmOptimized != null)
            {
                Destroy(blmOptimized);
                blmOptimized = null;
            }
        }
    }




    public static Coroutine DefenseMakeRoomStart(Action<ServerApiResult, MapApiResult> dst, Int32 map_no, Int32 maximum_jon, Int32 timeLimit_sec, Int32 waitTime_sec,
        String comment, String password, Int32 mission_no, Int32 limit_lv_min, Int32 limit_lv_max, Int32 limit_rein_min, Int32 limit_rein_max)
    {
        // Fills a PvP room request in Defense mode from the caller's values; every other argument
        // is a fixed constant, and comment and password are sent as given.
        var param = new PvpMakeRoomRequest(
            map_no, 
            maximum_jon, 
            timeLimit_sec, 
            waitTime_sec, 
            comment,
            password, 
            FieldVsRule.Defense,
            0, 
            PvpRoomMode.Defense,
            mission_no,
            limit_lv_min,
            limit_lv_max,
            false,
            PvRuleElement.TeamType.NoNeed,
            false,
            limit_rein_min,
            limit_rein_max,
            string.Empty,
            false,
            0);

        // Both result kinds from the response go to the caller, which must check each.
        return NetManager.inst.ExchangePacket<PvpMakeRoomResponsePacket>( obj => {
            dst(obj.result, obj.result_as_mapapi);
        }, param );
    }

    /// <summary>
    /// 部屋部分取得
    /// </summary>
    public static Coroutine DefenseListRoomStart(Action<Int64, PvpRoomInfo[]> dst , int serch_organize_type = 0)
    {
        // Returns the reserved map uid and the room array; the request always asks for
        // Defense-mode rooms with team type None, filtered by serch_organize_type.
        return NetManager.inst.ExchangePacket<PvpListRoomResponsePacket>((res) =>
        {
            dst(res.reserve_map_uid , res.infoS);
        }, new PvpListRequest( false, serch_organize_type, PvpRoomMode.Defense, PvRuleElement.TeamType.None , false));
    }

    /// <summary>
    /// 初期化要求
    /// </summary>
    public static Coroutine DefenseDataInitStart(Action<DefenseDataInitResponse> dst)
    {
        // Takes no arguments and forwards the whole initialisation response.
        return NetManager.inst.ExchangePacket<DefenseDataInitResponse>((res) =>
            {
                dst(res);
            },
            new DefenseDataInitRequest());
    }

    /// <summary>
    /// 防衛戦状態取得
    /// </summary>
    public static Coroutine DefenseStatusGetStart(Action<DefenseStatusGetResponse> dst)
    {
        // Takes no arguments and forwards the whole status response.
        return NetManager.inst.ExchangePacket<DefenseStatusGetResponse>((res) =>
            {
                dst(res);
            },
            new DefenseStatusGetRequest());
    }
    /// <summary>
    /// リザルト値取得
    /// </summary>
    public static Coroutine DefenseResultGetStart(Action<DefenseResultResponsePacket> dst)
    {
        // Takes no arguments and forwards the whole result packet.
        return NetManager.inst.ExchangePacket<DefenseResultResponsePacket>((res) =>
            {
                dst(res);
            },
            new DefenseResultRequestPacket());
    }

    /// <summary>
    /// ランキング取得
    /// </summary>
    public static Coroutine DefenseRankingGetStart(Action<DefenseRankingResponsePacket> dst, int defense_id)
    {
        // The false flag asks for the current ranking; DefenseLastWeekRankingGetStart sends true
        // with the same defense_id.
        return NetManager.inst.ExchangePacket<DefenseRankingResponsePacket>((res) =>
            {
                dst(res);
            },
            new DefenseRankingRequestPacket(defense_id , false));
    }

    /// <summary>
    /// 前週ランキング取得
    /// </summary>
    public static Coroutine DefenseLastWeekRankingGetStart(Action<DefenseRankingResponsePacket> dst, int defense_id)
    {
        return NetManager.inst.ExchangePacket<DefenseRankingResponsePacket>((res) =>
            {
                dst(res);
            },
            new DefenseRankingRequestPacket(defense_id , true));
    }

    /// <summary>
    /// 詳細取得
    /// </summary>
    public static Coroutine DefenseRankingDetailGetStart(Action<DefenseRankingDetailResponsePacket> dst , int defense_id, int data_no)
    {
        // data_no picks the ranking entry to detail, with the flag false matching the current
        // ranking list.
        return NetManager.inst.ExchangePacket<DefenseRankingDetailResponsePacket>((res) =>
            {
                dst(res);
            },
            new DefenseRankingDetailRequestPacket(defense_id , false , data_no));
    }

    /// <summary>
    /// 詳細取得(前週)
    /// </summary>
    public static Coroutine DefenseLastWeekRankingDetailGetStart(Action<DefenseRankingDetailResponsePacket> dst , int defense_id, int data_no)
    {
        // Same request as DefenseRankingDetailGetStart with the flag set to true, so data_no
        // should come from the previous week's list.
        return NetManager.inst.ExchangePacket<DefenseRankingDetailResponsePacket>((res) =>
            {
                dst(res);
            },
            new DefenseRankingDetailRequestPacket(defense_id , true , data_no));
    }
}
