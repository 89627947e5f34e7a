/*
 * Runs the client's start-up sequence as one long coroutine. The sequence loads the settings XML,
 * exits early on emergency or maintenance notices, cleans caches and checks the app version. It
 * then logs in and runs the startup web API checks. Next it initialises the asset bundle manager
 * and loads the language and system data zips, using cached copies when their md5 is unchanged. It
 * then loads the additive init scene, waits for GameSystemBase and finishes with the character
 * list, server version and terms of service. Progress comes from subtask_count plus weighted
 * per-loader counters, all combined in updateProgress. Dialogs wait for AllowShowDialog, and most
 * failed downloads loop through a retry dialog.
 */
using UnityEngine;
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using Avabel;
using Context = Avabel.Context;
using UGUI;
using UnityEngine.Networking;
using ICSharpCode.SharpZipLib.Zip;

/// <summary>
/// Lives on a GameObject kept across scene loads by Start, so its coroutine and the components it
/// adds stay alive for the whole start-up.
/// </summary>
public class InitGameSystem:MonoBehaviour
{
    /// <summary>
    /// Numbers shown after the error label in official-site dialogs. Members without a value count
    /// up from the previous one, so reviewInformation is 21, loadDatZip is 33 and loadSpriteAtlas
    /// is 36.
    /// </summary>
    public enum InitErrorCode
    {
        registerUUID = 20,
        reviewInformation,
        registerReviewUser,
        gameMaintenance,
        openBrowser,
        displayTitle,
        androidTvUserReg,
        loadAvabelSetting = 30,
        loadXlsDatRevisionInfo,
        loadMultilingual,
        loadDatZip,
        loadSysmotionStandby,
        loadSystemEffect,
        loadSpriteAtlas,
        loadTitleAnim,
        initAssetBundleManager = 40,
        loadRevisionInfo,
        loadCommonAssetBundle,
        loadRevisionInfoFromZip,
        readRevisionInfoFromText,
        loadSysmotion = 50,
        avabelSettingDefErr = 60
    }
    /// <summary>
    /// Incremented once per finished stage by SubtaskCountUp and read by updateProgress as the step
    /// part of the overall ratio.
    /// </summary>
    int subtask_count = 0;
    /// <summary>
    /// Weight of the step counter in the total; near the end Start sets subtask_count to this value
    /// so the step share reads as full.
    /// </summary>
    int subtask_num = 28;

    // 多言語データ読み込みがタスクに占める割合を決める定数
    float multilingual_task_count = 0f;
    /// <summary>
    /// Weight of the language zip load: a loader progress of 0.5 sets multilingual_task_count to 15
    /// of these 30 units.
    /// </summary>
    readonly float multilingual_task_num = 30f;
    
    // システムdatデータ読み込みがタスクに占める割合を決める定数
    float sys_dat_task_count = 0f;
    /// <summary>
    /// Weight of the system dat zip load; LoadSystemData scales the loader's progress by it, so
    /// 0.25 gives 5 of 20 units.
    /// </summary>
    readonly float sys_dat_task_num = 20f;
    
    // システムモーション読み込みがタスクに占める割合を決める定数
    float sys_motion_task_count = 0f;
    /// <summary>
    /// Weight of the standby motion load; Start multiplies the loader's progress by it, so a
    /// progress of 1 adds the full 5 units.
    /// </summary>
    readonly float sys_motion_task_num = 5f;
    
    /// <summary>
    /// Becomes true only as the last statement of Start, after the character list, server version
    /// and terms steps have finished.
    /// </summary>
    public bool IsDoneInit { get; private set; } = false;
    
    /// <summary>
    /// Shared error slot written by the asset bundle manager, sprite atlas and system effect
    /// callbacks. It is never cleared, so text left by an earlier step is still there when a later
    /// step checks it.
    /// </summary>
    string err_text=null;

    /// <summary>
    /// 初期化コルーチンからの警告メッセージ表示可能フラグ
    /// </summary>
    public bool AllowShowDialog { get; set; } = false;
    
    /// <summary>
    /// AcountInfo情報通知要。IsDoneInitがTrueの時は有効な情報
    /// </summary>
    public int? charaCount { get; private set; }

    /// <summary>
    /// Copied from CommonUtilBase at start. When false, the maintenance, open-browser and
    /// display-title checks return at once, and the course info request is replaced by marking the
    /// course as charged.
    /// </summary>
    bool isPubPlayer = false;

    /// <summary>
    /// WebAPI利用不可状態れであるかをしめすフラグ。
    /// 
    /// </summary>
    private bool timeoutWebApi = false;

