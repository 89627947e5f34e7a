using System;
using System.Collections;
using System.Collections.Generic;
using System.IO.Compression;
using UnityEngine;

/// <summary>
/// 共通API
/// </summary>
public partial class CommonApi : CommonUtil
{
    #region リーグ戦実績取得
    /// <summary>
    /// リーグ戦実績取得
    /// </summary>
    /// <param name="dst"></param>
    /// <returns></returns>
    public static Coroutine LeagueResultGetStart(Action<LeagueResultGetResponse> dst)
    {
        return NetManager.inst.ExchangePacket<LeagueResultGetResponse>((LeagueResultGetResponse obj) =>
        {
            dst(obj);
        }, new LeagueResultGetRequest(-1));
    }

    /// <summary>
    /// リーグ戦実績取得
    /// </summary>
    /// <param name="dst"></param>
    /// <param name="character_no">表示対象キャラクター番号</param>
    /// <returns></returns>
    public static Coroutine LeagueResultGetStart(Action<LeagueResultGetResponse> dst, int character_no)
    {
        return NetManager.inst.ExchangePacket<LeagueResultGetResponse>((LeagueResultGetResponse obj) =>
        {
            dst(obj);
        }, new LeagueResultGetRequest(character_no));
    }
    #endregion

    #region ギルド対抗戦
    /// <summary>
    /// ギルド対抗戦マスタデータ初期化パケット
    /// </summary>
    /// <param name="dst"></param>
    /// <returns></returns>
    public static Coroutine LeagueGvDataInitStart(Action<LeagueGvDataInitResponse> dst)
    {
        return NetManager.inst.ExchangePacket<LeagueGvDataInitResponse>((LeagueGvDataInitResponse obj) =>
        {
            dst(obj);
        }, new LeagueGvDataInitRequest());
    }

    /// <summary>
    /// ギルド対抗戦エントリー情報登録
    /// </summary>
    /// <param name="dst"></param>
    /// <returns></returns>
    public static Coroutine LeagueGvEntryReadyStart(Action<LeagueGvEntryReadyResponse> dst)
    {
        return NetManager.inst.ExchangePacket<LeagueGvEntryReadyResponse>((LeagueGvEntryReadyResponse obj) =>
        {
            dst(obj);
        }, new LeagueGvEntryReadyRequest());
    }

    /// <summary>
    /// ギルド対抗戦エントリー情報キャンセル
    /// </summary>
    /// <param name="dst"></param>
    /// <returns></returns>
    public static Coroutine LeagueGvEntryReadyCancelStart(Action<LeagueGvEntryReadyCancelResponse> dst)
    {
        return NetManager.inst.ExchangePacket<LeagueGvEntryReadyCancelResponse>((LeagueGvEntryReadyCancelResponse obj) =>
        {
            dst(obj);
        }, new LeagueGvEntryReadyCancelRequest());
    }

    /// <summary>
    /// ギルド対抗戦エントリー情報取得
    /// </summary>
    /// <param name="dst"></param>
    /// <returns></returns>
    public static Coroutine LeagueGetGvEntryReadyInfoStart(Action<LeagueGvEntryReadyInfoResponse> dst)
    {
        return NetManager.inst.ExchangePacket<LeagueGvEntryReadyInfoResponse>((LeagueGvEntryReadyInfoResponse obj) =>
        {
            dst(obj);
        }, new LeagueGvEntryReadyInfoRequest());
    }

    /// <summary>
    /// ギルド対抗戦状態取得パケット
    /// </summary>
    /// <param name="dst"></param>
    /// <returns></returns>
    public static Coroutine LeagueGvStatusGetStart(Action<LeagueGvStatusGetResponse> dst)
    {
        return NetManager.inst.ExchangePacket<LeagueGvStatusGetResponse>((LeagueGvStatusGetResponse obj) =>
        {
            dst(obj);
        }, new LeagueGvStatusGetRequest(-1));
    }

    /// <summary>
    /// ギルド対抗戦状態取得パケット
    /// </summary>
    /// <param name="dst"></param>
    /// <param name="guild_no">出場ギルドNo</param>
    /// <returns></returns>
    public static Coroutine LeagueGvStatusGetStart(Action<LeagueGvStatusGetResponse> dst, int guild_no)
    {
        return NetManager.inst.ExchangePacket<LeagueGvStatusGetResponse>((LeagueGvStatusGetResponse obj) =>
        {
            dst(obj);
        }, new LeagueGvStatusGetRequest(guild_no));
    }

    /// <summary>
    /// ギルド対抗戦データ取得パケット(ギルド総合ランキング)
    /// </summary>
    /// <param name="dst"></param>
    /// <returns></returns>
    public static Coroutine LeagueGetGvRankingStart(Action<LeagueGvRankingResponse> dst, LeagueUtil.RankingType type)
    {
        return NetManager.inst.ExchangePacket<LeagueGvRankingResponse>((LeagueGvRankingResponse obj) =>
        {
            dst(obj);
        }, new LeagueGvRankingRequest((int)type, false));
    }

