/*
 * Shows a modal window where the player picks a count from 1 up to a maximum and then confirms or
 * cancels, while details of the item are shown. A caller registers the manager with SetManager,
 * opens the window with Boot, then polls IsEnd, SelectKind and ItemCount, and hides the window
 * again with End. The button callbacks only set flags. Update turns those flags into the
 * selection, steps the count while a button is held, clamps it and hides the step buttons at the
 * limits. Boot also starts GetItemInfo, which loads the bag, the warehouse and per-item weapon or
 * armor info over the network before filling either the parameter bar or the description.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds all state for one open window. The same object is reused by calling Boot again, which
/// resets the selection and the count.
/// </summary>
public class ShopSellItemCountWindow : UiPanelControl
{
    /// <summary>
    /// Sprite name that Boot puts on the item icon frame before the item info arrives.
    /// </summary>
    private readonly string WAKU_WHITE = "waku";

    private readonly string WAKU_BLUE = "waku_blue";

    /// <summary>
    /// Item type value for which BarParamSet appends no weapon type name; any other value is looked
    /// up in the weapon type table and its name is appended.
    /// </summary>
    private const int TYPE_WEAK = 1;

    private const string BLUE_COLOR = "[4CCCFF]";

    // Intervalごとにと思ったけど、押しっぱなしで最大スピードになるように
    private const float COUNT_INTERVAL_TIME_NORMAL = 0.25f;
    /// <summary>
    /// Step interval once a button has been held for COUNT_CHANGE_SPEED_UP_TIME seconds; before
    /// that COUNT_INTERVAL_TIME_NORMAL applies. At 0.25 s the count moves about 4 per second, and
    /// at 0.05 s about 20 per second.
    /// </summary>
    private const float COUNT_INTERVAL_TIME_FAST = 0.05f;

    // 何秒押しっぱなしで数値を加算・減算していくのか
    private const float COUNT_CHANGE_SPEED_UP_TIME = 5.0f;

    // 加算・減算加速タイマー
    private float m_ChangeSpeedUpTime = 0.00f;

    // ボタンを押して加算・減算していったときの押下中タイマー
    private float m_PressTime = 0.00f;

    /// <summary>
    /// Keys into m_TextDict. The values run from 0 without gaps, and LoadText relies on that when
    /// it seeds keys 0 to count minus 1 and then writes each entry by (int)key. A new key must stay
    /// in sequence and get a string in LoadText.
    /// </summary>
    public enum TEXT_KEY : int
    {
        //! 選択中タイトル
        SELECT_TITLE = 0,
        //! 選択中武器
        SEL_WEAPON,
        //! 選択中頭部
        SEL_HEAD,
        //! 選択中服
        SEL_TOPS,
        //! 選択中ズボン
        SEL_BOTTOMS,
        //! 選択装備なし
        SEL_EQ_NONE,
        //! 選択確認詳細なしメッセージ
        SEL_CHK_NON_DET,
        //! 選択確認個数ありメッセージ
        SEL_CHK_CNT,
        //! 選択不可装備メッセージ
        SEL_CHK_EQ_ITEM,
        //! 選択不可装備詳細メッセージ
        SEL_CHK_EQ_ITEM_DESC,
        //! 選択確認強化タイトル
        SEL_UP_CONF_TITLE,
        //! 選択強化エラー最大時メッセージ
        SEL_UP_ERR_MSG_MAX,
        //! 選択強化エラー不可時メッセージ
        SEL_UP_ERR_MSG_CANNOT,
        //! 閉じる
        CLOSE,
        //! 決定
        OK,
        //! 戻る
        BACK,
        //! キャンセル
        CANCEL,
        //! 素材選択バッグ名称
        MAT_RIGHT_TITLE_BAG,
        //! 素材選択倉庫名称
        MAT_RIGHT_TITLE_WAREHOUSE,
        //! 素材選択素材名称
        MAT_LEFT_TITLE,
        //! 素材選択説明文
        MAT_MSG,
        //! 素材選択コスト名称
        MAT_COST_NAME,
        //! 素材選択決定
        MAT_OK,
        //! 素材選択使用カテゴリ名
        MAT_CAT_USE,
        //! 素材選択武器カテゴリ名
        MAT_CAT_WEAPON,
        //! 素材選択防具カテゴリ名
        MAT_CAT_ARMOR,
        //! 素材選択コレクションカテゴリ名
        MAT_CAT_COLLECT,
        //! 素材選択全てカテゴリ名
        MAT_CAT_ALL,
        //! 素材選択装備可能武器カテゴリ名
        MAT_CAT_AVA_WEAPON,
        //! 素材選択装備可能防具カテゴリ名
        MAT_CAT_AVA_ARMOR,
        //! 素材選択アイテムなし
        MAT_ITEM_NONE,
        //! 素材選択選択プルダウン
        MAT_SELECT,
        //! 素材選択使用
        MAT_USE,
        //! 素材選択装備可能
        MAT_EQUIP_MSG,
        //! 素材選択素材にならない
        MAT_NOT_USE,
        //! 素材選択素材詳細
        MATD_TITLE,
        //! 素材選択同時使用上限数
        MAT_MAT_MAX,
        //! 素材バーメッセージ
        MAT_BAR_MSG_1,
        //! 素材強化バーメッセージ
        MAT_BAR_MSG_2,
        //! 素材経験値名称
        MAT_EXP_NAME,
        //! 素材選択素材名称
        MAT_CAT_NAME,
        //! 素材選択説明文
        MAT_MSG2,
        //! 素材選択バッグ説明1
        MAT_BAG_NAME_1,
        //! 素材選択バッグ説明2
        MAT_BAG_NAME_2,
        //! 素材選択バッグ
        MAT_BAG,
        //! 強化素材所持金
        MAT_HAVE_MONEY,
        //! 個数決定タイトル
        CNT_TITLE,
        //! 個数決定個数
        CNT_COUNT,
        //! 個数決定決定
        CNT_SELECT,
        //! 個数決定キャンセル
        CNT_CANCEL,
        //! 個数決定削除
        CNT_DELETE,
        //! 強化確認タイトル
        CONF_TITLE,
        //! 強化確認対象装備
        CONF_UPG_EQ,
        //! 強化確認対象素材
        CONF_UPG_ITEM,
        //! 強化確認消費料金
        CONF_UPG_COST,
        //! 強化確認成功確率
        CONF_UPG_PROB,
        //! 強化確認メッセージ
        CONF_MSG,
        //! 強化確認強化する
        CONF_UPGRADE,
        //! 強化確認キャンセル
        CONF_CANCEL,
        //! 強化成功タイトル
        SUCCESS_TITLE,
        //! 強化成功メッセージ
        SUCCESS_MSG,
        //! 強化失敗タイトル
        FAIL_TITLE,
        //! 強化失敗メッセージ
        FAIL_MSG,
        //! 強化失敗アイテムスカ
        FAIL_ITEM_NONE,
        //! 強化失敗お金不足
        FAIL_MONEY_LOW,
        //! ボックス説明タイトル
        BS_TITLE,
        //! ボックス説明バッグに入れる
        BS_ITEM_BACK,
        //! ボックス説明倉庫に移動する
        BS_WAREHOUSE,
        //! アイテム説明装備可能性別
        ITD_EQ_CAN_SEX,
        //! アイテム説明装備可能レベル
        ITD_EQ_CAN_LV,
        //! アイテム説明装備可能ジョブ
        ITD_EQ_CAN_JOB,
        //! アイテム説明アイテム種類
        ITD_KIND,
        //! アイテム説明武器名称
        ITD_WEAPON,
        //! アイテム説明防具名称
        ITD_ARMOR,
        //! アイテム説明頭部名称
        ITD_HEAD,
        //! アイテム説明トップス名称
        ITD_TOPS,
        //! アイテム説明ボトムス名称
        ITD_BOTTOMS,
        //! アイテム説明アクセサリ名称
        ITD_ACCESSARY,
        //! アイテム説明使用名称
        ITD_USE,
        //! アイテム説明コレクション名称
        ITD_COLLECT,
        //! アイテム説明クエスト用
        ITD_QUEST,
        //! アイテム説明アバター武器名称
        ITD_AVATAR_WEAPON,
        //! アイテム説明アバター防具名称
        ITD_AVATAR_ARMOR,
        //! アイテム説明男性
        ITD_MAN,
        //! アイテム説明女性
        ITD_WOMAN,
        //! アイテム説明最大スタック数
        ITD_MAX_STACK,
        //! アイテム説明重さ
        ITD_WEIGHT,
        //! アイテム説明入手経験値
        ITD_EXP,
        //! アイテム説明強化最大レベル
        ITD_MAX_LV,
    }

    /// <summary>
    /// Outcome of the window: Invalid while it is still open, Ok or Cancel once the player has
    /// chosen. IsEnd is true for any value other than Invalid.
    /// </summary>
    public enum eSelect : int
    {
        Invalid = 0,
        Ok = 1,
        Cancel = 2,
    }


    /// <summary>
    /// Inspector-assigned references. Update hides the up and down buttons at the count limits, and
    /// GetFocusObjList puts all four buttons into the focus list.
    /// </summary>
    [SerializeField] private GameObject m_UpButton = null;

    [SerializeField] private GameObject m_DownButton = null;

    [SerializeField] private GameObject m_OkButton = null;

    [SerializeField] private GameObject m_CancelButton = null;

    [SerializeField] private UILabel m_TitleLabel = null;

    [SerializeField] private UILabel m_OkButtonLabel = null;

    [SerializeField] private UILabel m_CancelButtonLabel = null;

    [SerializeField] private UILabel m_ItemCountNameLabel = null;

    [SerializeField] private UILabel m_ItemCountLabel = null;

    /// <summary>
    /// Collider that Boot sizes to 1.5 times the UI root in both axes and enables.
    /// </summary>
    [SerializeField] private BoxCollider m_IgnoreButtonCollision = null;

    // 詳細を表示するかどうか
    [SerializeField] private bool m_IsDetail = false;

    /// <summary>
    /// Written only by DescriptionSet, which runs when m_IsDetail is set; Boot clears it if it is
    /// assigned.
    /// </summary>
    [SerializeField] private UILabel m_DescLabel = null;

    [SerializeField] private UIScrollBar m_ScrollBar = null;

    [SerializeField] private BoxCollider m_ScrollCol = null;

    /// <summary>
    /// Name, parameter and icon display for the item, filled by BarParamSet or DescriptionSet.
    /// </summary>
    [SerializeField] private DispItemBarBase m_DispItemBar = null;

    private ShopWindowManager m_Manager = null;

    /// <summary>
    /// Set to Ok or Cancel by Update from the button flags. Boot resets it to Invalid, which lets
    /// input through again.
    /// </summary>
    private eSelect m_Select = eSelect.Invalid;

    private int m_ItemNo = 0;

    /// <summary>
    /// Unique number of the item; BarParamSet uses it to look up the fetched info.
    /// </summary>
    private long m_ItemUniqueNo = 0;

    /// <summary>
    /// Current count. Update keeps it between 1 and m_CountMax, and Boot starts it at the maximum.
    /// </summary>
    private int m_Count = 0;

    /// <summary>
    /// Upper bound, passed to Boot as the item count. When it is 1, both step buttons are hidden.
    /// When it is 0, Update leaves the count at 0, because the upper clamp runs after the lower
    /// one.
    /// </summary>
    private int m_CountMax = 0;

    /// <summary>
    /// Character number passed to Boot. BarParamSet colours the name when this number maps to a
    /// non-empty character name.
    /// </summary>
    private int m_ReleaseCharaNo = 0;

    /// <summary>
    /// Item type passed to Boot. For weapons it is compared with TYPE_WEAK, and DescriptionSet
    /// passes it as uneven_reduce when no stack is given.
    /// </summary>
    private int m_ItemType = 0;

    /// <summary>
    /// One-frame flags set by the callbacks and cleared at the end of every Update, so each click
    /// counts for a single frame.
    /// </summary>
    private bool m_IsButtonOk      = false;

    private bool m_IsButtonCancel  = false;

    private bool m_IsButtonUp      = false;

    private bool m_IsButtonDown    = false;

    /// <summary>
    /// Held-state flags for the step buttons. They stay set from press to release and drive the
    /// repeat stepping in Update; OnChildPress lets at most one of them be set at a time.
    /// </summary>
    private bool m_IsPressUp      = false;
    private bool m_IsPressDown    = false;

    /// <summary>
    /// 終了しているか
    /// </summary>
    public bool IsEnd
    {
        // True as soon as Update has turned a button flag into a selection.
        get { return !(m_Select == eSelect.Invalid ); }
    }

    /// <summary>
    /// 選択タイプ
    /// </summary>
    public eSelect SelectKind
    {
        get { return m_Select; }
    }

    /// <summary>
    /// アイテム数
    /// </summary>
    public int ItemCount
    {
        get { return m_Count; }
    }
    /// <summary>
    /// Optional bag entry passed to Boot. When present, DescriptionSet describes it directly and
    /// BarParamSet checks it for the enhanced name colour.
    /// </summary>
    System.Nullable<InventoryListResponsePacket.Bag> m_ItemStack;

    /// <summary>
    /// This window's own text table, filled by LoadText from the string table and indexed by
    /// TEXT_KEY.
    /// </summary>
    public CompactDictionary<int, string> m_TextDict;

    /// <summary>
    /// 今の装備
    /// </summary>
    public EquipListResponsePacket m_EquipPacket;
    /// <summary>
    /// バック
    /// </summary>
    public InventoryListResponsePacket m_BagPacket;
    /// <summary>
    /// 倉庫
    /// </summary>
    public GarageListResponsePacket m_WarehousePacket;

    // アイテムのパラメータ
    public List<InventoryListResponsePacket.Bag> m_EquipUpgradeItemInfo;
    /// <summary>
    /// Bag entries whose unique number matches an equipped item or an equipped avatar item, rebuilt
    /// by GetItemInfo. An entry that matches several slots is added once per match.
    /// </summary>
    public List<InventoryListResponsePacket.Bag> m_EquipAllItemList;

    // 現在の装備アイテムのパラメータ
    public ItemInfoWeaponResponsePacket m_EQWeaponInfo;
    /// <summary>
    /// Info for the equipped armor in three slots: index 0 attire, 1 accessories, 2 shoes.
    /// ArmorInfoGet fills them.
    /// </summary>
    public List<ItemInfoClothingResponsePacket> m_EQClothInfoList;
    /// <summary>
    /// Weapon and armor info keyed by item unique number, covering every weapon or armor in the bag
    /// and the warehouse. GetItemInfo waits until the two dictionaries together hold as many
    /// entries as requests it started.
    /// </summary>
    public CompactDictionary<long, ItemInfoWeaponResponsePacket> m_WeaponUniqueDict;
    public CompactDictionary<long, ItemInfoClothingResponsePacket> m_ClothUniqueDict;
    /// <summary>
    /// Focus controller over the buttons, created in Awake. The step buttons react to clicks only
    /// while it exists.
    /// </summary>
    private UIFocusableComponent m_FocusCom;

    /// <summary>
    /// Runs before Boot. It builds the text table and the collections that the fetch coroutines
    /// later clear and fill.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        LoadText();

        m_EquipPacket = null;
        m_BagPacket = null;

        m_EQWeaponInfo = null;
        // The loop below runs for count 2, 3 and 4, so the list gets three null slots that
        // ArmorInfoGet writes at index 0 to 2.
        m_EQClothInfoList = new List<ItemInfoClothingResponsePacket>();
        // 衣装はそれぞれ取っとくとき
        for (int count = 2; count < 5; count++)
        {
            m_EQClothInfoList.Add(null);
        }

        m_EquipUpgradeItemInfo = new List<InventoryListResponsePacket.Bag>();
        m_WeaponUniqueDict = new CompactDictionary<long, ItemInfoWeaponResponsePacket>();
        m_ClothUniqueDict = new CompactDictionary<long, ItemInfoClothingResponsePacket>();
        m_EquipAllItemList = new List<InventoryListResponsePacket.Bag>();

        // Creates the focus controller once; each Boot only requests focus for it again.
        SetFocus();
    }

	/// <summary>
	/// Reads the labels from the manager's text table by numeric key, so SetManager must have run
	/// before the first frame after activation. The manager's guild flag swaps the title for
	/// another entry.
	/// </summary>
	private void Start()
    {
        m_TitleLabel.text    = m_Manager.m_TextDict[4];
        m_OkButtonLabel.text = m_Manager.m_TextDict[15];
        m_CancelButtonLabel.text = m_Manager.m_TextDict[14];
        m_ItemCountNameLabel.text = m_Manager.m_TextDict[72];

        if (m_Manager.IsGuildPointGet)
        {
            // ギルド用
            m_TitleLabel.text = m_Manager.m_TextDict[88];
        }
    }

    /// <summary>
    /// Turns the callback flags into state once per frame, in this order: the selection, repeat
    /// stepping, clamping, button visibility, the label, and finally clearing the one-frame flags.
    /// </summary>
    private void Update()
    {
        int nowCount = m_Count;

        // OK is checked first, so if OK and Cancel arrive in the same frame the result is Ok.
        if (m_IsButtonOk == true)
        {
            m_Select = eSelect.Ok;
        }
        else if (m_IsButtonCancel == true)
        {
            m_Select = eSelect.Cancel;
        }

        // Once a choice is made, stepping stops. The clamp and the label below still run every
        // frame while the window is active.
        if (IsEnd == false)
        {
            // 押しっぱなしのとき
            if ((m_IsPressUp == true) || (m_IsPressDown == true))
            {
                // 押下から５秒超えてるかどうか
                float intervalTime = COUNT_INTERVAL_TIME_NORMAL;
                // Held time since the press began. OnChildPress resets it, so the fast rate starts
                // only after 5 s of one continuous hold.
                m_ChangeSpeedUpTime += Time.deltaTime;
                if (m_ChangeSpeedUpTime >= COUNT_CHANGE_SPEED_UP_TIME)
                {
                    // 超えてたら加算・減算インターバルを少なくする
                    intervalTime = COUNT_INTERVAL_TIME_FAST;
                }

                // Example at 60 frames per second: deltaTime is about 0.0167, so the first step
                // comes after about 15 frames (0.25 s), and after 5 s of holding there is a step
                // about every 3 frames.
                m_PressTime += Time.deltaTime;
                if (m_PressTime >= intervalTime)
                {
                    // Resetting to zero instead of subtracting the interval drops the remainder,
                    // so at most one step happens per frame.
                    m_PressTime = 0.00f;

                    // Up wins if both flags are set, though OnChildPress keeps that from
                    // happening.
                    if (m_IsPressUp == true)
                    {
                        nowCount++;
                    }
                    else if (m_IsPressDown == true)
                    {
                        nowCount--;
                    }
                }
            }
        }

        // The lower clamp runs before the upper one. With m_CountMax 5, a count of 7 becomes 5;
        // with m_CountMax 0, any count becomes 1 and then 0.
        if (nowCount <= 1)
        {
            nowCount = 1;
        }

        if (nowCount > m_CountMax)
        {
            nowCount = m_CountMax;
        }

        m_Count = nowCount;

        // With a maximum of 1 there is nothing to step, so both buttons are hidden. Otherwise each
        // button shows only while a step in its direction is possible; for example, max 5 and
        // count 5 hides Up and shows Down.
        if (m_CountMax == 1)
        {
            CommonUtilBase.SetActiveRecursively(m_UpButton, false);
            CommonUtilBase.SetActiveRecursively(m_DownButton, false);
        }
        else
        {
            CommonUtilBase.SetActiveRecursively(m_UpButton, (m_Count < m_CountMax));
            CommonUtilBase.SetActiveRecursively(m_DownButton, (m_Count > 1));
        }

        // Clearing the held flag of a hidden button stops repeat stepping as soon as the limit is
        // reached, even while the button is still held.
        if (m_UpButton.activeSelf == false)
        {
            m_IsPressUp = false;
        }

        if (m_DownButton.activeSelf == false)
        {
            m_IsPressDown = false;
        }


        // The label is rewritten every frame from the clamped count, so changes from the click and
        // input handlers appear here as well.
        m_ItemCountLabel.text = m_Count.ToString();

        // Clearing the one-frame flags last means each click is seen by exactly one Update.
        m_IsButtonOk      = false;
        m_IsButtonCancel  = false;
        m_IsButtonUp      = false;
        m_IsButtonDown    = false;
    }

    #region 各ボタンが押された時の処理
    /// <summary>
    /// Handles clicks by child object name; after a choice is made, all clicks are ignored. OK and
    /// Cancel only raise flags for Update, and they also end any hold so the count stops moving.
    /// </summary>
    public override void OnChildClick(GameObject _component)
    {
        if (IsEnd == true)
        {
            return;
        }

        switch (_component.name)
        {
        case "OKButton":
            m_IsButtonOk = true;
            m_IsPressUp = false;
            m_IsPressDown = false;
            break;
        case "CancelButton":
            m_IsButtonCancel = true;
            m_IsPressUp = false;
            m_IsPressDown = false;
            break;
        // A click steps by one at once. The press handler only sets up the held repeat, whose
        // first step waits for a full interval.
        case "UpButton":
            if (m_FocusCom != null)
            {
                int nowCount = m_Count;

                nowCount++;

                // Only the bound in the direction of the step is checked here; Update applies both
                // bounds on its next run.
                if (nowCount > m_CountMax)
                {
                    nowCount = m_CountMax;
                }

                m_Count = nowCount;
            }
            break;
        case "DownButton":
            if (m_FocusCom != null)
            {
                int nowCount = m_Count;

                nowCount--;

                if (nowCount <= 1)
                {
                    nowCount = 1;
                }

                m_Count = nowCount;
            }
            break;

        }
    }

    #endregion

    // 上下ボタン押したとき
    public override void OnChildPress(GameObject _component, bool _isPressed)
    {
        // Presses are ignored once a choice is made.
        if (IsEnd == true)
        {
            return;
        }

        switch (_component.name)
        {
        case "UpButton":
            {
                // While Down is held, both pressing and releasing Up are ignored, so only the
                // button pressed first drives the count until it is released.
                if (m_IsPressDown == true)
                {
                    // 上下一緒に押したら、1回のみ上で、下は途中からやり直し
                    break;
                }

                // Set on press and cleared on release. The timers are reset only on press, so
                // every hold starts at the normal interval.
                m_IsPressUp = _isPressed;

                if (_isPressed == true)
                {
                    m_IsButtonUp = true;

                    // カウンター類は最初にリセットする
                    m_PressTime = 0.00f;
                    m_ChangeSpeedUpTime = 0.00f;
                }
            }
            break;
        case "DownButton":
            {
                // Mirrors the Up case: ignored while Up is held.
                if (m_IsPressUp == true)
                {
                    // 上下一緒に押したら、1回のみ上で、下は途中からやり直し
                    break;
                }

                m_IsPressDown = _isPressed;

                if (_isPressed == true)
                {
                    m_IsButtonDown = true;

                    // カウンター類は最初にリセットする
                    m_PressTime = 0.00f;
                    m_ChangeSpeedUpTime = 0.00f;
                }
            }
            break;


        }
    }

    /// <summary>
    /// Sets the same flags as the Cancel button; Update turns the flag into a Cancel selection on
    /// its next run.
    /// </summary>
    public override void OnBackKey()
    {
        m_IsButtonCancel = true;
        m_IsPressUp      = false;
        m_IsPressDown    = false;
    }
    #region 初期
    /// <summary>
    /// 呼び出すマネージャーを登録
    /// </summary>
    /// <param name="_manager"></param>
    public void SetManager(ShopWindowManager _manager)
    {
        // Must run before Start, which reads the manager's text table, and before Boot, whose
        // fetch reads the manager's equip list.
        m_Manager = _manager;
    }

    /// <summary>
    /// 起動
    /// </summary>
    /// <param name="_itemNo">アイテム番号</param>
    /// <param name="_itemCount">アイテムの数</param>
    public void Boot(int _itemNo, long _itemUniqueNo, int _itemCount, int _releaseCharaNo, int ItemType, System.Nullable<InventoryListResponsePacket.Bag> itemStack)
    {
        // Opens the window for one item. It activates the window, resets the selection so input is
        // accepted again, sets the count to its maximum, clears the old item text and starts the
        // item info fetch. For example, Boot with an item count of 3 opens at 3, and after the
        // first Update Up is hidden and Down is shown.
        CommonUtilBase.SetActiveRecursively(gameObject, true);
        m_Select = eSelect.Invalid;

        m_ItemStack = itemStack;
        m_ItemNo = _itemNo;
        m_ItemUniqueNo = _itemUniqueNo;
        // Both start at the given count, so the window opens at the maximum and the player steps
        // down from there.
        m_Count = m_CountMax = _itemCount;
        m_ReleaseCharaNo = _releaseCharaNo;
        m_ItemType = ItemType;

        // Scaled to 1.5 times the UI root size in width and height, so the collider extends beyond
        // the area the UI root spans.
        m_IgnoreButtonCollision.size = new Vector3(GameSystemBase.UIRootWidth * 1.5f, GameSystemBase.UIRootHeight * 1.5f, 1f);
        m_IgnoreButtonCollision.enabled = true;

        // Labels are cleared before the fetch starts, so no text from an earlier item shows while
        // the connection dialog is up.
        if (m_DescLabel != null)
        {
            m_DescLabel.text = string.Empty;
        }

        if (m_DispItemBar.NameLabel != null)
        {
            m_DispItemBar.NameLabel.text = string.Empty;
        }

        if (m_DispItemBar.ParamLabel != null)
        {
            m_DispItemBar.ParamLabel.text = string.Empty;
        }

        // 初期化はやく
        m_DispItemBar.IconWaku.spriteName = WAKU_WHITE;
        // Runs as a coroutine on this object; the count can be changed while it is still waiting
        // for network replies.
        StartCoroutine(GetItemInfo());

        // Focus is requested on every Boot because the controller is created only once, in Awake.
        UIFocusManager.RequestFocus(m_FocusCom);
    }

    /// <summary>
    /// Hides the window and ends any hold. The result stays readable through IsEnd, SelectKind and
    /// ItemCount.
    /// </summary>
    public void End()
    {
        CommonUtilBase.SetActiveRecursively(gameObject, false);
        m_IsPressUp   = false;
        m_IsPressDown = false;
    }
    #endregion
    #region コールバック

    /// <summary>
    /// 数値が入力されたときに呼ばれる
    /// </summary>
    /// <param name="_message">入力された数値(数値のみ)</param>
    private void OnInputItemCount(string _message)
    {
        // 数値のみであることを確認
        char[] v = _message.ToCharArray();
        // An empty string changes nothing. Any character outside 0 to 9, including a minus sign,
        // replaces the whole input with 1, and a digit string too large for int fails TryParse and
        // gives the maximum. Examples with a maximum of 5: "3" gives 3, "0" gives 1, "12" gives 5,
        // "4a" gives 1, and "99999999999" gives 5.
        if (v.Length > 0)
        {
            {
                int n;
                for (n = 0; n < v.Length; n++)
                {
                    if (v[n] < '0' || v[n] > '9')
                    {
                        _message = "1";
                        break;
                    }
                }
                int inputCount;
                if (!int.TryParse(_message, out inputCount))
                {
                    inputCount = m_CountMax;
                }
                if (inputCount <= 0)
                {
                    inputCount = 1;
                }
                else if (inputCount > m_CountMax)
                {
                    inputCount = m_CountMax;
                }
                m_Count = inputCount;
            }
            // The label and the held flags are updated here at once instead of waiting for Update.
            m_ItemCountLabel.text = m_Count.ToString();
            m_IsPressUp = false;
            m_IsPressDown = false;
        }
    }
    #endregion

    /// <summary>
    /// Loads everything the item display needs while a connection dialog is shown. It takes the
    /// equip list from the manager and requests the bag and the warehouse from the server, then the
    /// info for each weapon and armor in both. The per-item requests run as separate coroutines,
    /// and this one waits until the two dictionaries hold as many entries as requests were started
    /// before it fills the display.
    /// </summary>
    public IEnumerator GetItemInfo()
    {
        // Results from an earlier Boot are dropped, so the count check further down starts from
        // zero.
        m_EQWeaponInfo = null;
        m_EquipUpgradeItemInfo.Clear();
        m_WeaponUniqueDict.Clear();
        m_ClothUniqueDict.Clear();

        // 通信中表示
        CommonUtilBase.CreateConnectDialog();

        // The equip list is taken as the manager holds it at this point. The bag and the warehouse
        // are requested fresh below, and each yield waits for its reply before the next request is
        // sent.
        m_EquipPacket = m_Manager.EquipListPacket;

        // 現在の装備からひっぱり
        yield return CommonApi.GetInventoryItemListStart((InventoryListResponsePacket inventory) =>
            {
                m_BagPacket = inventory;
            });

        // 倉庫から引っ張り
        yield return CommonApi.ListupGarageStart((GarageListResponsePacket res) =>
            {
                m_WarehousePacket = res;
            });

        // 装備中のアイテムの
        // -- アップデートに必要なuniqueNo
        for (int n = 0; n < (int)EquipListResponsePacket.eEquipCategory.Max; n++)
        {
            // One entry per equip category, in category order. A slot whose unique number is not
            // found in the bag keeps a default Bag, so the list always has eEquipCategory.Max
            // entries that line up with the categories.
            InventoryListResponsePacket.Bag data = new InventoryListResponsePacket.Bag();

            for (int i = 0; i < m_BagPacket.inBagItemCount; i++)
            {
                if (m_BagPacket.inBag[i].itemUniqueNo == m_EquipPacket.inEquipItemList[n])
                {
                    data = m_BagPacket.inBag[i];
                    // Setting i to the count ends the search at the first match.
                    i = m_BagPacket.inBagItemCount;
                }
            }

            m_EquipUpgradeItemInfo.Add(data);
        }

        // -- 移動に必要なuniqueNo
        m_EquipAllItemList.Clear();
        // Each bag item is compared with every equipped unique number and every avatar unique
        // number.
        foreach (var data in m_BagPacket.inBag)
        {
            // 装備中の
            for (int n = 0; n < m_EquipPacket.inEquipItemList.Length; n++)
            {
                if (data.itemUniqueNo == m_EquipPacket.inEquipItemList[n])
                {
                    m_EquipAllItemList.Add(data);
                }
            }

            // 装備中の外装
            for (int n = 0; n < m_EquipPacket.avatarItemList.Length; n++)
            {
                if (data.itemUniqueNo == m_EquipPacket.avatarItemList[n])
                {
                    m_EquipAllItemList.Add(data);
                }
            }
        }

        // パラメータを引っ張ってくる
        int eqCnt = 0;

        // バックのやつ
        foreach (var item in m_BagPacket.inBag)
        {
            // The item kind from the item master decides which request is sent. Items of other
            // kinds are not counted and get no info.
            ItemElement elem = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);

            // 武器の品をリストアップ
            if (elem.itemKind == (int)ItemElement.ItemKind.EQUIP_WEAPON)
            {
                // eqCnt counts the requests started; each coroutine adds one dictionary entry when
                // its reply arrives.
                StartCoroutine(WepoanInfoGet(item.itemUniqueNo));
                eqCnt++;
            }
            //防具の品をリストアップ
            else if (elem.itemKind == (int)ItemElement.ItemKind.EQUIP_ARMOR)
            {
                StartCoroutine(ArmorInfoGet(item.itemUniqueNo));
                eqCnt++;
            }
        }

        // 倉庫のやつ
        foreach (InventoryListResponsePacket.Bag item in m_WarehousePacket.dataS)
        {
            ItemElement elem = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);

            // 武器の品をリストアップ
            if (elem.itemKind == (int)ItemElement.ItemKind.EQUIP_WEAPON)
            {
                StartCoroutine(WepoanInfoGet(item.itemUniqueNo));
                eqCnt++;
            }
            //防具の品をリストアップ
            else if (elem.itemKind == (int)ItemElement.ItemKind.EQUIP_ARMOR)
            {
                StartCoroutine(ArmorInfoGet(item.itemUniqueNo));
                eqCnt++;
            }
        }

        // Polls once per frame until every reply is in. For example, 2 weapons in the bag and 1
        // armor in the warehouse give eqCnt 3, and the loop ends when the weapon dictionary has 2
        // entries and the cloth dictionary has 1.
        while (eqCnt != m_WeaponUniqueDict.Count + m_ClothUniqueDict.Count)
        {
            yield return null;
        }

        // m_IsDetail is set on the component and chooses between the description text and the
        // parameter bar.
        if (m_IsDetail == true)
        {
            // 説明文
            yield return DescriptionSet();
        }
        else
        {
            // パラメータ
            yield return BarParamSet();
        }

        // 通信中表示終了
        CommonUtilBase.DeleteConnectDialog();

        yield break;
    }

    /// <summary>
    /// Requests info for one weapon by unique number and waits for the matching reply. The handler
    /// accepts only a weapon reply with the same unique number, so replies to concurrent requests
    /// for other items are not mixed up.
    /// </summary>
    private IEnumerator WepoanInfoGet(long UniqueNo)
    {
        ItemInfoWeaponResponsePacket weaponRes = null;
        NetManager.inst.SendPacket(new ItemInfoRequestPacket(UniqueNo),true);

        PacketRecieveHandler handler = (packetType, packet) =>
        {
            if (packet is ItemInfoWeaponResponsePacket && ((ItemInfoWeaponResponsePacket)packet).inUniqueNo == UniqueNo)
            {
                weaponRes = (ItemInfoWeaponResponsePacket)packet;
            }

        };

        // The handler is removed as soon as the reply is seen, so later packets do not reach it.
        NetManager.inst.packetRecieveEvent += handler;
        while (weaponRes == null)
            yield return null;
        NetManager.inst.packetRecieveEvent -= handler;

        // GetItemInfo counts this entry when it waits for all replies.
        m_WeaponUniqueDict.Add(UniqueNo, weaponRes);

        // ユニークNoから今装備している武器を引っ張る
        foreach (var item in m_EquipUpgradeItemInfo)
        {
            // If the weapon is in one of the equipped slots, its info becomes the current weapon
            // info.
            if (item.itemUniqueNo == UniqueNo)
            {
                m_EQWeaponInfo = weaponRes;
            }
        }

        yield break;
    }

    /// <summary>
    /// Sends the same request and waits in the same way as WepoanInfoGet, but accepts only a
    /// clothing reply with the requested unique number.
    /// </summary>
    private IEnumerator ArmorInfoGet(long UniqueNo)
    {
        ItemInfoClothingResponsePacket clothRes = null;
        NetManager.inst.SendPacket(new ItemInfoRequestPacket(UniqueNo), true);

        PacketRecieveHandler handler = (packetType, packet) =>
        {
            if (packet is ItemInfoClothingResponsePacket && ((ItemInfoClothingResponsePacket)packet).inUniqueNo == UniqueNo)
            {
                clothRes = (ItemInfoClothingResponsePacket)packet;
            }

        };

        NetManager.inst.packetRecieveEvent += handler;
        while (clothRes == null)
            yield return null;
        NetManager.inst.packetRecieveEvent -= handler;

        m_ClothUniqueDict.Add(UniqueNo, clothRes);

        // ユニークNoから今装備している防具を引っ張る
        foreach (var item in m_EquipUpgradeItemInfo)
        {
            if (item.itemUniqueNo == UniqueNo)
            {
                ItemElement elem = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);

                // Equipped armor goes to a fixed slot by sub kind: attire 0, accessories 1, shoes
                // 2. Other sub kinds are not stored.
                switch (elem.itemsubKind)
                {
                    case (int)ItemElement.ItemsubKind.ARMOR_ATTIRE:
                        m_EQClothInfoList[0] = clothRes;
                        break;
                    case (int)ItemElement.ItemsubKind.ARMOR_ACCESSORIES:
                        m_EQClothInfoList[1] = clothRes;
                        break;
                    case (int)ItemElement.ItemsubKind.ARMOR_SHOES:
                        m_EQClothInfoList[2] = clothRes;
                        break;
                }
            }
        }

        yield break;
    }

    /// <summary>
    /// Fills the item bar from the item master and from the fetched info for m_ItemUniqueNo. Items
    /// that are neither weapons nor non-avatar armor get only the name and the icon.
    /// </summary>
    private IEnumerator BarParamSet()
    {
        ItemElement caseItem = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_ItemNo);

        m_DispItemBar.NameLabel.text = caseItem.jpName;
        m_DispItemBar.ParamLabel.text = string.Empty;

        if (caseItem.itemKind == (int)ItemElement.ItemKind.EQUIP_WEAPON)
        {
            ItemInfoWeaponResponsePacket info = null;
            info = m_WeaponUniqueDict[m_ItemUniqueNo];

            // Any type other than TYPE_WEAK appends that weapon type's name directly after the
            // item name.
            if (m_ItemType != TYPE_WEAK)
            {
                WeaponTypeElement wepType = GlobalResources.GLOBAL_RESOURCES.wepTypeData.find(m_ItemType);
                m_DispItemBar.NameLabel.text += wepType.name;
            }

            // An upgraded item gets " Lv" and its upgrade count appended; for example, count 3
            // appends " Lv3", and count 0 appends nothing.
            if (info.inUpgradeCount != 0)
            {
                m_DispItemBar.NameLabel.text += string.Format(" Lv{0}", info.inUpgradeCount, caseItem.upgMaxLv);
            }

            // セットしてます
            string name = CommonUtil.GetUnlockEquipLvItemCharaNameFromCharaNo(m_ReleaseCharaNo);
            // The name is wrapped in colour tags, green before the name and white after it. This
            // happens when the release character number maps to a non-empty character name, or
            // when the given stack counts as enhanced.
            if (name != string.Empty || (m_ItemStack != null && CommonUtil.GetItemTypeEnhanced(m_ItemStack.Value)))
            {
                m_DispItemBar.NameLabel.text = "[00FF00]" + m_DispItemBar.NameLabel.text + "[FFFFFF]";
            }

            m_DispItemBar.ParamLabel.text += CommonUtil.GetWeaponParamText(info, null, null);
        }
        else if (caseItem.itemKind == (int)ItemElement.ItemKind.EQUIP_ARMOR && caseItem.itemsubKind != (int)ItemElement.ItemsubKind.ARMOR_AVATAR)
        {
            // Avatar armor is excluded by the branch condition and gets only its name and icon.
            ItemInfoClothingResponsePacket info = null;
            info = m_ClothUniqueDict[m_ItemUniqueNo];

            if (info.inUpgradeCount != 0 && caseItem.itemsubKind != (int)ItemElement.ItemsubKind.ARMOR_AVATAR)
            {
                m_DispItemBar.NameLabel.text += string.Format(" Lv{0}", info.inUpgradeCount, caseItem.upgMaxLv);
            }

            // セットしてます
            string name = CommonUtil.GetUnlockEquipLvItemCharaNameFromCharaNo(m_ReleaseCharaNo);
            if (name != string.Empty || (m_ItemStack != null && CommonUtil.GetItemTypeEnhanced(m_ItemStack.Value)))
            {
                m_DispItemBar.NameLabel.text = "[00FF00]" + m_DispItemBar.NameLabel.text + "[FFFFFF]";
            }

            m_DispItemBar.ParamLabel.text += CommonUtil.GetClothParamText(info, null);
        }

        // The icon is set for every kind, including items with no fetched info.
        m_DispItemBar.SetItemIcon(caseItem);

        yield break;
    }

    /// <summary>
    /// Builds the Bag to describe from the stack given to Boot or, without one, from the fields
    /// Boot stored, putting the item type in uneven_reduce. It then starts the description
    /// coroutine, whose callback fills the label and the item bar when the text is ready.
    /// </summary>
    IEnumerator DescriptionSet()
    {
        m_DescLabel.text = string.Empty;

        // 説明文取得
        m_DispItemBar.NameLabel.text = string.Empty;
        m_DispItemBar.ParamLabel.text = string.Empty;

        InventoryListResponsePacket.Bag itemInfo = new InventoryListResponsePacket.Bag();
        if(m_ItemStack != null)
        {
            itemInfo = m_ItemStack.Value;
        }
        else
        {
            itemInfo.itemUniqueNo = m_ItemUniqueNo;
            itemInfo.itemNo = m_ItemNo;
            itemInfo.itemCount = m_Count;
            itemInfo.uneven_reduce = m_ItemType;
        }

        StartCoroutine(ItemDescription.SetDescription(itemInfo, 0, (ItemDescription.ItemDescInfo descInfo) =>
        {
            m_DescLabel.text = descInfo.desc;

            ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemInfo.itemNo);

            // アイテム名と個数をセットする
            m_DispItemBar.SetItemDescInfo(descInfo, itemElement);
        }));

        // The scroll bar is reset right after the description coroutine is started, not from its
        // callback.
        m_ScrollBar.scrollValue = 0.00f;

        yield break;
    }


    /// <summary>
    /// Seeds every TEXT_KEY value with a placeholder so indexing by key never misses, then
    /// overwrites each entry from the string table. Several keys reuse the table entry of another
    /// key.
    /// </summary>
    private void LoadText()
    {
        m_TextDict = new CompactDictionary<int, string>();

        // The key count is taken from the enum's names, which relies on the values being 0 to
        // count minus 1.
        int textCount = Enum.GetNames(typeof(TEXT_KEY)).Length;
        for (int textKey = 0; textKey < textCount; ++textKey)
        {
            m_TextDict.Add(textKey, "aa");
        }

        m_TextDict[(int)TEXT_KEY.SELECT_TITLE]    = StringTable.GetStringTable(StringTable.TableData.TEXT_SEL_SELECT_TITLE);
        m_TextDict[(int)TEXT_KEY.SEL_WEAPON]      = StringTable.GetStringTable(StringTable.TableData.TEXT_SEL_TYPE_WEAPON);
        m_TextDict[(int)TEXT_KEY.SEL_HEAD]        = StringTable.GetStringTable(StringTable.TableData.TEXT_SEL_TYPE_HEAD);
        m_TextDict[(int)TEXT_KEY.SEL_TOPS]        = StringTable.GetStringTable(StringTable.TableData.TEXT_SEL_TYPE_TOPS);
        m_TextDict[(int)TEXT_KEY.SEL_BOTTOMS]     = StringTable.GetStringTable(StringTable.TableData.TEXT_SEL_TYPE_BOTTOMS);
        m_TextDict[(int)TEXT_KEY.SEL_EQ_NONE]     = StringTable.GetStringTable(StringTable.TableData.TEXT_SEL_EQ_NONE);
        m_TextDict[(int)TEXT_KEY.SEL_CHK_NON_DET] = StringTable.GetStringTable(StringTable.TableData.TEXT_SEL_CHK_NON_DET);
        m_TextDict[(int)TEXT_KEY.SEL_CHK_CNT]     = StringTable.GetStringTable(StringTable.TableData.TEXT_SEL_CHK_CNT);
        m_TextDict[(int)TEXT_KEY.SEL_CHK_EQ_ITEM]      = StringTable.GetStringTable(StringTable.TableData.TEXT_SEL_CHK_EQ_ITEM);
        m_TextDict[(int)TEXT_KEY.SEL_CHK_EQ_ITEM_DESC] = StringTable.GetStringTable(StringTable.TableData.TEXT_SEL_CHK_EQ_ITEM_DESC);
        m_TextDict[(int)TEXT_KEY.SEL_UP_CONF_TITLE]    = StringTable.GetStringTable(StringTable.TableData.TEXT_SEL_UP_CONF_TITLE);
        m_TextDict[(int)TEXT_KEY.SEL_UP_ERR_MSG_MAX]    = StringTable.GetStringTable(StringTable.TableData.TEXT_SEL_UP_ERR_MSG_MAX);
        m_TextDict[(int)TEXT_KEY.SEL_UP_ERR_MSG_CANNOT] = StringTable.GetStringTable(StringTable.TableData.TEXT_SEL_UP_ERR_MSG_CANNOT);
        m_TextDict[(int)TEXT_KEY.CLOSE]     = StringTable.GetStringTable(StringTable.TableData.TEXT_CLOSE);
        m_TextDict[(int)TEXT_KEY.OK]        = StringTable.GetStringTable(StringTable.TableData.TEXT_OK);
        m_TextDict[(int)TEXT_KEY.BACK]      = StringTable.GetStringTable(StringTable.TableData.TEXT_BACK);
        m_TextDict[(int)TEXT_KEY.CANCEL]    = StringTable.GetStringTable(StringTable.TableData.TEXT_CANCEL);

        m_TextDict[(int)TEXT_KEY.MAT_RIGHT_TITLE_BAG]       = StringTable.GetStringTable(StringTable.TableData.TEXT_MAT_RIGHT_TITLE_BAG);
        m_TextDict[(int)TEXT_KEY.MAT_RIGHT_TITLE_WAREHOUSE] = StringTable.GetStringTable(StringTable.TableData.TEXT_MAT_RIGHT_TITLE_BAG);
        m_TextDict[(int)TEXT_KEY.MAT_LEFT_TITLE]            = StringTable.GetStringTable(StringTable.TableData.TEXT_MAT_LEFT_TITLE);
        m_TextDict[(int)TEXT_KEY.MAT_MSG]                   = StringTable.GetStringTable(StringTable.TableData.TEXT_CONF_MSG);
        m_TextDict[(int)TEXT_KEY.MAT_MSG2]                  = StringTable.GetStringTable(StringTable.TableData.TEXT_MAT_MSG2);
        m_TextDict[(int)TEXT_KEY.MAT_COST_NAME]             = StringTable.GetStringTable(StringTable.TableData.TEXT_CONF_UPG_COST);
        m_TextDict[(int)TEXT_KEY.MAT_OK]                    = StringTable.GetStringTable(StringTable.TableData.TEXT_MAT_OK);
        m_TextDict[(int)TEXT_KEY.MAT_CAT_NAME]              = StringTable.GetStringTable(StringTable.TableData.TEXT_MAT_CAT_NAME);
        m_TextDict[(int)TEXT_KEY.MAT_CAT_USE]     = StringTable.GetStringTable(StringTable.TableData.TEXT_MAT_CAT_USE);
        m_TextDict[(int)TEXT_KEY.MAT_CAT_WEAPON]  = StringTable.GetStringTable(StringTable.TableData.TEXT_MAT_CAT_WEAPON);
        m_TextDict[(int)TEXT_KEY.MAT_CAT_ARMOR]   = StringTable.GetStringTable(StringTable.TableData.TEXT_MAT_CAT_ARMOR);
        m_TextDict[(int)TEXT_KEY.MAT_CAT_COLLECT] = StringTable.GetStringTable(StringTable.TableData.TEXT_MAT_CAT_COLLECT);
        m_TextDict[(int)TEXT_KEY.MAT_CAT_ALL]     = StringTable.GetStringTable(StringTable.TableData.TEXT_MAT_CAT_ALL);
        m_TextDict[(int)TEXT_KEY.MAT_CAT_AVA_WEAPON] = StringTable.GetStringTable(StringTable.TableData.TEXT_MAT_CAT_AVA_WEAPON);
        m_TextDict[(int)TEXT_KEY.MAT_CAT_AVA_ARMOR]  = StringTable.GetStringTable(StringTable.TableData.TEXT_MAT_CAT_AVA_ARMOR);
        m_TextDict[(int)TEXT_KEY.MAT_ITEM_NONE]  = StringTable.GetStringTable(StringTable.TableData.TEXT_MAT_ITEM_NONE);
        m_TextDict[(int)TEXT_KEY.MAT_SELECT]  = StringTable.GetStringTable(StringTable.TableData.TEXT_MAT_SELECT);
        m_TextDict[(int)TEXT_KEY.MAT_USE]     = StringTable.GetStringTable(StringTable.TableData.TEXT_MAT_USE);
        m_TextDict[(int)TEXT_KEY.MAT_EQUIP_MSG]  = StringTable.GetStringTable(StringTable.TableData.TEXT_MAT_EQUIP_MSG);
        m_TextDict[(int)TEXT_KEY.MAT_NOT_USE]    = StringTable.GetStringTable(StringTable.TableData.TEXT_MAT_NOT_USE);
        m_TextDict[(int)TEXT_KEY.MATD_TITLE]     = StringTable.GetStringTable(StringTable.TableData.TEXT_MAT_LEFT_TITLE);
        m_TextDict[(int)TEXT_KEY.MAT_MAT_MAX]    = StringTable.GetStringTable(StringTable.TableData.TEXT_MAT_MAT_MAX);
        m_TextDict[(int)TEXT_KEY.MAT_BAR_MSG_1]  = StringTable.GetStringTable(StringTable.TableData.TEXT_MAT_BAR_MSG_1);
        m_TextDict[(int)TEXT_KEY.MAT_BAR_MSG_2]  = StringTable.GetStringTable(StringTable.TableData.TEXT_MAT_BAR_MSG_2);
        m_TextDict[(int)TEXT_KEY.MAT_EXP_NAME]   = StringTable.GetStringTable(StringTable.TableData.TEXT_MAT_EXP_NAME);
        m_TextDict[(int)TEXT_KEY.MAT_BAG_NAME_1] = StringTable.GetStringTable(StringTable.TableData.TEXT_MAT_BAG_NAME_1);
        m_TextDict[(int)TEXT_KEY.MAT_BAG_NAME_2] = StringTable.GetStringTable(StringTable.TableData.TEXT_MAT_BAG_NAME_2);
        m_TextDict[(int)TEXT_KEY.MAT_BAG]        = StringTable.GetStringTable(StringTable.TableData.TEXT_MAT_BAG);
        m_TextDict[(int)TEXT_KEY.MAT_HAVE_MONEY] = StringTable.GetStringTable(StringTable.TableData.TEXT_MAT_HAVE_MONEY);
        m_TextDict[(int)TEXT_KEY.CNT_TITLE]    = StringTable.GetStringTable(StringTable.TableData.TEXT_CNT_TITLE);
        m_TextDict[(int)TEXT_KEY.CNT_COUNT]    = StringTable.GetStringTable(StringTable.TableData.TEXT_CNT_COUNT);
        m_TextDict[(int)TEXT_KEY.CNT_SELECT]   = StringTable.GetStringTable(StringTable.TableData.TEXT_MAT_SELECT);
        m_TextDict[(int)TEXT_KEY.CNT_CANCEL]   = StringTable.GetStringTable(StringTable.TableData.TEXT_CNT_CANCEL);
        m_TextDict[(int)TEXT_KEY.CNT_DELETE]   = StringTable.GetStringTable(StringTable.TableData.TEXT_CNT_DELETE);
        m_TextDict[(int)TEXT_KEY.CONF_TITLE]    = StringTable.GetStringTable(StringTable.TableData.TEXT_CONF_TITLE);
        m_TextDict[(int)TEXT_KEY.CONF_UPG_EQ]   = StringTable.GetStringTable(StringTable.TableData.TEXT_CONF_UPG_EQ);
        m_TextDict[(int)TEXT_KEY.CONF_UPG_ITEM] = StringTable.GetStringTable(StringTable.TableData.TEXT_CONF_UPG_ITEM);
        m_TextDict[(int)TEXT_KEY.CONF_UPG_COST] = StringTable.GetStringTable(StringTable.TableData.TEXT_CONF_UPG_COST);
        m_TextDict[(int)TEXT_KEY.CONF_UPG_PROB] = StringTable.GetStringTable(StringTable.TableData.TEXT_CONF_UPG_PROB);
        m_TextDict[(int)TEXT_KEY.CONF_MSG]      = StringTable.GetStringTable(StringTable.TableData.TEXT_CONF_MSG);
        m_TextDict[(int)TEXT_KEY.CONF_UPGRADE]  = StringTable.GetStringTable(StringTable.TableData.TEXT_CONF_UPGRADE);
        m_TextDict[(int)TEXT_KEY.CONF_CANCEL]   = StringTable.GetStringTable(StringTable.TableData.TEXT_CONF_CANCEL);
        m_TextDict[(int)TEXT_KEY.SUCCESS_TITLE] = StringTable.GetStringTable(StringTable.TableData.TEXT_SUCCESS_TITLE);
        m_TextDict[(int)TEXT_KEY.SUCCESS_MSG]   = StringTable.GetStringTable(StringTable.TableData.TEXT_ENHANCE_SUCCESS_MSG);
        m_TextDict[(int)TEXT_KEY.FAIL_TITLE]    = StringTable.GetStringTable(StringTable.TableData.TEXT_FAIL_TITLE);
        m_TextDict[(int)TEXT_KEY.FAIL_MSG]      = StringTable.GetStringTable(StringTable.TableData.TEXT_FAIL_MSG);
        m_TextDict[(int)TEXT_KEY.FAIL_ITEM_NONE] = StringTable.GetStringTable(StringTable.TableData.TEXT_FAIL_ITEM_NONE);
        m_TextDict[(int)TEXT_KEY.FAIL_MONEY_LOW] = StringTable.GetStringTable(StringTable.TableData.TEXT_FAIL_MONEY_LOW);
        m_TextDict[(int)TEXT_KEY.BS_TITLE]    = StringTable.GetStringTable(StringTable.TableData.TEXT_MAT_LEFT_TITLE);
        m_TextDict[(int)TEXT_KEY.BS_ITEM_BACK] = StringTable.GetStringTable(StringTable.TableData.TEXT_BS_ITEM_BACK);
        m_TextDict[(int)TEXT_KEY.BS_WAREHOUSE] = StringTable.GetStringTable(StringTable.TableData.TEXT_BS_WAREHOUSE);
        m_TextDict[(int)TEXT_KEY.ITD_EQ_CAN_SEX]     = StringTable.GetStringTable(StringTable.TableData.TEXT_ITD_EQ_CAN_SEX);
        m_TextDict[(int)TEXT_KEY.ITD_EQ_CAN_LV]      = StringTable.GetStringTable(StringTable.TableData.TEXT_ITD_EQ_CAN_LV);
        m_TextDict[(int)TEXT_KEY.ITD_EQ_CAN_JOB]     = StringTable.GetStringTable(StringTable.TableData.TEXT_ITD_EQ_CAN_JOB);
        m_TextDict[(int)TEXT_KEY.ITD_KIND]    = StringTable.GetStringTable(StringTable.TableData.TEXT_ITD_KIND);
        m_TextDict[(int)TEXT_KEY.ITD_WEAPON]  = StringTable.GetStringTable(StringTable.TableData.TEXT_ITD_WEAPON);
        m_TextDict[(int)TEXT_KEY.ITD_ARMOR]   = StringTable.GetStringTable(StringTable.TableData.TEXT_ITD_ARMOR);
        m_TextDict[(int)TEXT_KEY.ITD_HEAD]    = StringTable.GetStringTable(StringTable.TableData.TEXT_ITD_HEAD);
        m_TextDict[(int)TEXT_KEY.ITD_TOPS]    = StringTable.GetStringTable(StringTable.TableData.TEXT_ITD_TOPS);
        m_TextDict[(int)TEXT_KEY.ITD_BOTTOMS] = StringTable.GetStringTable(StringTable.TableData.TEXT_ITD_BOTTOMS);
        m_TextDict[(int)TEXT_KEY.ITD_ACCESSARY]   = StringTable.GetStringTable(StringTable.TableData.TEXT_ITD_ACCESSARY);
        m_TextDict[(int)TEXT_KEY.ITD_USE]         = StringTable.GetStringTable(StringTable.TableData.TEXT_ITD_USE);
        m_TextDict[(int)TEXT_KEY.ITD_COLLECT] = StringTable.GetStringTable(StringTable.TableData.TEXT_ITD_COLLECT);
        m_TextDict[(int)TEXT_KEY.ITD_QUEST] = StringTable.GetStringTable(StringTable.TableData.TEXT_ITD_QUEST);
        m_TextDict[(int)TEXT_KEY.ITD_AVATAR_WEAPON] = StringTable.GetStringTable(StringTable.TableData.TEXT_ITD_AVALON_WEAPON);
        m_TextDict[(int)TEXT_KEY.ITD_AVATAR_ARMOR] = StringTable.GetStringTable(StringTable.TableData.TEXT_ITD_AVALON_ARMOR);
        m_TextDict[(int)TEXT_KEY.ITD_MAN]     = StringTable.GetStringTable(StringTable.TableData.TEXT_ITD_MAN);
        m_TextDict[(int)TEXT_KEY.ITD_WOMAN]   = StringTable.GetStringTable(StringTable.TableData.TEXT_ITD_WOMAN);
        m_TextDict[(int)TEXT_KEY.ITD_MAX_STACK] = StringTable.GetStringTable(StringTable.TableData.TEXT_ITD_MAX_STACK);
        m_TextDict[(int)TEXT_KEY.ITD_WEIGHT]    = StringTable.GetStringTable(StringTable.TableData.TEXT_ITD_WEIGHT);
        m_TextDict[(int)TEXT_KEY.ITD_EXP]       = StringTable.GetStringTable(StringTable.TableData.TEXT_ITD_EXP);
        m_TextDict[(int)TEXT_KEY.ITD_MAX_LV]    = StringTable.GetStringTable(StringTable.TableData.TEXT_ITD_MAX_LV);
    }

    /// 表示文字取得
    /// -- 指定のテキスト
    public string GetText(TEXT_KEY key)
    {
        // Returns the text for a key from this window's own table; Start reads the manager's table
        // instead.
        return m_TextDict[(int)key];
    }

    /// <summary>
    /// Creates the focus controller over the buttons in rotation mode, rooted on this window's
    /// object.
    /// </summary>
    private void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.ROTATION, this.gameObject);
    }

    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> objList = new List<GameObject>();

        // The scroll collider is optional and comes first when present. After it, the fixed order
        // is Down, Up, OK, Cancel.
        if (m_ScrollCol != null)
        {
            objList.Add(m_ScrollCol.gameObject);
        }

        objList.Add(m_DownButton);
        objList.Add(m_UpButton);
        objList.Add(m_OkButton);
        objList.Add(m_CancelButton);

        return objList;
    }
}