    /// <summary>
    /// Unity runs this as a coroutine because it returns IEnumerator; each yield return suspends it
    /// until the nested routine or operation ends.
    /// </summary>
    IEnumerator Start ()
    {
        // Keeps the screen awake only when the saved preference asks for it, otherwise the system
        // timeout applies.
        Screen.sleepTimeout = CommonApi.LoadSleepStop() ? SleepTimeout.NeverSleep : SleepTimeout.SystemSetting;
        CanvasManager.instance.UpdateCanvasSize();

        // Waits for the dynamic link service first, because CheckOpenBrowser later appends the
        // inviter_id and event_id it provides.
        yield return Services.firebaseDynamicLinkService.Initialize();

        // Keeps this object alive across scene changes, so the coroutine and the NetManager
        // component added later are not destroyed mid-start-up.
        DontDestroyOnLoad(gameObject);
        // Raises loading priority during start-up; it is lowered again just before the final
        // progress update.
        Application.backgroundLoadingPriority = ThreadPriority.High;

        // The receiver's GameObject later hosts PermissionControl and CheckNavigationBar.
        PluginReceiver pluginReceiver = PluginReceiver.Create();
        isPubPlayer = CommonUtilBase.IsPubPlayer;

        // クライアントバージョンを記録
        GameSystemBase.appliVersion = PluginUtil.GetVersionName();

        // 文字列定義読み込み
        StringTable.SystemWordingDataLoad();

        // First counted stage, taken after the wording table is loaded so the progress window has
        // its strings.
        SubtaskCountUp();
        updateProgress();
        GameLogoScene.Instance.LoadingWindow.SetNetIndicatorView(true);

        // アバベル設定ファイルを読み込む
        while (true)
        {
            // Starts false and is set by the first download's callback; the second callback ANDs
            // its own result in, so both files must succeed.
            bool isSuccess = false;
            string wwwError = null;
            string xmlLoadErr = null;
            
            // Each callback reports success plus two error strings: one for the network request
            // and one for loading the XML.
            yield return CommonUtil.DownloadAvabelSettingXml((success, err_www, err_load) => {
                isSuccess = success;
                if (!success) {
                    wwwError = err_www;
                    xmlLoadErr = err_load;
                }
            }, this);
            
            // On failure the errors are appended with +=, and C# concatenation treats a null as
            // empty, so only the second file's error remains when the first one succeeded.
            yield return CommonUtil.DownloadPlannerSettingXml((success, err_www, err_load) => {
                isSuccess &= success;
                if (!success) {
                    wwwError += err_www;
                    xmlLoadErr += err_load;
                }
            }, this);
            
            // Picks the error code for the dialog. The load error is checked after the network
            // error, so when both are set the code is avabelSettingDefErr (60) with the load
            // message, otherwise loadAvabelSetting (30).
            if (!isSuccess) {
                string errCode = string.Empty;
                string errMsg = string.Empty;
                
                if (!string.IsNullOrEmpty(wwwError)) {
                    errCode = ((int)InitErrorCode.loadAvabelSetting).ToString();
                    errMsg = wwwError;
                }
                if (!string.IsNullOrEmpty(xmlLoadErr)) {
                    errCode = ((int)InitErrorCode.avabelSettingDefErr).ToString();
                    errMsg = xmlLoadErr;
                }
                
                // Shows the retry dialog and then downloads both files again; the loop leaves only
                // after both succeed.
                yield return ShowOfficialSiteDialog(StringTable.SystemUI12, errCode, errMsg, true);
                continue;
            }
            break;
        }

        // Records the server group chosen when the settings were loaded.
        NetManager.originServerGroupNo = ServerInfo.currentServerInfo.serverGroupNo;
                
        // Removes any saved preferences the platform settings list for deletion; a null list
        // deletes nothing.
        string[] ppDelKeys = AvabelSetting.Instance.GetDataOnPlatform().PlayerPrefsDelKey;
        if (ppDelKeys != null) {
            foreach (var key in ppDelKeys) {
                if (PlayerPrefs.HasKey(key)) {
                    PlayerPrefs.DeleteKey(key);
                }
            }
        }
        
        SubtaskCountUp();
        updateProgress();

        // An emergency notice ends start-up. It shows the text, opens the platform URL if one is
        // set, asks the app to quit and stops the coroutine.
        if (AvabelSetting.Instance.EmergencyExist) {
            yield return ShowDialog(AvabelSetting.Instance.EmergencyText);
            if (!string.IsNullOrEmpty(AvabelSetting.Instance.EmergencyUrlOnPlatform)) {
                CommonUtilBase.SpawnBrowser(AvabelSetting.Instance.EmergencyUrlOnPlatform);
            }
            Application.Quit();
            yield break;
        }

        // ダイアログ表示を許可するまで待つ
        string noticeMessage = AvabelSetting.Instance.GetDataOnPlatform().NoticeMessage;
        // The notice is shown only when non-empty and only after the dialog flag allows it.
        if (!string.IsNullOrEmpty(noticeMessage)) {
            yield return new WaitWhile(()=>!AllowShowDialog);
            
            GameObject parentObj = GameObject.Find("UI Root (2D)");
            UIRoot root = parentObj.GetComponent<UIRoot>();
            
            yield return root.StartCoroutine(CommonApi.MessageBoxTask(()=>{
            }, StringTable.SystemUI53, noticeMessage, true, parentObj));
        }
        
        // アセットバンドルのキャッシュ削除期間を指定
        if (0 <= AvabelSetting.Instance.CachingExpirationDelayDay && AvabelSetting.Instance.CachingExpirationDelayDay <= 150) {
            // Converts days to seconds, so a setting of 30 gives 60*60*24*30 = 2,592,000. Values
            // outside 0 to 150 leave Unity's current expiration unchanged.
            Caching.expirationDelay = 60 * 60 * 24 * AvabelSetting.Instance.CachingExpirationDelayDay;
        }

        // キャッシュ削除フラグを下ろす
        PlayerPrefs.SetInt("CacheClean", 0);
        // Any exception from the delete, such as the folder not existing, is swallowed so start-up
        // continues.
        try {
            // リアルタイムキャプチャ用フォルダを削除
            string delDir = Application.persistentDataPath + CommonApi.ASSET_SAVE_PATH;
            Directory.Delete(delDir, true);
        }
        catch {}
        
        // Unityバージョンアップを検出してアセットバンドルをクリーン
        do
        {
            // 現在のUnityバージョンのメジャー番号を取得
            int nowVersion = 0;
            // Only the major part of the version string is compared. For a version like
            // "2019.4.1f1" the split gives "2019"; if parsing fails, nowVersion stays 0.
            string unityVersion = Application.unityVersion;
            string[] versionSplits = unityVersion.Split('.');
            int.TryParse(versionSplits[0], out nowVersion);

            // 前回のUnityバージョンのメジャー番号を取得
            int oldVersion = 0;
            bool cleanCache = false;
            // Reads an empty string on first launch; splitting it gives one element, which takes
            // the else branch below and cleans the cache.
            string prevUnityVer = PlayerPrefs.GetString("UnityVersion");
            string[] verSplitPrev = prevUnityVer.Split('.');

            // A stored version with at least two parts is parsed for its major number; a
            // non-numeric major also forces a clean.
            if (2 <= verSplitPrev.Length) {
                if (!int.TryParse(verSplitPrev[0], out oldVersion)) {
                    cleanCache = true;
                }
            }
            else {
                cleanCache = true;
            }

            // バージョンに差があったらクリア
            if (!cleanCache) {
                // Only a major change cleans: "2018.4.0f1" to "2019.4.1f1" cleans, while "2019.3"
                // to "2019.4" does not.
                if (nowVersion != oldVersion) {
                    cleanCache = true;
                }
            }

            if (cleanCache)
            {
                // Clears the asset bundle cache whenever the previous major version is unknown or
                // differs.
                AssetBundleManager.CleanCache();
            }

        }while(false); // end of do_once

        // このクライアントのUnityバージョンを記録
        PlayerPrefs.SetString("UnityVersion", Application.unityVersion);

        // バージョンチェック
        yield return VersionCheck(this);

        SubtaskCountUp();
        updateProgress();

        // 権限制御
        PermissionControl permissionControl = pluginReceiver.gameObject.AddComponent<PermissionControl>();
        // A UnityEngine.Object converts to false once destroyed, so this waits until the
        // PermissionControl component destroys itself.
        yield return new WaitWhile(() => permissionControl);

        SubtaskCountUp();
        updateProgress();
        
        // UUID取得と照合起動
        gameObject.AddComponent<NetManager>();
        // This host is reused for the inheritance auth and the game-start KPI call below.
        HostAndPort kpi_game_host = ServerInfo.currentServerInfo.ProxyGameServerHostPort;

        /// core_asotrans のライブラリを用いたユーザ登録処理
        {
            // 初期化
            yield return Context.AlvotoAuthService.Initialize(CommonUtil.ToCountyCodeForGarnorexAuth(StringTable.languageType), CommonUtil.ToLanguageTypeForGarnorexAuth(StringTable.languageType));

            // 自動ログイン試行
            const int AUTH_TRY_COUNT_MAX = 5;
            // Up to AUTH_TRY_COUNT_MAX (5) login attempts. The loop stops on the first success or
            // after the fifth call, and start-up continues either way.
            bool isAuthSuccess = false;
            int auth_try_count = 0;
            do {
                yield return Context.AlvotoAuthService.Login((code, isFaile) => {
                    // A failed attempt leaves isAuthSuccess false, so the loop tries again until
                    // the limit.
                    if (isFaile) return;
                    isAuthSuccess = true;
                });
                
                auth_try_count++;
                if (auth_try_count >= AUTH_TRY_COUNT_MAX) {
                    // リトライ回数超過
                    break;
                }
            } while (!isAuthSuccess);
            
            // 引継ぎ
            var isInherit = false;
            // Inheritance runs only while the config flag is false, and the flag is then set, so
            // it is attempted once; its result decides the SMS update below.
            if (!Context.Config.application.isInheriting) {
                yield return InheritingManager.Execute(res => { isInherit = res; });
                Context.Config.application.isInheriting = true;
            }

            // 再度自動ログイン
            yield return Context.AlvotoAuthService.Login((code, isFaile) => {
                // On a failed second login the account fields keep their previous values.
                if (isFaile) return;
                
                // GarnorexIDを参照するコードが沢山あるので､ここ以外は変更しない｡
                AccountInfo.inst.unique_id = AccountInfo.default_garnorex_id = Context.AlvotoAuthService.garnorexID;
                AccountInfo.inst.token = AccountInfo.default_garnorex_token = Context.AlvotoAuthService.garnorexToken;
            });
            // After an inheritance, opens a game-server auth session just for the SMS update and
            // closes it again.
            if(isInherit) {
                yield return NetManager.inst.StartAuth((res, isGm) => {}, kpi_game_host);
                yield return CommonApi.AuthSmsUpdate(_ =>{}, isInherit);
                NetManager.inst.EndAuth();   
            }
        }
        
        SubtaskCountUp();
        updateProgress();

        // Passes the account id to the Android-only security component.
        if(Application.platform == RuntimePlatform.Android) {
            // XignCode設定
            XignCode.Instance.SetUserInfoToXigncode(AccountInfo.default_garnorex_id);
        }
        
        // The crash-reporting user id is set unless the platform settings say to ignore it.
        if(!AvabelSetting.Instance.GetDataOnPlatform().IgnoreSmartBeat) {
            // SmartBeat設定
            var behaviour = Services.smartBeatService;
            SmartBeat.SmartBeat.setUserId(AccountInfo.default_garnorex_id);
        }
        
        // アプリ初回起動処理
        Context.AlvotoPushService.FirstLaunch();

        // Debug-only dialog showing the forced id and token when the editor forces them.
        if (GameSystemBase.IsEditorForceGarnorexId && GameSystemBase.EnableDebugLog) {
            var root = GameObject.Find("UI Root (2D)");
            yield return CommonApi.MessageBoxTask(null, "※※※※ﾃﾞﾊﾞｯｸﾞ※※※※", "ｴﾃﾞｨﾀでﾃﾞﾊﾞｯｸﾞ用に強制設定したｱｿﾋﾞﾓID情報" + "\n" + "AsoID=" + AccountInfo.default_garnorex_id + "\n" + "AsoToken=" + AccountInfo.default_garnorex_token, true, root);
        }
        // Registers push notifications under the account id obtained above.
        yield return Context.AlvotoPushService.Login(string.Empty, 7, StringTable.languageType, AccountInfo.default_garnorex_id);

        SubtaskCountUp();
        updateProgress();
        
        // KPIコール
        bool isGM = false;
        // The KPI call also reports whether this account is a GM, which later lets it bypass
        // maintenance.
        yield return CommonApi.KpiCallTask(gmFlag => { isGM = gmFlag; }, KpiEventRequest.KpiType.GameStart, kpi_game_host);
        
        SubtaskCountUp();
        updateProgress();
        
        // WebAPIリクエストパラメータ取得
        string webApiReqParam = WWWUtil.GetWebAPIRequestParamBase();

        // レビュー情報チェック
        yield return CheckReviewInfo(webApiReqParam);
        
        SubtaskCountUp();
        updateProgress();
        
        // Appsflyerの初期化
        var appsFlyerService = Services.appsFlyerService;
        
        SubtaskCountUp();
        updateProgress();

        // ゲームメンテナンス状態チェック
        bool is_game_maintenance = false;
        // The callback always receives a value before the routine ends, false when the check is
        // skipped.
        yield return CheckMaintenanceState(isMaintenance =>
                                           {
                                               is_game_maintenance = isMaintenance;
                                           },
                                           webApiReqParam);
        
        // Maintenance from the settings file counts even when the web API reports none.
        is_game_maintenance |= AvabelSetting.Instance.MentenansExist;
        
        // GM accounts pass maintenance; everyone else sees the text, gets the browser opened and
        // the app quits.
        if(is_game_maintenance && !isGM)
        {
            yield return ShowDialog(AvabelSetting.Instance.MentenansText);

            CommonUtilBase.SpawnBrowser(AvabelSetting.Instance.MentenansUrlOnPlatform);

            Application.Quit();
            yield break;
        }

        SubtaskCountUp();
        updateProgress();

        // 外部ブラウザ起動指示チェック
        yield return CheckOpenBrowser(webApiReqParam);

        SubtaskCountUp();
        updateProgress();

        // ユーザーへの動的リンクタイトル表示チェック
        yield return CheckDispTitle(webApiReqParam);

        SubtaskCountUp();
        updateProgress();

        // メモリ空き情報チェック
        CheckFreeMemorySpace();
                
        SubtaskCountUp();
        updateProgress();

        // リソースローディング開始
        // Manifest を読み込んで AssetBundle の 情報を作る
        GameLogoScene.Instance.LoadingWindow.SetSubProgressView(true);
        // Builds asset bundle information from the resource server; any error text lands in
        // err_text.
        yield return CommonApi.InitAssetBundleManagerStart((error)=>{
            err_text = error;
        }, ServerInfo.currentServerInfo.ResourceServerUrl);

        SubtaskCountUp();
        updateProgress();

        // Without retry the dialog's OK quits on Android TV or opens the market, and start-up then
        // carries on.
        if(err_text != null) {
            yield return ShowOfficialSiteDialog(StringTable.SystemUI1, ((int)InitErrorCode.initAssetBundleManager).ToString(), err_text, false);
        }

        // オープニングムービーのロード
        StartCoroutine(GameLogoScene.Instance.OepningMovieLoadTask());

        // スプライトアトラスロード
        AtlasResourcesLoader atlas_loader = FindObjectOfType<AtlasResourcesLoader>();
        // Runs concurrently with the downloads that follow; its error also goes to err_text, and
        // it is awaited only after the system motion and bundle steps.
        Coroutine atlasLoadTask = StartCoroutine(atlas_loader.LoadSpriteAtlasTask((error)=>{
            err_text = error;
        }));

        // カスタム版XlsDatRivisionInfo.txtのダウンロードを開始する
        yield return DownloadSystemDatRevisionInfo();
        
        SubtaskCountUp();
        updateProgress();

        yield return LoadMultiLanguage();
        
        SubtaskCountUp();
        updateProgress();

        // datファイル読み込み
        yield return LoadSystemData();

        // サブ画面のプログレスバーを隠す.
        GameLogoScene.Instance.LoadingWindow.SetSubProgressView(false);
        
        SubtaskCountUp();
        updateProgress();

        yield return CommonApi.UpdateServerMappingTask();
        
        SubtaskCountUp();
        updateProgress();

        // システムロード
        yield return GlobalResourceLoader.LoadSysmotions(new []{ "cm_standby" }, 
                                                         prog => {
            // Converts the loader's progress into the motion share, so 0.4 gives 2 of 5 units.
            sys_motion_task_count = prog * sys_motion_task_num;
            updateProgress();
        }, true);
        // The loader leaves pathDownloadFailure set when a motion path failed to download.
        if (GlobalResourceLoader.pathDownloadFailure != null) {
            yield return ShowOfficialSiteDialog(StringTable.SystemUI12, ((int)InitErrorCode.loadSysmotionStandby).ToString(), GlobalResourceLoader.pathDownloadFailure, false);
        }
        
        SubtaskCountUp();
        updateProgress();

        // UIアセットバンドルのダウンロードをUnityの裏で開始しておく
        GameObject dlAssetBundleObj = new GameObject("DownloadAssetBundle");
        // Starts the UI bundle download on its own persistent object so it continues across scene
        // loads.
        SceneManager.dlAssetBundle = dlAssetBundleObj.AddComponent<DownloadAssetBundle>();
        DontDestroyOnLoad(dlAssetBundleObj);
        
        SubtaskCountUp();
        updateProgress();

        // ネットマネージャー破棄
        Destroy(gameObject.GetComponent<NetManager>());
        NetManager.inst = null;//net接続していますとのマークと同じ

        // atlas_loaderのロードが終わるまでたまってもらいます
        yield return atlasLoadTask;

        // スプライトアトラスロード中のエラーがあれば表示
        if (!string.IsNullOrEmpty(err_text)) {
            yield return ShowOfficialSiteDialog(StringTable.SystemUI12, ((int)InitErrorCode.loadSpriteAtlas).ToString(), err_text, false);
        }
        
        SubtaskCountUp();
        updateProgress();

        // 残りの初期化はGameSystemで行う
        {
            // Loads the init scene on top of the current one; allowSceneActivation true lets it
            // activate as soon as it has loaded.
            AsyncOperation _aso = Application.LoadLevelAdditiveAsync("SceneInitGameSystem");
            _aso.allowSceneActivation = true;
            yield return _aso;
        }
        
        SubtaskCountUp();
        updateProgress();

        // Polls GameSystemBase every frame and redraws the bar only when its progress value has
        // grown.
        int gsProg = 0;
        while (!GameSystemBase.isInitFinished) {
            if (gsProg < GameSystemBase.currentProgress) {
                gsProg = GameSystemBase.currentProgress;
                updateProgress();
            }
            yield return null;
        }

        // UIStormをロードする
        yield return UIManager.inst.CreateMainUI();

        SubtaskCountUp();
        updateProgress();

        // Sound and core effects are awaited; the remaining system effects load in the background
        // with an empty callback.
        yield return SceneManager.uiSoundManager.LoadSystem2DSound();        // 2Dサウンド初期化.
        yield return EffectManager.LoadSystemEffectStart ((error)=>{
            err_text = error;
        });      // エフェクト初期化.
        EffectManager.BackgroundLoadSystemEffectStart(obj => { });   // the other system effects (level up, achievement, ...), in the background

        SubtaskCountUp();
        updateProgress();

        /*
         * スタートアップコース情報WebAPI利用
         *
         * 課金状態（月額プラン or 通常プレイヤー）状態判定に利用。
         * - MyPageを開いたときに取得するコース情報を取得する。
         * - 取得値1:月額プラン契約状態
         * - 取得値2:スタートアップパックの活性状態
         *
         * スタートアップパックの活性状態は stutup_course_state を確認する。
         * 3: 活性, 1/2: 非活性
         */
        if(isPubPlayer && !AvabelSetting.Instance.IgnoreStartupWebApiAllOnPlatform && !AvabelSetting.Instance.GetDataOnPlatform().IgnoreStartupCourseInfoWebApi && !timeoutWebApi)
        {
            // Requested only for such players with the web API available and not disabled. Every
            // other case marks the course as charged instead.
            yield return MyPageCourseInfo.UpdateCourseInfo(_ => { }, this);
        }
        else
        {
            AccountInfo.inst.is_charged_course = true;
        }

        SubtaskCountUp();
        updateProgress();

        // Opens the auth session used by the network calls up to the EndAuth at the end of Start.
        yield return NetManager.inst.StartAuth();

        if(Application.platform == RuntimePlatform.Android) {
            // Sends the memory values stored in the static fields as one comma-separated client
            // log line.
            string msg = "meminfo,"+freeMemAtAppStart+","+usedMemAtAppStart;
            CommonApi.SendClientLog(msg);
        }

        SubtaskCountUp();
        updateProgress();

        // サーバー時間の取得
        yield return SceneManager.serverTimeManager.UpdateSeverTimeChace();

        // 告知キャンペーン表示
        if (Application.platform == RuntimePlatform.IPhonePlayer && PluginUtil.GetAppliName().Equals(GameConstants.iPhoneAppName))
        {
            // Only on iPhone under the matching app name; a non-empty old id triggers the bonus
            // request.
            string old_garnorex_id = PluginUtil.GetOldGarnorexID();

            if (!String.IsNullOrEmpty(old_garnorex_id))
            {
                yield return CommonApi.GetPrelifeBonusStart(_ =>
                                                           {
                                                           }, old_garnorex_id);
            }
        }

        SubtaskCountUp();
        updateProgress();
        
        // Waits until a PlayerController instance exists before calling Init on it.
        if(PlayerController.inst==null) {
            yield return wait_for_init_playerctrl();
        }
        PlayerController.inst.Init();
        // One GameObject carries the party, friend, help book, guild and achievement managers.
        GameObject go = new GameObject("PartyManager",typeof(PartyManager));
        go.AddComponent<FriendManager>();
        go.AddComponent<HelpBookManager>();
        go.AddComponent<GuildManager>();
        go.AddComponent<AchievementManager>();

        SubtaskCountUp();
        updateProgress();
        if(GameSystemBase.IsEnableGooglePlus){
            GooglePlayGameServicesUtil.CreateGooglePlayGameServices();
        }

        // Forces a collection after the bulk of start-up allocations.
        GC.Collect();

        SubtaskCountUp();
        updateProgress();
        yield return CommonUtilBase.StartCoroutine(CommonApi.KpiCallTaskNoAuth(KpiEventRequest.KpiType.GameStartCompleteLoad));

        SubtaskCountUp();
        updateProgress();
        // Waits again only if the init scene has still not finished, redrawing progress each
        // frame.
        if(!GameSystemBase.isInitFinished) {
            yield return wait_for_init_scene();
        }


        // ロードが終わるまではアプリがバックにさがらないようにする
        Application.backgroundLoadingPriority = ThreadPriority.Low;

        // Pins the step counter to its total so the step portion of the bar reads complete,
        // whatever number of stages was counted.
        subtask_count = subtask_num;
        updateProgress();

        // サブ画面のプログレスバーを隠す.
        GameLogoScene.Instance.LoadingWindow.SetSubProgressView(false);
        GameLogoScene.Instance.LoadingWindow.SetNetIndicatorView(false);

        // キャラ登録状態を取得する
        yield return NetManager.inst.ExchangePacket<ChrListResponsePacket>(chrList => {
            // Keeps the whole list for the character select window; charaCount becomes valid once
            // IsDoneInit is true.
            CharacterSelectWindow.m_ChrListResPacket = chrList;
            charaCount = (int)chrList.inChrNum;
        }, new ChrListRequestPacket());

        // Sets isOldVerServer before the terms step and the first-login log.
        yield return ServerVersionCheck();
        // DisplayTermsOfService closes the auth session itself; it reopens one when it must report
        // agreement.
        yield return DisplayTermsOfService();

        // ゲーム起動時の項目をログ送信
        yield return NetManager.inst.FirstLoginLog(Context.Config.LaunchState.FinishLoading);

        // Added only after every start-up dialog has run.
        pluginReceiver.gameObject.AddComponent<CheckNavigationBar>();

        NetManager.inst.EndAuth();

        // Marks start-up complete for callers polling IsDoneInit.
        IsDoneInit = true;
    } // end of Start