    /// <summary>
    /// ギルド対抗戦データ取得パケット(ギルド総合ランキング)
    /// </summary>
    /// <param name="dst"></param>
    /// <returns></returns>
    public static Coroutine LeagueGetLastGvRankingStart(Action<LeagueGvRankingResponse> dst, LeagueUtil.RankingType type)
    {
        return NetManager.inst.ExchangePacket<LeagueGvRankingResponse>((LeagueGvRankingResponse obj) =>
        {
            dst(obj);
        }, new LeagueGvRankingRequest((int)type, true));
    }
    #endregion
    #region リーグ戦
    /// <summary>
    /// リーグ戦部屋一覧取得
    /// </summary>
    /// <param name="dst"></param>
    /// <returns></returns>
    public static Coroutine LeagueListRoomForInspectStart(Action<long, PvpRoomInfo[]> dst)
    {
        return NetManager.inst.ExchangePacket<PvpListRoomResponsePacket>((PvpListRoomResponsePacket obj) =>
        {
            dst(obj.reserve_map_uid, obj.infoS);
        }, new PvpListRequest(true, 0, PvpRoomMode.LEAGUE_MAX, PvRuleElement.TeamType.PERSONAL, false));
    }
    #endregion

    #region マップ移動(主に定数テーブル管理になっているマップ移動で利用する)
    /// <summary>
    /// 定数要素に従ってマップ移動
    /// </summary>
    /// <param name="const_name"></param>
    /// <param name="entrance_no"></param>
    public static void MapChangeInConstElement(string const_name, int entrance_no = 0)
    {
        int map_no = 0;
        ConstElement const_element = GlobalResources.GLOBAL_RESOURCES.constData.Find(const_name);
        if (null == const_element)
        {
            return;
        }

        if (false == string.IsNullOrEmpty(const_element.value[0]) &&
            true == int.TryParse(const_element.value[0], out map_no))
        {
            CommonApi.MapChange(map_no, entrance_no);
        }
        else
        {
#if SCS_LOG_ENABLE
            Debug.LogWarningFormat("const_element.value[0]={0}, const_element.value[1]={1}", const_element.value[0], const_element.value[1]);
#endif
        }
    }

    /// <summary>
    /// マップ移動
    /// ※コマンド経由のマップ移動。
    /// </summary>
    /// <param name="map_no"></param>
    /// <param name="entrance_no"></param>
    public static void MapChange(int map_no, int entrance_no = 0)
    {
        FieldEntranceElement entrance_element = GlobalResources.GLOBAL_RESOURCES.fieldEntranceData.find(map_no, (byte)entrance_no);
        if (null != entrance_element)
        {
            GameCommandApi.RequestCommand("mapchange", new object[] { map_no, entrance_element.position_x, entrance_element.position_y, entrance_element.position_z });
        }
        else
        {
            GameCommandApi.RequestCommand("mapchange", new object[] { map_no });
        }
    }
    #endregion

    #region カムバックチェックパケット
    /// <summary>
    /// カムバックチェックパケット送受信
    /// </summary>
    /// <param name="dst"></param>
    /// <returns></returns>
    public static Coroutine ComeBackCheck(Action<ComeBackCheckResponsePacket> dst)
    {
        return NetManager.inst.ExchangePacket<ComeBackCheckResponsePacket>((ComeBackCheckResponsePacket obj) =>
        {
            dst(obj);
        }, new ComeBackCheckRequestPacket());
    }

    /// <summary>
    /// カムバックチェックパケット送受信(複数ある分、ひとつずつ見ていく)
    /// </summary>
    /// <param name="dst"></param>
    /// <returns></returns>
    public static IEnumerator ComeBackChecks(Action<ComeBackCheckResponsePacket[]> dst)
    {
        bool isEnd = false;
        var comeBackList = new List<ComeBackCheckResponsePacket>();
        do
        {
            yield return NetManager.inst.ExchangePacket<ComeBackCheckResponsePacket>((ComeBackCheckResponsePacket res) =>
            {
                if (ServerApiResult.SERVER_CODE_SUCCESS == res.result)
                {
                    comeBackList.Add(res);
                }
                else
                {
                    isEnd = true;    // NG応答を得たら終了判定へ
                }
            }, new ComeBackCheckRequestPacket());
        } while (!isEnd);
        dst(comeBackList.ToArray());
    }
    #endregion

    #region ログイン追加ボーナスチェック
    /// <summary>
    /// ログイン追加ボーナスチェック
    /// </summary>
    /// <param name="dst"></param>
    public static Coroutine ExtraLoginBonusCheck(Action<ExtraLoginBonusResponsePacket> dst, float timeout_time)
    {
        return NetManager.inst.ExchangePacket<ExtraLoginBonusResponsePacket>((ExtraLoginBonusResponsePacket obj) =>
        {
            dst(obj);
        }, new ExtraLoginBonusRequestPacket(), timeout_time);
    }
    #endregion

