/*
 * Acts as the game client's central network hub, run as a single MonoBehaviour reached through
 * inst. Connection health is read through properties that combine login flags, device reachability
 * and the socket wrapper; once a loss is confirmed, StartConnectionLost cancels every coroutine on
 * this object, shows a message and starts logout. Position updates for other seats go through
 * MoveCharacter into GetFieldPlayerCtrlWithRequest, which either returns an already displayed
 * controller or sends a character-info request. Before a request is sent,
 * CheckSendCharaInfoRequest and the display-priority checks keep monsters and other players within
 * their display caps, evicting the farthest ranked one when a cap is full. The loading window, its
 * progress counters and the throttled ping share state with the send paths.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

/**
 * サーバー通信の始点
 * 外部から通信を行う際は、このクラスのpublicメソッドを使用する
 * ※たとえ下位のクラスが表示していようと、publicメソッドだったとしても使用してはならない
 * 
 * 通信結果は受け取るパケットのstatusを必ず確認すること
 **/

/// <summary>
/// 通信全般を取り仕切る核となるクラスです。
/// </summary>
public partial class NetManager : MonoBehaviour
{
    #region Static Variables

    /// <summary>
    /// NetManagerの唯一のインスタンスです。
    ///  画面外とのコミュニケーションにおける、唯一のルートとなっています。
    /// </summary>
    public static NetManager inst = null;

    #endregion

    #region Member Variables
    /// <summary>
    /// Assign through channelNo rather than directly, since the property setter also records the
    /// channel for the main player.
    /// </summary>
    private int _channelNo;
    private float? lastAuthTryTime = null;

    /// <summary>
    /// マップ上の特殊状態
    /// </summary>
    public MapSpecialState mapSpcState = MapSpecialState.NONE;

    /// <summary>
    /// 無敵状態時間
    /// </summary>
    private float? invincibleTime = null;

    /// <summary>
    /// Time.time of the last OPC eviction in CheckAddOtherPlayer; with the 60-second interval
    /// below, at most one displayed OPC per minute is evicted to make room outside PvP fields.
    /// </summary>
    private float lastOpcRemoveTime = 0f;
    private const float OpcRemoveTimeInterbal = 60f;

    private GameObject playerGameObject = null;
    private PlayerController playerCtrl = null;

    public int banLv = 0;
    public Boolean isBanAccountMove = false; //アカウントのアクセス禁止
    public int banLostHour = 0;          //利用制限解除まで残り何時間・・・が-1
    public int banTradeLostHour = 0;
    public DateTime banStartTime;
    public int dispBanLv = 0;
    public bool isInspection = false;//運営調査中

    private int cameraCullingMask;
    private bool b_login_task_working;
    private ReturnHomePointDialog _returnHomeDialog;
    private bool isDuringAsyncProcessing;

    private float[] _reloginLastTimes = new float[3];
    private Queue<IEnumerator> asyncProcessOrderQueue = new Queue<IEnumerator>();
    private Dictionary<PacketType, SystemPacketMeta> _systemPacketMetaDictionary = new Dictionary<PacketType, SystemPacketMeta>();
    private List<ReceivePacketInfo> _responsePacketBufferNext = new List<ReceivePacketInfo>();
    private List<ReceivePacketInfo> _responsePacketBufferCurrent = new List<ReceivePacketInfo>();
    private Stopwatch packetExecRunTimer = new Stopwatch();

    #endregion Member Variables

    #region Public Methods

    #region Photon関連

    private bool _titleFirstPassFlag = true;

    /// <summary>
    /// 起動時、各初回時バリューイベントの重複起動を禁止するために使用します。
    /// </summary>
    public bool titleFirstPassFlag
    {
        get { return _titleFirstPassFlag; }
        set { _titleFirstPassFlag = value; }
    }

    /// <summary>
    /// -1 means no loss has been stamped; otherwise it holds local seconds since midnight when a
    /// disconnect was first seen during login work.
    /// </summary>
    private float _connectionLostTime = -1.0f;

    /// <summary>
    /// 広域通信不能状態になった時間
    /// </summary>
    private float connectionLostTime
    {
        get { return _connectionLostTime; }
        set { _connectionLostTime = value; }
    }

    /// <summary>
    /// True only while logged in, not in airplane mode and not relogging, and either the device
    /// reports no internet or the socket wrapper exists but is disconnected. A missing wrapper
    /// already makes isLogin false, so that case never counts as a loss here.
    /// </summary>
    private bool isLostConnectionInField { get { return isLogin && !PluginUtil.IsAirplaneModeOn() && reloginState == ReloginState.Off && (Application.internetReachability == NetworkReachability.NotReachable || (socketWapper != null && !socketWapper.Connected)); } }
    /// <summary>
    /// Reports a loss only after the socket has stayed disconnected during login work for longer
    /// than LoginTaskBaseTimeOutTime (5 s). The first read that sees the disconnect stamps the
    /// start, so timing begins when this property is polled, not when the socket dropped.
    /// </summary>
    private bool isLostConnectionInLoginWorking
    {
        get
        {
            if (false == isLoginWorking) return false;

            if (null == socketWapper) return false;

            if (socketWapper.Connected) return false;

            if (connectionLostTime < 0)
            {
                connectionLostTime = (float)System.DateTime.Now.TimeOfDay.TotalSeconds;
            }

            var totalSeconds = (float)System.DateTime.Now.TimeOfDay.TotalSeconds;
            var dt = totalSeconds - connectionLostTime;
            // Time of day wraps at midnight and gives a negative difference; the stamp is cleared
            // so a later read starts timing again. Example: stamped at 86398 s and read at 2 s
            // gives dt = -86396, the stamp clears and this read returns false.
            if (dt < 0)
            {
                connectionLostTime = -1;
            }

            // Example: stamped at 100.0 s and read at 106.0 s gives dt = 6, which is above 5, so
            // the loss is reported.
            return LoginTaskBaseTimeOutTime < dt;
        }
    }
    /// <summary>
    /// Clears the loss stamp and the login-working flag, then StopAllCoroutines ends every
    /// coroutine started on this component, including any running login or packet exchange task,
    /// before the lost-connection sequence starts.
    /// </summary>
    private void StartConnectionLost()
    {
        connectionLostTime = -1;
        isLoginWorking = false;
        StopAllCoroutines();
        StartCoroutine(StartConnectionLostInternal());
    }
    /// <summary>
    /// The loading window is removed at once so the message box is visible, and logout only begins
    /// after the message box task has finished.
    /// </summary>
    IEnumerator StartConnectionLostInternal()
    {
        connectionLostTime = -1;
        isLoginWorking = false;
        DestroyLoadingWindowNow();

        yield return CommonApiBase.MessageBoxTask(null, string.Empty, StringTable.SystemUI1, true);

        yield return LogoutStart();
    }