    /// <summary>
    /// 初期化ステージを進める。
    /// 宣言前に進められたステージは反映されないので注意。
    /// 反映は updateProgress() の処理中で行う。
    /// </summary>
    void SubtaskCountUp()
    {
        // Resets the sub progress bar so each new stage starts at zero.
        subtask_count++;
        
        if (GameLogoScene.Instance != null) {
            GameLogoScene.Instance.LoadingWindow.SetSubProgress(0);
        }
    }

    /// <summary>
    /// With GameSystemBase terms at zero the total is 28+30+20+5 = 83. Ten stages done plus half
    /// the language load (15) gives 25/83, about 0.30, as the main bar value.
    /// </summary>
    public void updateProgress() {
        if (GameLogoScene.Instance != null) {
            float curr   = subtask_count + GameSystemBase.currentProgress + multilingual_task_count + sys_dat_task_count + sys_motion_task_count + GameSystemBase.currentShaderProgress;
            float total  = subtask_num   + GameSystemBase.totalProgress   + multilingual_task_num   + sys_dat_task_num   + sys_motion_task_num   + GameSystemBase.totalShaderProgress;
            float progress  = curr / total;
            GameLogoScene.Instance.LoadingWindow.SetMainProgress(progress);
        }
    }

    /// <summary>
    /// Keeps reconnecting until the server reports an agreement time, then shows the terms only
    /// when that time is empty. After agreement it reports it, quitting if the server finds the
    /// data inconsistent.
    /// </summary>
    IEnumerator DisplayTermsOfService()
    {
        while (NetManager.inst.termAgreeTime == null)
        {
            // Closes any open session before each new StartAuth so sessions do not overlap.
            NetManager.inst.EndAuth();
            // 同意状況を取得するまでリトライで試行
            yield return NetManager.inst.StartAuth();
            // A failed login shows a retry dialog before the loop tries again.
            if (!NetManager.inst.isAuthLogin)
            {
                yield return CommonApi.MessageBoxTask(null, "", StringTable.SystemUI1, StringTable.RetryUI1, true, GameSystemBase.UIRoot.gameObject);
            }
        }

        // A null time keeps the loop above running; an empty string means the terms were never
        // agreed.
        bool isNeedDispTermsOfService = string.IsNullOrEmpty(NetManager.inst.termAgreeTime);

        if (isNeedDispTermsOfService == false)
        {
            NetManager.inst.EndAuth();
            yield break;
        }

        // The terms manager lives on its own GameObject, which is destroyed once the player
        // agrees.
        GameObject obj = new GameObject();
        TermManager termManager = obj.AddComponent<TermManager>();
        yield return termManager.Init();

        while (termManager.isAgree == false)
        {
            // Advances the terms window once per frame until isAgree becomes true.
            termManager.Calc();
            yield return null;
        }

        Destroy(termManager.gameObject);

        // 規約に同意した状態を送信 再度ログインできるまでリトライ
        if (!NetManager.inst.isAuthLogin)
        {
            yield return NetManager.inst.StartAuth();
        }

        // Keeps retrying the login with a dialog between attempts until it succeeds, so the
        // agreement can be reported.
        while (!NetManager.inst.isAuthLogin)
        {
            yield return CommonApi.MessageBoxTask(null, "", StringTable.SystemUI1, StringTable.RetryUI1, true, GameSystemBase.UIRoot.gameObject);

            yield return NetManager.inst.StartAuth();
        }
        // Starts as Success, so if the report callback never runs the outcome counts as success.
        var result = ServerApiResult.Success;
        yield return CommonApi.TermsAgreeReportStart(dest => result = dest.result);

        // Inconsistent data quits the app; the endless wait keeps the coroutine from going on
        // while the app closes.
        if (result == ServerApiResult.InconsistentDatum)
        {
            yield return CommonApi.MessageBoxTask(null, "", StringTable.SystemUI1 + "\n" + StringTable.SystemUI5, null, true, GameSystemBase.UIRoot.gameObject);
            Application.Quit();
            yield return new WaitWhile(() => true);  // YesFucnアプリ終了になるまで終了処理しない
        }

        NetManager.inst.EndAuth();
    }