    #region ギルドルーム

    /// <summary>
    /// ギルドルーム入場
    /// </summary>
    public static void GuildRoomEntry()
    {
        MapChangeInConstElement("GuildRoomMapNo");
    }

    /// <summary>
    /// ギルドルーム施設入場(里帰り施設の空きチェック用のみの側面あり)
    /// </summary>
    /// <param name="dst"></param>
    /// <param name="facility_index"></param>
    /// <returns></returns>
    public static Coroutine GuildRoomFacilityEntry(Action<ServerApiResult, long, GuildRoomFacilityInfo[], GuildRoomSectionInfo> dst, int facility_index)
    {
        return NetManager.inst.ExchangePacket<GuildRoomFacilityEntryResponsePacket>((GuildRoomFacilityEntryResponsePacket obj) =>
        {
            dst(obj.result, obj.room_uid, obj.info, obj.section_info);
        }, new GuildRoomFacilityEntryRequestPacket(facility_index, false));
    }
    /// <summary>
    /// 土地貸出
    /// </summary>
    /// <param name="facility_index"></param>
    /// <param name="facility_type"></param>
    /// <param name="rental_date"></param>
    /// <param name="bNewRental"></param>
    /// <returns></returns>
    public static Coroutine GuildRoomFacilityRental(Action<ServerApiResult> dst, int facility_index, int facility_type, int rental_date, bool bNewRental)
    {
        return NetManager.inst.ExchangePacket<GuildRoomFacilityRentalResponsePacket>((GuildRoomFacilityRentalResponsePacket obj) =>
        {
            dst(obj.result);
        }, new GuildRoomFacilityRentalRequestPacket(facility_index, facility_type, rental_date, bNewRental));
    }

    /// <summary>
    /// 農場 植え付け
    /// </summary>
    /// <param name="dst"></param>
    /// <param name="facility_type"></param>
    /// <param name="farm_kind"></param>
    /// <param name="farm_index"></param>
    /// <param name="item_id"></param>
    /// <param name="item_unique_id"></param>
    /// <returns></returns>
    public static Coroutine GuildRoomFarmPlantSeed(Action<ServerApiResult> dst, int facility_type, int farm_kind, int farm_index, int item_id, long item_unique_id)
    {
        return NetManager.inst.ExchangePacket<GuildRoomFarmPlantSeedResponsePacket>((GuildRoomFarmPlantSeedResponsePacket obj) =>
        {
            dst(obj.result);
        }, new GuildRoomFarmPlantSeedPacket(facility_type, farm_kind, farm_index, item_id, item_unique_id));
    }

    /// <summary>
    /// 農場 収穫
    /// </summary>
    /// <param name="dst"></param>
    /// <param name="facility_type"></param>
    /// <param name="farm_kind"></param>
    /// <param name="farm_index"></param>
    /// <returns></returns>
    public static Coroutine GuildRoomFarmPlantHarvest(Action<GuildRoomFarmHarvestResponsePacket> dst, int facility_type, int farm_kind, int farm_index)
    {
        return NetManager.inst.ExchangePacket<GuildRoomFarmHarvestResponsePacket>((GuildRoomFarmHarvestResponsePacket obj) =>
        {
            dst(obj);
        }, new GuildRoomFarmHarvestRequestPacket(facility_type, farm_kind, farm_index));
    }

    /// <summary>
    /// 農場 収穫物回収
    /// </summary>
    /// <param name="dst"></param>
    /// <param name="facility_type"></param>
    /// <param name="farm_kind"></param>
    /// <param name="farm_index"></param>
    /// <param name="harvest_index"></param>
    /// <param name="is_gain"></param>
    /// <param name="is_bag"></param>
    /// <param name="gain_count"></param>
    /// <returns></returns>
    public static Coroutine GuildRoomFarmPlantHarvestGain(Action<ServerApiResult> dst, int facility_type, int farm_kind, int farm_index, int harvest_index, bool is_gain, bool is_bag, int gain_count = 0)
    {
        return NetManager.inst.ExchangePacket<GuildRoomFarmHarvestGainResponsePacket>((GuildRoomFarmHarvestGainResponsePacket obj) =>
        {
            dst(obj.result);
        }, new GuildRoomFarmHarvestGainRequestPacket(facility_type, farm_kind, farm_index, harvest_index, is_gain, is_bag, gain_count));
    }

    /// <summary>
    /// 家具設置
    /// </summary>
    /// <param name="dst"></param>
    /// <param name="item_no"></param>
    /// <returns></returns>
    public static Coroutine GuildRoomFirnitureSel(Action<ServerApiResult> dst, long item_no)
    {
        return NetManager.inst.ExchangePacket<GuildRoomFurnitureSelResponsePacket>((GuildRoomFurnitureSelResponsePacket obj) =>
        {
            dst(obj.result);
        }, new GuildRoomFirnitureSelRequestPacket(item_no));
    }
    
