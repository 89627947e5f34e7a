/*
 * The CommonApi members that other files call and that no CommonApi part held: the request
 * helpers for SMS inheriting, terms agreement, tweet buff wording, defense stamina items,
 * equipment sets and the total point ranking event, the unique info fetches, the inventory
 * request guard, the asset save folder and the file name alphabet.
 */
using System;
using System.Collections;
using UnityEngine;

public partial class CommonApi : CommonUtil
{
    /// <summary>リアルタイムに保存するアセットの置き場所（persistentDataPath以下）</summary>
    public const string ASSET_SAVE_PATH = "/assets/";

    /// <summary>ConversionFileNameが5ビットずつ当てる文字（Base32の32文字）</summary>
    private static readonly char[] alphatable = "ABCDEFGHIJKLMNOPQRSTUVWXYZ234567".ToCharArray();

    /// <summary>インベントリリスト取得中（重複要求を待たせる）</summary>
    private static bool isRequestedInventoryItemList;

    /// <summary>
    /// ギルド情報取得: the guild numbered playerNo (0, the player's own: the server answers guild number 0 with the asker's guild)
    /// with its members, always from the server (forceNetAccess; nothing is cached); m_IsBusyHome shows the connect dialog while it waits.
    /// </summary>
    public static Coroutine GetGuildInfoStart(Action<GuildInfo, GuildMemberInfo[]> dst, int playerNo = 0, bool forceNetAccess = false, bool m_IsBusyHome = true)
    {
        // m_IsBusyHome becomes the task's showConnectDialog. The task runs on CommonUtilBase's
        // coroutine runner, and its Coroutine is returned so a caller can yield until the task
        // ends.
        return CommonUtilBase.StartCoroutine(GetOwnGuildInfoTask(dst, playerNo, m_IsBusyHome));
    }

    /// <summary>
    /// Runs as a coroutine so the connect dialog can stay open across the frames that the inner
    /// request takes.
    /// </summary>
    private static IEnumerator GetOwnGuildInfoTask(Action<GuildInfo, GuildMemberInfo[]> dst, int guildNo, bool showConnectDialog)
    {
        // The dialog is created before the request and deleted only after the yielded coroutine
        // has finished, so it covers the whole wait. When showConnectDialog is false, neither call
        // is made.
        if (showConnectDialog) CreateConnectDialog();
        yield return GetGuildInfoStart(dst, guildNo, true, false, false);
        if (showConnectDialog) DeleteConnectDialog();
    }

    private static IEnumerator GetWeaponUniqueInfo(long uniqueId, Action<long, ItemInfoWeaponResponsePacket> dst)
    {
        // The lambda captures uniqueId and passes it alongside the response, so one callback
        // shared by several fetches can tell which item each answer belongs to.
        return CreateWindowManager.weaponUniqueInfoGet(res => dst(uniqueId, res), uniqueId);
    }

    private static IEnumerator GetClothUniqueInfo(long uniqueId, Action<long, ItemInfoClothingResponsePacket> dst)
    {
        // Uses the same id pairing for clothing, through armorUniqueInfoGet.
        return CreateWindowManager.armorUniqueInfoGet(res => dst(uniqueId, res), uniqueId);
    }

    public static Coroutine GetEquipList(Action<EquipListResponsePacket> dst)
    {
        // dst receives the whole response packet unchanged, and nothing is unpacked or stored
        // here.
        return NetManager.inst.ExchangePacket(response => dst(response), new EquipListRequestPacket());
    }

    /// <summary>引継ぎ（SMS認証）の状態をサーバーへ伝える</summary>
    public static Coroutine AuthSmsUpdate(Action<ServerApiResult> dst, bool isChange)
    {
        // Only response.result reaches dst, and the rest of the response is dropped. isChange goes
        // to the request constructor as given.
        return NetManager.inst.ExchangePacket(response => dst(response.result), new AuthSmsUpdateRequest(isChange));
    }

    /// <summary>利用規約への同意を報告する</summary>
    public static Coroutine TermsAgreeReportStart(Action<TermsAgreeReportResponse> dst)
    {
        // dst gets the response packet itself, and no agreement state is recorded here.
        return NetManager.inst.ExchangePacket(response => dst(response), new TermsAgreeReportRequest());
    }

    public static Coroutine TweetBuffWordingGetStart(Action<TweetBuffWordingGetResponse> dst)
    {
        return NetManager.inst.ExchangePacket(response => dst(response), new TweetBuffWordingGetRequest());
    }