    /// <summary>
    /// Waits for the dialog flag, then shows the shared official-site dialog.
    /// </summary>
    IEnumerator ShowOfficialSiteDialog(string msg, string err_code, string err_text, bool useRetry)
    {
        // ダイアログ表示を許可するまで待つ
        while(!AllowShowDialog) {
            yield return null;
        }
        
        yield return OfficialSiteDialogTask(msg, err_code, err_text, useRetry);
        
    }
    /// <summary>
    /// Static so code without an InitGameSystem instance can show the same dialog. The text is the
    /// message followed by the error label and code in parentheses, plus the raw error only in
    /// debug builds.
    /// </summary>
    public static IEnumerator OfficialSiteDialogTask(string msg, string err_code, string err_text, bool useRetry)
    {
        string text = msg + "(" + StringTable.SystemUI39 + err_code + ")";
        if (GameSystemBase.EnableDebugLog) {
            text += "\nDBGMSG\n" + ((err_text != null) ? err_text : String.Empty);
        }

        // The UI root's MonoBehaviour is used only to host the dialog coroutine and as the parent
        // object.
        var parentObj = GameObject.Find("UI Root (2D)").GetComponent<MonoBehaviour>();
        var okBtnText = StringTable.SystemUI32;
        // On Android TV the confirm button gets the quit label, because confirming there quits
        // instead of opening the market.
        if (GameSystemBase.IsAndroidTVPlatform()) {
            // AndroidTVだったらアプリ終了させる
            okBtnText = StringTable.SystemUI51;
        }
        
        // With retry, confirming quits or opens the market, and the other button simply returns,
        // so callers that loop will try again.
        if(useRetry) {
            yield return parentObj.StartCoroutine(CommonApi.YesNoDialogTask(
                                                     r => {
                                                         if (r) {
                                                             if (GameSystemBase.IsAndroidTVPlatform()) {
                                                                 // AndroidTVだったらアプリ終了させる
                                                                 Application.Quit();
                                                             }
                                                             else {
                                                                 // IOSだったらマーケットのURLをブラウザで開く
                                                                 CommonUtilBase.SpawnBrowser(GameConstants.MarketURL);
                                                             }
                                                         }
                                                     },
                                                     StringTable.SystemUI4,
                                                     text,
                                                     okBtnText,
                                                     StringTable.RetryUI1,
                                                     true,
                                                     parentObj.gameObject));
        }
        else {
            yield return parentObj.StartCoroutine(CommonApi.MessageBoxTask(() => {
                                                      if (GameSystemBase.IsAndroidTVPlatform()) {
                                                          // AndroidTVだったらアプリ終了させる
                                                          Application.Quit();
                                                      }
                                                      else {
                                                          // IOSだったらマーケットのURLをブラウザで開く
                                                          CommonUtilBase.SpawnBrowser(GameConstants.MarketURL);
                                                      }
                                                  },
                                                  StringTable.SystemUI4,
                                                  text,
                                                  okBtnText,
                                                  true,
                                                  parentObj.gameObject));
        }

        // Pauses a second after the dialog closes before the caller resumes.
        yield return new WaitForSeconds(1f);
    }