    /// <summary>
	/// ギルドルームリソースをロード開始
	/// </summary>
	/// <returns></returns>
	public static void GuildRoomOpenStart()
	{
		GameCommandApi.RequestCommand("GuildRoomOpen");
	}
    /// <summary>
    /// ギルドルームが開いているかチェック
    /// </summary>
    /// <returns></returns>
    public static void GuildRoomOpenCheck()
    {
        GameCommandApi.RequestCommand("GuildRoomOpenCheck");
    }
    #endregion

    #region キャラクター削除カウント
    /// <summary>
    /// キャラクター削除(今日の日付分)を増やす
    /// </summary>
    public static void AccountCharacterDeleteCount()
    {
        GameCommandApi.RequestCommand("AccountDeleteCount");
    }

    /// <summary>
    /// キャラクター削除(今日の日付分)を取得する
    /// </summary>
    public static Coroutine AccountCharacterTodayDeleteCount(Action<int> dst)
    {
        return NetManager.inst.ExchangePacket<AccountDailyCharacterDeleteCountResponsePacket>((AccountDailyCharacterDeleteCountResponsePacket obj) =>
        {
            dst(obj.count);
        }, new AccountDailyCharacterDeleteCountRequestPacket());
    }
    #endregion

    #region ギルドルーム　無限増築

    /// <summary>
    /// ギルドルーム有効レンタル情報取得(ギルドメンバー専用)
    /// </summary>
    /// <param name="dst"></param>
    /// <returns></returns>
    public static Coroutine GuildRoomRentalInfoGet(Action<GuildRoomRentalInfoResponsePacket> dst)
    {
        return NetManager.inst.ExchangePacket<GuildRoomRentalInfoResponsePacket>((GuildRoomRentalInfoResponsePacket obj) =>
        {
            dst(obj);
        }, new GuildRoomRentalInfoRequestPacket());
    }

    /// <summary>
    /// 区画ロック(施錠・解錠)
    /// </summary>
    /// <param name="dst"></param>
    /// <param name="slot_index"></param>
    /// <param name="lock_start"></param>
    /// <returns></returns>
    public static Coroutine GuildRoomHouseSlotLock(Action<ServerApiResult> dst, int slot_index, bool lock_start)
    {
        return NetManager.inst.ExchangePacket<GuildRoomHouseSlotLockResponsePacket>((GuildRoomHouseSlotLockResponsePacket obj) =>
        {
            dst(obj.result);
        }, new GuildRoomHouseSlotLockRequestPacket(slot_index, lock_start));
    }

    /// <summary>
    /// 素材で必要な金額とアイテム
    /// </summary>
    /// <param name="dst"></param>
    /// <returns></returns>
    public static Coroutine GuildRoomMaterialInfoGet(Action<GuildRoomMaterialInfo[]> dst)
    {
        return NetManager.inst.ExchangePacket<GuildRoomMaterialInfoResponsePacket>((GuildRoomMaterialInfoResponsePacket obj) =>
        {
            dst(obj.info);
        }, new GuildRoomMaterialInfoRequestPacket());
    }

    /// <summary>
    /// 家設置
    /// </summary>
    /// <param name="dst"></param>
    /// <param name="slot_index"></param>
    /// <param name="category"></param>
    /// <param name="use_guild_point"></param>
    /// <param name="use_key_item"></param>
    /// <param name="use_key_from_bag"></param>
    /// <returns></returns>
    public static Coroutine GuildRoomHouseCreate(Action<ServerApiResult> dst, int slot_index, int category, int use_guild_point, int use_key_item, bool use_key_from_bag)
    {
        return NetManager.inst.ExchangePacket<GuildRoomHouseCreateResponsePacket>((GuildRoomHouseCreateResponsePacket obj) =>
        {
            dst(obj.result);
        }, new GuildRoomHouseCreateRequestPacket(slot_index, category, use_guild_point, use_key_item, use_key_from_bag));
    }

    /// <summary>
    /// 設置予約可能施設一覧
    /// </summary>
    /// <param name="dst"></param>
    /// <returns></returns>
    public static Coroutine GuildRoomFacilityEnableRental(Action<int[], int[]> dst)
    {
        return NetManager.inst.ExchangePacket<GuildRoomFacilityEnableRentalResponsePacket>((GuildRoomFacilityEnableRentalResponsePacket obj) =>
        {
            dst(obj.facility_type, obj.facility_exp);
        }, new GuildRoomFacilityEnableRentalRequestPacket());
    }