    public static Coroutine DefenseStaminaRecoverItemUseStart(Action<DefenseStaminaRecoverItemUseResponse> dst, int item_no)
    {
        // item_no is sent as it is, with no check against the inventory before the request.
        return NetManager.inst.ExchangePacket(response => dst(response), new DefenseStaminaRecoverItemUseRequest(item_no));
    }

    #region 装備セット

    public static Coroutine EquipSetEquipStart(Action<EquipSetEquipResponse> dst, int setNo, bool applyEquip = true, bool applyAvatar = true)
    {
        // Both flags default to true, so a caller that omits them sends a request with both flags
        // set.
        return NetManager.inst.ExchangePacket(response => dst(response), new EquipSetEquipRequest(setNo, applyEquip, applyAvatar));
    }

    public static Coroutine EquipSetSaveStart(Action<EquipSetSaveResponse> dst, int setNo, long[] equipList, long[] avatarList)
    {
        // The two arrays are handed to the request constructor directly, with no null or length
        // check here.
        return NetManager.inst.ExchangePacket(response => dst(response), new EquipSetSaveRequest(setNo, equipList, avatarList));
    }

    public static Coroutine EquipSetLoadStart(Action<EquipSetLoadResponse> dst, int setNo)
    {
        // setNo is the only argument, and dst gets the full load response.
        return NetManager.inst.ExchangePacket(response => dst(response), new EquipSetLoadRequest(setNo));
    }

    #endregion

    #region 累計ポイントランキングイベント

    public static Coroutine TotalPointRankingEventMakeRoomStart(Action<ServerApiResult, MapApiResult> dst, int map_no, int organize_type, int timeLimit_sec, int waitTime_sec, string comment, string password, int room_id, int maximum_jon, int limit_lv_max, int limit_lv_min, int reincarnation_max)
    {
        // All eleven arguments go to the request constructor in their declared order. dst gets the
        // response's result and result_as_mapapi instead of the packet.
        return NetManager.inst.ExchangePacket(
            response => dst(response.result, response.result_as_mapapi),
            new TotalPointRankingEventMakeRoomRequest(map_no, organize_type, timeLimit_sec, waitTime_sec, comment, password, room_id, maximum_jon, limit_lv_max, limit_lv_min, reincarnation_max));
    }

    public static Coroutine TotalPointRankingEventListRoomStart(Action<long, PvpRoomInfo[]> dst, int serch_organize_type)
    {
        // dst gets the response's reserve_map_uid and its infoS room array, while
        // serch_organize_type is only forwarded.
        return NetManager.inst.ExchangePacket(
            response => dst(response.reserve_map_uid, response.infoS),
            new TotalPointRankingEventListRoomRequest(serch_organize_type));
    }

    public static Coroutine TotalPointRankingEventDataInitStart(Action<TotalPointRankingEventDataInitResponse> dst)
    {
        // As with the other event getters here, the whole packet goes to dst without being
        // unpacked.
        return NetManager.inst.ExchangePacket(response => dst(response), new TotalPointRankingEventDataInitRequest());
    }

    public static Coroutine TotalPointRankingEventStatusGetStart(Action<TotalPointRankingEventStatusGetResponse> dst)
    {
        return NetManager.inst.ExchangePacket(response => dst(response), new TotalPointRankingEventStatusGetRequest());
    }

    public static Coroutine TotalPointRankingEventResultGetStart(Action<TotalPointRankingEventResultGetResponse> dst)
    {
        return NetManager.inst.ExchangePacket(response => dst(response), new TotalPointRankingEventResultGetRequest());
    }

    public static Coroutine TotalPointRankingEventRankingGetStart(Action<TotalPointRankingEventRankingGetResponse> dst, int startIndex, int dataCount)
    {
        // startIndex and dataCount are forwarded unchanged, and no range check is done before the
        // request.
        return NetManager.inst.ExchangePacket(response => dst(response), new TotalPointRankingEventRankingGetRequest(startIndex, dataCount));
    }

    public static Coroutine TotalPointRankingEventMyRankingDataGetStart(Action<TotalPointRankingEventMyRankingDataGetResponse> dst, int dataRange)
    {
        // dataRange is forwarded unchanged, and dst gets the whole response.
        return NetManager.inst.ExchangePacket(response => dst(response), new TotalPointRankingEventMyRankingDataGetRequest(dataRange));
    }

    #endregion
}