    /// <summary>
    /// Shows a fatal error whose OK quits the app; debug builds add the current stage number and
    /// the raw error.
    /// </summary>
    IEnumerator ShowErrorDialog(string msg, string err_text)
    {
        // ダイアログ表示を許可するまで待つ
        while(!AllowShowDialog) {
            yield return null;
        }
        
        string text = StringTable.SystemUI4 + "\n\n" + msg;
        if(GameSystemBase.EnableDebugLog) {
            text += "\nnDBGMSG stage:" + subtask_count + "\n" + ((err_text!=null)? err_text : String.Empty);
        }
        text += "\n" + StringTable.SystemUI5;

        var root = GameObject.Find("UI Root (2D)");
        yield return CommonApi.MessageBoxTask(() => {
            Application.Quit();
        }, String.Empty, text, true, root);
    }
    /// <summary>
    /// Plain message box with an empty callback, shown once dialogs are allowed; callers decide
    /// what happens after it closes.
    /// </summary>
    IEnumerator ShowDialog(string msg)
    {
        // ダイアログ表示を許可するまで待つ
        while(!AllowShowDialog) {
            yield return null;
        }
        
        var root = GameObject.Find("UI Root (2D)");
        yield return CommonApi.MessageBoxTask(() => {
        }, String.Empty, msg, true, root);
    }

    /// <summary>
    /// Yields frame by frame until a PlayerController instance appears.
    /// </summary>
    public IEnumerator wait_for_init_playerctrl()
    {
        while(PlayerController.inst==null) {
            yield return null;
        }
        yield break;
    }
    /// <summary>
    /// Yields frame by frame until GameSystemBase reports init finished, updating the bar on each
    /// frame.
    /// </summary>
    public IEnumerator wait_for_init_scene()
    {
        while(!GameSystemBase.isInitFinished) {
            updateProgress();
            yield return null;
        }

        yield break;
    }



    // wrapper
    public static IEnumerator VersionCheck()
    {
        // Passing null skips both the dialog-flag waits and the debug version dialog.
        return VersionCheck(null);
    }

    /// <summary>
    /// バージョンチェック
    /// </summary>
    /// <returns>The check.</returns>
    public static IEnumerator VersionCheck(InitGameSystem initGameSystem)
    {
        // アプリバージョンの取得
        var nowMajor    = int.MinValue;
        // Unparsed client parts stay at int.MinValue while the settings parts default to
        // int.MaxValue, so a version that cannot be read compares as too old.
        var nowMinor    = int.MinValue;
        var nowRevision = int.MinValue;
        var nowDevRevision = int.MinValue;
        // For an app version "1.2" the third index throws and is caught: major 1 and minor 2 are
        // kept, and revision stays MinValue. Against "1.2.0" that is lower, so the update prompt
        // appears.
        var nowVersionSplits = GameSystemBase.appliVersion.Split('.');
        try
        {
            nowMajor = int.Parse(nowVersionSplits[0]);
            nowMinor = int.Parse(nowVersionSplits[1]);
            nowRevision = int.Parse(nowVersionSplits[2]);
            // A fourth component is kept only for the debug text; the comparison below ignores it.
            if (4 <= nowVersionSplits.Length) {    // 4桁存在したら開発リビジョンとしてその数値を格納
                nowDevRevision = int.Parse(nowVersionSplits[3]);
            }
        }
        catch(Exception){}

        // アバベル設定ファイルの最新バージョンを取得
        var major = int.MaxValue;
        var minor = int.MaxValue;
        var revision = int.MaxValue;
        var versionSplits = AvabelSetting.Instance.NewClientVersionOnPlatform.Split('.');
        try
        {
            major = int.Parse(versionSplits[0]);
            minor = int.Parse(versionSplits[1]);
            revision = int.Parse(versionSplits[2]);
        }
        catch(Exception){}

        // デバッグビルド時はバージョン情報表示
        string versionMsg = null;
        // Debug version info is built and shown only when an instance was passed in, and the
        // dialog is skipped under the special store flag.
        if(GameSystemBase.EnableDebugLog && (initGameSystem != null))
        {
            // ダイアログ表示を許可するまで待つ
            while(initGameSystem != null && !initGameSystem.AllowShowDialog) {
                yield return null;
            }

            string nowVerStr = nowMajor + "." + nowMinor + "." + nowRevision;
            if (4 <= nowVersionSplits.Length) {
                nowVerStr += "." + nowDevRevision;                
            }
            versionMsg = "ｱﾌﾟﾘVer.=" + nowVerStr + "\n"
                + "AvabelSettingのｱﾌﾟﾘVer.=" + major + "." + minor + "." + revision + "\n"
                + "UnityVer.=" + Application.unityVersion + "\n"
                + "ｱﾌﾟﾘ名=" + PluginUtil.GetAppliName();

            var parentObj = GameObject.Find("UI Root (2D)");
            var root = parentObj.GetComponent<UIRoot>();
            
            // Googleプレイ専用の仕様
            if(!GameSystemBase.GoogleSpecialFlag)
                yield return root.StartCoroutine(CommonApi.MessageBoxTask(()=>{
                }, "ﾊﾞｰｼﾞｮﾝ情報", versionMsg, true, parentObj));
        }

        // 開発サーバーならバージョンチェックをスキップする
        if(GameSystemBase.DevelopFlag || GameSystemBase.isDevelopServer) {
            yield break;
        }

        // apkファイルの一時ファイルが存在する場合は削除する
        InstallApk.clearTemporaryFile();

        // バージョンチェック
        var isUpper = false;
        // Compares major, then minor, then revision: 1.4.0 against 1.3.9 is newer and passes,
        // while 1.3.8 against 1.3.9 is older and triggers the update path.
        if (nowMajor > major) {
            isUpper = true;
        }
        else if (nowMajor == major)
        {
            if (nowMinor > minor) {
                isUpper = true;
            }
            else if (nowMinor == minor && nowRevision >= revision) {
                isUpper = true;
            }
        }
        
        if(!isUpper) {
            // ダイアログ表示を許可するまで待つ
            while(initGameSystem != null && !initGameSystem.AllowShowDialog) {
                yield return null;
            }

            // The in-app installer is used only for that platform flag when the settings also give
            // an APK URL.
            var isOnesCompanyApk = GameSystemBase.IsOnesCompanyPlatform;
            isOnesCompanyApk &= AvabelSetting.Instance.ApkUrlOnPlatform != null;

            if (isOnesCompanyApk) {
                GameObject parentObj = GameObject.Find("UI Root (2D)");
                UIRoot root = parentObj.GetComponent<UIRoot>();
                var txt = StringTable.SystemUI25;
                if (GameSystemBase.EnableDebugLog && versionMsg != null) {
                    txt = txt + "\n" + versionMsg;
                }

                // 通知投げて
                yield return root.StartCoroutine(CommonApi.MessageBoxTask(() => {}, string.Empty, txt, true, parentObj));

                // Androidの場合はアプリ内ダウンロードを行う
                GameObject installApkObj = new GameObject("InstallAPK");
                InstallApk installApk = installApkObj.AddComponent<InstallApk>();
                // Steps the installer's enumerator by hand and treats each yielded value as a
                // float for the main bar, one step per frame.
                var ienum = installApk.startVersionUp(AvabelSetting.Instance.ApkUrlOnPlatform);
                while(ienum.MoveNext()) {
                    if (GameLogoScene.Instance != null) {
                        var progress = (float)ienum.Current;
                        GameLogoScene.Instance.LoadingWindow.SetMainProgress(progress);
                    }
                    yield return null;
                }
                txt = StringTable.SystemUI37;
                yield return root.StartCoroutine(CommonApi.MessageBoxTask(() => {
                    }, string.Empty, txt, true, parentObj));
                // After the install flow the app opens the market page and quits.
                CommonUtilBase.SpawnBrowser(AvabelSetting.Instance.MarketUrlOnPlatform);    // マーケットを開く
                Application.Quit();
            }
            else
            {
                GameObject parentObj = GameObject.Find("UI Root (2D)");
                UIRoot root = parentObj.GetComponent<UIRoot>();
                var txt = StringTable.SystemUI24;
                if (GameSystemBase.EnableDebugLog && versionMsg != null) {
                    txt = txt + "\n" + versionMsg;
                }

                // IOSの場合はマーケットを開く
                yield return root.StartCoroutine(CommonApi.MessageBoxTask(() => {
                    }, string.Empty, txt, true, parentObj));
                // Other platforms show the update notice, open the version-up URL and quit.
                CommonUtilBase.SpawnBrowser(AvabelSetting.Instance.VersionupUrlOnPlatform);
                Application.Quit();
            }
            // Reached only when the client is older than required; the quit request has already
            // been made.
            yield break;
        }
    }