    /// <summary>
    /// 設置用の更地の一覧取得
    /// </summary>
    /// <param name="dst"></param>
    /// <returns></returns>
    public static Coroutine GuildRoomHouseSlotInfoGet(Action<GuildRoomHouseSlotInfo[]> dst)
    {
        return NetManager.inst.ExchangePacket<GuildRoomHouseSlotInfoResponsePacket>((GuildRoomHouseSlotInfoResponsePacket obj) =>
        {
            dst(obj.info);
        }, new GuildRoomHouseSlotInfoRequestPacket());
    }

    /// <summary>
    /// 撤去
    /// </summary>
    /// <param name="slot_no"></param>
    public static void GuildRoomTakeFurniture(int slot_no)
    {
        GameCommandApi.RequestCommand("GuildRoomTakeFurniture", slot_no);
    }

    /// <summary>
    /// 家具配置・撤去
    /// </summary>
    /// <param name="dst"></param>
    /// <param name="item_no"></param>
    /// <param name="change_type"></param>
    /// <param name="pos"></param>
    /// <param name="direction"></param>
    /// <param name="parent_item_no"></param>
    /// <param name="attach_point"></param>
    public static Coroutine GuildRoomHouseLayoutChange(Action<ServerApiResult> dst, long item_no, GuildRoomLayoutChangeType change_type, Vector3 pos, int direction, long parent_item_no, int attach_point, int position_1 = 0, int position_2 = 0)
    {
        return NetManager.inst.ExchangePacket<GuildRoomHouseLayoutChangeResponsePacket>((GuildRoomHouseLayoutChangeResponsePacket obj) =>
        {
            dst(obj.result);
        }, new GuildRoomHouseLayoutChangeRequestPacket(item_no, (int)change_type, pos, direction, parent_item_no, attach_point, position_1, position_2));
    }

    /// <summary>
    /// 倉庫情報取得
    /// </summary>
    /// <param name="dst"></param>
    /// <returns></returns>
    public static Coroutine GuildRoomHouseGarageGet(Action<GuildRoomHouseGarageGetResponsePacket> dst)
    {
        return NetManager.inst.ExchangePacket<GuildRoomHouseGarageGetResponsePacket>((GuildRoomHouseGarageGetResponsePacket packet) =>
        {
            dst(packet);
        }, new GuildRoomHouseGarageGetRequestPacket());
    }

    /// <summary>
    /// 家具情報(配置情報)を返す
    /// </summary>
    /// <param name="dst"></param>
    /// <returns></returns>
    public static Coroutine GuildRoomHouseLayoutGet(Action<GuildRoomHouseLayoutGetResponsePacket> dst)
    {
        return NetManager.inst.ExchangePacket<GuildRoomHouseLayoutGetResponsePacket>((GuildRoomHouseLayoutGetResponsePacket packet) =>
        {
            dst(packet);
        }, new GuildRoomHouseLayoutGetRequestPacket());
    }

    /// <summary>
    /// 作る家一覧を返す(テント込み)
    /// </summary>
    /// <param name="dst"></param>
    /// <returns></returns>
    public static Coroutine GuildRoomHouseCreateCategoryGet(Action<GuildRoomHouseCreateCategoryGetResponsePacket> dst)
    {
        return NetManager.inst.ExchangePacket<GuildRoomHouseCreateCategoryGetResponsePacket>((GuildRoomHouseCreateCategoryGetResponsePacket packet) =>
        {
            dst(packet);
        }, new GuildRoomHouseCreateCategoryGetRequestPacket());
    }

    /// <summary>
    /// 買手先行区画開放
    /// </summary>
    /// <param name="dst"></param>
    /// <returns></returns>
    public static Coroutine GuildRoomRentalSectionOpen(Action<ServerApiResult> dst, int section_no)
    {
        return NetManager.inst.ExchangePacket<GuildRoomRentalSectionOpenResponsePacket>((GuildRoomRentalSectionOpenResponsePacket packet) =>
        {
            dst(packet.result);
        }, new GuildRoomRentalSectionOpenRequestPacket(section_no));
    }



    /// <summary>
    /// 編集開始/終了
    /// </summary>
    /// <param name="dst"></param>
    /// <param name="bStart"></param>
    /// <returns></returns>
    public static Coroutine GuildRoomHouseLayoutStart(Action<ServerApiResult> dst, bool bStart)
    {
        return NetManager.inst.ExchangePacket<GuildRoomHouseLayoutStartResponsePacket>((GuildRoomHouseLayoutStartResponsePacket packet) =>
        {
            dst(packet.result);
        }, new GuildRoomHouseLayoutStartRequestPacket(bStart));
    }

    /// <summary>
    /// 区画開放
    /// </summary>
    /// <param name="dst"></param>
    /// <param name="slot_id"></param>
    /// <returns></returns>
    public static Coroutine GuildRoomHouseSlotOpen(Action<ServerApiResult> dst, int slot_id)
    {
        return NetManager.inst.ExchangePacket<GuildRoomHouseSlotOpenResponsePacket>((GuildRoomHouseSlotOpenResponsePacket packet) =>
        {
            dst(packet.result);
        }, new GuildRoomHouseSlotOpenRequestPacket(slot_id));
    }

