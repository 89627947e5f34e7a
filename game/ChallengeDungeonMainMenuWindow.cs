/*
 * Drives the challenge-dungeon lobby window, switching one pool of ten reusable bars between three
 * views: recruiting parties, dungeon categories, and the dungeons of one category. Start and Init
 * load the server time, bag items, recruiting rooms and eligible dungeons into two category-keyed
 * dictionaries, then load the guild number and open the recruiting view. Each view change sets
 * m_DispBarKind, adjusts layout and buttons, then calls ChangeShowList, which resets the page and
 * calls UpdateBar; the page control calls UpdateBar again on page turns. Button clicks arrive by
 * GameObject name through OnChildClick, and bar clicks by method name through SelectExec. Update
 * refreshes the stamina labels and the repair button ten times per second.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChallengeDungeonMainMenuWindow : UiPanelControl
{
    // 表示するバーの種類
    private enum DISP_BAR_KIND
    {
        /// <summary>
        /// RECRUIT must stay the first member with value 0, because SelectExec tests `0 ==
        /// (int)m_DispBarKind` to choose the recruit path.
        /// </summary>
        RECRUIT,
        TRY,
        SELECT_TYPE,
    }

    // 募集中ルームの詳細情報
    public class ChallengeRoomDeteailInfo
    {
        /// <summary>
        /// Pairs a recruiting room with the level limits read from its detail request, so UpdateBar
        /// can filter rooms by the user's level range without another request.
        /// </summary>
        public PvpRoomInfo room;

        public int minLv;
        public int maxLv;

        /// <summary>
        /// Copies only limit_lv_min and limit_lv_max from the detail; the room reference is kept as
        /// given.
        /// </summary>
        public ChallengeRoomDeteailInfo(PvpRoomInfo room, PvpRoomDetailInfo info)
        {
            this.room = room;
            this.minLv = info.limit_lv_min;
            this.maxLv = info.limit_lv_max;
        }
    }

    // 定数
    private int TRY_MAX = 100;         // 最大放浪回数
    /// <summary>
    /// Bars per page and also the size of the bar pool built in CreateBar; every paging formula and
    /// bar loop depends on it.
    /// </summary>
    private readonly int BAR_MAX = 10; // バーの本数
    /// <summary>
    /// DEFAULT_SCALE, ADVENT_SCALE and DEFAULT_MOVE are shared by the layout methods and
    /// GetCustomClipRange, so changing one shifts both the visible frame and the clipped area.
    /// </summary>
    private const float DEFAULT_SCALE = 400f;
    private const float ADVENT_SCALE = 370f;
    private const float ADVENT_OFFSET = 15f;
    private const float DEFAULT_MOVE = 70f;
    private readonly Color32 SELECT_COLOR = new Color32(84, 255, 0, 128);
    private readonly Color32 NON_SELECT_COLOR = new Color32(255, 255, 255, 255);
    private readonly string SELECT_METHOD_NAME = "SelectExec";
    private readonly string SELECT_CATEGORY_BAR_FUNC = "SelectCategoryBar";

    private float cacheGridPosY = 0F;
    private float cacheScrollBarPosY = 0F;
    private float cacheBarFramePosY = 0F;
    private float cachePageControlPosY = 0F;
    /// <summary>
    /// NGUI clip range captured in Awake; GetCustomClipRange starts from this copy each time so
    /// view offsets never build up.
    /// </summary>
    private Vector4 m_PanelCenterPos;  // ボックスの初期位置用

    // ラベル
    [SerializeField]
    private BarPageControl m_BarPageCtrl = null; // ページコントロール
    [SerializeField] private UILabel m_LeftTitleLabel = null;      // 左タイトル
    [SerializeField] private UILabel m_RightTitleLabel = null;     // 右タイトル
    [SerializeField] private UILabel m_DPRepairButtonLabel = null; // DP回復ボタンのラベル
    [SerializeField] private UILabel m_RecruitingButtonLabel = null;      // 募集ボタンのラベル
    [SerializeField] private UILabel m_CreateButtonLabel = null;   // 作成ボタンのラベル
    [SerializeField] private UILabel m_CloseButtonLabel = null;    // 閉じるボタンのラベル
    [SerializeField] private UILabel m_updateButtonLabel = null;   // 更新ボタンのラベル
    [SerializeField] private UILabel m_categoryButtonLabel = null; // カテゴリーボタンラベル
    [SerializeField] private UILabel m_returnButtonLabel = null;   // 戻るボタンラベル
    [SerializeField] private UILabel m_TryCountLabel = null;       // 放浪カウントラベル
    [SerializeField] private UILabel m_TryRepairLabel = null;      // 回復予定時間ラベル

    // スプライトとボタン
    [SerializeField] private UISprite m_DPRepairButtonSprite = null; // DP回復ボタンのスプライト
    [SerializeField] private UISprite m_RecruitingButtonSprite = null;      // 募集ボタンのスプライト
    [SerializeField] private UISprite m_CreateButtonSprite = null;   // 作成ボタンのスプライト
    [SerializeField] private BoxCollider m_DPRepairButtonCol = null; // DP回復のコリジョン
    [SerializeField] private BoxCollider m_RecruitingButtonCol = null;      // 募集ボタンのコリジョン
    [SerializeField] private BoxCollider m_CreateButtonCol = null;   // 作成ボタンのコリジョン

    // スクロール関連
    [SerializeField] private UIScrollBar m_scrollBar = null; // スクロールバー
    [SerializeField] private UISprite m_barFrame = null;     // バーの枠
    [SerializeField] private UIGrid m_Grid = null;           // バーグリッド
    [SerializeField] private UIPanel m_ScrollPanel = null;  // バー用のスクロールパネル
    [SerializeField] private UIDraggablePanel m_DragPanel = null; // スクロール

    // プルダウン
    [SerializeField] private PullDownListButton m_PullDownAdventCategory = null;
    /// <summary>
    /// Filter index from the advent pull-down: 0 keeps every dungeon, 1 keeps non-guild-only ones,
    /// 2 keeps guild-only ones. UpdateBar applies it in the TRY view.
    /// </summary>
    private int m_AdventCategory = 0;
    [SerializeField] private LimitLvInput m_limitLvInput = null;

    /// <summary>
    /// Set while an OnClickTask coroutine runs; OnChildClick drops clicks until it is cleared, so a
    /// slow refresh cannot be started twice.
    /// </summary>
    private bool m_isUpdateExce = false; // ボタン実行できるかのフラグ
    private DISP_BAR_KIND m_DispBarKind = DISP_BAR_KIND.RECRUIT; // 表示中のバーの種類

    // カテゴリーボタン関連
    [SerializeField] private UIGrid m_categoryGrid = null;  // カテゴリーボタンのグリッド
    [SerializeField] private TweenScale m_categoryTween = null; // カテゴリー取得トゥイーン
    private List<CategoryBar> m_categoryBarList; // カテゴリーのバーリスト
    private ChallengeDungeonElement.Category m_selectCategory = ChallengeDungeonElement.Category.ALL; // 現在選択中のカテゴリー

    // チャレンジダンジョンメニューバー関連
    private List<ChallengeDungeonMenuBar> m_BarList; // バーのリスト
    private GameObject m_BarPrefab;                  // チャレンジダンジョンパーティバー

    /// <summary>
    /// Keyed by category values 1 through 7, created once in Awake and cleared per key on refresh;
    /// every kept room goes into its own category's list and the ALL list.
    /// </summary>
    private CompactDictionary<ChallengeDungeonElement.Category, List<ChallengeDungeonMainMenuWindow.ChallengeRoomDeteailInfo>> m_RecruitInfoDic; // Meta⇒Serverで判定した募集中情報
    /// <summary>
    /// Holds only categories that have at least one eligible dungeon, so a lookup of any other key
    /// must be guarded with ContainsKey.
    /// </summary>
    private CompactDictionary<ChallengeDungeonElement.Category, List<ChallengeDungeonElement>> m_tryDungeonInfoDic; // 挑戦できるダンジョン

    private System.Action<GameConstants.WindowResult> m_Result; // ウィンドウ終わりの処理
    /// <summary>
    /// Stays -1 until the guild callback in Init sets it; any value of zero or below grays out
    /// guild-only dungeons.
    /// </summary>
    private int m_MyGuildNo = -1; // 自身のギルド番号

    /// <summary>
    /// Built in SetFocus and refreshed at the end of every UpdateBar, because the set of active
    /// bars changes per page and view.
    /// </summary>
    private UIFocusableComponent m_FocusCom;

    /// <summary>
    /// インスタンスの生成
    /// </summary>
    /// <param name="in_result"></param>
    /// <returns></returns>
    public static ChallengeDungeonMainMenuWindow Create(System.Action<GameConstants.WindowResult> in_result)
    {
        // Loads the prefab under the UI root and stores the result callback; it is invoked with
        // HOME or Back just before the window destroys itself.
        var win = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/ChallengeDungeon/ChallengeDungeonMainMenuWindow").GetComponent<ChallengeDungeonMainMenuWindow>();
        win.m_Result = in_result;
        return win;
    }

    /// <summary>
    /// コンポーネントの初期化
    /// </summary>
    protected override void Awake()
    {
        // Steps run in dependency order: bars must exist before the first UpdateBar, and positions
        // are cached before any layout method moves them.
        base.Awake();
        // 放浪最大回数を取得
        var tmpGetTryMax = GlobalResources.GLOBAL_RESOURCES.constData.GetIntValueTry(GameConstants.DP_MAX);
        // Uses the DP_MAX constant when defined and falls back to 100; isRepairButton compares the
        // stamina count against this value.
        this.TRY_MAX = tmpGetTryMax != null ? tmpGetTryMax.Value : 100;

        // 辞書データの作成
        m_RecruitInfoDic = new CompactDictionary<ChallengeDungeonElement.Category, List<ChallengeDungeonMainMenuWindow.ChallengeRoomDeteailInfo>>();

        // Creates an empty list for each category value 1 through 7, so GetRecrutingList and
        // ClickRecruit can index the recruit dictionary, including ALL, without a presence check.
        for (int i = 1; i <= 7; i++)
        {
            List<ChallengeDungeonMainMenuWindow.ChallengeRoomDeteailInfo> roomInfo = new List<ChallengeDungeonMainMenuWindow.ChallengeRoomDeteailInfo>();
            m_RecruitInfoDic.Add((ChallengeDungeonElement.Category)i, roomInfo);
        }

        // Left empty here; GetTryDungeonList adds a key only when a category gets its first
        // eligible dungeon.
        m_tryDungeonInfoDic = new CompactDictionary<ChallengeDungeonElement.Category, List<ChallengeDungeonElement>>();

        // バーのリスト作成
        m_BarList = new List<ChallengeDungeonMenuBar>();

        // バーのプレハブをロード
        m_BarPrefab = (GameObject)Resources.Load("ui/ChallengeDungeon/ChallengeDungeonMenuBar");

        //バーの生成
        CreateBar();

        // バーのリスト作成
        m_categoryBarList = new List<CategoryBar>();

        // カテゴリーのバー作成
        CreateCategoryBarList();

        // 最初は見せとかないのでカテゴリーボタンのトゥイーンはリセットしておく
        m_categoryTween.Reset(false);

        // Recruiting starts highlighted to match the view that Init opens.
        m_CreateButtonSprite.color = NON_SELECT_COLOR;
        m_RecruitingButtonSprite.color = SELECT_COLOR;

        // 初期パネルの座標取得
        m_PanelCenterPos   = m_ScrollPanel.clipRange;
        // The original Y positions are kept so every layout method can position elements as cached
        // value plus offset, making the layouts independent of the order they are applied in.
        cacheGridPosY      = m_Grid.transform.localPosition.y;
        cacheScrollBarPosY = m_scrollBar.transform.localPosition.y;
        cacheBarFramePosY  = m_barFrame.transform.localPosition.y;
        cachePageControlPosY = m_BarPageCtrl.transform.localPosition.y;

        // テキスト文言初期化
        SetText();

        // ページコントロールに更新関数設定
        m_BarPageCtrl.UpdateFunc = (page) =>
        {
            // Page turns only redraw bars for the current view; they do not reset the page or
            // refetch data.
            UpdateBar(page);
        };

        // フォーカスの設定
        SetFocus();
    }

    /// <summary>
    /// テキスト文字表示
    /// </summary>
    private void SetText() 
    {
        // Every label is filled from the string table, so the displayed text comes from data, not
        // from the scene.
        m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_TITLE);
        m_RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_RECRUITING);
        m_DPRepairButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_DP_REPAIR);
        m_RecruitingButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_RECRUITING);
        m_CreateButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_CREATE);
        m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_CLOSE);
        m_returnButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_RETURN);
        m_updateButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_UPDATE);

        // レベル制限上限
        m_limitLvInput.LimitLabelText = StringTable.GetStringTable(StringTable.TableData.LIMIT_LV_LABEL);

        // カテゴリーの初期値
        m_categoryButtonLabel.text = ChallengeDungeonMenuManager.inst.GetCategoryDispMessage(ChallengeDungeonElement.Category.ALL);

        // 事前にからにしとかないと4桁表示になる
        m_TryCountLabel.text = String.Empty;
        // Both labels are refilled by Update once the first interval has passed.
        m_TryRepairLabel.text = String.Empty;
    }

    /// <summary>
    /// 開始処理
    /// </summary>
    /// <returns></returns>
    private IEnumerator Start()
    {
        // The level filter starts at the full range, from 1 to the highest reachable level, so no
        // recruiting room is hidden at first.
        m_limitLvInput.LowLv = 1;
        m_limitLvInput.HighLv = ReincarnationUtilBase.GetMaxLevelFromReinCountMax();
        m_limitLvInput.LimitLowLevel = 1;
        m_limitLvInput.LimitHighLevel = ReincarnationUtilBase.GetMaxLevelFromReinCountMax();
        // Any change to the level range reruns ClickRecruit, which also resets to page 1.
        m_limitLvInput.UpdateFunc = CallChangeLimitLv;

        // The pull-down is built once here and hidden until an ADVENT category is opened in
        // ClickDungeonBar.
        CreatePullDownSortBar();
        m_PullDownAdventCategory.gameObject.SetActive(false);

        // Waiting on Init keeps Start running until all data has loaded and the first list is
        // shown.
        yield return Init();
    }

    /// <summary>
    /// プルダウンのカテゴリーバー生成
    /// </summary>
    public void CreatePullDownSortBar()
    {
        // The order of these labels defines the filter indices 0, 1 and 2 used by
        // CategolizeAdventList and UpdateBar; reordering them changes which filter each choice
        // applies.
        List<string> catNameList = new List<string>();
        catNameList.Add(StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_SORT_ALL)); // すべて
        catNameList.Add(StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_SORT_MULTI_ONLY)); // マルチのみ
        catNameList.Add(StringTable.GetStringTable(StringTable.TableData.GUILD_ONLY));      // ギルドのみ

        this.m_PullDownAdventCategory.Init(catNameList, (labelName) =>
        {
            // The selection is mapped back to an index by comparing text, so two equal label
            // strings would both resolve to the first one.
            int index = catNameList.FindIndex(str => str == labelName);
            if (index >= 0)
            {
                CategolizeAdventList(index);
            }
        });
    }

    /// <summary>
    /// カテゴリーに該当するクエストリストをバーに設定する処理
    /// </summary>
    /// <param name="category"></param>
    private void CategolizeAdventList(int category)
    {
        // Stores the filter so later page turns through UpdateBar keep applying it.
        m_AdventCategory = category;
        m_BarPageCtrl.NowPage = 1; // ソートされると、全てのリストは変わるのでページ位置を最初に戻す
        // Reads the current category's dungeons; this runs only from the pull-down, which is
        // visible only in an ADVENT TRY view whose key exists.
        List<ChallengeDungeonElement> beforeList = m_tryDungeonInfoDic[m_selectCategory];
        List<ChallengeDungeonElement> done = new List<ChallengeDungeonElement>();

        // Example: with four dungeons, one of them guild-only, index 1 leaves three and index 2
        // leaves one; index 0 reuses the source list without copying.
        switch (category)
        {
        case 0:
            done = beforeList;
            break;
        case 1:
            foreach (var quest in beforeList)
            {
                if (!quest.isGuildOnly)
                {
                    done.Add(quest);
                }
            }
            break;
        case 2:
            foreach (var quest in beforeList)
            {
                if (quest.isGuildOnly)
                {
                    done.Add(quest);
                }
            }
            break;
        default:
            break;
        }

        // The page was reset to 1, so bars are filled from the start of the filtered list.
        for (int i = 0; i < BAR_MAX; ++i)
        {
            if (i < done.Count)
            {
                m_BarList[i].gameObject.SetActive(true);
                m_BarList[i].DungeonInfo = done[i];
                m_BarList[i].UpdateRemainingTime(ChallengeDungeonMenuManager.inst.NowTime);
                // A guild-only dungeon is grayed when the player has no guild number above zero,
                // including before the guild request has answered.
                if (done[i].isGuildOnly & m_MyGuildNo <= 0)
                {
                    m_BarList[i].GrayOut();
                }
            }
            else
            { 
                // With no matches, the first bar becomes a notice bar and the rest are hidden, so
                // the grid is never empty.
                if (i == 0)
                {
                    m_BarList[0].gameObject.SetActive(true);
                    m_BarList[0].SetNoneBar(StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_NO_EVENT)); // 開催中の放浪がありません
                }
                else
                {
                    m_BarList[i].gameObject.SetActive(false);
                }
            }
        }
        
        //バー数を更新
        int maxPage = done.Count / this.BAR_MAX + 1;
        if (maxPage != 1 && done.Count % this.BAR_MAX == 0)
        {
            --maxPage;
        }

        m_BarPageCtrl.MaxPage = maxPage;

        //Gridを更新
        m_Grid.Reposition();
        
        //スクロールを初期地点へ
        m_scrollBar.scrollValue = 0f;
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    /// <returns></returns>
    private IEnumerator Init()
    {
        // Data must be in place before ClickRecruit reads the recruit dictionary.
        yield return GetChalleDungeonInfo();

        // The connect counter is raised before the guild request and lowered inside its callback,
        // so the counter stays balanced only if the callback runs.
        ConnectCounter.GetInstance().PlusCount();
        yield return CommonApi.GetGuildInfoStart
            ((GuildInfo guild_info, GuildMemberInfo[] member_infos) =>
            {
                ConnectCounter.GetInstance().MinusCount();

                // This value drives the graying of guild-only dungeon bars.
                m_MyGuildNo = guild_info.guild_no;
            }
            , 0
            , m_IsBusyHome: false // ConnectDialogの表示有無は自身で管理しているためオフにしておく
            );

        // Opens the recruiting view with category ALL and page 1, then sets the repair button
        // state once without waiting for Update.
        this.ClickRecruit();

        isRepairButton();
    }

    /// <summary>
    /// チャレンジダンジョンのデータを初期化する
    /// </summary>
    private IEnumerator GetChalleDungeonInfo()
    {
        // The connect dialog covers all four loads and is removed only after the last one
        // finishes.
        CommonUtilBase.CreateConnectDialog();
        // Server time is loaded first because dungeon bars compute their remaining time from
        // NowTime.
        yield return ChallengeDungeonMenuManager.inst.GetNowTime();
        yield return ChallengeDungeonMenuManager.inst.GetBagItem();
        yield return GetRecrutingList();
        yield return GetTryDungeonList();
        CommonUtilBase.DeleteConnectDialog();
    }

    /// <summary>
    /// Label updates are throttled to one every 0.1 seconds.
    /// </summary>
    private const float DP_TEXT_UPDATE_INTERVAL = 0.1f;
    private float prevDPTextUpdateTime = 0f;

    /// <summary>
    /// 毎フレーム更新
    /// </summary>
    private void Update()
    {
        // Uses unscaled time, so the stamina countdown keeps updating even when the time scale is
        // zero.
        if (DP_TEXT_UPDATE_INTERVAL > (Time.unscaledTime - this.prevDPTextUpdateTime))
        {
            return;
        }

        string remainingTime = string.Empty;
        string count = string.Empty;
        
        // The manager fills both strings through the ref parameters; the locals start empty, so
        // the labels are blank if it leaves them unset.
        ChallengeDungeonMenuManager.inst.TimeUpdate(ref count, ref remainingTime);
        m_TryRepairLabel.text = remainingTime;
        m_TryCountLabel.text = count;

        // DP回復ボタンの調整
        isRepairButton();

        // The timestamp is taken after the work, so the interval is measured from the end of the
        // last update.
        this.prevDPTextUpdateTime = Time.unscaledTime;
    }

    /// <summary>
    /// バー生成処理
    /// </summary>
    private void CreateBar()
    {
        // The ten bars are created once and reused for every page and view; views change only
        // their data and active state.
        for (int i = 0; i < this.BAR_MAX; ++i)
        {
            ChallengeDungeonMenuBar challenge = CommonApiBase.CreatePreUI(this.m_BarPrefab, this.m_Grid.transform).GetComponent<ChallengeDungeonMenuBar>();
            // Lets a drag that starts on a bar scroll the draggable panel.
            challenge.gameObject.AddComponent<UIDragPanelContents>();
            // The bar invokes SelectExec on this object by name, so renaming that method breaks
            // bar clicks.
            challenge.SetEventReceiver(this.gameObject, SELECT_METHOD_NAME);
            challenge.gameObject.SetActive(false);
            m_BarList.Add(challenge);
        }

        // Inactive children are skipped by the grid, so later code repositions again after
        // changing which bars are active.
        this.m_Grid.Reposition();
    }

    /// <summary>
    /// カテゴリーバーのリスト作成
    /// </summary>
    private void CreateCategoryBarList()
    {
        // バーのプレハブをロード
        GameObject prefab = (GameObject)Resources.Load("ui/ItemBag/CategoryBar");

        // 「全て」ボタンのセット
        m_categoryBarList.Add(CreateCategoryBar(ChallengeDungeonElement.Category.ALL, prefab));

        // Starting at 1 with ALL added first gives ALL followed by categories 1 through 6.
        for (int i = 1; i < 7; ++i)
        {
            // リストに追加
            m_categoryBarList.Add(CreateCategoryBar((ChallengeDungeonElement.Category)i, prefab));
        }

        // グリッドデータ更新
        m_categoryGrid.Reposition();
    }

    /// <summary>
    /// カテゴリーバーの生成
    /// </summary>
    /// <param name="category">カテゴリー</param>
    /// <param name="prefab">プレハブ</param>
    /// <returns>カテゴリーボタン</returns>
    private CategoryBar CreateCategoryBar(ChallengeDungeonElement.Category category, GameObject prefab)
    {
        CategoryBar retBar = null;

        // バー生成
        GameObject barObj = CommonApiBase.CreatePreUI(prefab, m_categoryGrid.transform);
        retBar = barObj.GetComponent<CategoryBar>();
        // Stores the category as an int, which SelectCategoryBar casts back to the category type.
        retBar.CategoryNo   = (int)category;
        retBar.CategoryName = ChallengeDungeonMenuManager.inst.GetCategoryDispMessage(category);

        // 座標初期化
        retBar.transform.localPosition = Vector3.zero;
        retBar.transform.localScale    = Vector3.one;
        // The bar calls SelectCategoryBar on this object by name when selected.
        retBar.eventReceiver = gameObject;
        retBar.callWhenSelected = SELECT_CATEGORY_BAR_FUNC;

        return retBar;
    }

    /// <summary>
    /// 募集中リスト取得
    /// </summary>
    /// <returns></returns>
    private IEnumerator GetRecrutingList()
    {
        // The lists are cleared in place, so any reference to an old list stays the same object
        // with new contents.
        for (int i = 1; i <= 7; i++)
        {
            m_RecruitInfoDic[(ChallengeDungeonElement.Category)i].Clear();
        }

        // サーバーから一括で送られてきたパーティ情報。
        List<PvpRoomInfo> party_infos = new List<PvpRoomInfo>();

        // Assigned by each list request's callback and read after the request finishes.
        PvpRoomInfo[] roomInfos = null;

        // 対戦募集一覧通信する
        // 参加退会人数送り分は募集人数が-1になっている前提で処理
        yield return CommonApi.ChallengeListRoomStart(
                (reserve_map_uid, infoS) =>
                {
                    roomInfos = infoS;
                }, PvpRoomSerchOrganizeType.MISSION_INTRUDE);

        // 募集中を取り出す
        foreach (var room in roomInfos)
        {
            // The dungeon data gives the category that decides which list the room joins.
            ChallengeDungeonElement element = GlobalResources.GLOBAL_RESOURCES.challeDungeonData.Find(room.mission_no);
            // 募集中
            if (0 < room.waitTime_sec && 0 < room.current_join)
            {
                // ルームのレベル縛りの情報を取得する
                PvpRoomDetailInfo? detail_info = null;

                // One detail request per room, run one after another, so load time grows with the
                // number of recruiting rooms; a room whose detail comes back empty is left out.
                yield return CommonApi.PvpGetRoomDetailStart(
                    (res) =>
                    {
                        detail_info = res;
                    }, room.room_uid);

                // Recording the room here lets the second pass skip rooms already taken from this
                // first list.
                if (detail_info != null)
                {
                    party_infos.Add(room);

                    // 受け取ったレベル、ルーム情報を表示する用のバーにセットする
                    m_RecruitInfoDic[element.category].Add(new ChallengeDungeonMainMenuWindow.ChallengeRoomDeteailInfo(room, (PvpRoomDetailInfo)detail_info));

                    // 全体にも一応入れとく
                    m_RecruitInfoDic[ChallengeDungeonElement.Category.ALL].Add(new ChallengeDungeonMainMenuWindow.ChallengeRoomDeteailInfo(room, (PvpRoomDetailInfo)detail_info));
                }
            }
        }

        // 一度パーティセレクトの方で作ったパーティの情報を取り出す
        yield return CommonApi.ChallengeListRoomStart(
            (reserve_map_uid, infoS) =>
            {
                roomInfos = infoS;
            }, PvpRoomSerchOrganizeType.RECRUIT);

        // 募集中を取り出す
        foreach (var room in roomInfos)
        {
            ChallengeDungeonElement element = GlobalResources.GLOBAL_RESOURCES.challeDungeonData.Find(room.mission_no);
            // Second pass over rooms created from the party-select screen: the same waiting and
            // joined-player rules apply, and a room whose comment parses to 1 is excluded.
            if (0 < room.waitTime_sec && 0 < room.current_join && 1 != int.Parse(room.comment))
            {
                // A room whose room_uid was already collected in the first pass is skipped, so
                // each room appears only once.
                if (0 > party_infos.Count || -1 == party_infos.FindIndex(info => (info.room_uid == room.room_uid)))
                {
                    // ルームのレベル縛りの情報を取得する
                    PvpRoomDetailInfo? detail_info = null;

                    // Level limits are needed here too, since the recruit view filters every room
                    // by level range.
                    yield return CommonApi.PvpGetRoomDetailStart(
                        (res) =>
                        {
                            detail_info = res;
                        }, room.room_uid);

                    if (detail_info != null)
                    {
                        // 同じパーティが無かった場合、新たに追加
                        m_RecruitInfoDic[element.category].Add(new ChallengeDungeonMainMenuWindow.ChallengeRoomDeteailInfo(room, (PvpRoomDetailInfo)detail_info));

                        // 全体にも一応入れとく
                        m_RecruitInfoDic[ChallengeDungeonElement.Category.ALL].Add(new ChallengeDungeonMainMenuWindow.ChallengeRoomDeteailInfo(room, (PvpRoomDetailInfo)detail_info));
                    }
                }
            }
        }
    }

    /// <summary>
    /// 放浪できるダンジョンリスト取得
    /// </summary>
    /// <returns></returns>
    private IEnumerator GetTryDungeonList()
    {
        // Rebuilt from scratch, so a dungeon that is no longer eligible disappears on the next
        // load.
        m_tryDungeonInfoDic.Clear();

        ChallengeDungeonElement[] eleArray = GlobalResources.GLOBAL_RESOURCES.challeDungeonData.elements;

        foreach (ChallengeDungeonElement ele in eleArray)
        {
            // Eligibility is decided by the menu manager; only dungeons that pass are grouped
            // here.
            if (ChallengeDungeonMenuManager.inst.IsTryDungeon(ele))
            {
                // Example: three eligible dungeons across two categories give two keys, holding
                // two and one dungeons.
                if (this.m_tryDungeonInfoDic.ContainsKey(ele.category))
                {
                    m_tryDungeonInfoDic[ele.category].Add(ele);
                }
                else
                {
                    // 無かったら、物を追加
                    List<ChallengeDungeonElement> nList = new List<ChallengeDungeonElement>();
                    nList.Add(ele);
                    m_tryDungeonInfoDic.Add(ele.category, nList);
                }
            }
        }
        
        // Finishes in the same frame; it is a coroutine only so it can be yielded alongside the
        // other loads.
        yield break;
    }

    /// <summary>
    /// オブジェクト表示
    /// </summary>
    /// <param name="isDisp"></param>
    private void SetObjectEnable(bool isDisp)
    {
        // Shows or hides the update button, category button, category tween and level filter
        // together, as parents of the labels.
        m_updateButtonLabel.transform.parent.gameObject.SetActive(isDisp);
        m_categoryButtonLabel.transform.parent.gameObject.SetActive(isDisp);
        m_categoryTween.gameObject.SetActive(isDisp);
        m_limitLvInput.gameObject.SetActive(isDisp);
        // The return button ignores isDisp and is shown only in the TRY view, so the mode must be
        // set before this call.
        m_returnButtonLabel.transform.parent.gameObject.SetActive(m_DispBarKind == DISP_BAR_KIND.TRY);
    }

    /// <summary>
    /// 募集ボタン用
    /// </summary>
    private void ClickRecruit()
    {        
        // Mode is set before SetObjectEnable and ChangeShowList, because both read it.
        m_DispBarKind = DISP_BAR_KIND.RECRUIT;
        SetObjectEnable(true);

        ChangeRecruitLayout();

        m_CreateButtonSprite.color = NON_SELECT_COLOR;
        m_RecruitingButtonSprite.color = SELECT_COLOR;

        // Disabling the active tab's collider stops it from being clicked again while its view is
        // shown.
        m_CreateButtonCol.enabled = true;
        m_RecruitingButtonCol.enabled = false;

        m_categoryButtonLabel.text = ChallengeDungeonMenuManager.inst.GetCategoryDispMessage(m_selectCategory);
        m_RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_RECRUITING); // 募集中

        // The page count comes from the unfiltered room count for the current category, while
        // UpdateBar then hides rooms outside the level range.
        ChangeShowList(m_RecruitInfoDic[m_selectCategory].Count);
    }

    /// <summary>
    /// 作成ボタン用
    /// </summary>
    private void ClickSelectType()
    {
        // Hides the advent pull-down and resets its filter and label, so reopening an ADVENT
        // category starts from "all".
        m_PullDownAdventCategory.gameObject.SetActive(false);

        // カテゴリのリセット
        m_AdventCategory = 0;
        m_PullDownAdventCategory.ButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_SORT_ALL); // すべて

        m_DispBarKind = DISP_BAR_KIND.SELECT_TYPE;
        SetObjectEnable(false);

        ChangeSelectCategoryLayout();

        m_CreateButtonSprite.color = SELECT_COLOR;
        m_RecruitingButtonSprite.color = NON_SELECT_COLOR;

        // Mirrors ClickRecruit: the create tab becomes inactive and the recruiting tab clickable.
        m_CreateButtonCol.enabled = false;
        m_RecruitingButtonCol.enabled = true;

        m_RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_CREATE); // 放浪中
        // Uses the number of categories present, not the number of dungeons, since this view shows
        // one bar per category.
        ChangeShowList(m_tryDungeonInfoDic.Count);
    }

    /// <summary>
    /// ダンジョン選択ボタン用
    /// </summary>
    private void ClickDungeonBar(ChallengeDungeonMenuBar bar)
    {
        // Entered from a category bar in the SELECT_TYPE view; the chosen category becomes the key
        // for the TRY list.
        m_DispBarKind = DISP_BAR_KIND.TRY;
        SetObjectEnable(false);
        m_selectCategory = bar.Category;

        // ADVENT gets a shorter list area to make room for the guild filter pull-down.
        if (m_selectCategory == ChallengeDungeonElement.Category.ADVENT)
        {
            ChangeCreateAdventLayout();
        }
        else
        {
            ChangeCreateLayout();
        }

        m_RightTitleLabel.text = ChallengeDungeonMenuManager.inst.GetCategoryDispMessage(m_selectCategory);
        // This lookup expects the key, which holds because category bars are shown only for keys
        // present in the try dictionary.
        ChangeShowList(m_tryDungeonInfoDic[m_selectCategory].Count);
    }

    /// <summary>
    /// Always starts at page 1 and recomputes the last page, then redraws; every view switch goes
    /// through here.
    /// </summary>
    private void ChangeShowList(int listCount)
    {
        m_BarPageCtrl.NowPage = 1;

        // バー数を更新
        int maxPage = listCount / this.BAR_MAX + 1;
        // Example: 10 items give 10 / 10 + 1 = 2, reduced to 1 because 10 divides evenly; 11 items
        // stay at 2.
        if (maxPage != 1 && listCount % this.BAR_MAX == 0)
        {
            --maxPage;
        }

        m_BarPageCtrl.MaxPage = maxPage;

        //　リストの更新
        UpdateBar(m_BarPageCtrl.NowPage);
    }

    /// <summary>
    /// バーに表示するかどうか
    /// </summary>
    /// <param name="info"></param>
    /// <returns></returns>
    private bool IsLimitLv(ChallengeRoomDeteailInfo info)
    {
        // ユーザー指定のレベルの対戦
        if (info.minLv >= m_limitLvInput.LowLv && info.maxLv <= m_limitLvInput.HighLv)
        {
            // A room is kept only if its whole limit range lies inside the user's range. Example:
            // user range 1 to 100 keeps a 20–50 room but drops a 20–120 room.
            return true;
        }

        return false;
    }

    /// <summary>
    /// Callback from the level filter input; it rebuilds the recruit list from page 1.
    /// </summary>
    private void CallChangeLimitLv()
    {
        // Switches to the recruit view even if another view is shown, and keeps the current
        // category.
        ClickRecruit();
    }

    /// <summary>
    /// バーの更新
    /// </summary>
    private void UpdateBar(int nowPage)
    {
        // Example: page 2 gives offset 10, so bars 0 to 9 show items 10 to 19.
        int offset = (nowPage - 1) * this.BAR_MAX;

        switch (m_DispBarKind)
        {
        case DISP_BAR_KIND.RECRUIT:
            List<ChallengeDungeonMainMenuWindow.ChallengeRoomDeteailInfo> infoList = null;
            // Looks up the current category's list; the recruit dictionary holds every category
            // value 1 through 7.
            m_RecruitInfoDic.TryGetValue(m_selectCategory, out infoList);
            int countCheck = 0;
            for (int i = 0; i < this.BAR_MAX; ++i)
            {
                // A room outside the level range hides its bar and leaves a gap; it does not pull
                // later rooms forward.
                if ((offset + i < infoList.Count) && IsLimitLv(infoList[offset + i]))
                {
                    m_BarList[i].gameObject.SetActive(true);
                    m_BarList[i].RoomInfo = infoList[offset + i].room;
                    countCheck += 1;
                }
                else
                {
                    m_BarList[i].gameObject.SetActive(false);
                }
            }

            // 0件の場合バーの生成
            if (countCheck <= 0)
            {
                // If no bar on this page passed, the first bar is cleared of old room data and
                // reused as a notice bar.
                this.m_BarList[0].gameObject.SetActive(true);
                this.m_BarList[0].BarInfoReset();
                this.m_BarList[0].SetNoneBar(StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_NO_PARTY)); // 現在、選択中の放浪のパーティーは存在しない
            }

            break;
        case DISP_BAR_KIND.TRY:

            // TRY view redraw for page turns; the filter below must match CategolizeAdventList so
            // both paths show the same list.
            List<ChallengeDungeonElement> beforeList = m_tryDungeonInfoDic[m_selectCategory];
            List<ChallengeDungeonElement> done = new List<ChallengeDungeonElement>();

            // Uses the stored m_AdventCategory, so the guild filter persists across page turns.
            switch (m_AdventCategory)
            {
            case 0:
                done = beforeList;
                break;
            case 1:
                foreach (var quest in beforeList)
                {
                    if (!quest.isGuildOnly)
                    {
                        done.Add(quest);
                    }
                }
                break;
            case 2:
                foreach (var quest in beforeList)
                {
                    if (quest.isGuildOnly)
                    {
                        done.Add(quest);
                    }
                }
                break;
            default:
                break;
            }

            // Same fill rule as CategolizeAdventList but shifted by the page offset.
            for (int i = 0; i < this.BAR_MAX; ++i)
            {
                if (offset + i < done.Count)
                {
                    m_BarList[i].gameObject.SetActive(true);
                    m_BarList[i].DungeonInfo = done[offset + i];
                    m_BarList[i].UpdateRemainingTime(ChallengeDungeonMenuManager.inst.NowTime);
                    // Grayed bars stay active and can still be selected through SelectExec.
                    if (done[offset + i].isGuildOnly & m_MyGuildNo <= 0)
                    {
                        m_BarList[i].GrayOut();
                    }
                }
                else
                {
                    if (i == 0)
                    {
                        m_BarList[0].gameObject.SetActive(true);
                        m_BarList[0].SetNoneBar(StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_NO_EVENT)); // 開催中の放浪がありません
                    }
                    else
                    {
                        m_BarList[i].gameObject.SetActive(false);
                    }
                }
            }

            break;
        case DISP_BAR_KIND.SELECT_TYPE:

            for (int i = 0; i < this.BAR_MAX; ++i)
            {
                // Bar index equals the category value, and only values below ALL get a bar, so ALL
                // is never shown as a dungeon type here.
                if (m_tryDungeonInfoDic.ContainsKey((ChallengeDungeonElement.Category)i) && ((int)ChallengeDungeonElement.Category.ALL > i))
                {
                    // A category bar is marked when any of its dungeons has an active campaign.
                    bool isCampaign = m_tryDungeonInfoDic[(ChallengeDungeonElement.Category)i].Exists((ChallengeDungeonElement ele) =>
                    {
                        return RoutineCampaignUtil.FindActiveCampaign(ele) != null;
                    });
                    m_BarList[i].gameObject.SetActive(true);
                    m_BarList[i].SetCategoryBar((ChallengeDungeonElement.Category)i, isCampaign);
                }
                else
                {
                    m_BarList[i].gameObject.SetActive(false);
                }
            }
            break;
        default:
            break;
        }

        // Each view gets its own visible area from the cached original range.
        m_ScrollPanel.clipRange = GetCustomClipRange();
        // Resets the scroll panel position so that the new clip range is applied from a known
        // starting point.
        m_ScrollPanel.transform.SetLocalPosY(0);

        m_Grid.Reposition();

        //スクロールを初期地点へ
        m_scrollBar.scrollValue = 0f;

        // バウンドを固定されないように
        m_DragPanel.DisableSpring();

        // Focus targets are rebuilt because the active bars just changed.
        m_FocusCom.SetParts(this.GetFocusObjList(), false);
    }

    /// <summary>
    /// DP回復ボタンのアクティブ調整
    /// </summary>
    public void isRepairButton()
    {
        // 回復ボタンが黒くなるかどうか
        if (ChallengeDungeonMenuManager.inst.TryNum >= TRY_MAX)
        {
            // Returns early when the state already matches, so colors and the collider are touched
            // only on a change.
            if (m_DPRepairButtonCol.enabled == false)
            {
                return;
            }

            m_DPRepairButtonLabel.color = Color.gray;
            m_DPRepairButtonSprite.color = Color.gray;

            m_DPRepairButtonCol.enabled = false;
        }
        else
        {
            // Example: with a maximum of 100, a count of 100 disables the button and a count of 99
            // re-enables it on the next update.
            if (m_DPRepairButtonCol.enabled)
            {
                return;
            }

            m_DPRepairButtonLabel.color = Color.white;
            m_DPRepairButtonSprite.color = Color.white;

            m_DPRepairButtonCol.enabled = true;
        }
    }

    /// <summary>
    /// イベントセンダーから起動
    /// </summary>
    /// <param name="bar"></param>
    private void SelectExec(ChallengeDungeonMenuBar bar)
    {
        ChallengeDungeonElement ele = null;
        // Reached by name from each bar; the mode decides what the clicked bar holds: a room, a
        // dungeon, or a category.
        switch (m_DispBarKind)
        {
        case DISP_BAR_KIND.RECRUIT:
            ele = GlobalResources.GLOBAL_RESOURCES.challeDungeonData.Find(bar.RoomInfo.mission_no);
            break;
        case DISP_BAR_KIND.TRY:
            ele = bar.DungeonInfo;
            break;
        case DISP_BAR_KIND.SELECT_TYPE:
            ClickDungeonBar(bar);
            return;
        }

        // A room whose mission number is not in the dungeon data is ignored.
        if (null == ele)
        {
            return;
        }

        // Dungeons flagged with pet_box_check cannot be entered unless the manager reports the pet
        // box as empty.
        if (true == ele.pet_box_check && false == ChallengeDungeonMenuManager.inst.isPetBoxEmpty)
        {
            // The window is hidden while the notice is up and shown again from its callback.
            this.gameObject.SetActive(false);

            OkWindowExec okWindowCom = OkWindowExec.Create((res) => { this.gameObject.SetActive(true); },
                                                            StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_PET_BOX_TITLE),
                                                            StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_PET_BOX_FULL)); // 残念ながら参加できません。ボックスに仲間が満たされているため。


            return;
        }

        // Zero is RECRUIT, so a recruiting room opens the join menu; a TRY dungeon opens the
        // create menu with the bar's campaign element.
        if (0 == (int)m_DispBarKind)
        {
            ChangeRecruitMenu(ele, bar.RoomInfo);
        }
        else
        {
            ChangeDungeonDetailMenu(ele, bar.campaignElement);
        }
    }

    /// <summary>
    /// Run from OnClickTask, so further clicks stay blocked until the reload finishes.
    /// </summary>
    private IEnumerator ClickUpdateButton()
    {
        // Refreshing applies only to the recruiting list; in other views the button press does
        // nothing.
        if (DISP_BAR_KIND.RECRUIT != m_DispBarKind)
        {
            yield break;
        }

        CommonUtilBase.CreateConnectDialog();
        // Reloads rooms and redraws while keeping the current category and level range.
        yield return GetRecrutingList();
        ClickRecruit();
        CommonUtilBase.DeleteConnectDialog();
    }

    /// <summary>
    /// 募集選択のチャレンジダンジョンメニューをだす
    /// </summary>
    /// <param name="ele"></param>
    /// <param name="room"></param>
    private void ChangeRecruitMenu(ChallengeDungeonElement ele, PvpRoomInfo room)
    {
        // A room_uid of 0 opens nothing, so such bars cannot start the join flow.
        if (0 == room.room_uid)
        {
            return;
        }

        // ウィンドウを出す
        ChallengeDungeonRecruitMenu.Create((res) =>
        {
            // ホームへ戻る
            if (GameConstants.WindowResult.HOME == res)
            {
                // A HOME result reopens this window rather than closing it.
                this.gameObject.SetActive(true);
            }
            // メインメニューへ戻る
            else if (GameConstants.WindowResult.Back == res)
            {
                // Back is forwarded to this window's own caller before destroying it, so the whole
                // chain closes together.
                m_Result(GameConstants.WindowResult.Back);
                Destroy(this.gameObject);
            }
        },
        room);

        // Hidden rather than destroyed, so the lists, page and filters are kept when the child
        // window reactivates it.
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// 放浪中ダンジョン選択したダンジョンのメニュー出す
    /// </summary>
    /// <param name="ele">ダンジョンデータ</param>
    private void ChangeDungeonDetailMenu(ChallengeDungeonElement ele, RoutineCampaignElement campaignElement)
    {
        // ウィンドウを出す
        ChallengeDungeonCreateMenu.Create((res) =>
        {
            // ホームへ戻る
            if (GameConstants.WindowResult.HOME == res)
            {
                // Same result handling as ChangeRecruitMenu: HOME reopens this window and Back
                // closes it and forwards the result.
                this.gameObject.SetActive(true);
            }
            // メインメニューへ戻る
            else if (GameConstants.WindowResult.Back == res)
            {
                // The caller's callback runs before Destroy, while this object is still valid.
                m_Result(GameConstants.WindowResult.Back);
                Destroy(this.gameObject);
            }
        },
        ele, campaignElement);

        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// カテゴリーボタン押下
    /// </summary>
    private void ClickCategoryButton()
    {
        // The category button only toggles the category panel; choosing a category happens in
        // SelectCategoryBar.
        m_categoryTween.Toggle();
    }

    /// <summary>
    /// バーのカテゴリー選択処理
    /// </summary>
    /// <param name="bar">カテゴリーバー</param>
    public void SelectCategoryBar(CategoryBar bar)
    {
        // The category value comes back from the int stored in CreateCategoryBar.
        m_selectCategory = (ChallengeDungeonElement.Category)(bar.CategoryNo);
        // Counts from the recruit dictionary, which holds every category value, so the page count
        // matches the recruiting rooms shown in this view.
        int count = m_RecruitInfoDic[m_selectCategory].Count;
        ChangeShowList(count);

        m_categoryButtonLabel.text = bar.CategoryName;
        // Toggles the panel again to close it after a choice.
        m_categoryTween.Toggle();
    }

    /// <summary>
    /// Runs for every child click; the busy flag blocks clicks while the previous one is still
    /// being handled.
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        // ボタン非活性の場合は実行しない
        if (m_isUpdateExce)
        {
            return;
        }

      //オンクリックの対処を子供に移行
      //名前から関数を呼び出すように
        CommonUtilBase.StartCoroutine(OnClickTask(component));

    }

  /// <summary>
  /// Dispatches on the clicked object's name, so renaming a button in the prefab silently
  /// disconnects it.
  /// </summary>
  protected virtual IEnumerator OnClickTask(GameObject component)
  {
    // ローディング開始
    m_isUpdateExce = true;

    // Clicks on objects with unlisted names only set and clear the busy flag.
    string name = component.name;

    if (name != null)
    {
      // Each case awaits its work before the flag is cleared, so the repair window and the update
      // reload hold off other clicks until they end.
      switch (name)
      {
    //DP回復
    case "DPRepairButton":
      yield return ChallengeDungeonMenuManager.inst.CreateRepairWindow(this.gameObject, false);
      break;

    //募集一覧へ
    case "RecruitingButton":

      m_PullDownAdventCategory.gameObject.SetActive(false);
      // The recruiting tab always returns to category ALL instead of keeping the category chosen
      // earlier.
      m_selectCategory = ChallengeDungeonElement.Category.ALL;
      this.ClickRecruit();
      break;

          //作成ボタン
          case "CreateButton":
            ClickSelectType();
            break;

      case "ReturnButton":
        ClickSelectType();
        break;

      //カテゴリーボタン
      case "CategoryButton":
        ClickCategoryButton();
        break;

      case "UpdateButton":
        yield return ClickUpdateButton();
        break;

          case "CloseButton":
            // Close reports HOME to the caller and destroys the window, the same as the back key.
            m_Result(GameConstants.WindowResult.HOME);
            Destroy(this.gameObject);
            break;

      }
    }

    // ローディング終了
    m_isUpdateExce = false;
    yield break;
  }

    /// <summary>
    /// 募集一覧のレイアウトに変更する
    /// </summary>
    private void ChangeRecruitLayout()
    {
        // Restores the scale and cached positions so the recruit layout looks the same whatever
        // view came before.
        m_scrollBar.foreground.transform.SetLocalScaleY(DEFAULT_SCALE);
        m_scrollBar.background.transform.SetLocalScaleY(DEFAULT_SCALE);
        m_barFrame.transform.SetLocalScaleY(DEFAULT_SCALE);

        m_barFrame.transform.SetLocalPosY(cacheBarFramePosY);
        m_Grid.transform.SetLocalPosY(cacheGridPosY);
        m_scrollBar.transform.SetLocalPosY(cacheScrollBarPosY);
        m_BarPageCtrl.transform.SetLocalPosY(cachePageControlPosY);
    }

    /// <summary>
    /// 放浪一覧のレイアウトに変更する
    /// </summary>
    private void ChangeSelectCategoryLayout()
    {
        // This view uses its own frame height and a fixed bottom pivot for the frame; the grid and
        // scroll bar move up by DEFAULT_MOVE.
        const float d = 470; 
        m_scrollBar.foreground.transform.SetLocalScaleY(d);
        m_scrollBar.background.transform.SetLocalScaleY(d);
        m_barFrame.transform.SetLocalScaleY(d);

        // The pivot change is not undone by the other layout methods, so it stays in place after
        // this view has been shown once.
        m_barFrame.pivot = UIWidget.Pivot.Bottom;
        m_barFrame.transform.SetLocalPosY(cacheBarFramePosY);
        m_Grid.transform.SetLocalPosY(cacheGridPosY + DEFAULT_MOVE);
        m_scrollBar.transform.SetLocalPosY(cacheScrollBarPosY + DEFAULT_MOVE);
        m_BarPageCtrl.transform.SetLocalPosY(cachePageControlPosY);
    }

    /// <summary>
    /// 放浪クエスト選択のレイアウトに変更する
    /// </summary>
    private void ChangeCreateLayout()
    {
        m_scrollBar.foreground.transform.SetLocalScaleY(DEFAULT_SCALE);
        m_scrollBar.background.transform.SetLocalScaleY(DEFAULT_SCALE);
        m_barFrame.transform.SetLocalScaleY(DEFAULT_SCALE);

        // Unlike the other layouts this one does not move the scroll bar, so its position carries
        // over from the previous layout.
        m_barFrame.transform.SetLocalPosY(cacheBarFramePosY + DEFAULT_MOVE);
        m_Grid.transform.SetLocalPosY(cacheGridPosY + DEFAULT_MOVE);
        m_BarPageCtrl.transform.SetLocalPosY(cachePageControlPosY + DEFAULT_MOVE);
    }

    /// <summary>
    /// 放浪クエスト選択(アドベント)のレイアウトに変更する
    /// </summary>
    private void ChangeCreateAdventLayout()
    {
        m_PullDownAdventCategory.gameObject.SetActive(true);

        // プルダウンの大きさに合わせてスクロールバーを調整
        m_scrollBar.foreground.transform.SetLocalScaleY(ADVENT_SCALE);
        m_scrollBar.background.transform.SetLocalScaleY(ADVENT_SCALE);
        m_barFrame.transform.SetLocalScaleY(ADVENT_SCALE);

        m_barFrame.transform.SetLocalPosY(cacheBarFramePosY + DEFAULT_MOVE);
        m_Grid.transform.SetLocalPosY(cacheGridPosY + DEFAULT_MOVE);
        // The scroll bar gets a further fixed shift on top of DEFAULT_MOVE only in the advent
        // layout.
        m_scrollBar.transform.SetLocalPosY(cacheScrollBarPosY + DEFAULT_MOVE - 30);
        m_BarPageCtrl.transform.SetLocalPosY(cachePageControlPosY + DEFAULT_MOVE);
    }

    /// <summary>
    /// 状況によって、パネルの表示先の範囲を返す
    /// </summary>
    /// <returns></returns>
    private Vector4 GetCustomClipRange()
    {
        // NGUI clip ranges hold the center in x and y and the size in z and w, so the cases below
        // move the center and resize the height.
        Vector4 retRange = m_PanelCenterPos;

        switch (m_DispBarKind)
        {
        // The recruit view uses the range cached in Awake unchanged.
        case DISP_BAR_KIND.RECRUIT:
            return retRange;
        case DISP_BAR_KIND.SELECT_TYPE:
            {
                // Example: the center moves by 35 and the height grows by 70.
                retRange.y += 35;
                retRange.w += DEFAULT_MOVE;
            }
            break;
        case DISP_BAR_KIND.TRY:
            // Example for ADVENT: the center moves by 70 - 15 = 55 and the height is set to 370,
            // matching the scale used in ChangeCreateAdventLayout.
            retRange.y += DEFAULT_MOVE;
            if (m_selectCategory == ChallengeDungeonElement.Category.ADVENT)
            {
                retRange.y -= ADVENT_OFFSET;
                retRange.w  = ADVENT_SCALE;
            }
            break;
        default:
            break;
        }

        return retRange;
    }

    /// <summary>
    /// バックキー処理
    /// </summary>
    public override void OnBackKey()
    {
        // The back key is ignored while an overlay panel exists, so the overlay can handle it
        // first.
        if (OverlayUiPanelControl.isExist)
        {
            return;
        }

        // Same exit as the close button: report HOME, then destroy.
        m_Result(GameConstants.WindowResult.HOME);
        Destroy(this.gameObject);
    }

    /// <summary>
    /// フォーカスの設定
    /// </summary>
    private void SetFocus()
    {
        // Called at the end of Awake, after CreateBar, so the focus list already includes all
        // bars.
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(this.GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.ETC_FUNC, this.gameObject);
    }

    /// <summary>
    /// フォーカスのオブジェクトリストを取得
    /// </summary>
    /// <returns>フォーカスのオブジェクトリスト</returns>
    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> ret = new List<GameObject>();

        // The four main buttons are taken from their labels' parents, which are the clickable
        // objects.
        ret.Add(m_DPRepairButtonLabel.transform.parent.gameObject);
        ret.Add(m_RecruitingButtonLabel.transform.parent.gameObject);
        ret.Add(m_CreateButtonLabel.transform.parent.gameObject);
        ret.Add(m_CloseButtonLabel.transform.parent.gameObject);

        // All ten bars are listed whether active or not.
        foreach (var bar in m_BarList)
        {
            ret.Add(bar.gameObject);
        }

        // Page control targets come last in the focus order.
        ret.AddRange(m_BarPageCtrl.GetFocusObjList());

        return ret;
    }
}