    const string SERVER_SETTING_URI = "data/ServerSetting";
    /// <summary>
    /// Compares the server version reported at run time with the compatible version embedded in the
    /// client. Any parse failure falls back so that no old-server flag is raised.
    /// </summary>
    public static IEnumerator ServerVersionCheck()
    {
        // 埋め込みバージョン情報の取得
        var textAsset = Resources.Load(SERVER_SETTING_URI) as TextAsset;
        var document = new XmlDocument();
        try
        {
            document.LoadXml(textAsset.text);
            var versionNode = document.SelectSingleNode("ServerSetting/Version");
            GameSystemBase.clientcompatibleServerVersion = versionNode.InnerText;
        }
        catch(Exception)
        {
            GameSystemBase.clientcompatibleServerVersion = "0.0.0.0";
        }

        // サーバーバージョンの取得
        GameSystemBase.serverVersion = null;
        // Clears the value first so a request that never calls back leaves it null, which then
        // fails to parse below.
        yield return CommonUtilBase.StartCoroutine(CommonApi.GetServerVersionInfo(version => GameSystemBase.serverVersion = version));

        System.Version serverVersion;
        System.Version embeddedServerVersion;
        try
        {
            // System.Version throws on null or malformed text, and the catch then uses the
            // embedded version for both sides, making the comparison false.
            serverVersion = new System.Version(GameSystemBase.serverVersion);
            embeddedServerVersion = new System.Version(GameSystemBase.clientcompatibleServerVersion);;
        }
        catch(Exception)
        {
            serverVersion = new System.Version(GameSystemBase.clientcompatibleServerVersion);
            embeddedServerVersion = new System.Version(GameSystemBase.clientcompatibleServerVersion);
        }

        GameSystemBase.isOldVerServer = serverVersion < embeddedServerVersion;

        yield return null;
    }

    public static int usedMemAtAppStart;
    public static int freeMemAtAppStart;
    /// <summary>
    /// Lowers the saved graphics options when an Android device reports little free heap, or
    /// whenever the settings force it. It does nothing when the checked preference is non-zero.
    /// </summary>
    void CheckFreeMemorySpace()
    {
        // Only the low byte of the stored int is tested: 256 casts to 0 and continues, while 1
        // returns.
        if (((byte)PlayerPrefs.GetInt("OptionChatAlpha")) != 0) {
            return ;
        }
        // The reported size is divided by 1024 twice before being compared with the platform
        // threshold.
        var availableHeap = PluginUtil.GetHeapAvailableSize();
        if(   (Application.platform == RuntimePlatform.Android
               && availableHeap / 1024 / 1024 < AvabelSetting.Instance.GetDataOnPlatform().FreeMemorySpaceThreshold)
           || AvabelSetting.Instance.NeedForceOptionSetting)
        {
            // Writes the low values for person count, draw distance, shadows, effects, damage
            // display and pet display.
            PlayerPrefs.SetInt("OptionGraphicPersonNum", 1);   // 低
            PlayerPrefs.SetInt("OptionGraphicDistance", 1);        // 低
            PlayerPrefs.SetInt("OptionGraphicShadowNum", (int)OptionGraphicSettingWindow.ShadowNum.LOW);
            PlayerPrefs.SetInt("OptionGraphicEffect", (int)OptionGraphicSettingWindow.EffectDraw.ME);
            PlayerPrefs.SetInt("OptionDamageEffect", (int)OptionGraphicSettingWindow.PvAttackDamageDisp.OFF);
            PlayerPrefs.SetInt("OptionGraphicDamage", (int)OptionGraphicSettingWindow.DamageDraw.ME);
            PlayerPrefs.SetInt(OptionGraphicSettingWindow.GRA_PET_DISP_PREFS_KEY, (int)OptionGraphicSettingWindow.PetDisp.PARTY);
        }

    }

    /// <summary>
    /// On iPhone only, asks the web API whether the store review is active and sets the review flag
    /// only when the reported review version equals this app version.
    /// </summary>
    IEnumerator CheckReviewInfo(string webApiRequestParam)
    {
        bool is_under_review = false;

        // メンテ表示スルーオプションチェック
        if(AvabelSetting.Instance.IgnoreStartupWebApiAllOnPlatform || timeoutWebApi) {
            yield break;
        }

        // iPhone以外ならレビュー情報チェックをスルー
        if(Application.platform != RuntimePlatform.IPhonePlayer) {
            yield break;
        }
        
        // ストアレビュー状態確認

        string review_version = null;

        while(true)
        {
            string wwwText = null;
            string wwwError = null;

            // Waits 10 seconds when timeouts are to be ignored, otherwise 20; both values go to
            // the request helper.
            float timeoutTime = AvabelSetting.Instance.GetDataOnPlatform().IgnoreWebApiOnTimeout ? 10.0f : 20;
            yield return WWWUtil.WebAPIRequestTask(( text,  error,  status) => {
                wwwText = text;
                wwwError = error;
            }, GameConstants.WebAPIHttpHost, "/ignition/reviewinformation/", webApiRequestParam
                                                    , this, 3, timeoutTime);

            // ※重要 Androidの場合は取り残しが発生しやすいので特別処理
            if(wwwError != null) {
                if (AvabelSetting.Instance.GetDataOnPlatform().IgnoreWebApiOnTimeout) {
                    // On a timeout the loop ends with no data, leaving the review flag unset, and
                    // every later startup check is skipped.
                    timeoutWebApi = CommonUtilBase.HasTimeoutError(wwwError);
                    if (timeoutWebApi) {
                        break;
                    }
                }
            }
            
            // A missing body, an error, or either JSON field missing counts as failure and shows
            // the retry dialog.
            bool isFailed = wwwText == null || wwwError != null;
            JSONObject is_under_review_json = null, review_version_json = null;
            if(!isFailed)
            {
                var json_obj = new JSONObject(wwwText);

                is_under_review_json = json_obj.GetField("is_under_review");
                review_version_json  = json_obj.GetField("review_version");

                isFailed = is_under_review_json == null || review_version_json == null;
            }

            if(isFailed)
            {
                yield return ShowOfficialSiteDialog(StringTable.SystemUI1, ((int)InitErrorCode.reviewInformation).ToString(), wwwError, true);
            }
            else
            {
                // Reads the boolean and string values of the two fields.
                is_under_review = is_under_review_json.b;
                review_version  = review_version_json.str;
                break;
            }
        }

        // Server review state 1.3.0 while the app is 1.2.9 makes this false.
        is_under_review &= (review_version == GameSystemBase.appliVersion);

        if(is_under_review)
        {
            // The global flag is only ever raised here, never lowered.
            GameSystemBase.isUnderReview = is_under_review;
        }
    }

    /// <summary>
    /// Calls result exactly once when it finishes. It passes false when skipped or on a timeout,
    /// otherwise the server's is_game_maintenance value.
    /// </summary>
    IEnumerator CheckMaintenanceState(System.Action<bool> result, string webApiRequestParam)
    {
        bool is_game_maintenance = false;

        // メンテ表示スルーオプションチェック
        // 既存ユーザーのチェック（isPubPlayer == false）はスキップ
        if(AvabelSetting.Instance.IgnoreStartupWebApiAllOnPlatform || timeoutWebApi || !isPubPlayer) {
            result(false);
            yield break;
        }

        // ゲームメンテナンス状態確認

        while(true)
        {
            string wwwText = null;
            string wwwError = null;

            // Same timeout choice as the review check: 10 seconds when timeouts are ignored, else
            // 20.
            float timeoutTime = AvabelSetting.Instance.GetDataOnPlatform().IgnoreWebApiOnTimeout ? 10.0f : 20;
            yield return WWWUtil.WebAPIRequestTask(( text,  error,  status) => {
                wwwText = text;
                wwwError = error;
            }, GameConstants.WebAPIHttpHost, "/ignition/gamemaintenance/", webApiRequestParam
                                                    , this, 3, timeoutTime);

            // ※重要 Androidの場合は取り残しが発生しやすいので特別処理
            if(wwwError != null) {
                if (AvabelSetting.Instance.GetDataOnPlatform().IgnoreWebApiOnTimeout) {
                    // A timeout ends the loop with maintenance still false and disables later
                    // checks.
                    timeoutWebApi = CommonUtilBase.HasTimeoutError(wwwError);
                    if (timeoutWebApi) {
                        break;
                    }
                }
            }
            
            bool isFailed = wwwText == null || wwwError != null;
            JSONObject is_game_maintenance_json = null;
            if(!isFailed)
            {
                var json_obj = new JSONObject(wwwText);

                is_game_maintenance_json = json_obj.GetField("is_game_maintenance");

                // A response without the maintenance field is treated like a failed request.
                isFailed = is_game_maintenance_json == null;
            }

            if(isFailed)
            {
                yield return ShowOfficialSiteDialog(StringTable.SystemUI1, ((int)InitErrorCode.gameMaintenance).ToString(), wwwError, true);
            }
            else
            {
                is_game_maintenance = is_game_maintenance_json.b;
                break;
            }
        }

        result(is_game_maintenance);
    }