    #endregion

    /// <summary>
    /// フィールド移動中か（チャンネル移動を含む）
    /// </summary>
    public bool duringFieldChange { get; set; }

    /// <summary>
    /// 起動した時のダンジョン座席ID番号
    /// nullならフィールド
    /// </summary>
	public int? startMobSeatNo { get; private set; }

    /// <summary>
    /// 最新のチャット履歴番号
    /// </summary>
    public long lastChatHistoryNo { get; set; }

    #region 復活時,死亡時無敵
    public bool isDamageAnnul { get; set; }
    #endregion


    // イベントシーンのための、インスタンスルーム操作権限を持つプレイヤー番号
    public Int32 instRoomAuthorityPlayerNo { get; set; }

    /// <summary>
    /// チュートリアル吹き出しがすでにOPENしているか
    /// </summary>
    public bool isBalloonOpen { get; set; }
    /// <summary>
    /// Adds the tutorial video icon and the description balloon icon to the menu, only on
    /// non-iPhone platforms in Japanese and while the player's level is below the TutorialMovieLv
    /// constant. Each icon is added only if it is not already present and its const entry exists.
    /// </summary>
    private void SettingTutorialMovieIcon()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer || StringTable.languageType != LanguageType.JAPANESE)
        {
            return;
        }
        ConstElement cmd = GlobalResources.GLOBAL_RESOURCES.constData.Find("TutorialMovieLv");
        // If the TutorialMovieLv constant is missing, the level check is skipped and the icons may
        // still be added; the first value is converted with Convert.ToInt32, so a non-numeric
        // entry throws.
        if (cmd != null && (playerCtrl.playerStatus.level >= System.Convert.ToInt32(cmd.value[0])))
        {
            return;
        }
        if (!MenuIconExec.IsExistsIcon(MenuIconDatas.IconKind.TutorialVideo))
        {
            ConstElement cmdIcon = GlobalResources.GLOBAL_RESOURCES.constData.Find("TutorialMovieIcon");
            if (cmdIcon != null)
            {
                MenuIconExec.AddIcon(MenuIconDatas.IconKind.TutorialVideo);
            }
        }

        // isBalloonOpen keeps the balloon icon from being added again even after the icon itself
        // has been removed, for as long as the flag stays true.
        if (!isBalloonOpen && !MenuIconExec.IsExistsIcon(MenuIconDatas.IconKind.Description))
        {
            ConstElement cmdBalloon = GlobalResources.GLOBAL_RESOURCES.constData.Find("TutorialBalloonIcon");
            if (cmdBalloon != null)
            {
                isBalloonOpen = true;
                MenuIconExec.AddIcon(MenuIconDatas.IconKind.Description);
            }
        }
    }

    /// <summary>
    /// 本編開始時コンプリートしていればtrue
    /// </summary>
    public bool isCompleteTutorial { get; set; }

    /// <summary>
    /// These shortcuts read SceneManager on every access, so they always follow whatever managers
    /// the current scene holds.
    /// </summary>
    private FieldPlayerManager fieldPlayerManager
    {
        get { return SceneManager.fieldPlayerManager; }
    }
    private MobManager mobManager
    {
        get { return SceneManager.mobManager; }
    }
    private OPCManager opcManager
    {
        get { return SceneManager.opcManager; }
    }
    private PortalManager portalManager
    {
        get { return SceneManager.portalManager; }
    }

    /// <summary>
    /// Always reads false and ignores any assigned value.
    /// </summary>
    public bool debug_isNoDamageMode
    {
        get { return false; }
        set { }
    }

    /// <summary>
    /// Reads through playerCtrl, so it throws if used before the player controller has been
    /// assigned.
    /// </summary>
    public FieldPlayer mainPlayer
    {
        get
        {
            return playerCtrl.fieldPlayer;
        }
    }

    /// <summary>
    /// ホームフィールドの番号（WHS_ESCAPEで使用）
    /// </summary>
    public int homeFieldNo { get; set; }

    private int _lastEnteredFieldNo = 0;

    /// <summary>
    /// 最終ログイン時のフィールドNO
    /// </summary>
    public int LastEnteredFieldNo
    {
        get
        {
            // 0 means not yet known: the first read loads the stored value for the main player,
            // and a stored 0 makes every later read load again.
            if (_lastEnteredFieldNo == 0)
            {
                _lastEnteredFieldNo = CommonApi.LoadLastLoginField(mainPlayer.playerNo);
            }

            return _lastEnteredFieldNo;
        }

        set
        {
            // Writes to storage only when the value changes and never stores 0, so assigning 0
            // drops the cached value and the next read reloads the saved field.
            if (value != _lastEnteredFieldNo)
            {
                _lastEnteredFieldNo = value;

                if (_lastEnteredFieldNo != 0)
                {
                    CommonApi.SaveLastLoginField(mainPlayer.playerNo, _lastEnteredFieldNo);
                }
            }
        }
    }

    /// <summary>
    /// 通信中検知用
    ///  ※ただしすべての通信を検知できないため、過信しないこと
    /// </summary>
    public bool isEventing { get; set; } = false;

    /// <summary>
    /// AC形式ショップ参照中
    /// </summary>
    public bool isAcShopReading { get; set; } = false;

    /// <summary>
    /// マイページ参照中
    /// </summary>
    public bool isMypageReading { get; set; } = false;

    /// <summary>
    /// Facebook報酬取得中
    /// </summary>
    public bool isFacebookGain { get; set; }

    public bool isGuildRoomOpen { get; set; }

    private SeatNo m_seatNo { get; set; }

    private bool mailWaitCheck { get; set; }

    public bool MailWaitCheck
    {
        set { mailWaitCheck = value; }
    }

    public bool isDumpSubbag { get; set; }

    /// <summary>
    /// Public field so the OPC cap can be changed from the Inspector or code; CheckAddOtherPlayer
    /// compares displayed plus pending OPCs against it.
    /// </summary>
    public int _opcDispMaxCount = 25;

    public int opcDispMaxCount
    {
        get { return _opcDispMaxCount; }
        set { _opcDispMaxCount = value; }
    }

    public DateTime? firstBootDateTime { get; set; }

    public string termAgreeTime { get; set; }

    public bool isTermAgreeTime
    {
        get { return !string.IsNullOrEmpty(termAgreeTime); }
    }

    #endregion

    #region Property Fields

    /// <summary>
    /// 上位サーバーとのコミュニケーションを行うための情報群です。
    /// </summary>
    public AccountInfo accinfo
    {
        get;
        set;
    }

    private HostAndPort hostAndPort { get; set; }

    public int last_connect_port { get; set; }

    /// <summary>
    /// 現在通信を行っているチャンネル番号
    /// </summary>
    public int channelNo
    {
        get { return _channelNo; }

        set
        {
            // The value is always held in memory, but it is saved only when a main player exists
            // and the number is at least 1, so 0 or negative channels are never persisted.
            _channelNo = value;
            if (mainPlayer && _channelNo >= 1)
            {
                CommonApi.SaveLastLoginChannel(mainPlayer.playerNo, _channelNo);
            }
        }
    }

    // 現在通信を行っているチャンネルのdb_channel_fields.no
    public int channelFieldNo { get; set; }

    /// <summary>
    /// タイトル画面からのログインか
    /// trueの場合、途中から遊ぶチャンネル選択は行わない
    /// falseの場合 引き継ぎ等、チャンネル選択を行うか、マニュアルでミニフィールドダイアログを介して接続を行う
    /// </summary>
    public bool isTitleLogin { get; set; }

    private ChannelLoginState channelLoginState { get; set; }

    #region Tcpのみ

    private SocketWrapper socketWapper { get; set; }

    public TcpSocketWrapper tcpSocketWapper
    {
        get
        {
            // The as cast yields null when the active wrapper is not a TcpSocketWrapper.
            return null == socketWapper ? null : socketWapper as TcpSocketWrapper;
        }
    }

    private void CloseSocket()
    {
        // Pending response packets are cleared even when no socket exists; nulling the wrapper
        // afterwards makes both isLogin and isAuthLogin false.
        ClearResponsePacket();

        if (null == socketWapper)
        {
            return;
        }

        socketWapper.closeSocket();
        socketWapper = null;
    }

    #endregion

    #region Photonのみ

    public bool isAuthLogin
    {
        get
        {
            // True whenever a socket wrapper exists, whether or not login has finished.
            return (null != socketWapper);
        }
    }

    #endregion Photonのみ

    /// <summary>
    /// ログインが完了しているかどうか
    /// </summary>
    bool isLogined { get; set; }

    public bool isLogin
    {
        get
        {
            // Needs both a socket wrapper and the completed-login flag, so closing the socket
            // alone is enough to make this false.
            return null != socketWapper && isLogined;
        }
    }

    bool isLoginProgress { get; set; }

    private MobfieldChangeResponsePacket fieldChangePacket { get; set; }
    private PvpNotifyResponsePacket pvpNotifyResponsePacket { get; set; }

    public static int originServerGroupNo { get; set; }

    #endregion Property Fields

    #region SocketWapper

    Coroutine AvatarUpdate(FieldPlayerController fieldPlayerCtrl)
    {
        return StartCoroutine(AvatarUpdateInternal(fieldPlayerCtrl));
    }

    /// <summary>
    /// Runs three steps in order, each waiting for the previous: the equipment list exchange, the
    /// inventory fetch, then the avatar update using both results. If a callback never fires,
    /// eq_data stays null and bags stays an empty array.
    /// </summary>
    IEnumerator AvatarUpdateInternal(FieldPlayerController fieldPlayerCtrl)
    {
        EquipListResponsePacket eq_data = null;

        yield return inst.ExchangePacket<EquipListResponsePacket>(
            (data) => { eq_data = data; },
            new EquipListRequestPacket());

        InventoryListResponsePacket.Bag[] bags = new InventoryListResponsePacket.Bag[0];

        yield return CommonApi.GetInventoryItemListStart((data) => {
            bags = data.inBag;
        });

        yield return AvatarUtil.SetAvatarTask(fieldPlayerCtrl, eq_data, bags);
    }

    #endregion

    /// <summary>
    /// 復活時に数秒ダメージ無効
    /// </summary>
    public Coroutine SpecifiedSecondDamageAnnul(float time)
    {
        return StartCoroutine(SpecifiedSecondDamageAnnulInternal(time));
    }

    /// <summary>
    /// Each call clears isDamageAnnul when its own wait ends, whether or not other calls are still
    /// waiting.
    /// </summary>
    IEnumerator SpecifiedSecondDamageAnnulInternal(float time)
    {
        isDamageAnnul = true;

        yield return new WaitForSeconds(time);

        isDamageAnnul = false;

        yield break;
    }

    #region CharaInfoRequest

    [SerializeField]
    private List<CharaInfoRequest> _charaInfoRequestList = new List<CharaInfoRequest>();
    private List<CharaInfoRequest> charaInfoRequestList { get { return _charaInfoRequestList; } }

    /// <summary>
    /// Counts pending character-info requests of one type by scanning the whole list; the counts
    /// reserve display slots for requests already sent.
    /// </summary>
    int GetCharaInfoRequestCount(CharaInfoPlayerType type)
    {
        int ret = 0;
        charaInfoRequestList.ForEach(item => { if (item.playerType == type) ret++; });
        return ret;
    }
    int opcInfoRequestCount { get { return GetCharaInfoRequestCount(CharaInfoPlayerType.Opc); } }
    int mobInfoRequestCount { get { return GetCharaInfoRequestCount(CharaInfoPlayerType.Mob); } }

    /// <summary>
    /// Seats refused because the OPC display cap was full; each entry holds a retry time 10 seconds
    /// after the refusal and the seat's force flag.
    /// </summary>
    [SerializeField]
    private List<ChrInfoRetryWait> _opcInfoReqRetryWaitList = new List<ChrInfoRetryWait>();
    private List<ChrInfoRetryWait> opcInfoReqRetryWaitList { get { return _opcInfoReqRetryWaitList; } }

    [SerializeField]
    private List<ChrInfoRetryWait> _mobInfoReqRetryWaitList = new List<ChrInfoRetryWait>();
    private List<ChrInfoRetryWait> mobInfoReqRetryWaitList { get { return _mobInfoReqRetryWaitList; } }

    #endregion

    #region other

    /// <summary>
    /// Background画像
    /// </summary>
    public UISprite fadeBgSprite { get; set; }

    /// <summary>
    /// ロード画面
    /// </summary>
    public GameObject loadingWindow;

    private UGUI.LoadingWindow loadingComponent;

    /// <summary>
    /// ロード画面を生成する
    /// </summary>
    public void CreateLoadingWindow(bool isMsg)
    {
        // The component and its GameObject are kept together; DestroyLoadingWindow and
        // UpdateProgress rely on both.
        loadingComponent = UGUI.LoadingWindow.Create();
        loadingWindow = loadingComponent.gameObject;
        if (isMsg)
        {
            loadingComponent.DisplayTips();
        }
    }

    /// <summary>
    ///  ロード画面削除（演出込み）
    /// </summary>
    public void DestroyLoadingWindow()
    {
        // Unity's overloaded bool check treats a destroyed window as missing, so repeated calls do
        // nothing once it is gone. Otherwise the bar is filled to 100% before the object is
        // destroyed 0.2 seconds later.
        if (!loadingWindow) return;

        loadingComponent.SetMainProgress(1);
        Destroy(loadingWindow, 0.2f);
    }

    // ロード画面削除
    public void DestroyLoadingWindowNow()
    {
        if (loadingWindow) Destroy(loadingWindow);
    }

    #endregion other

    #region ping
    [SerializeField]
    private PingRequestPacket _pingRequestPacket = new PingRequestPacket();
    private float pingSentLastTime { get; set; }

    const float sendPingInterval = 10.0f;

    /// <summary>
    /// True for 10 seconds after the last send attempt, measured in Time.time, so SendPing sends at
    /// most once per interval.
    /// </summary>
    bool isWaitSendPingInterval { get { return (Time.time - pingSentLastTime) < sendPingInterval; } }

    PingRequestPacket pingRequestPacket { get { return _pingRequestPacket; } }


    /// <summary>
    /// PINGを送る
    /// </summary>
    void SendPing()
    {
        if (isWaitSendPingInterval)
        {
            return;
        }

        // Exceptions from the send are swallowed, and the timestamp is updated in finally, so a
        // failing send also waits the full interval before the next attempt instead of retrying on
        // every call.
        try
        {
            SendPacket(pingRequestPacket, true);
        }
        catch (Exception)
        {
        }
        finally
        {
            pingSentLastTime = Time.time;
        }

    }

    #endregion

    /// <summary>
    /// ロード画面の値を更新する
    /// </summary>
    void UpdateProgress()
    {
        // Skips when no work has been counted, which also avoids dividing by zero. Example: 3 of 4
        // counted steps gives 0.75, and the clamp holds the bar at 1 if current runs past max.
        if (this.progress_max <= 0)
            return;

        if (loadingWindow != null)
        {
            float progress = (float)progress_current / progress_max;
            loadingComponent.SetMainProgress(Mathf.Clamp(progress, 0, 1));
        }
    }

    public int progress_max = 0;
    public int progress_current = 0;

    /// <summary>
    /// ロード画面用の値を初期化する
    /// 必要なものは、SendPacketかExchangePacketを呼び出した時点で加算される 
    /// </summary>
    void InitProgressIndex()
    {
        // Both counters return to 0, which makes UpdateProgress do nothing until new work is
        // counted.
        progress_current = 0;
        progress_max = 0;
    }

    private const int maxReceivePacketBufferSize = 100; // 受信バッファ最大サイズ
    private const int packetQueueWarningThreshold = 30; // パケットキューが溜まってきた時の警告閾値

    private const float fadeTime = 0.7f;
    private const float charaAvatarResponseWaitTime = 90f;
    public const float MOVE_SEND_INTERVAL_TIME = 0.5f;
    public const float IDOLING_SEND_INTERVAL_TIME = 10f;
    private const float authTimeOutWaitTime = 10f;
    private const float packetExchangeWaitToDialog = 15f;
    private const float packetExchangeAddWaitTime = 15f;
    private const float authTryTimeIgnoreDuration = 60f;
    private const float LoginTaskBaseTimeOutTime = 5f;
    private const float LoginTaskMaxTimeOutTime = 60f;
    private const int LoginTaskMaxRetryCount = 3;
    private const float chrInfoReqWaitTime = 10f;
    private const float chrInfoReqRetryWaitTime = 10f;
    public const int instanceDungeonNo = 30000;
    /// <summary>
    /// sqrDisplayPriorityThreshold and sqrDisplayPriorityOverThreshold, which CalcDisplayPriority
    /// uses, are the squares of the 20 and 100 unit distances given here.
    /// </summary>
    private const float displayPriorityThreshold = 20f;
    private const float sqrDisplayPriorityThreshold = 400f;
    private const float firstDisplayPriority = -1f;
    private const float displayPriorityOverThreshold = 100f;
    private const float sqrDisplayPriorityOverThreshold = 10000f;
    private const float fieldPlayerExchangeWaitTime = 2f;
    private const int helpBookUnlockLevel = 5;
    /// <summary>
    /// Monster display cap, fixed at 25, unlike the adjustable OPC cap.
    /// </summary>
    private const int mobDispMaxCount = 25;
    private const string loginStateReporterKey = "LonginStatusReporter_State";
    public const int tutorialMapNo = 40000;

    private void MoveCharacter(SeatNo inSeatNumber, Vector3? pos = null, Vector3? rot = null, bool force_prefer = false, bool ignore_range = false)
    {
        if (!isLogined) return;

        // With no position, only an already displayed controller can be moved. With a position, a
        // seat that is not displayed yet may trigger a character-info request, and this update is
        // then dropped because GetFieldPlayerCtrlWithRequest returns null for it.
        FieldPlayerController ctrl = !pos.HasValue ? fieldPlayerManager.GetFieldPlayerBySeatId(inSeatNumber) :
            GetFieldPlayerCtrlWithRequest(inSeatNumber, pos.Value, force_prefer, ignore_range, rot);

        // 別のモンスターハウスから送られてくるため、この座標は破棄して問題ない
        if (!ctrl) return;

        // 座席指定移動
        if (pos.HasValue)
        {
            // A height beyond ±1000 is applied at once as a jump, skipping the branches below and
            // the alive-time reset.
            if (Mathf.Abs(pos.Value.y) > 1000.0f)
            {
                ctrl.SetMoveImmediate(pos.Value, rot.HasValue ? rot.Value : ctrl.transform.rotation.eulerAngles);
                return;
            }
        }

        // Player characters that are not being rendered or are playing an emote snap to the
        // target, stationary WvW objects are placed directly, and everything else moves toward the
        // target through SetMoveTo. A missing position or rotation falls back to the current
        // transform.
        if (ctrl.fieldPlayer.playerType == GameConstants.PlayerType.PLAYER && !(ctrl.isRendering))
        {
            ctrl.SetMoveImmediate(
                pos.HasValue ? pos.Value : ctrl.transform.position,
                rot.HasValue ? rot.Value : ctrl.transform.rotation.eulerAngles);
        }
        else if (ctrl.fieldPlayer.playerType == GameConstants.PlayerType.PLAYER && ctrl.getIsEmotioning())
        {
            ctrl.SetMoveImmediate(
                pos.HasValue ? pos.Value : ctrl.transform.position,
                rot.HasValue ? rot.Value : ctrl.transform.rotation.eulerAngles);
        }
        // ディスプレイ系オブジェはインスタンス内でしか置かれないため、範囲外から動かない様にする
        else if (ctrl.WvWObjectInfo != null && ctrl.WvWObjectInfo.stationaryFlg)
        {
            ctrl.SetPositionImmediate(
                pos.HasValue ? pos.Value : ctrl.transform.position,
                rot.HasValue ? rot.Value : ctrl.transform.rotation.eulerAngles);
        }
        else
        {
                ctrl.SetMoveTo(
                    pos.HasValue ? pos.Value : ctrl.transform.position,
                    rot.HasValue ? rot.Value : ctrl.transform.rotation.eulerAngles);
            }

        // 死なない様に
        ctrl.ResetAliveTime();
        // Every controller other than the player's own has its boarding flag cleared on each
        // position update.
        if (!ctrl.isOwnPC) ctrl.IsBoarding = false;
    }

    /// <summary>
    /// Like MoveCharacter, but it always snaps to the position while keeping the current rotation,
    /// and it also fires the summon spawn event for the moved controller.
    /// </summary>
    private void MoveCharacterImmediate(SeatNo inSeatNumber, Vector3? pos, bool force_prefer = false, bool ignore_range = false)
    {
        if (!isLogined) return;

        FieldPlayerController ctrl = !pos.HasValue ? fieldPlayerManager.GetFieldPlayerBySeatId(inSeatNumber) :
            GetFieldPlayerCtrlWithRequest(inSeatNumber, pos.Value, force_prefer, ignore_range);

        // 別のモンスターハウスから送られてくるため、この座標は破棄して問題ない
        if (!ctrl) return;

        ctrl.SetMoveImmediate(pos.HasValue ? pos.Value : ctrl.transform.position, ctrl.transform.rotation.eulerAngles);

        // 死なない様に
        ctrl.ResetAliveTime();
        if (!ctrl.isOwnPC) ctrl.IsBoarding = false;
        mobManager.ExecuteSummonMobSpawnEvent(ctrl);
    }

    /// <summary>
    /// プレイヤーの座標変更
    /// </summary>
    /// <param name="position">変更する座標</param>
    /// <param name="adjustHeight">NavMesh上にきちんと座標合わせるか</param>
    private void SetCharacterPosition(Vector3 position, bool adjustHeight)
    {
        // AdjustHeight gets displayPriorityOverThreshold, 100, as its second argument and updates
        // position by reference before it is assigned to the player object.
        if (adjustHeight)
        {
            // 座標が NavMesh上にないと spawnPosで例外が起きる
            // height も取得して置きたいため、直接合わせている
            CommonUtilBase.AdjustHeight(ref position, displayPriorityOverThreshold);
        }

        playerGameObject.transform.position = position;
    }

    /// <summary>
    /// Returns the existing controller for the seat, or null in every other case; for a seat that
    /// is not shown yet and lies in range and in the valid seat range, it may send a
    /// ChrInfoRequestPacket as a side effect.
    /// </summary>
    private FieldPlayerController GetFieldPlayerCtrlWithRequest(SeatNo seatId, Vector3 position,
        bool isForcePrefer = false, bool ignore_range = false, Vector3? rot = null)
    {
        FieldPlayerController ctrl = fieldPlayerManager.GetFieldPlayerBySeatId(seatId);
        if (ctrl != null)
        {
            return ctrl;
        }

        if (!ignore_range)
        {
            // Range is checked with squared distance against the player's sqr_xxxx_recieve_radius,
            // so no square root is needed; ignore_range skips this check entirely.
            float sqrDis = Vector3.SqrMagnitude(position - PlayerController.inst.transform.position);

            if (playerCtrl.sqr_xxxx_recieve_radius < sqrDis)
            {
                return null; // 通知範囲より遠いため、Mobは存在しない
            }
        }

        // シートは モブ=0~120,120~, OPC=1000~, Ph情報=10000~, Ph個人店=20000~, 砦砲台=3000~  
        SeatNo first_seat_no = 1;
        SeatNo last_seat_no = 1000;
        SeatNo last_mob_seat_no = 120;
        // Without a starting mob seat, seats up to the current field capacity are mobs and valid
        // seats end at 1000. With one, every seat below it is a mob, and above 256 the valid range
        // extends to 10000. Example: startMobSeatNo 300 makes seats 1 to 299 mobs and 300 to 10000
        // OPCs.
        if (startMobSeatNo != null)
        {
            last_mob_seat_no = (SeatNo)(startMobSeatNo.Value - 1);
            if (startMobSeatNo.Value > 256) last_seat_no = 10000;
        }
        else
        {
            last_mob_seat_no = (SeatNo)Mathf.Max(SceneManager.currentField.capacity);
        }

        // Seats outside the valid range, such as 0 or the ranges above the limit, are ignored
        // without any request.
        if (seatId < first_seat_no || last_seat_no < seatId)
        {
            return null;
        }

        // プレイヤーかモンスターか
        bool isMob = (seatId <= last_mob_seat_no);
        CharaInfoPlayerType playerType = isMob ? CharaInfoPlayerType.Mob : CharaInfoPlayerType.Opc;
        // A refusal leaves the seat in the retry wait list kept by CheckSendCharaInfoRequest.
        if (!CheckSendCharaInfoRequest(playerType, seatId, position, isForcePrefer))
        {
            // 送れない時は、待機列に並ぶ
            return null;
        }

        // リクエスト検索
        int index = charaInfoRequestList.FindIndex(item => item.seatId == seatId);
        // While a request for the seat is still inside its 10-second wait, no second packet is
        // sent; only the latest position and rotation are written back into the list entry. Once
        // the wait has passed, a new entry and a new packet are added.
        if (0 <= index)
        {
            CharaInfoRequest reqInfo = charaInfoRequestList[index];
            if (!reqInfo.isFinishWaitTime)
            {
                // 要求出力済みで、応答来ていないものはリクエスト禁止。
                reqInfo.position = position;
                reqInfo.chrInfoReqRot = rot;
                charaInfoRequestList[index] = reqInfo;
                return null;
            }
        }

        // The entry records the deadline Time.time + 10 s and counts toward the display cap
        // through opcInfoRequestCount or mobInfoRequestCount for as long as it stays in the list.
        charaInfoRequestList.Add(new CharaInfoRequest(seatId, (Time.time + chrInfoReqWaitTime),
            position, playerType, ignore_range, rot, isForcePrefer));

        ChrInfoRequestPacket packet = new ChrInfoRequestPacket(seatId);
        SendPacket(packet, true);

        return null;
    }

    private bool CheckSendCharaInfoRequest(CharaInfoPlayerType type, SeatNo seatId, Vector3 position, bool isForcePrefer)
    {
        // OPC seats use the OPC retry list, and every other type uses the mob list.
        var requestInfoWaitList = type == CharaInfoPlayerType.Opc ? opcInfoReqRetryWaitList : mobInfoReqRetryWaitList;
        return CheckSendCharaInfoRequest(requestInfoWaitList, type, seatId, position, isForcePrefer);
    }

    private bool CheckSendCharaInfoRequest(List<ChrInfoRetryWait> requestInfoWaitList, CharaInfoPlayerType type, SeatNo seatId, Vector3 position, bool isForcePrefer)
    {
        // On success the seat is removed from the retry list; on refusal it is added once with a
        // retry time 10 seconds ahead, and an existing entry keeps its original time.
        int index = requestInfoWaitList.FindIndex(item => item.seatId == seatId);
        if (CheckAddPlayer(type, seatId, position, isForcePrefer))
        {
            if (index >= 0)
            {
                requestInfoWaitList.RemoveAt(index);
            }
            return true;
        }
        else
        {
            // リトライ待機
            if (index < 0)
            {
                requestInfoWaitList.Add(new ChrInfoRetryWait(seatId, (Time.time + chrInfoReqRetryWaitTime), isForcePrefer));
            }
            return false;
        }
    }

    /// <summary>
    /// Returns -1 for seats that must always be shown, and otherwise the horizontal squared
    /// distance to the player; CheckAddFieldPlayer evicts larger values first. Example: a seat 30
    /// units away gives 900.
    /// </summary>
    private float CalcDisplayPriority(SeatNo seatId, Vector3 position, FieldPlayerController fieldPlayerCtrl, bool isIgnoreRange)
    {
        if (isIgnoreRange)
        {
            // 必ず表示するように
            return firstDisplayPriority;
        }

        // パーティーメンバーは必ず表示
        if (PartyManager.inst.IsPartyMemberBySeatId(seatId))
        {
            return firstDisplayPriority;
        }

        // 強制通信表示を持っている時セーフ
        if (fieldPlayerCtrl)
        {
            if (fieldPlayerCtrl.fieldPlayer.force_send_collision || fieldPlayerCtrl.EventstaffType != GameConstants.EventStaffType.NoneEventStaff 
                || fieldPlayerCtrl.PlayerSummonerSeatNo == mainPlayer.SeatId)
            {
                return firstDisplayPriority;
            }
        }


        // ターゲットが同高度にいるように見せる
        position.y = playerCtrl.transform.position.y;
        // The target's height was set to the player's just above, so only horizontal distance
        // counts.
        float sqrDis = Vector3.SqrMagnitude(position - playerCtrl.transform.position);

        // Within 20 units (squared 400) the seat is always kept. At 100 units (squared 10000) or
        // more the squared distance is returned at once, so far seats rank as evicted first.
        if (sqrDis <= sqrDisplayPriorityThreshold)
        {
            return firstDisplayPriority;
        }
        if (sqrDis >= sqrDisplayPriorityOverThreshold)
        {
            return sqrDis;
        }

        // In a defense battle, monsters on the ATTACK team are always kept.
        if (DefenseController.instance != null)
        {
            if (fieldPlayerCtrl != null)
                {
                if (fieldPlayerCtrl.IsMob)
                {
                    if (fieldPlayerCtrl.fieldPlayer.teamType == GameConstants.TeamType.ATTACK) return firstDisplayPriority;
                }
            }
        }

        return sqrDis;
    }

    private bool CheckAddPlayer(CharaInfoPlayerType type, SeatNo seatId, Vector3 position, bool isForcePrefer)
    {
        // Any type other than Opc or Mob is refused.
        switch (type)
        {
            case CharaInfoPlayerType.Opc:
                return CheckAddOtherPlayer(seatId, position, isForcePrefer);
            case CharaInfoPlayerType.Mob:
                return CheckAddMob(seatId, position, isForcePrefer, false);
            default:
                return false;
        }
    }

    private bool CheckAddOtherPlayer(SeatNo seatId, Vector3 position, bool isForcePrefer)
    {
        // Pending requests reserve slots. Example: with 20 OPCs shown and 5 requests pending, 25
        // is not below the default cap of 25, so the replacement search runs.
        if (opcManager.GetOPCCount() + opcInfoRequestCount < opcDispMaxCount)
        {
            return true;
        }

        FieldPlayerController ctrl;
        var isAdd = CheckAddFieldPlayer(opcManager, seatId, position, isForcePrefer, out ctrl);

        // An eviction candidate was found; outside PvP fields it is removed only if 60 seconds
        // have passed since the last eviction, and otherwise the new seat is refused.
        if (ctrl)
        {
            if (!opcManager.IsPvpField && lastOpcRemoveTime + OpcRemoveTimeInterbal > Time.time)
            {
                return false;
            }

            lastOpcRemoveTime = Time.time;

            opcManager.Remove(ctrl);
        }

        return isAdd;
    }

    /// <summary>
    /// PvP-aware variant that does not count pending requests. When the incoming seat is on the
    /// player's team and twice the ally count exceeds the non-ally count, eviction is limited to
    /// allies. Example: 25 shown with 10 allies gives 20 &gt; 15, so only allies may be evicted;
    /// with 5 allies, 10 &gt; 20 fails and anyone may be.
    /// </summary>
    private bool CheckAddOtherPlayer(SeatNo seatId, Vector3 position, bool isForcePrefer, GameConstants.TeamType? targetTeamType)
    {
        var opcCount = opcManager.GetOPCCount();
        if (opcCount < opcDispMaxCount)
        {
            return true;
        }

        var myTeamType = PlayerController.inst.fieldPlayer.teamType;
        var isIgnoreFriend = false;
        if (opcManager.IsPvpField && targetTeamType.HasValue && targetTeamType.Value == myTeamType)
        {
            var myTeamCount = 0;
            foreach (var managerCtrl in opcManager)
            {
                if (managerCtrl.fieldPlayer.teamType == myTeamType)
                {
                    myTeamCount += 1;
                }
            }

            isIgnoreFriend = (myTeamCount * 2 > opcCount - myTeamCount);
        }

        FieldPlayerController ctrl;
        var isAdd = CheckAddFieldPlayer(opcManager, seatId, position, isForcePrefer, isIgnoreFriend, myTeamType, out ctrl);

        if (ctrl)
        {
            // Removal here has no time limit, unlike the other overload.
            opcManager.Remove(ctrl);
        }

        return isAdd;
    }

    private bool CheckAddMob(SeatNo seatId, Vector3 pos, bool force_prefer, bool isOwnSummonMob)
    {
        // Same slot reservation as for OPCs, but against the fixed cap of 25.
        if (mobManager.GetMobCount() + mobInfoRequestCount < mobDispMaxCount) // mobDispMaxCount:マイカーチャーは参照に加えない
        {
            return true;
        }

        // 自プレイヤーのサモン召喚モブはターゲットリストに最低一人はいて欲しいので 参照最大数より字数くても表示して置く
        if (isOwnSummonMob)
        {
            return true;
        }

        FieldPlayerController ctrl;
        var isAdd = CheckAddFieldPlayer(mobManager, seatId, pos, force_prefer, out ctrl);
        // The farthest ranked monster is removed at once to make room.
        if (ctrl)
        {
            mobManager.Remove(ctrl);
        }

        return isAdd;
    }

    private bool CheckAddFieldPlayer(IEnumerable<FieldPlayerController> fieldPlayerCtrls,
        SeatNo seatId, Vector3 position, bool isForcePrefer, bool isIgnoreFriend, GameConstants.TeamType allyTeamType, out FieldPlayerController removeController)
    {
        // Delegates to the ally-only search when isIgnoreFriend is set, and otherwise to the
        // search over all controllers.
        if (isIgnoreFriend)
        {
            return CheckAddFieldPlayer(fieldPlayerCtrls, seatId, position, isForcePrefer, allyTeamType, out removeController);
        }

        return CheckAddFieldPlayer(fieldPlayerCtrls, seatId, position, isForcePrefer, out removeController);
    }

    /// <summary>
    /// disp_priorityを計算し、重要度順に並んだ戻り値(候補は1人）を返す
    /// </summary>
    private bool CheckAddFieldPlayer(IEnumerable<FieldPlayerController> fieldPlayerCtrls,
        SeatNo seatId, Vector3 position, bool isForcePrefer, out FieldPlayerController removeController)
    {
        removeController = null;

        // Starts from the newcomer's own priority, or -1 when forced, and keeps the controller
        // with the highest priority above it. Example: a newcomer at 900 with shown controllers at
        // 2500 and 6400 selects the one at 6400. A newcomer at -1 can displace any ranked
        // controller, but a farther newcomer never displaces a nearer one.
        float prefer_pri = isForcePrefer ? firstDisplayPriority : CalcDisplayPriority(seatId, position, null, false); // -1で優先度設定

        if (fieldPlayerCtrls != null)
        {
            // ディスプレイプライオリティ低い順に退場するOPCを取っておく

            foreach (var ctrl in fieldPlayerCtrls)
            {
                var priority = CalcDisplayPriority(ctrl.seatId, ctrl.transform.position, ctrl, ctrl.IgnoreRangeDisp);
                if (prefer_pri < priority)
                {
                    prefer_pri = priority;
                    removeController = ctrl;
                }
            }
        }

        if (removeController != null)
        {
            return true;
        }

        // With no candidate, only a forced request is still accepted, and it is then added without
        // any removal.
        return isForcePrefer;
    }

    private bool CheckAddFieldPlayer(IEnumerable<FieldPlayerController> fieldPlayerCtrls,
        SeatNo seatId, Vector3 position, bool isForcePrefer, GameConstants.TeamType allyTeamType, out FieldPlayerController removeController)
    {
        removeController = null;

        float prefer_pri = isForcePrefer ? firstDisplayPriority : CalcDisplayPriority(seatId, position, null, false); // -1で優先度設定

        foreach (var ctrl in fieldPlayerCtrls)
        {
            // Only controllers on allyTeamType are candidates, so this search never evicts
            // opponents.
            if (ctrl.fieldPlayer.teamType != allyTeamType)
            {
                continue;
            }

            // ディスプレイプライオリティ低い順に退場するOPCを取っておく
            var priority = CalcDisplayPriority(ctrl.seatId, ctrl.transform.position, ctrl, ctrl.IgnoreRangeDisp);
            if (prefer_pri < priority)
            {
                prefer_pri = priority;
                removeController = ctrl;
            }
        }

        if (removeController != null)
        {
            return true;
        }

        return isForcePrefer;
    }
}