    /// <summary>
    /// 農場 時短アイテム使用
    /// </summary>
    /// <param name="dst"></param>
    /// <param name="facility_type"></param>
    /// <param name="farm_kind"></param>
    /// <param name="farm_index"></param>
    /// <param name="item_unique_id"></param>
    /// <returns></returns>
    public static Coroutine GuildRoomFarmTimeItem(Action<ServerApiResult> dst, int facility_type, int farm_kind, int farm_index, long item_unique_id)
    {
        return NetManager.inst.ExchangePacket<GuildRoomFarmTimeItemResponsePacket>((GuildRoomFarmTimeItemResponsePacket packet) =>
        {
            dst(packet.result);
        }, new GuildRoomFarmTimeItemRequestPacket(facility_type, farm_kind, farm_index, item_unique_id));
    }

    /// <summary>
    /// 家 時短アイテム使用
    /// </summary>
    /// <param name="dst"></param>
    /// <param name="slot_id"></param>
    /// <param name="item_unique_id"></param>
    /// <returns></returns>
    public static Coroutine GuildRoomHouseTimeItem(Action<ServerApiResult> dst, int slot_id, long item_unique_id)
    {
        return NetManager.inst.ExchangePacket<GuildRoomHouseTimeItemResponsePacket>((GuildRoomHouseTimeItemResponsePacket packet) =>
        {
            dst(packet.result);
        }, new GuildRoomHouseTimeItemRequestPacket(slot_id, item_unique_id));
    }

    /// <summary>
    /// 農場 農地単体の状態取得
    /// </summary>
    /// <param name="dst"></param>
    /// <param name="facility_type"></param>
    /// <param name="farm_kind"></param>
    /// <param name="farm_index"></param>
    /// <returns></returns>
    public static Coroutine GuildRoomFarmSingleGet(Action<GuildRoomFarmSingleGetResponsePacket> dst, int facility_type, int farm_kind, int farm_index)
    {
        return NetManager.inst.ExchangePacket<GuildRoomFarmSingleGetResponsePacket>((GuildRoomFarmSingleGetResponsePacket packet) =>
        {
            dst(packet);
        }, new GuildRoomFarmSingleGetRequestPacket(facility_type, farm_kind, farm_index));
    }

    /// <summary>
    /// ギルドルーム家設置サーバーでの経験値格納データ取得
    /// </summary>
    /// <param name="dst"></param>
    /// <returns></returns>
    public static Coroutine GuildRoomHouseLevelGet(Action<GuildRoomHouseLevelGetResponsePacket> dst)
    {
        return NetManager.inst.ExchangePacket<GuildRoomHouseLevelGetResponsePacket>((GuildRoomHouseLevelGetResponsePacket packet) =>
        {
            dst(packet);
        }, new GuildRoomHouseLevelGetRequestPacket());
    }

    /// <summary>
    /// ギルドルーム農地単体の収穫物を強制削除
    /// </summary>
    /// <param name="dst"></param>
    /// <param name="facility_type"></param>
    /// <param name="farm_kind"></param>
    /// <param name="farm_index"></param>
    /// <returns></returns>
    public static Coroutine GuildRoomFarmHarvestClear(Action<ServerApiResult> dst, int facility_type, int farm_kind, int farm_index)
    {
        return NetManager.inst.ExchangePacket<GuildRoomFarmHarvestClearResponsePacket>((GuildRoomFarmHarvestClearResponsePacket packet) =>
        {
            dst(packet.result);
        }, new GuildRoomFarmHarvestClearRequestPacket(facility_type, farm_kind, farm_index));
    }
    #endregion

    #region お祝いイベント

    /// <summary>
    /// 成績取得
    /// </summary>
    /// <returns></returns>
    public static Coroutine Event201509GetScoreStart(Action<Event201509GetScoreResponse> dst)
    {
        return NetManager.inst.ExchangePacket<Event201509GetScoreResponse>((Event201509GetScoreResponse obj) =>
        {
            dst(obj);
        }, new Event201509GetScoreRequest());
    }

    /// <summary>
    /// 結果取得
    /// </summary>
    /// <returns></returns>
    public static Coroutine Event201509GetResultStart(Action<Event201509GetResultResponse> dst)
    {
        return NetManager.inst.ExchangePacket<Event201509GetResultResponse>((Event201509GetResultResponse obj) =>
        {
            dst(obj);
        }, new Event201509GetResultRequest());
    }

    /// <summary>
    /// 報酬アイコン取得
    /// </summary>
    /// <returns></returns>
    public static Coroutine Event201509GetRewardIconStart(Action<Event201509GetRewardIconResponse> dst, int character_no)
    {
        return NetManager.inst.ExchangePacket<Event201509GetRewardIconResponse>((Event201509GetRewardIconResponse obj) =>
        {
            dst(obj);
        }, new Event201509GetRewardIconRequest(character_no));
    }
    #endregion

