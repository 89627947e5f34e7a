/*
 * The parts of NetManager that the other NetManager files call and that were missing: the packet
 * exchange (send a request, wait for its response), authentication over a TcpSocketWrapper,
 * login and logout state, the receive buffers and the async process queue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class NetManager : MonoBehaviour
{
    /// <summary>受信した全パケットが通知される</summary>
    public event PacketRecieveHandler packetRecieveEvent;

    /// <summary>
    /// Runs the client's request-and-response exchanges with the server and the session lifecycle
    /// built on them, all as coroutines on this behaviour. Requests go out through socketWapper,
    /// and CountProgress brackets counted exchanges with progress_max and progress_current.
    /// Authentication stores the TcpSocketWrapper it receives in socketWapper. Login then asks for
    /// a map change, waits for fieldChangePacket, and hands it to ChangeFieldTask, which fetches
    /// field-in data and has EnterFieldTask rebuild the scene. Logout and relogin close the socket
    /// and reset isLogined and reloginState, and queued async processes run one at a time under
    /// isDuringAsyncProcessing.
    /// </summary>
    private Dictionary<PacketType, SystemPacketMeta> systemPacketMetaDictionary { get { return _systemPacketMetaDictionary; } }
    private List<ReceivePacketInfo> responsePacketBufferNext { get { return _responsePacketBufferNext; } }
    private List<ReceivePacketInfo> responsePacketBufferCurrent { get { return _responsePacketBufferCurrent; } }

    /// <summary>ログイン処理中</summary>
    public bool isLoginWorking
    {
        get { return b_login_task_working; }
        private set { b_login_task_working = value; }
    }

    /// <summary>
    /// Off when idle. StartReloginWithConfirmation proceeds only from Off and moves to WaitInput
    /// while its dialog is open, and ReloginTask sets Relogining. Login, logout and the end of a
    /// relogin all return it to Off.
    /// </summary>
    private ReloginState reloginState { get; set; }

    public ReturnHomePointDialog returnHomeDialog
    {
        get { return _returnHomeDialog; }
    }

    /// <summary>今回処理しきれなかったパケットを次フレームの処理対象にする</summary>
    private void SwitchPacketBuffer()
    {
        // Swaps the two list references so no elements are copied; whichever list was Next becomes
        // Current, and the old Current becomes Next.
        var next = _responsePacketBufferNext;
        _responsePacketBufferNext = _responsePacketBufferCurrent;
        _responsePacketBufferCurrent = next;
    }

    private void ClearResponsePacket()
    {
        // Both lists are emptied, so neither pending nor carried-over responses survive.
        _responsePacketBufferCurrent.Clear();
        _responsePacketBufferNext.Clear();
    }

    /// <summary>パケットを送るだけ（応答を待たない）</summary>
    public void SendPacket(RequestPacket packet, bool isNoProgress)
    {
        // With no connection the packet is dropped silently and progress_max is left as it was.
        if (socketWapper == null) return;
        // Only sends with isNoProgress false add to progress_max. ExchangePacketTimeoutTask passes
        // true because CountProgress has already counted the whole exchange once, however many
        // retries it makes.
        if (!isNoProgress) progress_max++;
        socketWapper.sendPacket(packet);
    }

    #region ExchangePacket

    public Coroutine ExchangePacket<T>(Action<T> dst, RequestPacket<T> request) where T : ResponsePacket
    {
        // The cast to the untyped RequestPacket makes overload resolution pick the overload below,
        // with T inferred from dst.
        return ExchangePacket<T>(dst, (RequestPacket)request);
    }

    /// <summary>リクエストを送り、T型の応答をdstに渡す。時間切れでは待ち続けるか確認する</summary>
    public Coroutine ExchangePacket<T>(Action<T> dst, RequestPacket request) where T : ResponsePacket
    {
        // SendRequestPacket gets no cancel callback and no trap; the two wait settings are passed
        // through unchanged.
        return StartCoroutine(CountProgress(SendRequestPacket<T>(request, dst, null, null, packetExchangeWaitToDialog, packetExchangeAddWaitTime)));
    }

    /// <summary>確認なしで timeout 秒待ち、来なければ retryCount 回まで送り直す。最後まで来なければdstは呼ばれない</summary>
    public Coroutine ExchangePacket<T>(Action<T> dst, RequestPacket request, float timeout, int retryCount = 0) where T : ResponsePacket
    {
        // retryCount 0 means a single send. For example, timeout 5 with retryCount 2 allows up to
        // three sends and about 15 seconds before giving up, and dst is then never called.
        return StartCoroutine(CountProgress(ExchangePacketTimeoutTask<T>(dst, request, timeout, retryCount)));
    }

    public Coroutine ExchangePacketWithDialog<T>(Action<T> dst, Action cancel, RequestPacket<T> request) where T : ResponsePacket
    {
        return ExchangePacketWithDialog<T>(dst, cancel, (RequestPacket)request);
    }

    /// <summary>ExchangePacketと同じだが、キャンセル時にcancelも呼ぶ</summary>
    public Coroutine ExchangePacketWithDialog<T>(Action<T> dst, Action cancel, RequestPacket request) where T : ResponsePacket
    {
        return StartCoroutine(CountProgress(SendRequestPacket<T>(request, dst, cancel, null, packetExchangeWaitToDialog, packetExchangeAddWaitTime)));
    }

    /// <summary>ownerのコルーチンとして実行する（ownerが消えれば止まる）</summary>
    public Coroutine ExchangePacketWithOwner<T>(Action<T> dst, RequestPacket request, MonoBehaviour owner) where T : ResponsePacket
    {
        // Not wrapped in CountProgress, so this exchange leaves the progress counts alone. Because
        // the coroutine belongs to owner, stopping or destroying owner ends the wait.
        return owner.StartCoroutine(SendRequestPacket<T>(request, dst, null, null, packetExchangeWaitToDialog, packetExchangeAddWaitTime));
    }

    /// <summary>trapを満たすT型の応答だけを受け取る</summary>
    public Coroutine ExchangePacketWithTrap<T>(Action<T> dst, RequestPacket request, Predicate<T> trap) where T : ResponsePacket
    {
        return StartCoroutine(CountProgress(SendRequestPacket<T>(request, dst, null, trap, packetExchangeWaitToDialog, packetExchangeAddWaitTime)));
    }

    public Coroutine ExchangePacketWithTrapAndDialog<T>(Action<T> dst, Action cancel, RequestPacket request, Predicate<T> trap) where T : ResponsePacket
    {
        return StartCoroutine(CountProgress(SendRequestPacket<T>(request, dst, cancel, trap, packetExchangeWaitToDialog, packetExchangeAddWaitTime)));
    }

    /// <summary>
    /// progress_max rises when the coroutine starts, and progress_current only once task has run to
    /// its end. A task stopped before that leaves current one behind max.
    /// </summary>
    IEnumerator CountProgress(IEnumerator task)
    {
        progress_max++;
        yield return task;
        progress_current++;
    }

    IEnumerator ExchangePacketTimeoutTask<T>(Action<T> dst, RequestPacket request, float timeout, int retryCount) where T : ResponsePacket
    {
        // The handler keeps only the first packet of type T and ignores later ones and other
        // types. received is shared across attempts, so a late reply to an earlier send also ends
        // the loop.
        T received = null;
        PacketRecieveHandler handler = (type, packet) =>
        {
            if (received == null && packet is T) received = (T)packet;
        };
        // The handler is subscribed before the first send, so a reply that arrives before the wait
        // begins is still caught.
        packetRecieveEvent += handler;
        // Waits are measured in wall-clock time: the reply comes from another process.
        for (int i = 0; i <= retryCount && received == null && socketWapper != null; i++)
        {
            // The stopwatch restarts on each attempt, so each send gets the full timeout in real
            // seconds, unaffected by Time.timeScale.
            var clock = System.Diagnostics.Stopwatch.StartNew();
            SendPacket(request, true);
            // The wait also ends if socketWapper becomes null, and the loop condition then stops
            // further retries.
            yield return new WaitUntil(() => received != null || clock.Elapsed.TotalSeconds > timeout || socketWapper == null);
        }
        // Unsubscribed whether the reply came or not, so the closure stops receiving once the
        // exchange is over.
        packetRecieveEvent -= handler;
        if (received != null && dst != null)
        {
            dst(received);
        }
    }

    #endregion

    #region 認証

    /// <summary>未接続なら設定のサーバーへ接続して認証する</summary>
    public Coroutine StartAuth()
    {
        return StartAuth(null, null, false);
    }

    public Coroutine StartAuth(Action<AuthResponse, bool> dst, HostAndPort host)
    {
        return StartAuth(dst, new HostAndPort[] { host }, false);
    }

    /// <summary>
    /// hostS（nullなら現在のサーバーのタイトルサーバー）へ接続して認証する。dstには認証の応答とGMかどうか。
    /// 直前の失敗から authTryTimeIgnoreDuration 秒の間は、isForce でなければ接続を試さない
    /// </summary>
    public Coroutine StartAuth(Action<AuthResponse, bool> dst, HostAndPort[] hostS, bool isForce)
    {
        return StartCoroutine(StartAuthTask(dst, hostS, isForce));
    }

    IEnumerator StartAuthTask(Action<AuthResponse, bool> dst, HostAndPort[] hostS, bool isForce)
    {
        // Already connected: no new authentication happens. dst gets a null response together with
        // the GM flag from the last authentication, so callers must accept a null response.
        if (socketWapper != null && socketWapper.Connected)
        {
            if (dst != null) dst(null, CommonApi.isLastAuthGm);
            yield break;
        }
        // For example, with authTryTimeIgnoreDuration 10 and a failure at Time.time 100, a
        // non-forced call at 105 returns null and false at once, while a call at 111 tries again.
        // Time.time is scaled game time.
        if (!isForce && lastAuthTryTime.HasValue && Time.time - lastAuthTryTime.Value < authTryTimeIgnoreDuration)
        {
            if (dst != null) dst(null, false);
            yield break;
        }
        // A wrapper that exists but is not connected is closed before a new connection is made.
        CloseSocket();

        if (hostS == null)
        {
            if (ServerInfo.currentServerInfo.serverMappingInfoList.Count == 0)
            {
                // An empty mapping list is refreshed first so that title server hosts can be
                // listed from it.
                yield return StartCoroutine(CommonApi.UpdateServerMappingTask());
            }
            hostS = ServerInfo.currentServerInfo.serverMappingInfoList.GetTitleServerHostArray(true);
        }

        AuthResponse response = null;
        TcpSocketWrapper socket = null;
        // AuthLoginTask reports both the response and the socket. The success branch below reads
        // response.termAgreeTime, so a non-null socket is expected to come with a non-null
        // response.
        yield return StartCoroutine(CommonApi.AuthLoginTask((res, s) =>
        {
            response = res;
            socket = s;
        }, accinfo, hostS, authTimeOutWaitTime, this));

        if (socket != null)
        {
            socketWapper = socket;
            // Success clears lastAuthTryTime so later calls skip the failure-window check; a
            // failure stamps Time.time and opens that window.
            lastAuthTryTime = null;
            termAgreeTime = response.termAgreeTime;
        }
        else
        {
            lastAuthTryTime = Time.time;
        }

        // The GM flag is true only when a response exists and carries gmFlag.
        if (dst != null) dst(response, response != null && response.gmFlag);
    }

    /// <summary>ログインしていなければ認証用の接続を閉じる</summary>
    public void EndAuth()
    {
        // A logged-in session keeps its socket; only a connection made for authentication alone is
        // closed.
        if (isLogined) return;
        CloseSocket();
    }

    #endregion

    #region ログイン・ログアウト

    public Coroutine StartLogin(PlayerInfo playerInfo, bool isLogin, int requestChannel, int mapNo)
    {
        return StartCoroutine(StartLoginInternal(playerInfo, isLogin, requestChannel, mapNo, false, true, 0));
    }

    /// <summary>
    /// playerInfoのキャラクターでチャンネルに入り、mapNo（0なら前回のフィールド）へ移動を要求する（mapchangeの6番目の引数がキャラクター番号）。
    /// ログイン中に届いたフィールド移動通知（fieldChangePacket）を待って、そのフィールドに入る
    /// </summary>
    IEnumerator StartLoginInternal(PlayerInfo playerInfo, bool isLogin, int requestChannel, int mapNo, bool isAvaUpdate, bool isCheckAppVersion, int retryCount)
    {
        // isLoginWorking covers the whole login, including field entry; isLoginProgress covers
        // only the wait for the field-change notice.
        isLoginWorking = true;
        isLoginProgress = true;
        // Cleared so that only a notice arriving during this login ends the wait below.
        fieldChangePacket = null;
        InitProgressIndex();

        // The argument-less StartAuth reuses an open connection, or returns early inside the
        // failure window. Either way, a null socketWapper afterwards sends the player back to the
        // title.
        yield return StartAuth();
        if (socketWapper == null)
        {
            isLoginWorking = false;
            isLoginProgress = false;
            yield return LogoutStart();
            yield break;
        }

        isTitleLogin = isLogin;
        _channelNo = requestChannel;
        if (playerCtrl != null)
        {
            mainPlayer.playerNo = playerInfo.PlayerNo;
            mainPlayer.playerName = playerInfo.CharaName;
            playerCtrl.playerStatus.charaNo = playerInfo.PlayerNo;
            ShortCutManager.m_inst.loginCharaNo = playerInfo.PlayerNo;
            // the character's own looks, under what it wears (field entry puts that on)
            playerCtrl.GetAvatar.set(new AvatarDisplay(playerInfo));
        }
        // the shortcuts are the logged-in character's (new slots, filled on entering the field)
        ShortCutManager.m_inst.loginCharaNo = playerInfo.PlayerNo;
        // The command carries mapNo, and the character number as its sixth argument; the reply is
        // not awaited here, and the wait below ends once fieldChangePacket is set.
        GameCommandApi.RequestCommand("mapchange", mapNo, 0, 0, 0, 0, playerInfo.PlayerNo);

        var clock = System.Diagnostics.Stopwatch.StartNew();
        // Waits in real seconds, ending on the notice, on the socket going away, or after
        // LoginTaskMaxTimeOutTime seconds.
        yield return new WaitUntil(() => fieldChangePacket != null || socketWapper == null || clock.Elapsed.TotalSeconds > LoginTaskMaxTimeOutTime);
        isLoginProgress = false;
        if (fieldChangePacket == null)
        {
            isLoginWorking = false;
            yield return LogoutStart();
            yield break;
        }

        // the login's answer says whether the character's tutorial is complete: without it, its first login enters the tutorial's map
        if (!(isCompleteTutorial = fieldChangePacket.isCompleteTutorial) && mapNo == 0)
        {
            // isCompleteTutorial is assigned from the notice before it is tested. The login is
            // rerun with tutorialMapNo; that call's mapNo is not 0 and so cannot branch here
            // again, and its StartAuth finds the connection already open.
            yield return StartLoginInternal(playerInfo, isLogin, requestChannel, tutorialMapNo, isAvaUpdate, isCheckAppVersion, retryCount);
            yield break;
        }
        // isLogined is set before the field is entered, so EndAuth leaves the socket open during
        // entry.
        isLogined = true;
        reloginState = ReloginState.Off;
        yield return ChangeFieldTask(fieldChangePacket);
        // the login's first entry asks for the login bonus (its menu icon shows what it gave)
        GameSystem.inst.loginBonusReceive.StartLoginBonusRequest(isLogin);
        // at the start the server tells whether the tutorial was cleared; after it the town lists the pickup events
        yield return TutorialClearAchieve.CheckTutorialClearAchieve(PlayerController.inst.fieldPlayer.playerNo);
        if (PickupEventListExec.IsCreateField()) PickupEventListExec.Create();
        isLoginWorking = false;
    }

    /// <summary>サーバーからのフィールド移動通知を受け取る</summary>
    void StartChangeField(MobfieldChangeResponsePacket packet)
    {
        // Started and not awaited, and not counted in the progress figures.
        StartCoroutine(ChangeFieldTask(packet));
    }

    /// <summary>移動先フィールドの情報を受け取り、現在のフィールドとして記録して、そのフィールドに入る</summary>
    IEnumerator ChangeFieldTask(MobfieldChangeResponsePacket packet)
    {
        // fieldChangePacket is overwritten on every change, so it always holds the latest notice,
        // not only the login's.
        fieldChangePacket = packet;
        // duringFieldChange spans the whole change. If fieldIn is null or its inFieldNumber is 0,
        // no field is entered, but the flag is still cleared.
        duringFieldChange = true;
        MobfieldInResponse fieldIn = null;
        yield return ExchangePacket<MobfieldInResponse>(res => fieldIn = res, new MobfieldInRequest());
        if (fieldIn != null && fieldIn.inFieldNumber != 0)
        {
            channelMapNo = fieldIn.inFieldNumber;
            // For a room map the geometry number becomes the field number; otherwise the map
            // number is used for both. LastEnteredFieldNo records only non-room fields, so
            // ReloginTask returns to the last non-room field.
            channelFieldNo = IsRoomMap(channelMapNo) ? fieldIn.inFieldGeometryNumber : channelMapNo;
            if (playerCtrl != null && !IsRoomMap(channelMapNo))
            {
                LastEnteredFieldNo = fieldIn.inFieldNumber;
            }
            yield return EnterFieldTask(fieldIn);
        }
        duringFieldChange = false;
    }

    /// <summary>今いるフィールドのマップ</summary>
    GameObject m_FieldMap;

    /// <summary>
    /// フィールドに入る: 開いている画面（キャラクター選択・チャンネル選択・前のフィールドの窓）を閉じ、前のフィールドを片付け、
    /// 新しいフィールドのリソースとマップを読み込み、自分を答えの席と位置に置いてアバターとそのフィールドのNPCを置き、
    /// メインUI（ミニマップ・チャンネル・フィールド名、ワールドとチュートリアルのアイコン）を出す
    /// </summary>
    IEnumerator EnterFieldTask(MobfieldInResponse fieldIn)
    {
        // Teardown comes first (selection windows, room map, all UI, the previous scene and map),
        // then the loading window and the new map.
        CharacterSelectWindowManager charaSelect = FindObjectOfType<CharacterSelectWindowManager>();
        if (charaSelect != null)
        {
            charaSelect.CloseAll();
        }
        // the selection's backdrop map (CharacterSelectWindowManager.LoadBackMap) goes with it
        Destroy(GameObject.Find("CharaSelectMap(Clone)"));
        LeaveRoomMap();
        UIManager.inst.AllUIDelete();
        if (SceneManager.currentField != null)
        {
            SceneManager.Reset();
        }
        if (m_FieldMap != null)
        {
            Destroy(m_FieldMap);
        }
        CreateLoadingWindow(true);
        // currentField is looked up by the geometry number before loading, and LoadMapScene below
        // takes its map_path.
        SceneManager.currentField = GlobalResources.GLOBAL_RESOURCES.fieldData.find(fieldIn.inFieldGeometryNumber);
        yield return CommonApi.LoadMapResourceStart(res => { }, fieldIn, false);
        yield return StartCoroutine(CommonApi.LoadMapScene(map => m_FieldMap = map, SceneManager.currentField.map_path, this));
        if (m_FieldMap != null)
        {
            SceneManager.inst.SyncMapAnimation(m_FieldMap);
            UIManager.inst.mainUI.UpdateMap(m_FieldMap);
        }
        // The seat number from the answer is stored both in m_seatNo and on mainPlayer.
        m_seatNo = mainPlayer.SeatId = fieldIn.inSeatNumber;
        SetCharacterPosition(fieldIn.inPos, false);
        if (playerCtrl != null)
        {
            yield return AvatarUpdate(playerCtrl);
        }
        // a fallen character (returned home by the death dialog) stands again with the HP the server gives it
        if (playerCtrl != null && playerCtrl.IsDead)
        {
            // The status is refreshed from the server before Revival, so the character stands with
            // the server's HP.
            yield return ExchangePacket<ChrStatResponsePacket>(res => playerCtrl.playerStatus.UpdateStatus(res), new ChrStatRequestPacket());
            playerCtrl.Revival(false);
        }
        // the character's shortcut buttons (as kept on the device, or the defaults), which the field's fixed shortcuts may replace
        yield return ShortCutManager.m_inst.LoadShortCut(() => { }, mainPlayer.playerNo);
        // NPCs for this field number are created one after another, each awaited. The callback
        // moves each to its configured position and skips a null controller.
        foreach (NPCElement npc in GlobalResources.GLOBAL_RESOURCES.npcData.elements)
        {
            if (npc.fieldNo == fieldIn.inFieldNumber)
            {
                yield return StartCoroutine(SceneManager.npcManager.AddNPCTask(npcCtrl => { if (npcCtrl != null) npcCtrl.transform.position = npc.position; }, npc));
            }
        }
        yield return portalManager.PortalUnlockCheck();
        SceneManager.inst.CheckChannelDisp();
        UIManager.inst.mainUI.UpdateChannel(channelNo);
        UIManager.inst.mainUI.UpdateField(SceneManager.currentField);
        yield return SettingWvW();
        yield return SettingRoom();
        SettingTutorialMovieIcon();
        MenuIconExec.CheckCreateRoomEditIcon();
        MenuIconExec.CheckCreateQuestAcceptIcon(SceneManager.currentField);
        DestroyLoadingWindow();
        UIManager.MainUIVisible = true;
        SceneManager.inst.ReserveMapNamePlateShow(SceneManager.currentField.field_jname, 0f);
        // the tutorial's map makes the tutorial, which goes with the map; a field that TutorialFlowManager names makes that
        if (fieldIn.inFieldNumber == tutorialMapNo) new GameObject("TutorialManager", typeof(TutorialManager)).transform.parent = m_FieldMap.transform;
        // The TutorialManager above is a child of m_FieldMap, so the Destroy of m_FieldMap at the
        // next field entry removes it as well.
        if (TutorialFlowManager.IsGeneratable(fieldIn.inFieldNumber)) TutorialFlowManager.Create();
    }

    public Coroutine ChannelChange(int requestChannel)
    {
        return StartCoroutine(ChannelChangeTask(requestChannel));
    }

    IEnumerator ChannelChangeTask(int requestChannel)
    {
        // Records the requested channel and asks to change to the current field again; nothing is
        // awaited, so the coroutine finishes at once.
        channelNo = requestChannel;
        GameCommandApi.RequestCommand("mapchange", channelFieldNo);
        yield break;
    }

    IEnumerator ResCoWindowMoveToNextChannelTask(int mapNo)
    {
        GameCommandApi.RequestCommand("mapchange", mapNo);
        yield break;
    }

    /// <summary>ログアウトしてタイトルへ戻る</summary>
    public Coroutine LogoutStart()
    {
        return StartCoroutine(LogoutTask());
    }

    IEnumerator LogoutTask()
    {
        // Login and relogin state are reset and the socket closed before the title scene is
        // loaded.
        isLogined = false;
        isLoginWorking = false;
        reloginState = ReloginState.Off;
        CloseSocket();
        DestroyLoadingWindowNow();
        UnityEngine.SceneManagement.SceneManager.LoadScene("SceneTitle");
        yield break;
    }

    /// <summary>接続が切れたとき、再ログインするかを尋ねる</summary>
    void StartReloginWithConfirmation()
    {
        // Guards against re-entry: while the dialog is open or a relogin runs, further calls open
        // no second dialog.
        if (reloginState != ReloginState.Off) return;
        reloginState = ReloginState.WaitInput;
        YesNoExec.Create((res) =>
        {
            if (res)
            {
                ReloginStart();
            }
            else
            {
                LogoutStart();
            }
        }, StringTable.GetStringTable(StringTable.TableData.MsgConnectTimeoutTitle), StringTable.GetStringTable(StringTable.TableData.MsgConnectTimeoutDesc));
    }

    /// <summary>接続し直して同じキャラクターで入り直す</summary>
    public Coroutine ReloginStart()
    {
        return StartCoroutine(ReloginTask());
    }

    IEnumerator ReloginTask()
    {
        reloginState = ReloginState.Relogining;
        isLogined = false;
        CloseSocket();
        // isForce true bypasses the failure window, so a relogin always attempts a connection.
        yield return StartAuth(null, null, true);
        if (socketWapper == null)
        {
            reloginState = ReloginState.Off;
            yield return LogoutStart();
            yield break;
        }
        isLogined = true;
        // Requests the last non-room field; the field change that follows reuses the already
        // authenticated connection.
        GameCommandApi.RequestCommand("mapchange", LastEnteredFieldNo);
        reloginState = ReloginState.Off;
    }

    public void StartReturnHomePointDialog()
    {
        // Only one death dialog at a time; the check is repeated after the bag listing, since the
        // dialog may appear while it runs.
        if (_returnHomeDialog != null) return;
        StartCoroutine(ReturnHomePointDialogTask());
    }

    /// <summary>The death dialog: in a PVE field where one may revive, with the revival items that the bag carries
    /// (ConstData's REVIVAL_ITEM_NO, PRIO_REVIVAL_ITEM_NO) the one that uses them (RevivalItemUseDialog), else the one
    /// that offers their purchase.</summary>
    IEnumerator ReturnHomePointDialogTask()
    {
        Action<ReturnType> onEnd = (type) =>
        {
            _returnHomeDialog = null;
            if (type == ReturnType.Return)
            {
                GameCommandApi.RequestCommand("mapchange", homeFieldNo);
            }
        };
        // Starts empty, so outside revivable PVE fields, or when the listing returns null items,
        // the purchase dialog is chosen.
        var revivalItems = new InventoryListResponsePacket.Bag[0];
        FieldElement field = GlobalResources.GLOBAL_RESOURCES.fieldData.find(channelFieldNo);
        if (field != null && field.field_rule == FieldVsRule.PVE && field.is_revive)
        {
            ConstData consts = GlobalResources.GLOBAL_RESOURCES.constData;
            // The constants come back as int?, and bag item numbers are compared as int?, so a
            // constant that is absent (null) matches no bag.
            int?[] revivalNos = { consts.GetIntValueTry(GameConstants.REVIVAL_ITEM_NO), consts.GetIntValueTry(GameConstants.PRIO_REVIVAL_ITEM_NO) };
            yield return CommonApi.ListupBagStart((items, max) => revivalItems = Array.FindAll(items ?? revivalItems, b => Array.IndexOf(revivalNos, (int?)b.itemNo) >= 0));
        }
        if (_returnHomeDialog != null) yield break;
        // The first matching bag, in listing order, is passed as the preselected item.
        _returnHomeDialog = revivalItems.Length > 0 ? RevivalItemUseDialog.Create(onEnd, revivalItems, revivalItems[0]) : ReturnHomePointDialog.CreateDialog(onEnd);
    }

    /// <summary>起動の各段階をサーバーのログに残す（未接続なら何もしない）</summary>
    public IEnumerator FirstLoginLog(Avabel.Context.Config.LaunchState state)
    {
        // Logged only over a connected socket; otherwise the coroutine ends without sending.
        if (socketWapper != null && socketWapper.Connected)
        {
            GameCommandApi.RequestCommand("clientlog", "launch," + state);
        }
        yield break;
    }

    /// <summary>サーバーから届いたコマンドを実行する</summary>
    void DoCommand(string command, string[] argS)
    {
        // Every command received here goes to the system-notify chat log handler, whatever its
        // name.
        DoSystemNotifyChatLog(command, argS);
    }

    /// <summary>ダンジョン外で届いたPvP通知を、ダンジョンに入ってから渡す</summary>
    IEnumerator CheckPvReserveInternal()
    {
        if (pvpNotifyResponsePacket == null) yield break;
        // Waits until a dungeon controller exists, or until the stored notice is cleared while
        // waiting, hence the second null check below.
        yield return new WaitUntil(() => pvpNotifyResponsePacket == null || GameSystem.inst.dungeonController);
        if (pvpNotifyResponsePacket == null) yield break;
        GameSystem.inst.dungeonController.ResponseNotify(pvpNotifyResponsePacket.type);
        // Cleared after delivery so the same notice is not passed twice.
        pvpNotifyResponsePacket = null;
    }

    #endregion

    /// <summary>順番待ちの非同期処理を1つずつ実行する</summary>
    void CheckStartAsyncProcess()
    {
        // Each call starts at most one queued process, and only when none is running.
        if (isDuringAsyncProcessing || asyncProcessOrderQueue.Count == 0) return;
        StartCoroutine(RunAsyncProcess(asyncProcessOrderQueue.Dequeue()));
    }

    IEnumerator RunAsyncProcess(IEnumerator process)
    {
        // The flag stays set for the whole process, so queued work never overlaps.
        isDuringAsyncProcessing = true;
        yield return process;
        isDuringAsyncProcessing = false;
    }
}