    /// <summary>
    /// Runs the Android TV user registration, or on other platforms asks whether the user must be
    /// sent to the browser registration page. In that case the browser is opened and the app quits.
    /// </summary>
    IEnumerator CheckOpenBrowser(string webApiRequestParam)
    {
        if(AvabelSetting.Instance.IgnoreFirstOpenBrowserOnPlatform || timeoutWebApi || !isPubPlayer) {
            yield break;
        }
        // Android TV loops until the registration call returns success or already-registered.
        if(GameSystemBase.IsAndroidTVPlatform()) {
            // Android TVの場合
            while(true)
            {
                string wwwText = null;
                string wwwError = null;
    
                // Same timeout choice as the other startup checks.
                float timeoutTime = AvabelSetting.Instance.GetDataOnPlatform().IgnoreWebApiOnTimeout ? 10.0f : 20;
                yield return WWWUtil.WebAPIRequestTask(( text,  error,  status) => {
                    wwwText = text;
                    wwwError = error;
                }, GameConstants.WebAPIHttpHost, "/ignition/androidtv_userregister/", webApiRequestParam
                                                       , this, 3, timeoutTime);
                
                // ※重要 Androidの場合は取り残しが発生しやすいので特別処理
                if(wwwError != null) {
                    if (AvabelSetting.Instance.GetDataOnPlatform().IgnoreWebApiOnTimeout) {
                        // A timeout ends the registration loop and disables the later checks.
                        timeoutWebApi = CommonUtilBase.HasTimeoutError(wwwError);
                        if (timeoutWebApi) {
                            break;
                        }
                    }
                }

                // A failed request or a missing result_code shows the retry dialog.
                bool isFailed = wwwText == null || wwwError != null;
                JSONObject result_code_json = null;
                if(!isFailed) {
                    var json_obj = new JSONObject(wwwText);

                    result_code_json = json_obj.GetField("result_code");
                    isFailed = result_code_json == null;
                }

                if(isFailed) {
                    yield return ShowOfficialSiteDialog(StringTable.SystemUI1, ((int)InitErrorCode.androidTvUserReg).ToString(), wwwError, true);
                }
                else {
                    string res_success = "00000";//成功
                    string res_registered = "10001";//登録済み
                    string result = result_code_json.str;
                    // Any other result code sends the request again at once, with no dialog.
                    if(result==res_success||result==res_registered) {
                        // 処理終了とする
                        break;
                    }
                }
            }
        }
        else {
            // iOS/Android
            while(true)
            {
                // Referral values from the dynamic link service are appended to the request
                // parameters when present.
                if(!String.IsNullOrEmpty(Services.firebaseDynamicLinkService.inviter_id))
                {
                    webApiRequestParam += "&inviter_id=" + Services.firebaseDynamicLinkService.inviter_id;
                }
                
                if(!String.IsNullOrEmpty(Services.firebaseDynamicLinkService.event_id))
                {
                    webApiRequestParam += "&event_id=" + Services.firebaseDynamicLinkService.event_id;
                }
                    
                string wwwText = null;
                string wwwError = null;
    
                // Same timeout choice as the other startup checks.
                float timeoutTime = AvabelSetting.Instance.GetDataOnPlatform().IgnoreWebApiOnTimeout ? 10.0f : 20;
                yield return WWWUtil.WebAPIRequestTask(( text,  error,  status) => {
                    wwwText = text;
                    wwwError = error;
                }, GameConstants.WebAPIHttpHost, "/ignition/openbrowser/", webApiRequestParam
                                                    , this, 3, timeoutTime);

                // ※重要 Androidの場合は取り残しが発生しやすいので特別処理
                if(wwwError != null) {
                    if (AvabelSetting.Instance.GetDataOnPlatform().IgnoreWebApiOnTimeout) {
                        // A timeout ends the loop without opening the browser and disables later
                        // checks.
                        timeoutWebApi = CommonUtilBase.HasTimeoutError(wwwError);
                        if (timeoutWebApi) {
                            break;
                        }
                    }
                }

                // Both fields must be present; otherwise the retry dialog is shown and the request
                // repeats.
                bool isFailed = wwwText == null || wwwError != null;
                JSONObject is_open_browser_json = null, open_browser_parameter_json = null;
                if(!isFailed)
                {
                    var json_obj = new JSONObject(wwwText);

                    is_open_browser_json       = json_obj.GetField("is_open_browser");
                    open_browser_parameter_json = json_obj.GetField("open_browser_parameter");

                    isFailed = is_open_browser_json == null
                            || open_browser_parameter_json == null;
                }

                if(isFailed)
                {
                    yield return ShowOfficialSiteDialog(StringTable.SystemUI1, ((int)InitErrorCode.openBrowser).ToString(), wwwError, true);
                }
                else
                {
                    bool is_open_browser = is_open_browser_json.b;
                    string open_browser_parameter = open_browser_parameter_json.str;

                    if(is_open_browser)
                    {
                        // URL-escapes the server-supplied parameter before it is placed in the
                        // registration URL's query.
                        open_browser_parameter = WWW.EscapeURL(open_browser_parameter);

                        CommonUtilBase.SpawnBrowser("http://"
                                        + GameConstants.WebAPIHttpHost
                                        + "/register/?op="
                                        + open_browser_parameter);

                        // Registration continues in the browser, so the app quits and this routine
                        // stops.
                        Application.Quit();
                        yield break;
                    }
                    // No browser needed, so start-up continues.
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Repeats until the server reports the title may be displayed. While it is not, the routine
    /// opens a registration web view and waits for it to close before asking again.
    /// </summary>
    IEnumerator CheckDispTitle(string webApiRequestParam)
    {
        if(AvabelSetting.Instance.IgnoreStartupWebApiAllOnPlatform || timeoutWebApi || !isPubPlayer) {
            yield break;
        }

        // Stays false on a timeout, but the break leaves the loop directly, so the condition is
        // not re-checked.
        bool is_display_title = false;

        do
        {
            string wwwText = null;
            string wwwError = null;

            // WebAPI利用
            float timeoutTime = AvabelSetting.Instance.GetDataOnPlatform().IgnoreWebApiOnTimeout ? 10.0f : 20;
            yield return WWWUtil.WebAPIRequestTask(( text,  error,  status) => {
                wwwText = text;
                wwwError = error;
            }, GameConstants.WebAPIHttpHost, "/ignition/displaytitle/", webApiRequestParam
                                                    , this, 3, timeoutTime);

            // ※重要 Androidの場合は取り残しが発生しやすいので特別処理
            if(wwwError != null) {
                if (AvabelSetting.Instance.GetDataOnPlatform().IgnoreWebApiOnTimeout) {
                    // A timeout breaks out of the do-while and leaves start-up to continue.
                    timeoutWebApi = CommonUtilBase.HasTimeoutError(wwwError);
                    if (timeoutWebApi) {
                        break;
                    }
                }
            }
            
            bool isFailed = wwwText == null || wwwError != null;
            JSONObject is_display_title_json = null;
            if(!isFailed)
            {
                JSONObject json_obj = new JSONObject(wwwText);

                is_display_title_json = json_obj.GetField("is_display_title");

                isFailed = is_display_title_json == null;
            }

            if(isFailed)
            {
                yield return ShowOfficialSiteDialog(StringTable.SystemUI1, ((int)InitErrorCode.displayTitle).ToString(), wwwError, true);
                // In a do-while, continue jumps to the condition, which is still false, so the
                // request is sent again.
                continue;
            }

            is_display_title = is_display_title_json.b;

            // 未登録
            if(!is_display_title)
            {
                // Registration page opened in the web view when the title may not be displayed
                // yet.
                string regUrl = "http://" + GameConstants.WebAPIHttpHost + "/register/free/";

                // まれに WebView 起動に失敗する端末がある
                // その場合は処理を抜ける
                var webViewShopWin = PaidShop.PaidShopWebViewWindow.CreateAndOpenWebView(regUrl
                                                                                      , webApiRequestParam
                                                                                      // SMP-8277 ダイアログ起動時UIの汎用化対応で、ここで初期化中のWebViewをオープン対指定すると描画順が正しく取れなく前面に表示が出来なかったので2Dの最前面に表示するように固定指定とした
                                                                                      , CanvasManager.Layer.DIALOG_FAR);

                // Waits frame by frame while the web view stays open, then asks the server again.
                while(webViewShopWin.IsOpenWebView)
                {
                    yield return null;
                }
            }

        } while(!is_display_title);
    }

    /// <summary>
    /// カスタム版XLSデータ　datRivisionInfo.txtを取得する
    /// </summary>
    IEnumerator DownloadSystemDatRevisionInfo() {
        // Retries with the dialog until a non-empty text arrives, then stores its first line,
        // trimmed, as the data date.
        while(true) {
            string wwwText = null;
            string wwwError = null;

            string remoteUrl = ServerInfo.currentServerInfo.ResourceServerXmlUrl + "XlsDatRevisionInfo.txt"; 
            yield return WWWUtil.LoadWWW((error, text)=> {
                wwwError = error;
                wwwText = text;
            }, remoteUrl, new byte[]{0
                }/*キャッシュ回避のため適当なbyte列をPOSTしてみる*/, new Dictionary<string, string>{{"Cache-Control", "no-cache"}});
            
            // Both an error and an empty body count as failure.
            if (wwwError != null || String.IsNullOrEmpty(wwwText)) {
                yield return ShowOfficialSiteDialog(StringTable.SystemUI12, ((int)InitErrorCode.loadXlsDatRevisionInfo).ToString(), wwwError, true);
                continue;
            }
            using (var strReader = new StringReader(wwwText)) {
                // Only the first line is read; ReadLine returns null only when there is no text,
                // which the check above excludes.
                var datetimeString = strReader.ReadLine().Trim();
                GlobalResources.XlsDatDateInfo = datetimeString;
            }
            break;
        }
    }
    /// <summary>
    /// 他言語文字列読み込み開始
    /// </summary>
    private IEnumerator LoadMultiLanguage() 
    {
        // Uses the language-specific zip with a local cache file named after it. A remote md5 file
        // decides whether the cached copy can be used.
        var zip_name = StringTable.GetLanguageZipName();
        var remoteUrl = ServerInfo.currentServerInfo.ResourceServerXmlUrl + zip_name;
        var cachePath = Application.temporaryCachePath + "/" + zip_name + ".cache";
        var md5Url = remoteUrl + ".md5";

        bool updateFile = false;
        // CheckUpdate reports through its callback whether the cached copy must be replaced.
        yield return StartCoroutine(CacheUtil.CheckUpdate(md5Url, cachePath, updateRequired => {
            updateFile = updateRequired;
        }));
        byte[] zipBytes = null;
        bool isFromWWW = false;
        bool noCaching = false;

        if (!updateFile)
        {
            byte[] bytesData;
            // A failed cache load leaves zipBytes null, which sends the loop below to the download
            // path.
            if (CacheUtil.Load(cachePath, out bytesData))
            {
                // キャッシュからロード成功
                zipBytes = bytesData;
            }

            // Yields one frame on the cache path before parsing.
            yield return null;
        }
        else
        {
            zipBytes = null;
        }

        while (true)
        {
            if (zipBytes == null)
            {
                byte[] wwwBytes = null;
                string wwwError = null;
                yield return WWWUtil.LoadWWW((error, bytes) => {
                                                 wwwError = error;
                                                 wwwBytes = bytes;
                                             },
                                             remoteUrl, new byte[]
                                             {0
                                                 }/*キャッシュ回避のため適当なbyte列をPOSTしてみる*/, new Dictionary<string, string>{{ "Cache-Control", "no-cache" }});

                // A 404 for the language zip tries the generic multilingual.zip once. remoteUrl
                // was built earlier, so each retry after a dialog starts again from the language
                // zip.
                if (wwwError != null || wwwBytes == null)
                {
                    // cdn 以下にないため404が表示される.プロデューサの確認済み. 2016/08/31
                    if (wwwError != null && CommonUtilBase.WwwHasHttpError404(wwwError)) {
                        // 旧版アセットの存在チェック
                        zip_name = "multilingual.zip";
                        // Clears the first attempt's results so only the fallback download decides
                        // success.
                        wwwError = null;
                        wwwBytes = null;
                        yield return WWWUtil.LoadWWW((error, bytes) => {
                            // Set as soon as the fallback callback runs, so fallback data is never
                            // saved under the language zip's cache path, even when that download
                            // fails.
                            noCaching = true;
                            wwwError = error;
                            wwwBytes = bytes;
                        }, ServerInfo.currentServerInfo.ResourceServerXmlUrl + zip_name, new byte[]
                           {0
                           }/*キャッシュ回避のため適当なbyte列をPOSTしてみる*/, new Dictionary<string, string>{{ "Cache-Control", "no-cache" }});
                    }

                    if (wwwError != null || wwwBytes == null)
                    {
                        // Retry dialog, after which the loop downloads again.
                        yield return ShowOfficialSiteDialog(StringTable.SystemUI12, ((int)InitErrorCode.loadMultilingual).ToString(), wwwError, true);
                        continue;
                    }
                    
                }

                // Marks the bytes as downloaded so they may be written to the cache after a
                // successful parse.
                zipBytes = wwwBytes;
                isFromWWW = true;
            }
            
            // The zip is read from memory with SharpZipLib. The using blocks keep it open across
            // the frames the loader yields, and they close it when the loader finishes.
            using (MemoryStream mStream = new MemoryStream(zipBytes))
            {
                using (ZipFile zip = new ZipFile(mStream))
                {
                    yield return GlobalResourceLoader.LoadMultilingualData(null, zip, this, prog =>
                    {
                        // Scales the loader's progress into the language share and redraws the
                        // bar.
                        multilingual_task_count = prog * multilingual_task_num;
                        updateProgress();
                    });
                }
            }

            // Only downloaded bytes from the language zip itself are cached; cache hits and
            // fallback data are not rewritten.
            if (isFromWWW && !noCaching)
            {
                // キャッシュが更新可能であれば保存を試みる
                CacheUtil.Save(cachePath, zipBytes);
            }
            
            break;
        }
    }

    /// <summary>
    /// Loads the server's system dat zip, taken from the cache when the md5 check allows and
    /// otherwise downloaded. It is then parsed from memory and the downloaded bytes are saved to
    /// the cache.
    /// </summary>
    private IEnumerator LoadSystemData() 
    {
        string zip_name = ServerInfo.currentServerInfo.datFileName; 
        string datFileUrl = ServerInfo.currentServerInfo.ResourceServerXmlUrl + zip_name;
        string cachePath = Application.temporaryCachePath + "/" + zip_name + ".cache";
        string md5Url = datFileUrl + ".md5";

        bool updateFile = false;
        // Same md5 check as the language zip, keyed by the dat file's own cache path.
        yield return StartCoroutine(CacheUtil.CheckUpdate(md5Url, cachePath, updateRequired => {
            updateFile = updateRequired;
        }));

        byte[] zipBytes = null;
        bool isFromWWW = false;

        if (!updateFile)
        {
            byte[] bytesData;
            // A failed cache load leaves zipBytes null, forcing a download.
            if (CacheUtil.Load(cachePath, out bytesData))
            {
                // キャッシュからロード成功
                zipBytes = bytesData;
            }

            yield return null;
        }
        else
        {
            zipBytes = null;
        }

        while (true)
        {
            if (zipBytes == null)
            {
                byte[] wwwBytes = null;
                string wwwError = null;

                // Up to three quick attempts per round. Each needs no error and a non-empty body,
                // and after three failures the retry dialog is shown.
                int _nretry = 0;
                while(_nretry < 3)
                {
                    yield return WWWUtil.LoadWWW((error, bytes) =>
                                                 {
                                                     wwwError = error;
                                                     wwwBytes = bytes;
                                                 },
                                                 datFileUrl, new byte[]
                                                             {0
                                                             }/*キャッシュ回避のため適当なbyte列をPOSTしてみる*/, new Dictionary<string, string>{{ "Cache-Control", "no-cache" }});

                    if (wwwError == null && wwwBytes != null && 0 < wwwBytes.Length)
                    {
                        break;
                    }
                    _nretry++;
                }

                // A round fails on an error, a null body or an empty body; after the dialog a new
                // round of three attempts starts.
                if (wwwError != null || wwwBytes == null || (wwwBytes != null && 0 == wwwBytes.Length))
                {
                    yield return ShowOfficialSiteDialog(StringTable.SystemUI12, ((int)InitErrorCode.loadDatZip).ToString(), wwwError, true);
                    continue;
                }

                // Marks the bytes as downloaded so they are cached after parsing.
                zipBytes = wwwBytes;
                isFromWWW = true;
            }

            // The zip stays open in memory until the system data loader finishes its yields.
            using (MemoryStream mStream = new MemoryStream(zipBytes))
            {
                using (ZipFile zip = new ZipFile(mStream))
                {
                    yield return GlobalResourceLoader.LoadSystemData(null, zip, prog => 
                    {
                        // Scales the loader's progress into the dat share of the bar.
                        sys_dat_task_count = prog * sys_dat_task_num;
                        updateProgress();
                    });
                }
            }

            // Unlike the language zip, any downloaded dat zip is saved to the cache.
            if (isFromWWW)
            {
                // キャッシュが更新可能であれば保存を試みる
                CacheUtil.Save(cachePath, zipBytes);
            }
            
            break;
        }
    }
}