    #region Push通知の予約・取消・取得・送信(キャラクター)・送信(ギルド)
    public static Coroutine SetupPushNotificatinos(Action<PushNotificationSetupResponsePacket> dst, string token, short recvMode)
    {
        return NetManager.inst.ExchangePacket<PushNotificationSetupResponsePacket>(response =>
        {
            dst(response);
        }
        , new PushNotificationSetupRequestPacket(token, recvMode)
        );
    }

    public static Coroutine SendPushNotificationsToFriends(Action<PushNotificationMessageResponsePacket> dst, string message,int[] character_ids, string title)
    {
        return NetManager.inst.ExchangePacket<PushNotificationMessageResponsePacket>(response =>
        {
            dst(response);
        }
        , new PushNotificationMessageRequestPacket(message, character_ids,title)
        );
    }

    public static Coroutine SendPushNotificationsToGuilds(Action<PushNotificationGuildMessageResponsePacket> dst, string message,int guild_id, string title)
    {
        return NetManager.inst.ExchangePacket<PushNotificationGuildMessageResponsePacket>(response =>
        {
            dst(response);
        }
        , new PushNotificationGuildMessageRequestPacket(message, guild_id, title)
        );
    }

    public static Coroutine SetReceptionModePushNotifications(Action<PushNotificationModeResponsePacket> dst, short recvMode)
    {
        return NetManager.inst.ExchangePacket<PushNotificationModeResponsePacket>(response =>
        {
            dst(response);
        }
        , new PushNotificationModeRequestPacket(recvMode)
        );
    }
    #endregion

    #region スクリーンショット
    /// <summary>
    /// スクリーンショット実行
    /// </summary>
    /// <returns></returns>
    public static Coroutine StartScreenshot(Action dst)
    {
        // 排他処理
        if (PlayerController.inst.is_taking_screenshot)
        {
            return null;
        }
        PlayerController.inst.is_taking_screenshot = true;

        GameFieldScreenshot screenshot = new GameFieldScreenshot();
        return screenshot.StartScreenshot((bool result, string text)=>
        {
            PlayerController.inst.is_taking_screenshot = false;

            // シャッター音を再生する
            if (result)
            {
                bool enable = LoadScreenshotShutterSoundEnable();
                if (enable)
                {
                    string name = string.Empty;
                    ConstElement const_element = GlobalResources.GLOBAL_RESOURCES.constData.Find("ScreenshotShutterSound");
                    if (null != const_element)
                    {
                        name = const_element.value[0];
                    }
                    if (string.IsNullOrEmpty(name) == false)
                    {
                        SoundManager.inst.AddSound((SoundController sound_controller)=>
                        {
                            // nop
                        }, name, PlayerController.inst.transform.position, 0.0f);
                    }
                }
            }

            // システムチャットにログを表示
            bool log_enable = LoadScreenshotLogEnable();
            string log_message = string.Empty;
            if (result)
            {
                log_message = string.Format(StringTable.GetStringTable(StringTable.TableData.Screenshot_Save_Message), text);
            }
            else
            {
                if (string.IsNullOrEmpty(text))
                {
                    log_message = StringTable.GetStringTable(StringTable.TableData.Screenshot_Save_Error_Message);
                }
                else
                {
                    log_message = string.Format(StringTable.GetStringTable(StringTable.TableData.Screenshot_Save_Failed_Message), text);
                }
            }
            if (result && log_enable || (result == false))
            {
                Chat.AddSystemMessage(log_message);
            }
        });
    }
    #endregion

    #region マイルーム関連

    /// <summary>
    /// マイルームベース情報を取得する
    /// </summary>
    /// <param name="dst">ServerApiResult</param>
    /// <param name="character_no">キャラクター番号</param>
    public static Coroutine GetMyRoomBaseInfo(Action<ServerApiResult, MyRoomBaseInfo> dst, int character_no)
    {
        return NetManager.inst.ExchangePacket<MyRoomGetBaseInfoResponsePacket>((MyRoomGetBaseInfoResponsePacket obj) =>
        {
            dst(obj.Result, obj.Info);
        }, new MyRoomGetBaseInfoRequestPacket(character_no));
    }

    /// <summary>
    /// マイルームを開く
    /// </summary>
    /// <param name="dst">ServerApiResult</param>
    /// <param name="myroom_type">欲しいマイルームタイプ</param>
    public static Coroutine OpenMyRoom(Action<ServerApiResult> dst, int myroom_type)
    {
        return NetManager.inst.ExchangePacket<MyRoomOpenRoomResponsePacket>((MyRoomOpenRoomResponsePacket obj) =>
        {
            dst(obj.Result);
        }, new MyRoomOpenRoomRequestPacket(myroom_type));
    }

    /// <summary>
    /// マイルームのマップ移動
    /// </summary>
    /// <param name="room_character_no">開きたいマイルーム所有者のキャラクター番号</param>
    public static void MapChangeCharactorRoom(int room_character_no)
    {
        ConstElement const_element = GlobalResources.GLOBAL_RESOURCES.constData.Find("TransferMyRoomId");
        if (const_element == null)
        {
            return;
        }

        int map_no = 0;
        if (int.TryParse(const_element.value[0], out map_no) == true)
        {
            FieldEntranceElement entrance_element = GlobalResources.GLOBAL_RESOURCES.fieldEntranceData.find(map_no, 0);
            if (entrance_element != null)
            {
                GameCommandApi.RequestCommand("mapchange", map_no,
                    entrance_element.position_x, entrance_element.position_y, entrance_element.position_z, entrance_element.angle, room_character_no);
            }
            else
            {
                GameCommandApi.RequestCommand("mapchange", map_no, 0, 0, 0, 0, room_character_no);
            }
        }
        else
        {
            DebugUtil.LogError(string.Format("int変換に失敗しています。(const_element.value[0]={0})", const_element.value[0]));
        }
    }

    /// <summary>
    /// 自分のマイルームのマップ移動
    /// </summary>
    public static void MapChangeCharactorEditRoom()
    {
        ConstElement const_element = GlobalResources.GLOBAL_RESOURCES.constData.Find("TransferEditMyRoomId");
        if (const_element == null)
        {
            return;
        }

        int map_no = 0;
        if (int.TryParse(const_element.value[0], out map_no) == true)
        {
            FieldEntranceElement entrance_element = GlobalResources.GLOBAL_RESOURCES.fieldEntranceData.find(map_no, 0);
            if (entrance_element != null)
            {
                GameCommandApi.RequestCommand("mapchange", map_no,
                    entrance_element.position_x, entrance_element.position_y, entrance_element.position_z, entrance_element.angle,
                    PlayerController.inst.playerStatus.charaNo);
            }
            else
            {
                GameCommandApi.RequestCommand("mapchange", map_no, 0, 0, 0, 0, PlayerController.inst.playerStatus.charaNo);
            }
        }
        else
        {
            DebugUtil.LogError(string.Format("int変換に失敗しています。(const_element.value[0]={0})", const_element.value[0]));
        }
    }

    /// <summary>
    /// マイルーム種類を取得する
    /// </summary>
    /// <param name="dst">ServerApiResult, 所持しているマイルーム種一覧</param>
    public static Coroutine GetSelectableMyRoomTypes(Action<ServerApiResult, int[]> dst)
    {
        return NetManager.inst.ExchangePacket<MyRoomGetSelectableTypeResponsePacket>((MyRoomGetSelectableTypeResponsePacket obj) =>
        {
            dst(obj.Result, obj.TypeIds);
        }, new MyRoomGetSelectableTypeRequestPacket());
    }

    /// <summary>
    /// マイルームのタイプを変更する
    /// </summary>
    /// <param name="dst">ServerApiResult</param>
    /// <param name="myroomType">変更後のマイルームタイプ</param>
    public static Coroutine ChangeMyRoomType(Action<ServerApiResult> dst, int myroomType)
    {
        return NetManager.inst.ExchangePacket<MyRoomChangeTypeResponsePacket>((MyRoomChangeTypeResponsePacket obj) =>
        {
            dst(obj.Result);
        }, new MyRoomChangeTypeRequestPacket(myroomType));
    }

    /// <summary>
    /// マイルームの配置情報一覧を取得する
    /// </summary>
    /// <param name="dst">ServerApiResult, 配置情報一覧</param>
    /// <param name="character_no">対象キャラクター番号</param>
    public static Coroutine GetMyRoomLayoutInfos(Action<ServerApiResult, MyRoomLayoutInfo[]> dst, int character_no)
    {
        return NetManager.inst.ExchangePacket<MyRoomGetLayoutInfoResponsePacket>((MyRoomGetLayoutInfoResponsePacket obj) =>
        {
            dst(obj.Result, obj.Infos);
        }, new MyRoomGetLayoutInfoRequestPacket(character_no));
    }

    /// <summary>
    /// マイルームのアイテム配置変更
    /// </summary>
    /// <param name="dst">ServerApiResult</param>
    /// <param name="changeType">変更種別</param>
    /// <param name="layoutInfo">変更する配置情報</param>
    public static Coroutine ChangeMyRoomLayout(Action<ServerApiResult> dst, int changeType, MyRoomLayoutInfo layoutInfo)
    {
        return NetManager.inst.ExchangePacket<MyRoomChangeLayoutResponsePacket>((MyRoomChangeLayoutResponsePacket obj) =>
        {
            dst(obj.Result);
        }, new MyRoomChangeLayoutRequestPacket(changeType, layoutInfo));
    }
    #endregion
}
