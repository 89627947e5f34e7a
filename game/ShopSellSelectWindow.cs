/*
 * Lets the player pick bag or storage items to sell for money, or to hand in for guild points when
 * the manager's IsGuildPointGet is set, and passes the picked list to a confirm window. The left
 * side pages through m_ItemList, which ItemList_Create rebuilds from the manager's inventory after
 * dropping locked, unsellable, equipped, off-category and fully queued stacks. The right side
 * shows m_SellItemInfoList in a scrolling bar list. Clicking a left bar either queues it at once
 * or opens a count window, and Update polls that window or the confirm window according to m_Exec
 * before refreshing both sides. SetManager must run before Start and Boot, and constant data caps
 * the entry count, the running total and the resulting balance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShopSellSelectWindow : UiPanelControl
{
    // public
    public bool IsEnd
    {
        // Becomes true once m_Select leaves Invalid, which only the back button or back key do by
        // setting Cancel; Boot resets it to Invalid.
        get { return m_Select != eSelect.Invalid; }
    }
    public eSelect SelectKind
    {
        get { return m_Select; }
    }

    /// <summary>
    /// Page size for slicing m_ItemList and the number of recycled bars CreateItemBar builds on the
    /// left side.
    /// </summary>
    public readonly int PAGE_MAX_BAR = 10;
    public readonly string BAG_BAR_NAME = "BagBar";
    private const string ShopItemBarPrefabPath = "ui/ShopWindow/SwitchingShopItemBar";
    private const string BagItemBarName = "BagItemBar";
    private const string SellItemBarName = "SellItemBar";
    private static readonly float ITEM_BAR_SIZE_Y = 100f;

    /// <summary>
    /// Cap on the summed price or points of the queue; CheckTransaction refuses an addition that
    /// would push m_SellMoney past it. SetText reads it from the GuildPointDeliveryCapacity
    /// constant in both modes.
    /// </summary>
    private long MaxTransactionValue;
    /// <summary>
    /// Cap on the balance after selling, read in SetText from MoneyMax or
    /// GuildPointSavingsCapacity; ExeSell will not open the confirm window when the balance plus
    /// m_SellMoney exceeds it.
    /// </summary>
    private long MaxMoneyValue;
    /// <summary>
    /// Maximum number of distinct queue entries, parsed from SELECT_ITEM_MAX in both Start and
    /// Boot; it stays 0 if the constant is missing or fails to parse, and ClickBagBar then ignores
    /// every click because the count is already at or above it.
    /// </summary>
    private int MaxSellItem;

    [SerializeField] private UILabel m_LeftTitleLabel = null;
    [SerializeField] private UILabel m_BagNameLabel = null;
    [SerializeField] private UILabel m_EquipInfoNameLabel = null;
    [SerializeField] private UILabel m_CategoryNameLabel = null;
    [SerializeField] private UILabel m_BagButtonLabel = null;
    [SerializeField] private UILabel m_EquipInfoLabel = null;
    [SerializeField] private UILabel m_RightTitleLabel = null;
    [SerializeField] private UILabel m_SellMoneyNameLabel = null;
    [SerializeField] private UILabel m_SellMoneyLabel = null;
    [SerializeField] private UILabel m_MyMoneyNameLabel = null;
    [SerializeField] private UILabel m_MyMoneyLabel = null;
    [SerializeField] private UILabel m_OKButtonLabel = null;
    [SerializeField] private UILabel m_BackButtonLabel = null;
    [SerializeField] private UILabel m_SellItemCountLabel = null;

    [SerializeField] private UIButton m_OKButton = null;
    [SerializeField] private GameObject m_BackButton = null;
    [SerializeField] private GameObject m_BagButton = null;
    [SerializeField] private GameObject m_EquipInfoButton = null;
    [SerializeField] private UISprite m_OKButtonSprite = null;
    [SerializeField] private BoxCollider m_OKButtonCollision = null;
    /// <summary>
    /// Full-screen collider switched by EnableCategorySelect; Boot sizes it and OnEnable turns it
    /// off.
    /// </summary>
    [SerializeField] private BoxCollider m_CategorySelectCollision = null;

    [SerializeField] private ScrollBarPanel_lambda m_BagBar = null;
    [SerializeField] private BarPageControl m_BarPageCtrl = null;

    [SerializeField] private ScrollBarPanelInfo m_SellBarPanel = null;
    /// <summary>
    /// Wraps m_SellBarPanel for the right side; bars are created and destroyed with entries up to
    /// the panel's ViewMax, beyond which the existing bars are rebound to other entries as the list
    /// scrolls.
    /// </summary>
    private ScrollBarList<ShopItemBar> sellItemBarList;

    private ShopItemBar nonSelectItemBar;

    [SerializeField] private PullDownListButton m_PullDownButton;

    // private
    private ShopWindowManager m_Manager;
    private eSelect m_Select;
    /// <summary>
    /// Current mode: clicks and the back key act only in Main, and Update polls the child window
    /// that matches InputCount or Confirm.
    /// </summary>
    private eExec m_Exec;
    /// <summary>
    /// Left-side bars in display order; bar 0 doubles as the nothing-to-sell message when
    /// m_ItemList is empty.
    /// </summary>
    private List<ShopItemBar> m_BarList;
    private bool m_CategorySelectEnable;
    /// <summary>
    /// Last category passed to ItemList_Create, reused whenever the list is rebuilt after a click
    /// or a child window closes.
    /// </summary>
    private CATEGORY m_SelectCategory;
    /// <summary>
    /// Queued entries, one per unique number; their counts are subtracted from stack sizes when the
    /// left side is drawn.
    /// </summary>
    private List<SellItemInfo> m_SellItemInfoList;
    /// <summary>
    /// Placeholder bar shown on the right while the queue is empty; while it exists, right-side
    /// scrolling and clicks are ignored.
    /// </summary>
    private ShopItemBar m_NonSellItemBar;
    /// <summary>
    /// Total price or points of the whole queue, recomputed from zero in
    /// SellItemList_SellMoneyUpdate.
    /// </summary>
    private long m_SellMoney;

    /** バッグソート.カテゴリとアイテム種別番号の変換用 */
    private List<CategoryConvert> m_CategoryConvert = new List<CategoryConvert>();

    // これからバーにアイテムをセットするためのリスト
    private List<InventoryListResponsePacket.Bag> m_ItemList;
    private bool m_ItemListBagFlag; //true:バッグ. false:ガレージ
    private bool m_ItemInfoStatusFlag; //装備ボタンを押している時の表示フラグ
    private GameObject m_shopSellConfirmWindow;
    private ShopSellConfirmWindow m_shopSellConfirmCom;
    /// <summary>
    /// Left bar whose count is being entered; Update reads it when the count window closes.
    /// </summary>
    private ShopItemBar m_SelectSellCountItemBar;
    /// <summary>
    /// Points at whichever of the two count windows ClickBagBar opened, so Update can poll either
    /// one through a single reference.
    /// </summary>
    private ShopSellItemCountWindow m_SellCountCommonCom;
    private GameObject m_shopSellCountWindow;
    private ShopSellItemCountWindow m_shopSellCountCom;
    private GameObject m_shopSellDetailCountWindow;
    private ShopSellItemCountWindow m_shopSellDetailCountCom;

    //右クリック用の保持データ
    //選択中のバーの番号
    private int rightSelectBarIdx = -1;
    /// <summary>
    /// Only one of the two indices is non-negative at a time; UpdateFocus uses the one that is set
    /// to restore the selection after bars are rebuilt.
    /// </summary>
    private int leftSelectBarIdx = -1;

    //Select Focus
    UIFocusableComponent m_MainFocusCom;

    //ソートフィルタ
    ItemSortFilterWindow.SortFilterSettings m_bagSortFilterSettings;
    ItemSortFilterWindow.SortFilterSettings m_garageSortFilterSettings;

    //-----------------------------------------------------------------
    // Mono
    //-----------------------------------------------------------------
    protected override void Awake()
    {
        base.Awake();

        //ここが重要！カテゴリリストの文言順にすること
        m_CategoryConvert.Add(new CategoryConvert(CATEGORY.ALL, ItemElementBase.NewItemKind.none)); //すべて
        m_CategoryConvert.Add(new CategoryConvert(CATEGORY.USE, ItemElementBase.NewItemKind.consume)); //道具(オーブ含む)
        m_CategoryConvert.Add(new CategoryConvert(CATEGORY.WEAPON, ItemElementBase.NewItemKind.weapon)); //武器
        m_CategoryConvert.Add(new CategoryConvert(CATEGORY.ARMOR, ItemElementBase.NewItemKind.clothing)); //防具
        m_CategoryConvert.Add(new CategoryConvert(CATEGORY.COLLECTION, ItemElementBase.NewItemKind.soulagent)); //収集品
        m_CategoryConvert.Add(new CategoryConvert(CATEGORY.AVATAR_WEAPON, ItemElementBase.NewItemKind.avatar_weapon)); //アバター武器
        m_CategoryConvert.Add(new CategoryConvert(CATEGORY.AVATAR_ARMOR, ItemElementBase.NewItemKind.avatar_clothing)); //アバター装備
        // ALL, UNIQUE and SORT_FILTER all map to none, so GetCategoryFromItemElementKind resolves
        // a none kind to ALL, the first match; UNIQUE and SORT_FILTER are reached only through the
        // pull-down.
        m_CategoryConvert.Add(new CategoryConvert(CATEGORY.UNIQUE, ItemElementBase.NewItemKind.none)); //固有アイテム
        m_CategoryConvert.Add(new CategoryConvert(CATEGORY.SORT_FILTER, ItemElementBase.NewItemKind.none)); //ソート・フィルタ

        // Starts empty; CreateItemBar replaces it with the bars it builds, and this emptiness is
        // what allows CreateItemBar to run once.
        m_BarList = new List<ShopItemBar>();
        m_SellItemInfoList = new List<SellItemInfo>();

        //売却バー
        sellItemBarList = new ScrollBarList<ShopItemBar>();
        // The right list must be initialized before SetFocus, which reads its focus objects; the
        // left bars do not exist yet, so UpdateFocus adds them later.
        sellItemBarList.Initialize(m_SellBarPanel);

        //フォーカス
        SetFocus();

        //ソートフィルタ
        m_bagSortFilterSettings = new ItemSortFilterWindow.SortFilterSettings();
        // Defaults that apply until Boot loads saved settings, and that stay in use when the new
        // sort/filter is off.
        m_garageSortFilterSettings = new ItemSortFilterWindow.SortFilterSettings();
    }

    private void Start()
    {
        // SetText and UpdateMyMoney read m_Manager, so SetManager has to be called before this
        // object's first frame.
        SetText();
        UpdateMyMoney();

        //上限値取得
        ConstElement constData = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.SELECT_ITEM_MAX);
        // A missing constant or a value that fails to parse leaves MaxSellItem unchanged; Boot
        // repeats the same read.
        if (constData != null)
        {
            int dataValue = 0;
            if (int.TryParse(constData.value[0], out dataValue))
            {
                MaxSellItem = dataValue;
            }
        }

        // The scroll is reset before the new page is drawn so the first bar of every page is in
        // view.
        m_BarPageCtrl.NowPage = 1;
        m_BagBar.ScrollReset();
        m_BarPageCtrl.UpdateFunc = (page) => {
            m_BagBar.ScrollReset();
            BagItemBar_ChangePage(page);
        };

        // Started as a coroutine because a bag click may have to wait while the limit warning
        // window is open.
        m_BagBar.BarClickFunc = (bar) =>
        {
            StartCoroutine(ClickBagBar(bar));
        };

        m_SellItemCountLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.SHNO_SELLSELECT_SELLCOUNT), m_SellItemInfoList.Count, MaxSellItem);
        sellItemBarList.BarClickFunc = (bar) =>
        {
            this.ClickSellItemBar(bar);
        };

        // Scrolling the right panel passes the first visible index to UpdateViewBar, which rebinds
        // the fixed set of bars to the matching entries.
        m_SellBarPanel.BarScrollFunc = this.UpdateViewBar;

        // These components route clicks to OnChildClick, which dispatches on the GameObject name.
        m_OKButton.gameObject.AddComponent<UiComponentControl>().panelControll = this;
        m_BackButton.AddComponent<UiComponentControl>().panelControll = this;
        m_BagButton.AddComponent<UiComponentControl>().panelControll = this;
        m_EquipInfoButton.AddComponent<UiComponentControl>().panelControll = this;

        // Names are set by list index, so these indices must match the order of entries added in
        // Awake; the pull-down callback maps a chosen label back to its category by comparing
        // these names.
        m_CategoryConvert[0].cateName = m_Manager.m_TextDict[(int)ShopWindowManager.TEXT.ALL]; // すべて
        m_CategoryConvert[1].cateName = m_Manager.m_TextDict[(int)ShopWindowManager.TEXT.TOOLS]; // 道具
        m_CategoryConvert[3].cateName = m_Manager.m_TextDict[(int)ShopWindowManager.TEXT.ARMOR]; // 防具
        m_CategoryConvert[2].cateName = m_Manager.m_TextDict[(int)ShopWindowManager.TEXT.WEAPON]; // 武器
        m_CategoryConvert[4].cateName = m_Manager.m_TextDict[(int)ShopWindowManager.TEXT.COLLECTION]; // 収集品
        m_CategoryConvert[5].cateName = m_Manager.m_TextDict[(int)ShopWindowManager.TEXT.AVATAR_WEAPON]; // アバター武器
        m_CategoryConvert[6].cateName = m_Manager.m_TextDict[(int)ShopWindowManager.TEXT.AVATAR_ARMOR]; // アバター装備
        m_CategoryConvert[7].cateName = StringTable.GetStringTable(StringTable.TableData.SHOP_SELLSELECT_UNIQUE); // 固有アイテム
        m_CategoryConvert[8].cateName = StringTable.GetStringTable(StringTable.TableData.SHOP_SELLSELECT_SORTFILTER); // ソート・フィルタ
        if (!m_Manager.IsUseNewFilterSort)
        {
            m_CategoryConvert.RemoveAt(8); //ソートフィルタ機能不可なら、ソート・フィルタは登録しない
        }

        //カテゴリ切り替え初期設定
        List<string> strings = new List<string>();
        foreach (var cate in m_CategoryConvert)
        {
            strings.Add(cate.cateName);
        }
        if (m_PullDownButton != null)
        {
            // The chosen label is looked up by name, falling back to ALL if nothing matches; every
            // choice returns to page 1.
            m_PullDownButton.Init(strings, (str) =>
            {
                CATEGORY newCate = CATEGORY.ALL;
                foreach (var cate in m_CategoryConvert)
                {
                    if (cate.cateName == str)
                    {
                        newCate = cate.category;
                        break;
                    }
                }
                m_BarPageCtrl.NowPage = 1;
                m_BagBar.ScrollReset();
                // Choosing sort/filter opens the settings window instead of rebuilding now;
                // ChangeSortFilter rebuilds the list when that window returns.
                if (m_Manager.IsUseNewFilterSort && newCate == CATEGORY.SORT_FILTER)
                {
                    SortFilterClick();
                }
                else
                {
                    ItemList_Create(newCate, 1);
                }
            });
            m_PullDownButton.PermitSameSelect = m_Manager.IsUseNewFilterSort; //ソートフィルタは同じ選択が可能
        }

        // Does nothing if Boot already built the bars.
        this.CreateItemBar();
    }

    /// <summary>
    /// Polls the open child window every frame; the Main and SortFilter modes do nothing here.
    /// </summary>
    private void Update()
    {
        switch (m_Exec)
        {
            case eExec.InputCount:
                // The count window is still open, so keep waiting.
                if (m_SellCountCommonCom.IsEnd == false)
                {
                    return;
                }
                // Re-shows the children that were hidden when the count window opened.
                CommonUtilBase.SetChildActiveRecursively(this.gameObject, true);
                switch (m_SellCountCommonCom.SelectKind)
                {
                    case ShopSellItemCountWindow.eSelect.Ok:
                        // Count already queued for this stack, so a second entry adds to it: 3
                        // queued plus 2 entered becomes 5.
                        int sellCount = SellItem_GetCount(m_SelectSellCountItemBar.m_UniqueNo);
                        // Only the newly entered amount is priced and added to the current total;
                        // if that exceeds MaxTransactionValue the warning is shown and nothing is
                        // queued.
                        if (CheckTransaction(m_SellCountCommonCom.ItemCount, m_Manager.IsGuildPointGet ? m_SelectSellCountItemBar.Payment : m_SelectSellCountItemBar.Price))
                        {
                            StartCoroutine(CreateOverTransactionWindow());
                            break;
                        }
                        SellItemList_Add(m_SelectSellCountItemBar, sellCount + m_SellCountCommonCom.ItemCount);
                        BagItemBar_Update();
                        break;
                    case ShopSellItemCountWindow.eSelect.Cancel:
                        break;
                }
                // Rebuilds the left list in the current category and page whichever button was
                // pressed, so stack counts match the queue.
                ItemList_Create(m_SelectCategory, m_BarPageCtrl.NowPage);

                //アイテム詳細表示の更新（多少無理やりか）
                if (m_NonSellItemBar == null)
                {
                    for (int i = 0; i < sellItemBarList.list.Count; i++)
                    {
                        // Rebinds each right bar to its own stored data so equip info and the
                        // detail mode are reapplied after the count window closes.
                        sellItemBarList.list[i].SetItemInfo(sellItemBarList.list[i].m_ItemStack, sellItemBarList.list[i].m_ItemNo, sellItemBarList.list[i].m_UniqueNo, sellItemBarList.list[i].m_Count, m_Manager.IsUsingGuildStyleMerchant, m_Manager.UseGuildStyleEffect1, sellItemBarList.list[i].m_ReleaseCharaNo, sellItemBarList.list[i].m_Type);
                        SetItemBarEquipInfo(sellItemBarList.list[i]);
                        sellItemBarList.list[i].SwitchStatusDetail(this.m_ItemInfoStatusFlag);
                    }
                }

                // Hides the count window again; Boot on the same component reopens it next time.
                m_SellCountCommonCom.End();
                UpdateMyMoney();

                // An empty queue gets its placeholder back and the extra scroll space removed.
                if (m_SellItemInfoList.Count <= 0)
                {
                    CreateNonItemBar();
                    sellItemBarList.RemoveBarSpace();
                }

                // Returns focus to this screen's focus set before Main accepts clicks again.
                UIFocusManager.RequestFocus(m_MainFocusCom);
                m_Exec = eExec.Main;
                break;
            case eExec.Confirm:
                if (m_shopSellConfirmCom.IsEnd == false)
                {
                    return;
                }
                CommonUtilBase.SetChildActiveRecursively(this.gameObject, true);
                switch (m_shopSellConfirmCom.SelectKind)
                {
                    case ShopSellConfirmWindow.eSelect.Ok:
                        // When the confirm window returns Ok the queue is emptied and the left
                        // list rebuilt; on Cancel the queue is kept for further edits.
                        SellItemList_Clear();
                        BagItemBar_Update();
                        break;
                    case ShopSellConfirmWindow.eSelect.Cancel:
                        break;
                }

                ItemList_Create(m_SelectCategory, m_BarPageCtrl.NowPage);

                //アイテム詳細表示の更新（多少無理やりか）
                if (m_NonSellItemBar == null)
                {
                    for (int i = 0; i < sellItemBarList.list.Count; i++)
                    {
                        sellItemBarList.list[i].SetItemInfo(sellItemBarList.list[i].m_ItemStack, sellItemBarList.list[i].m_ItemNo, sellItemBarList.list[i].m_UniqueNo, sellItemBarList.list[i].m_Count, m_Manager.IsUsingGuildStyleMerchant, m_Manager.UseGuildStyleEffect1, sellItemBarList.list[i].m_ReleaseCharaNo, sellItemBarList.list[i].m_Type);
                        SetItemBarEquipInfo(sellItemBarList.list[i]);
                        sellItemBarList.list[i].SwitchStatusDetail(this.m_ItemInfoStatusFlag);
                    }
                }

                m_shopSellConfirmCom.End();
                // The balance may have changed through the confirm window, so it is redrawn.
                UpdateMyMoney();
                UIFocusManager.RequestFocus(m_MainFocusCom);
                m_Exec = eExec.Main;
                break;
        }
    }

    /// <summary>
    /// Every activation, including the return from a message or sort/filter window, leaves the
    /// category collider off.
    /// </summary>
    private void OnEnable()
    {
        EnableCategorySelect(false);
    }

    private void OnDestroy()
    {
        // Destroys the child windows that Boot created so they do not outlive this screen.
        DestroyChildWindow();
    }
    
    /// <summary>
    /// Hides this screen while the modal message is shown; the click action shows it again and
    /// redraws the current page. The coroutine ends only once the message window's object goes
    /// inactive, so callers that yield on it resume after the player closes it.
    /// </summary>
    private IEnumerator CreateOKFrameWindow(string title, string message, string frameMessage)
    {
        OKWindowWithFrame okWindow = OKWindowWithFrame.Create(false);
        okWindow.SetModal();
        okWindow.SetMsg(title, message, frameMessage);
        okWindow.ClickAction = () =>
        {
            this.gameObject.SetActive(true);
            BagItemBar_ChangePage(m_BarPageCtrl.NowPage);
        };
        this.gameObject.SetActive(false);
        while (okWindow.gameObject.activeSelf)
        {
            yield return null;
        }
    }

    private void EnableCategorySelect(bool _enable)
    {
        m_CategorySelectCollision.enabled = _enable;
    }

    /// <summary>
    /// Linear search of m_CategoryConvert comparing each NewItemKind with the raw item kind;
    /// returns the CATEGORY number, or null for kinds not in the table, which ItemList_Create then
    /// skips.
    /// </summary>
    private int? GetCategoryFromItemElementKind(byte _kind)
    {
        for (int i = 0; i < m_CategoryConvert.Count; i++)
        {
            if ((int)m_CategoryConvert[i].itemElemKind == _kind)
            {
                return (int)m_CategoryConvert[i].category;
            }
        }
        return null;
    }

    /// <summary>
    /// True when the unique number appears in either the equipment list or the avatar list of the
    /// manager's equip packet; such items never reach the left list.
    /// </summary>
    private bool EquipItem_Check(long _itemUniqueNo)
    {
        EquipListResponsePacket equipList = m_Manager.EquipListPacket;

        for (int i = 0; i < equipList.inEquipItemList.Length; i++)
        {
            if (equipList.inEquipItemList[i] == _itemUniqueNo)
            {
                return true;
            }
        }

        for (int i = 0; i < equipList.avatarItemList.Length; i++)
        {
            if (equipList.avatarItemList[i] == _itemUniqueNo)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Labels come from the shared string table or the manager's text dictionary; point mode then
    /// overrides four of them and the limits.
    /// </summary>
    private void SetText()
    {
        m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.SHNO_SELLSELECT_BAG);
        m_RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.SHNO_SELLSELECT_SELLLIST);
        m_OKButtonLabel.text = m_Manager.m_TextDict[(int)ShopWindowManager.TEXT.SELL]; // 売却
        m_BackButtonLabel.text = m_Manager.m_TextDict[(int)ShopWindowManager.TEXT.BACK]; // 戻る
        m_EquipInfoLabel.text = StringTable.GetStringTable(StringTable.TableData.SHNO_SELLSELECT_ITEMDETAIL);
        m_BagNameLabel.text = m_Manager.m_TextDict[(int)ShopWindowManager.TEXT.BAG]; // もちもの
        m_EquipInfoNameLabel.text = StringTable.GetStringTable(StringTable.TableData.SHNO_SELLSELECT_ITEMLIST);
        m_CategoryNameLabel.text = m_Manager.m_TextDict[(int)ShopWindowManager.TEXT.SORT]; // 種類
        m_SellMoneyNameLabel.text = m_Manager.m_TextDict[(int)ShopWindowManager.TEXT.SELL_PRICE]; // 売却価格
        m_MyMoneyNameLabel.text = m_Manager.m_TextDict[(int)ShopWindowManager.TEXT.MY_MONEY]; // 所持金

        if (m_Manager.IsGuildPointGet)
        {
            m_LeftTitleLabel.text = m_Manager.m_TextDict[(int)ShopWindowManager.TEXT.TITLE_HAVE_ALL_GP]; //所持GP一覧
            m_RightTitleLabel.text = m_Manager.m_TextDict[(int)ShopWindowManager.TEXT.TITLE_DELIVERY]; //搬出予定
            m_MyMoneyNameLabel.text = m_Manager.m_TextDict[(int)ShopWindowManager.TEXT.MY_GP]; //所持GP
            m_SellMoneyNameLabel.text = m_Manager.m_TextDict[(int)ShopWindowManager.TEXT.DELIVERY_POINT]; //搬出予定ポイント

            // In point mode the balance cap is the savings capacity; both modes take the per-sale
            // cap from the delivery capacity constant.
            MaxMoneyValue = long.Parse(GlobalResources.GLOBAL_RESOURCES.constData.Find("GuildPointSavingsCapacity").value[0]);
            MaxTransactionValue = long.Parse(GlobalResources.GLOBAL_RESOURCES.constData.Find("GuildPointDeliveryCapacity").value[0]);
        }
        else
        {
            MaxMoneyValue = long.Parse(GlobalResources.GLOBAL_RESOURCES.constData.Find("MoneyMax").value[0]);
            MaxTransactionValue = long.Parse(GlobalResources.GLOBAL_RESOURCES.constData.Find("GuildPointDeliveryCapacity").value[0]);
        }
    }

    /// <summary>
    /// References are cleared before the objects are destroyed, so later code finds null rather
    /// than a destroyed component; Boot recreates all three.
    /// </summary>
    private void DestroyChildWindow()
    {
        this.m_shopSellConfirmCom = null;
        GameObject.Destroy(m_shopSellConfirmWindow);
        m_shopSellCountCom = null;
        GameObject.Destroy(m_shopSellCountWindow);
        m_shopSellDetailCountCom = null;
        GameObject.Destroy(m_shopSellDetailCountWindow);
        m_SellCountCommonCom = null;
    }

    // publicメソッド
    public void SetManager(ShopWindowManager _manager)
    {
        // Must be called before Start and Boot, which both read the manager.
        m_Manager = _manager;
    }

    /// <summary>
    /// Entry point each time the screen opens: resets the result, selects the bag, empties the
    /// queue, reloads sort/filter settings, lists ALL from page 1, and creates the confirm and both
    /// count windows hidden.
    /// </summary>
    public void Boot()
    {
        //上限値取得
        ConstElement constData = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.SELECT_ITEM_MAX);
        if (constData != null)
        {
            int dataValue = 0;
            if (int.TryParse(constData.value[0], out dataValue))
            {
                MaxSellItem = dataValue;
            }
        }

        this.gameObject.SetActive(true);
        m_Select = eSelect.Invalid;

        // Sized to 1.5 times the UI root and placed at z -8 so, when enabled, it covers the whole
        // screen in front of the window.
        m_CategorySelectCollision.size = new Vector3(GameSystemBase.UIRootWidth * 1.5f, GameSystemBase.UIRootHeight * 1.5f, 1.0f);
        m_CategorySelectCollision.center = new Vector3(0.0f, 0.0f, -8.0f);
        m_CategorySelectCollision.enabled = false;

        // Always opens on the bag rather than storage.
        this.ItemList_ChangeType(true);
        this.CreateItemBar();
        m_BagBar.ScrollReset();
        // Runs after the bars exist; it also shows the right placeholder, recomputes the total and
        // greys the OK button.
        SellItemList_Clear();
        UpdateMyMoney();

        if (m_Manager.IsUseNewFilterSort)
        {
            //ソートフィルタ設定読み込み
            m_bagSortFilterSettings = SortFilterUtil.LoadItemSortFilterSettings(SortFilterUtil.ItemSortFilterUI.Bag);
            // SetFilterAllON is applied to each loaded setting, so every opening starts with all
            // filters on.
            m_bagSortFilterSettings.SetFilterAllON();
            m_garageSortFilterSettings = SortFilterUtil.LoadItemSortFilterSettings(SortFilterUtil.ItemSortFilterUI.GarageDrawer);
            m_garageSortFilterSettings.SetFilterAllON();
        }

        // The pull-down label is set here because ItemList_Create only writes it in sort/filter
        // mode.
        ItemList_Create(CATEGORY.ALL, 1);
        m_PullDownButton.ButtonLabel.text = m_Manager.m_TextDict[(int)ShopWindowManager.TEXT.ALL]; // すべて

        m_BagBar.ScrollReset();
        // Each child window is created and ended at once so it exists hidden until needed; End and
        // OnDestroy destroy them.
        m_shopSellConfirmWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/ShopWindow/ShopSellConfirmWindow");
        m_shopSellConfirmCom = m_shopSellConfirmWindow.GetComponent<ShopSellConfirmWindow>();
        m_shopSellConfirmCom.SetManager(m_Manager);
        m_shopSellConfirmCom.End();

        m_shopSellCountWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/ShopWindow/ShopSellItemCountWindow");
        m_shopSellCountCom = m_shopSellCountWindow.GetComponent<ShopSellItemCountWindow>();
        m_shopSellCountCom.SetManager(m_Manager);
        m_shopSellCountCom.End();

        m_shopSellDetailCountWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/ShopWindow/ShopSellItemDetailCountWindow");
        m_shopSellDetailCountCom = m_shopSellDetailCountWindow.GetComponent<ShopSellItemCountWindow>();
        m_shopSellDetailCountCom.SetManager(m_Manager);
        m_shopSellDetailCountCom.End();

        m_Exec = eExec.Main;

        UIFocusManager.RequestFocus(m_MainFocusCom);
    }

    /// <summary>
    /// Hides this screen and destroys the child windows, so Boot must run again before reuse.
    /// </summary>
    public void End()
    {
        this.gameObject.SetActive(false);
        DestroyChildWindow();
    }

    /// <summary>
    /// Stores the returned settings for whichever side is shown, bag or storage, then lists with
    /// SORT_FILTER from page 1.
    /// </summary>
    private void ChangeSortFilter(ItemSortFilterWindow.SortFilterSettings settings)
    {
        //ソートフィルタ設定更新
        if (m_ItemListBagFlag)
        {
            m_bagSortFilterSettings = settings;
        }
        else
        {
            m_garageSortFilterSettings = settings;
        }

        ItemList_Create(CATEGORY.SORT_FILTER, 1);
    }

    /// <summary>
    /// Checks that the balance after the sale stays within MaxMoneyValue: with 990,000 held, 20,000
    /// queued and a cap of 1,000,000 the sum 1,010,000 is over, so a warning is shown and the
    /// coroutine stops. Otherwise it hides the children, switches to Confirm so Update polls the
    /// confirm window, copies the queue to the manager and boots that window.
    /// </summary>
    private IEnumerator ExeSell()
    {
        long sumValue = 0;
        if (m_Manager.IsGuildPointGet)
        {
            sumValue = m_Manager.MyGP + m_SellMoney;
        }
        else
        {
            sumValue = m_Manager.MyMoney + m_SellMoney;
        }

        //所持金が上限値を超えるとき
        if (MaxMoneyValue < sumValue)
        {
            if (m_Manager.IsGuildPointGet) //伝承の書庫
            {
                yield return CreateOKFrameWindow(StringTable.GetStringTable(StringTable.TableData.SHNO_SHOP_WARNING_HEADER),
                StringTable.GetStringTable(StringTable.TableData.SHNO_SELLSELECT_GP_LIMITOVER_MESSAGE),
                StringTable.GetStringTable(StringTable.TableData.SHNO_SELLSELECT_GP_LIMITVALUE) + string.Format("\n{0:#,0}GP", MaxMoneyValue));
            }
            else //もちもの・宝箱
            {
                yield return CreateOKFrameWindow(StringTable.GetStringTable(StringTable.TableData.SHNO_SHOP_WARNING_TEXT),
                StringTable.GetStringTable(StringTable.TableData.SHNO_SELLSELECT_MONEY_LIMITOVER_MESSAGE),
                StringTable.GetStringTable(StringTable.TableData.SHNO_SELLSELECT_MONEY_LIMITVALUE) + string.Format("\n{0:#,0}G", MaxMoneyValue));
            }
            // The queue is left intact so the player can remove entries and try again.
            yield break;
        }
        CommonUtilBase.SetChildActiveRecursively(this.gameObject, false);
        m_Exec = eExec.Confirm;

        //売却情報引き渡し
        m_Manager.SellItemInfoList.Clear();
        for (int i = 0; i < m_SellItemInfoList.Count; i++)
        {
            // The manager receives a flag saying whether a release character number is set, not
            // the number itself.
            m_Manager.SellItemInfoList.Add(new ShopWindowManager.SellItemInfo(m_SellItemInfoList[i].itemNo, m_SellItemInfoList[i].UniqueNo, m_SellItemInfoList[i].count, m_SellItemInfoList[i].releaseCharaNo != 0));
        }

        m_shopSellConfirmCom.Boot();
    }

    //=========================================================
    // Clickイベント
    //=========================================================
    public override void OnChildClick(GameObject _component)
    {
        // Clicks are ignored after a cancel and while a child window or the sort/filter window is
        // open.
        if (IsEnd)
        {
            return;
        }
        if (m_Exec != eExec.Main)
        {
            return;
        }
        switch (_component.name)
        {
            case "OKButton":
                StartCoroutine(ExeSell());
                break;

            case "BackButton":
                ClickBackButton();
                break;

            case "BagButton":
                ClickBagButton();
                break;

            case "EquipInfoButton":
                ClickInfoButton();
                break;
        }
    }

    /// <summary>
    /// Sets the Cancel result read through IsEnd and SelectKind, clears what was handed to the
    /// manager and drops the right placeholder bar.
    /// </summary>
    private void ClickBackButton()
    {
        m_Select = eSelect.Cancel;
        m_Manager.SellItemInfoList.Clear();

        RemoveNonItemBar();
    }

    /// <summary>
    /// Toggles between bag and storage; the page goes back to 1 because the two lists differ in
    /// length.
    /// </summary>
    private void ClickBagButton()
    {
        //クリックした時の選択を再現するために必要
        leftSelectBarIdx = -1;
        rightSelectBarIdx = -1;

        bool isBag = !m_ItemListBagFlag;

        //バーが2種類あるので、ページ見直し
        m_BarPageCtrl.NowPage = 1;

        //フラグ切り替えてバー更新
        ItemList_ChangeType(isBag);
        // Rebuilds in the current category for the new side; sort/filter mode uses that side's own
        // settings.
        BagItemBar_Update();

        //更新するとバーの位置が戻ってくれないのでここに
        m_BagBar.ScrollReset();
    }

    /// <summary>
    /// Toggles the detail display and forgets the remembered bar so UpdateFocus does not jump back
    /// to it.
    /// </summary>
    private void ClickInfoButton()
    {
        SwitchItemInfoDetail();
        leftSelectBarIdx = -1;
        rightSelectBarIdx = -1;
    }

    /** ソートフィルタボタン */
    private void SortFilterClick()
    {
        // SortFilter mode makes OnChildClick, OnBackKey and Update ignore everything until the
        // settings window returns.
        m_Exec = eExec.SortFilter;

        //クリックした時の選択を再現するために必要
        leftSelectBarIdx = -1;
        rightSelectBarIdx = -1;

        this.gameObject.SetActive(false);
        // The callback restores this screen and Main mode before rebuilding; the settings passed
        // in belong to the side currently shown.
        ItemSortFilterWindow.Create((ItemSortFilterWindow.SortFilterSettings ret) =>
        {
            this.gameObject.SetActive(true);
            m_Exec = eExec.Main;
            ChangeSortFilter(ret);
        }, m_ItemListBagFlag ? m_bagSortFilterSettings : m_garageSortFilterSettings, SortFilterUtil.ItemSortFilterUI.None);
    }

    /// <summary>
    /// Same result as the back button, but only in Main and without removing the placeholder bar.
    /// </summary>
    public override void OnBackKey()
    {
        if (m_Exec != eExec.Main)
        {
            return;
        }
        m_Select = eSelect.Cancel;
        m_Manager.SellItemInfoList.Clear();
    }

    /// <summary>
    /// 装備情報のセット
    /// </summary>
    /// <param name="_itemBar"></param>
    private void SetItemBarEquipInfo(ShopItemBar _itemBar)
    {
        EquipListResponsePacket equipList = m_Manager.EquipListPacket;
        // Weapons and armour get their per-item info only when the manager holds an entry for the
        // unique number; other kinds are left unchanged.
        ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(_itemBar.m_ItemNo);
        byte itemKind = itemElement.itemKind;

        //武器情報
        if (itemKind == (int)ItemElement.ITEM_KIND.KIND_WEAPON)
        {
            long itemUniqueNo = _itemBar.m_UniqueNo;
            if (m_Manager.m_WeaponIndividualInfo.ContainsKey(itemUniqueNo))
            {
                ItemInfoWeaponResponsePacket weaponInfo = m_Manager.m_WeaponIndividualInfo[itemUniqueNo];
                _itemBar.SetWeaponUniqueInfo(itemElement, weaponInfo);
            }
        }
        //防具情報
        else if (itemKind == (int)ItemElement.ITEM_KIND.KIND_CLOTHING)
        {
            long itemUniqueNo = _itemBar.m_UniqueNo;
            if (m_Manager.m_ArmorIndividualInfo.ContainsKey(itemUniqueNo))
            {
                ItemInfoClothingResponsePacket clothingInfo = m_Manager.m_ArmorIndividualInfo[itemUniqueNo];
                _itemBar.SetClothingUniqueInfo(itemElement, clothingInfo);
            }
        }
        // Every bar is drawn as not equipped, since equipped items never pass ItemList_Create.
        _itemBar.IsEquip = false;
        _itemBar.IsEquipMark();
    }

    /// <summary>
    /// 下部バーのスクロール位置更新
    /// </summary>
    /// <param name="startIndex"></param>
    private void UpdateViewBar(int startIndex)
    {
        //インデックス無しの表示を行っている時は実行しない
        if (m_NonSellItemBar != null)
        {
            return;
        }

        // Clamps the first index so the bars show a full run of entries: with 12 entries, 5 bars
        // and startIndex 9, 9 + 5 is at least 12, so startIndex becomes 7 and the bars show
        // entries 7 to 11.
        if (startIndex < 0)
        {
            startIndex = 0;
        }
        else if (m_SellItemInfoList.Count <= startIndex + sellItemBarList.listCount)
        {
            startIndex = m_SellItemInfoList.Count - sellItemBarList.listCount;
        }

        // Each bar is cleared and rebound to the entry at the running index, then given equip info
        // and the current detail mode.
        for (int i = 0; i < sellItemBarList.listCount; i++)
        {
            sellItemBarList.list[i].Clear();
            sellItemBarList.list[i].SetItemInfo(m_SellItemInfoList[startIndex].bag, m_SellItemInfoList[startIndex].itemNo, m_SellItemInfoList[startIndex].UniqueNo, m_SellItemInfoList[startIndex].count, m_Manager.IsUsingGuildStyleMerchant, m_Manager.UseGuildStyleEffect1, m_SellItemInfoList[startIndex].releaseCharaNo, m_SellItemInfoList[startIndex].type);
            SetItemBarEquipInfo(sellItemBarList.list[i]);
            sellItemBarList.list[i].SwitchStatusDetail(this.m_ItemInfoStatusFlag);
            startIndex++;
        }
    }

    private IEnumerator ClickBagBar(GameObject bar)
    {
        // Nothing happens when the queue already holds MaxSellItem entries or the left list is
        // empty.
        if (m_SellItemInfoList.Count >= MaxSellItem || m_ItemList.Count <= 0)
        {
            yield break;
        }

        ShopItemBar _itemBar = bar.GetComponent<ShopItemBar>();
        if (_itemBar != null)
        {
            rightSelectBarIdx = -1;
            // Remembers the clicked position so UpdateFocus can return to it, or to the nearest
            // active bar above it, after the rebuild.
            leftSelectBarIdx = m_BarList.FindIndex(check => check == _itemBar);

            //数量入力なし
            if (m_Manager.IsNoDetailCheck && !m_Manager.IsCntCheck)
            {
                // Without a count step the whole remaining stack is queued. The bar's m_Count
                // already excludes the queued amount, so adding it back gives the full stack: 10
                // held with 4 queued shows 6, and the new total is 10.
                int sellCount = SellItem_GetCount(_itemBar.m_UniqueNo);
                // Prices the remaining stack in points or money according to the mode; over the
                // limit only the warning is shown.
                if (CheckTransaction(_itemBar.m_Count, m_Manager.IsGuildPointGet ? _itemBar.Payment : _itemBar.Price))
                {
                    yield return CreateOverTransactionWindow();
                    yield break;
                }
                SellItemList_Add(_itemBar, _itemBar.m_Count + sellCount);

                // Drops the stack from m_ItemList and redraws the page, then BagItemBar_Update
                // rebuilds the whole list from the inventory.
                BagItemRemove(_itemBar);
                BagItemBar_Update();

                UpdateFocus();
            }
            //数量入力あり
            //売却単価が表示されているか
            else if (m_Manager.IsNoDetailCheck && m_Manager.IsCntCheck)
            {
                // A single item skips the count window; larger stacks open the plain count window
                // and hand control to Update through InputCount.
                if (_itemBar.m_Count == 1)
                {
                    int sellCount = SellItem_GetCount(_itemBar.m_UniqueNo);
                    if (CheckTransaction(_itemBar.m_Count, m_Manager.IsGuildPointGet ? _itemBar.Payment : _itemBar.Price))
                    {
                        yield return CreateOverTransactionWindow();
                        yield break;
                    }
                    SellItemList_Add(_itemBar, _itemBar.m_Count + sellCount);
                    BagItemRemove(_itemBar);

                    UpdateFocus();
                }
                else
                {
                    // Children stay hidden while the count window is open; Update shows them again
                    // when it closes.
                    CommonUtilBase.SetChildActiveRecursively(this.gameObject, false);
                    m_Exec = eExec.InputCount;
                    m_SelectSellCountItemBar = _itemBar;
                    m_SellCountCommonCom = m_shopSellCountCom;
                    m_SellCountCommonCom.Boot(_itemBar.m_ItemNo, _itemBar.m_UniqueNo, _itemBar.m_Count, _itemBar.m_ReleaseCharaNo, _itemBar.m_Type, _itemBar.m_ItemStack);
                }
            }
            //数量入力あり
            //売却単価が表示されていないか
            else
            {
                // Every other combination of the two manager flags uses the detailed count window.
                CommonUtilBase.SetChildActiveRecursively(this.gameObject, false);
                m_Exec = eExec.InputCount;
                m_SelectSellCountItemBar = _itemBar;
                m_SellCountCommonCom = m_shopSellDetailCountCom;
                m_SellCountCommonCom.Boot(_itemBar.m_ItemNo, _itemBar.m_UniqueNo, _itemBar.m_Count, _itemBar.m_ReleaseCharaNo, _itemBar.m_Type, _itemBar.m_ItemStack);
            }
        }
    }

    /// <summary>
    /// Clicking a queued entry removes it whole, not one item at a time, and rebuilds the left list
    /// so the stack reappears.
    /// </summary>
    private void ClickSellItemBar(GameObject bar)
    {
        //インデックス無しの表示を行っている時は実行しない
        if (m_NonSellItemBar != null)
        {
            return;
        }

        ShopItemBar _itemBar = bar.GetComponent<ShopItemBar>();
        if (_itemBar != null)
        {
            // Position among the right bars, which UpdateFocus uses to land on the neighbouring
            // entry.
            rightSelectBarIdx = sellItemBarList.FindIndex(_itemBar);
            leftSelectBarIdx = -1;
            SellItemList_Remove(_itemBar);
            BagItemBar_Update();
        }
    }

    // 売却リスト用のバーが無い時
    private void CreateNonItemBar()
    {
        // Destroys all right bars first, then reuses the placeholder if it exists or builds it
        // under the bar root; it is active only while the queue is empty.
        sellItemBarList.AllBarDestroy();

        if (m_NonSellItemBar == null)
        {
            m_NonSellItemBar = CommonApiBase.CreateUi(sellItemBarList.BarRoot.gameObject,
                sellItemBarList.BarRoot.name, ShopItemBarPrefabPath).GetComponent<ShopItemBar>();
            m_NonSellItemBar.name = "NonBar";
            m_NonSellItemBar.SetNone(StringTable.GetStringTable(StringTable.TableData.SHNO_NONE_DEFAULT));

            sellItemBarList.AddBar(m_NonSellItemBar);
            m_NonSellItemBar.transform.SetLocalPosZ(0f); //初期化気を付ける！

            //配置
            //動的にしていないのでここで
            m_NonSellItemBar.gameObject.SetActive(m_SellItemInfoList.Count <= 0);
        }
        else
        {
            m_NonSellItemBar.SetNone(StringTable.GetStringTable(StringTable.TableData.SHNO_NONE_DEFAULT));
        }
        sellItemBarList.ScrollReset();
    }

    //売却リスト用のバーの除去
    private void RemoveNonItemBar()
    {
        // Runs before an entry is added so the placeholder does not take a slot; clearing the
        // reference lets right-side scrolling and clicks work again.
        if (m_NonSellItemBar != null)
        {
            sellItemBarList.DestroyBar(m_NonSellItemBar);
            m_NonSellItemBar = null;
        }
    }

    //-----------------------------------------------------------------
    // バーの作成)
    //-----------------------------------------------------------------
    private void CreateItemBar()
    {
        //使回しで行くからの！
        //一度きり
        if (m_BarList.Count > 0)
        {
            return;
        }
        // Builds PAGE_MAX_BAR hidden bars named with their index and stores the returned list in
        // m_BarList; UpdateFocus then adds them to the focus set.
        m_BagBar.CreateAndSetBar<ShopItemBar>((bar, index) =>
        {
            bar.name = BagItemBarName + ":" + index;
            bar.gameObject.SetActive(false);
        }, (list) =>
        {
            m_BarList = list;
        }, PAGE_MAX_BAR, ShopItemBarPrefabPath);
        UpdateFocus();
    }

    //売却リストに送ろうとしたものを除外して、ページ更新行う
    private void BagItemRemove(ShopItemBar removeItemBar)
    {
        // Bars without a stack, such as the placeholder, are ignored.
        if (removeItemBar.m_ItemStack == null)
        {
            return;
        }

        // Removes the first equal Bag value from m_ItemList and redraws the current page, which is
        // clamped if it no longer exists.
        m_ItemList.Remove(removeItemBar.m_ItemStack.Value);
        BagItemBar_ChangePage(m_BarPageCtrl.NowPage);
    }

    //-----------------------------------------------------------------
    // データの中身
    //-----------------------------------------------------------------
    //whichfListの描画選択（バッグか倉庫か）
    private void ItemList_ChangeType(bool _isBag)
    {
        // The button label names the other side, the one a click would switch to.
        m_ItemListBagFlag = _isBag;
        if (m_ItemListBagFlag)
        {
            m_BagButtonLabel.text = m_Manager.m_TextDict[(int)ShopWindowManager.TEXT.CHANGE_GARAGE]; //倉庫を見る
        }
        else
        {
            m_BagButtonLabel.text = m_Manager.m_TextDict[(int)ShopWindowManager.TEXT.CHANGE_BAG]; //バッグを見る
        }
    }

    //whichListの決定(バッグかガレージか)
    //Listを作成
    private void ItemList_Create(CATEGORY _category, int _page)
    {
        // Remembered so later rebuilds after clicks and window returns keep the same category.
        m_SelectCategory = _category;

        ItemSortFilterWindow.SortFilterSettings filterSettings = m_ItemListBagFlag ? m_bagSortFilterSettings : m_garageSortFilterSettings;
        if (m_Manager.IsUseNewFilterSort && _category == CATEGORY.SORT_FILTER)
        {
            // In sort/filter mode the pull-down label shows a summary of the active settings.
            m_PullDownButton.ButtonLabel.text = SortFilterUtil.GetCategoryLabelText(filterSettings);
        }

        if (m_ItemList == null)
        {
            m_ItemList = new List<InventoryListResponsePacket.Bag>();
        }
        // The list is reused and cleared on every call; BagItemBar_ChangePage fills the bars from
        // it.
        m_ItemList.Clear();

        // Every rebuild turns the detail display off.
        SwitchItemInfoDetail(false);

        List<InventoryListResponsePacket.Bag> whichList = null;
        if (m_ItemListBagFlag)
        {
            whichList = m_Manager.m_MyItemList;
        }
        else
        {
            whichList = m_Manager.m_GarageItemList;
        }

        for (int i = 0; i < whichList.Count; i++)
        {
            // Locked stacks are never offered.
            if (whichList[i].locked)
            {
                continue;
            }
            ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(whichList[i].itemNo);
            // In sort/filter mode the lookup is replaced by -1, so every kind passes the null
            // check and the category comparison below.
            int? itemCategory = (m_Manager.IsUseNewFilterSort && _category == CATEGORY.SORT_FILTER) ? -1 : GetCategoryFromItemElementKind(itemElement.itemKind);
            if (itemCategory == null)
            {
                continue;
            }

            //伝承の書庫(搬出)なら売却可能があるか確認
            if (m_Manager.IsGuildPointGet)
            {
                // Point mode needs a positive payment value; money mode needs the sale flag.
                if (itemElement.paymentValue <= 0)
                {
                    continue;
                }
            }
            else if (itemElement.isSale == 0) //売却可能があるか
            {
                continue;
            }

            // UNIQUE ignores the kind mapping and keeps only items marked as point-exchange or
            // sell items for the current mode.
            if (_category == CATEGORY.UNIQUE)
            {
                if (m_Manager.IsGuildPointGet) //伝承の書庫(搬出)なら
                {
                    if (!itemElement.isGpExcahngeItem) //伝承の書庫(搬出)可能があるか
                    {
                        continue;
                    }
                }
                else //その他なら
                {
                    if (!itemElement.isSellItem) //売却固有
                    {
                        continue;
                    }
                }
            }
            else if (itemCategory != (int)_category && !(m_Manager.IsUseNewFilterSort && _category == CATEGORY.SORT_FILTER) && _category != CATEGORY.ALL) //カテゴリのコンバート
            {
                // Reached when the item's category differs from the chosen one outside ALL and
                // sort/filter.
                continue;
            }

            //装備してるならはじく
            if (EquipItem_Check(whichList[i].itemUniqueNo))
            {
                continue;
            }

            // 対象はコンフィグから選べる
            if (m_Manager.IsNoUpgradeItemCheck)
            {
                //武器
                if (itemElement.itemKind == (int)ItemElement.ITEM_KIND.KIND_WEAPON)
                {
                    // Unlike SetItemBarEquipInfo, this reads the dictionary without ContainsKey,
                    // so while this check is on the manager must hold info for every listed
                    // weapon; the same holds for armour below.
                    ItemInfoWeaponResponsePacket weaponInfo = m_Manager.m_WeaponIndividualInfo[whichList[i].itemUniqueNo];

                    // By precedence this is (Exp != 0 && count == 1) || count != 1, so only an
                    // upgrade count of exactly 1 with zero Exp is kept: count 1 with Exp 0 stays,
                    // count 1 with Exp 5 or count 2 is skipped.
                    if (weaponInfo.Exp != 0 && weaponInfo.inUpgradeCount == 1 || weaponInfo.inUpgradeCount != 1)
                    {
                        continue;
                    }
                }
                //防具
                else if (itemElement.itemKind == (int)ItemElement.ITEM_KIND.KIND_CLOTHING)
                {
                    ItemInfoClothingResponsePacket clothingInfo = m_Manager.m_ArmorIndividualInfo[whichList[i].itemUniqueNo];

                    if (clothingInfo.Exp != 0 && clothingInfo.inUpgradeCount == 1 || clothingInfo.inUpgradeCount != 1)
                    {
                        continue;
                    }
                }
            }

            // 対象はコンフィグから選べる
            if (m_Manager.IsNoRareItemCheck)
            {
                // レアリティ３以上の売却不可、またはランパか開発モンスターが入っていたら除外
                if (itemElement.rare >= 3 && !(m_Manager.IsGuildPointGet ? itemElement.isGpExcahngeItem : itemElement.isSellItem) || whichList[i].arousal_count > 0 || whichList[i].monster_type > 0)
                {
                    // Skipped when rarity is 3 or more without the mode's exchange or sell mark,
                    // or when arousal_count or monster_type is positive at any rarity.
                    continue;
                }

                //武器
                if (itemElement.itemKind == (int)ItemElement.ITEM_KIND.KIND_WEAPON)
                {
                    // Weapons with a positive element_no or any filled skill slot are also kept
                    // out.
                    ItemInfoWeaponResponsePacket weaponInfo = m_Manager.m_WeaponIndividualInfo[whichList[i].itemUniqueNo];

                    // シリアルがついていたら除外
                    if (weaponInfo.element_no > 0)
                    {
                        continue;
                    }

                    // スキルがついていたら除外
                    bool isAttachSkill = false;
                    for (int j = 0; j < weaponInfo.slot_item_no.Length; j++)
                    {
                        if (weaponInfo.slot_item_no[j] > 0)
                        {
                            isAttachSkill = true;
                            break;
                        }
                    }
                    if (isAttachSkill)
                    {
                        continue;
                    }
                }
                //防具
                else if (itemElement.itemKind == (int)ItemElement.ITEM_KIND.KIND_CLOTHING)
                {
                    // Armour follows the same element_no and skill slot rules as weapons.
                    ItemInfoClothingResponsePacket clothingInfo = m_Manager.m_ArmorIndividualInfo[whichList[i].itemUniqueNo];

                    // シリアルがついていたら除外
                    if (clothingInfo.element_no > 0)
                    {
                        continue;
                    }

                    // スキルがついていたら除外
                    bool isAttachSkill = false;
                    for (int j = 0; j < clothingInfo.slot_item_no.Length; j++)
                    {
                        if (clothingInfo.slot_item_no[j] > 0)
                        {
                            isAttachSkill = true;
                            break;
                        }
                    }
                    if (isAttachSkill)
                    {
                        continue;
                    }
                }
            }

            // Stacks whose whole count is already queued are hidden; partly queued stacks stay,
            // showing the remainder.
            int sellCount = SellItem_GetCount(whichList[i].itemUniqueNo);
            if (sellCount == whichList[i].itemCount)
            {
                continue;
            }

            //ソートフィルタ適用
            if (m_Manager.IsUseNewFilterSort && _category == CATEGORY.SORT_FILTER)
            {
                //アイテム種別フィルター
                if (!filterSettings.isEnableItemKindFilter(itemElement))
                {
                    // Only the item-kind filter of the settings applies here; sorting happens
                    // after the loop.
                    continue;
                }
            }

            m_ItemList.Add(whichList[i]);
        }

        //リストの並べ替え
        if (m_Manager.IsUseNewFilterSort && _category == CATEGORY.SORT_FILTER)
        {
            // Wraps each Bag with its index and element for SortFilterUtil, then refills
            // m_ItemList in the sorted order from the attached metadata.
            List<SortFilterUtil.SortItemInfo> sortItemList = new List<SortFilterUtil.SortItemInfo>();
            foreach (var info in m_ItemList)
            {
                sortItemList.Add(new SortFilterUtil.SortItemInfo(info.index, info.itemElement, info));
            }
            SortFilterUtil.ExecItemSort(ref sortItemList, filterSettings.SortMode);
            m_ItemList.Clear();
            foreach (var info in sortItemList)
            {
                // metaData holds the boxed Bag; entries whose metadata is not a Bag are dropped.
                InventoryListResponsePacket.Bag? meta = info.metaData as InventoryListResponsePacket.Bag?;
                if (meta != null)
                {
                    m_ItemList.Add(meta.Value);
                }
            }
        }

        // Draws the requested page, clamped to the new page count.
        BagItemBar_ChangePage(_page);
    }

    /// <summary>
    /// Standard refresh after a queue change: rebuild in the current category and page, then
    /// rebuild focus.
    /// </summary>
    private void BagItemBar_Update()
    {
        ItemList_Create(m_SelectCategory, m_BarPageCtrl.NowPage);
        UpdateFocus();
    }

    //バーを更新してページをセットする
    private void BagItemBar_ChangePage(int _page)
    {
        // Negative pages go to the last page and pages past the last are clamped to it.
        m_BarPageCtrl.CalcMaxPage(m_ItemList.Count, PAGE_MAX_BAR);
        int maxPage = m_BarPageCtrl.MaxPage;
        if (_page < 0)
        {
            _page = maxPage;
        }
        if (_page > maxPage)
        {
            _page = maxPage;
        }

        m_BarPageCtrl.NowPage = _page;

        //無し
        if (m_ItemList.Count == 0)
        {
            // With nothing listed, the first bar shows the nothing-to-sell message and the rest
            // are hidden and cleared.
            m_BarList[0].gameObject.SetActive(true);
            m_BarList[0].Clear();
            m_BarList[0].SetNone(StringTable.GetStringTable(StringTable.TableData.SHNO_NONE_SELL_ITEM));
            for (int i = 1; i < PAGE_MAX_BAR; i++)
            {
                m_BarList[i].gameObject.SetActive(false);
                m_BarList[i].Clear();
            }
            return;
        }

        //情報列挙
        int start = (m_BarPageCtrl.NowPageAsIdx) * PAGE_MAX_BAR;
        int index = 0;
        // At the entry limit every shown bar is disabled with the limit text, so no more entries
        // can be picked.
        bool isMaxSell = m_SellItemInfoList.Count >= this.MaxSellItem;
        // Fills up to PAGE_MAX_BAR bars from start and hides those past the end: 23 items with
        // start 20 fill three bars and hide seven.
        for (int i = start; i < start + PAGE_MAX_BAR; i++)
        {
            ShopItemBar bar = m_BarList[index];
            bar.Clear();
            if (i >= m_ItemList.Count)
            {
                bar.gameObject.SetActive(false);
                index++;
                continue;
            }
            bar.gameObject.SetActive(true);

            // The shown count is the stack size minus the queued amount, so 10 held with 4 queued
            // shows 6.
            int sellCount = SellItem_GetCount(m_ItemList[i].itemUniqueNo);
            bar.GuildPointGet = m_Manager.IsGuildPointGet;
            bar.SetItemInfo(m_ItemList[i], m_ItemList[i].itemNo, m_ItemList[i].itemUniqueNo, m_ItemList[i].itemCount - sellCount,
                m_Manager.IsUsingGuildStyleMerchant, m_Manager.UseGuildStyleEffect1, m_ItemList[i].released_character_no, m_ItemList[i].uneven_reduce);
            SetItemBarEquipInfo(bar);
            bar.SwitchStatusDetail(this.m_ItemInfoStatusFlag);

            if (isMaxSell)
            {
                bar.DisableSelect(StringTable.GetStringTable(StringTable.TableData.SHNO_LIMITOVER));
            }
            else
            {
                bar.EnableSelect();
            }
            index++;
        }
    }

    /// <summary>
    /// 売却リストに対象のアイテムを加える
    /// </summary>
    private void SellItemList_Add(ShopItemBar _itemBar, int _sellCount)
    {
        // _sellCount is the new total for the stack, not an increment; zero or less leaves the
        // queue unchanged.
        if (_sellCount <= 0)
        {
            return;
        }

        RemoveNonItemBar();

        //売却品リストに加える
        for (int i = 0; i < m_SellItemInfoList.Count; i++)
        {
            if (m_SellItemInfoList[i].UniqueNo == _itemBar.m_UniqueNo)
            {
                // SellItemInfo is a struct, so the copy taken from the list is changed and written
                // back; changing the copy alone would leave the list as it was.
                SellItemInfo add = m_SellItemInfoList[i];
                add.count = _sellCount;
                m_SellItemInfoList[i] = add;

                //同じものがあれば情報を更新して終了
                for (int j = 0; j < sellItemBarList.list.Count; j++)
                {
                    // Only a bar currently showing this entry is refreshed; others pick up the
                    // count when UpdateViewBar rebinds them.
                    if (sellItemBarList.list[j].m_UniqueNo == _itemBar.m_UniqueNo)
                    {
                        sellItemBarList.list[j].SetItemInfo(sellItemBarList.list[j].m_ItemStack, sellItemBarList.list[j].m_ItemNo, sellItemBarList.list[j].m_UniqueNo,
                            _sellCount, m_Manager.IsUsingGuildStyleMerchant, m_Manager.UseGuildStyleEffect1, sellItemBarList.list[j].m_ReleaseCharaNo, sellItemBarList.list[j].m_Type);
                        break;
                    }
                }

                SellItemList_SellMoneyUpdate();
                return;
            }
        }

        //ない場合
        SellItemInfo sell = new SellItemInfo();
        // A new entry copies the bar's stack, numbers and type; the stack is later read for
        // prices.
        sell.bag = _itemBar.m_ItemStack;
        sell.itemNo = _itemBar.m_ItemNo;
        sell.UniqueNo = _itemBar.m_UniqueNo;
        sell.count = _sellCount;
        sell.releaseCharaNo = _itemBar.m_ReleaseCharaNo;
        sell.type = _itemBar.m_Type;

        m_SellItemInfoList.Add(sell);

        //下部バーの状況からバーに加減する
        if (sellItemBarList.listCount >= sellItemBarList.ViewMax)
        {
            // With visible bars already at ViewMax no new bar is built; UpdateViewBar below
            // rebinds the existing ones.
            sellItemBarList.AddBar();
        }
        else
        {
            // Below ViewMax a new bar is created, moved to the bottom and bound to the new entry
            // directly.
            ShopItemBar bar = sellItemBarList.CreateAddBar(ShopItemBarPrefabPath);
            sellItemBarList.RepositionBottom();
            bar.GuildPointGet = m_Manager.IsGuildPointGet;
            bar.SetItemInfo(_itemBar.m_ItemStack, _itemBar.m_ItemNo, _itemBar.m_UniqueNo, _sellCount,
                m_Manager.IsUsingGuildStyleMerchant, m_Manager.UseGuildStyleEffect1, _itemBar.m_ReleaseCharaNo, _itemBar.m_Type);
            SetItemBarEquipInfo(bar);
            bar.SwitchStatusDetail(this.m_ItemInfoStatusFlag);
        }

        //変動
        m_SellBarPanel.RepositionBottom();
        // The scroll position is fixed up and the bars rebound from the current top index so a
        // long list shows the right entries.
        UpdateSellItemScroll();
        UpdateViewBar(sellItemBarList.topIndex);

        SellItemList_SellMoneyUpdate();
    }

    /// <summary>
    /// Turns off the OK collider and greys the label and sprite when disabled.
    /// </summary>
    private void EnableOKButton(bool enable)
    {
        m_OKButtonCollision.enabled = enable;
        m_OKButtonLabel.color = m_OKButtonSprite.color = enable ? Color.white : Color.gray;
        m_OKButton.defaultColor = Color.white;
    }

    //売却情報バーの最小値バグる
    private void UpdateSellItemScroll()
    {
        // Keeps the scroll value across ScrollReset; a value out of range, or a bar size of 1 or
        // more, is replaced by 1 when the panel can scroll vertically and by 0 when it cannot.
        float value = sellItemBarList.ScrollBar.scrollValue;
        sellItemBarList.ScrollReset();

        //値が変わってしまう（表示がおかしくなることもある
        if (value >= 1f || value < 0 || sellItemBarList.ScrollBar.barSize >= 1)
        {
            //スクロールバーサイズが1以上の時(バーリストが選択バーの数以下の時)
            //shouldMoveVerticallyがFalseのはずだから一番下までが表示されているとする
            sellItemBarList.ScrollBar.scrollValue = sellItemBarList.draggablePanel.shouldMoveVertically ? 1f : 0f;
        }
        else
        {
            sellItemBarList.ScrollBar.scrollValue = value;
        }
        sellItemBarList.BarRoot.Reposition();
    }

    private void SellItemList_Clear()
    {
        // Empties the queue, restores the placeholder and recomputes the total, which also greys
        // OK; skipped while the bar list has no list.
        if (sellItemBarList.list == null)
        {
            return;
        }
        sellItemBarList.AllBarDestroy();
        m_SellItemInfoList.Clear();
        CreateNonItemBar();
        sellItemBarList.ScrollReset();
        SellItemList_SellMoneyUpdate();
    }

    //売却リストに値があったらその値、なければ0
    private int SellItem_GetCount(long _itemUniqueNo)
    {
        // Returns the count of the first entry with the unique number, or 0 when it is not queued;
        // entries are one per number.
        for (int i = 0; i < m_SellItemInfoList.Count; i++)
        {
            if (_itemUniqueNo == m_SellItemInfoList[i].UniqueNo)
            {
                return m_SellItemInfoList[i].count;
            }
        }
        return 0;
    }

    /// <summary>
    /// 売却リストから対象のアイテムを除く
    /// </summary>
    private void SellItemList_Remove(ShopItemBar _itemBar)
    {
        // Drops the first entry with the bar's unique number.
        for (int i = 0; i < m_SellItemInfoList.Count; i++)
        {
            if (_itemBar.m_UniqueNo == m_SellItemInfoList[i].UniqueNo)
            {
                m_SellItemInfoList.Remove(m_SellItemInfoList[i]);
                break;
            }
        }

        // While fewer entries than ViewMax remain, the clicked bar itself is destroyed and the
        // placeholder appears once none are left; otherwise the bars stay and only the scroll
        // space shrinks, with UpdateViewBar rebinding the data.
        if (m_SellItemInfoList.Count < sellItemBarList.ViewMax)
        {
            sellItemBarList.DestroyBar(_itemBar);
            if (sellItemBarList.listCount <= 0)
            {
                CreateNonItemBar();
            }
        }
        else
        {
            sellItemBarList.RemoveBarSpace();
        }

        UpdateViewBar(sellItemBarList.topIndex);
        UpdateSellItemScroll();
        SellItemList_SellMoneyUpdate();
        sellItemBarList.RepositionHoldScroll();
    }

    /// <summary>
    /// 装備情報(鑑定、スキル)の表示切替
    /// </summary>
    private void SwitchItemInfoDetail()
    {
        // XOR with true inverts the flag, toggling between item info and equipment detail.
        bool isDetail = true;
        SwitchItemInfoDetail(m_ItemInfoStatusFlag ^ isDetail);
    }

    private void SwitchItemInfoDetail(bool showStatusDetail)
    {
        // Applied to every left bar and every right bar so both sides share one display mode.
        m_ItemInfoStatusFlag = showStatusDetail;
        if (m_ItemInfoStatusFlag)
        {
            m_EquipInfoLabel.text = StringTable.GetStringTable(StringTable.TableData.SHNO_SELLSELECT_ITEMINFO); //アイテム情報に戻る
        }
        else
        {
            m_EquipInfoLabel.text = StringTable.GetStringTable(StringTable.TableData.SHNO_SELLSELECT_ITEMDETAIL); //装備情報を見る
        }

        //各バーに適応
        for (int i = 0; i < m_BarList.Count; i++)
        {
            m_BarList[i].SwitchStatusDetail(this.m_ItemInfoStatusFlag);
        }

        for (int i = 0; i < sellItemBarList.listCount; i++)
        {
            sellItemBarList.list[i].SwitchStatusDetail(this.m_ItemInfoStatusFlag);
        }
    }

    private void UpdateMyMoney()
    {
        // Shows held points or gold; the gold suffix carries a trailing space.
        string moneyKind = m_Manager.IsGuildPointGet ? "GP" : "G ";
        if (m_Manager.IsGuildPointGet)
        {
            m_MyMoneyLabel.text = CommonUtil.GetTextOfMoneyAmount(m_Manager.MyGP, false) + moneyKind;
        }
        else
        {
            m_MyMoneyLabel.text = CommonUtil.GetTextOfMoneyAmount(m_Manager.MyMoney, false) + moneyKind;
        }
    }

    private void SellItemList_SellMoneyUpdate()
    {
        // Recomputes the total from zero. Point mode multiplies each count by paymentValue in
        // long, so 3 of an item worth 500 add 1,500; money mode uses sellPrice, or ShopUtil's
        // style-adjusted price while the guild style merchant is on.
        m_SellMoney = 0;
        for (int i = 0; i < m_SellItemInfoList.Count; i++)
        {
            if (m_Manager.IsGuildPointGet == true)
            {
                // Reads bag.Value, so every queued entry must carry a stack.
                m_SellMoney += (long)m_SellItemInfoList[i].count * m_SellItemInfoList[i].bag.Value.itemElement.paymentValue; //伝承の書庫
            }
            else
            {
                int sellGold = 0;
                if (m_Manager.IsUsingGuildStyleMerchant)
                {
                    sellGold = ShopUtil.CalcUsingStyleSellPrice(m_Manager.UseGuildStyleEffect1, m_SellItemInfoList[i].bag.Value.itemElement.sellPrice, m_SellItemInfoList[i].count);
                }
                else
                {
                    sellGold = m_SellItemInfoList[i].count * m_SellItemInfoList[i].bag.Value.itemElement.sellPrice;
                }
                m_SellMoney += sellGold;
            }
        }
        // OK is usable only with at least one entry; the count text turns red at the entry limit.
        EnableOKButton(m_SellItemInfoList.Count > 0);
        m_SellItemCountLabel.text = (m_SellItemInfoList.Count >= MaxSellItem ? "[FF0000]" : "[FFFFFF]") + string.Format(StringTable.GetStringTable(StringTable.TableData.SHNO_SELLSELECT_SELLCOUNT), m_SellItemInfoList.Count, MaxSellItem);

        long sumValue = m_SellMoney + (m_Manager.IsGuildPointGet ? m_Manager.MyGP : m_Manager.MyMoney);

        // The total turns red when balance plus total exceeds a positive MaxMoneyValue; a cap of 0
        // or less never colours it.
        if (m_Manager.IsGuildPointGet)
            m_SellMoneyLabel.text = (sumValue > MaxMoneyValue & MaxMoneyValue > 0 ? "[FF0000]" : "[FFFFFF]") + CommonUtil.GetTextOfMoneyAmount(m_SellMoney, false) + "GP";
        else
            m_SellMoneyLabel.text = (sumValue > MaxMoneyValue & MaxMoneyValue > 0 ? "[FF0000]" : "[FFFFFF]") + CommonUtil.GetTextOfMoneyAmount(m_SellMoney, false) + "G ";
    }

    //搬出予定ポイントの最大値よりも次に選択した個数分を足したものが上回った時に
    private bool CheckTransaction(int itemCnt, int itemTransactionValue)
    {
        // Adds itemCnt times the unit value to the current total in long: 9,000 plus 2 at 600
        // gives 10,200, over a cap of 10,000, so it returns true and the caller refuses the
        // addition.
        long sumValue = 0;
        sumValue = m_SellMoney + (long)itemCnt * itemTransactionValue;

        return MaxTransactionValue < sumValue;
    }

    private IEnumerator CreateOverTransactionWindow()
    {
        // Warning text and unit follow the mode; the coroutine ends once the message window
        // closes.
        if (m_Manager.IsGuildPointGet)
        {
            yield return CreateOKFrameWindow(StringTable.GetStringTable(StringTable.TableData.SHNO_SHOP_WARNING_HEADER),
            StringTable.GetStringTable(StringTable.TableData.SHNO_SELLSELECT_POINT_LIMIT_GP_MESSAGE),
            StringTable.GetStringTable(StringTable.TableData.SHNO_SELLSELECT_POINT_LIMIT_GP) + string.Format("\n{0:#,0}GP", MaxTransactionValue));
        }
        else
        {
            yield return CreateOKFrameWindow(StringTable.GetStringTable(StringTable.TableData.SHNO_SHOP_WARNING_TEXT),
            StringTable.GetStringTable(StringTable.TableData.SHNO_SELLSELECT_POINT_LIMIT_MESSAGE),
            StringTable.GetStringTable(StringTable.TableData.SHNO_SELLSELECT_POINT_LIMIT_MONEY) + string.Format("\n{0:#,0}G", MaxTransactionValue));
        }
        yield break;
    }

    //-----------------------------------------------------------------
    // Focus
    //-----------------------------------------------------------------
    /** フォーカス設定 */
    private void SetFocus()
    {
        //シーン内の全UI対象
        m_MainFocusCom = UIFocusableComponent.CreateAndSetFocus(GetMainFocusObjList().ToArray(), UIFocusableComponent.OperationMode.GRID_VERTICAL, this.gameObject);

        //スクロールバーのフォーカス移動アクション
        sellItemBarList.SetFocusMoveAction(m_MainFocusCom);
    }

    /// <summary>
    /// Builds the focus list in a fixed order: storage toggle, pull-down, detail button, left bars,
    /// paging, right bars, OK and back.
    /// </summary>
    private List<GameObject> GetMainFocusObjList()
    {
        List<GameObject> objList = new List<GameObject>();

        //道具を見るボタン
        objList.Add(m_BagButton);

        //プルダウン
        objList.AddRange(m_PullDownButton.GetFocusObjList());

        //アイテム詳細を見るボタン
        objList.Add(m_EquipInfoButton);

        //もちもの
        for (int i = 0; i < m_BarList.Count; i++)
        {
            objList.Add(m_BarList[i].gameObject);
        }

        //ページ送り
        objList.AddRange(m_BarPageCtrl.GetFocusObjList());

        //売却リスト
        objList.AddRange(sellItemBarList.GetFocusList());

        //OKボタン
        objList.Add(m_OKButton.gameObject);

        //戻るボタン
        objList.Add(m_BackButton);

        return objList;
    }

    private void UpdateFocus()
    {
        // Keeps the current selection unless a bar index was remembered; the left index walks
        // upward to the nearest active bar, so a remembered bar 9 on a page shrunk to 7 bars moves
        // focus to bar 6.
        GameObject tmpFocus = m_MainFocusCom.selectedObject;
        m_MainFocusCom.SetParts(GetMainFocusObjList());

        //フォーカスを維持する場合指定なしで何もなし
        if (leftSelectBarIdx >= 0)
        {
            for (int i = leftSelectBarIdx; i >= 0; i--)
            {
                //追加していない場合
                if (m_BarList[i].gameObject.activeSelf)
                {
                    tmpFocus = m_BarList[i].gameObject;
                    break;
                }
            }
        }
        else if (rightSelectBarIdx >= 0)
        {
            // The right index is clamped to the last bar, and no bar is selected if that bar is
            // the placeholder.
            if (rightSelectBarIdx >= sellItemBarList.listCount)
            {
                rightSelectBarIdx = sellItemBarList.listCount - 1;
            }
            tmpFocus = sellItemBarList.GetBarObject(rightSelectBarIdx);
            //アイテムが削除されて何もない場合
            if (m_NonSellItemBar != null && tmpFocus == m_NonSellItemBar.gameObject)
            {
                tmpFocus = null;
            }
        }

        if (tmpFocus != null)
        {
            m_MainFocusCom.SelectObject(tmpFocus);
        }

        UpdateFocusLink();
    }

    private void UpdateFocusLink()
    {
        // Link data is reset and rebuilt on each call because the right bars change.
        m_MainFocusCom.ResetItemLinkElem();

        //鑑定表示ボタン
        sellItemBarList.SetFocusLink(m_MainFocusCom, m_EquipInfoButton, m_BackButton);
    }

    //*********************************************************************************
    public enum eSelect
    {
        /// <summary>
        /// Still open; Cancel is the only finished state this screen sets.
        /// </summary>
        Invalid,
        Cancel
    }

    public enum eExec
    {
        Main,
        InputCount,
        Confirm,
        SortFilter
    }

    private struct SellItemInfo
    {
        /// <summary>
        /// Nullable copy of the inventory stack whose item element supplies prices and points.
        /// </summary>
        public InventoryListResponsePacket.Bag? bag;
        public int itemNo;
        public long UniqueNo;
        public int count;
        /// <summary>
        /// ExeSell reports only whether this is non-zero.
        /// </summary>
        public int releaseCharaNo;
        public int type;
    }

    //ソートフィルタ用
    private enum CATEGORY
    {
        /// <summary>
        /// Values double as indices into m_CategoryConvert, whose last entry may be removed in
        /// Start; MAX is never added there.
        /// </summary>
        ALL = 0,
        USE,
        WEAPON,
        ARMOR,
        COLLECTION,
        AVATAR_WEAPON,
        AVATAR_ARMOR,
        UNIQUE,
        SORT_FILTER,
        MAX,
    }

    private class CategoryConvert
    {
        public CATEGORY category;
        public ItemElementBase.NewItemKind itemElemKind;
        public string cateName;

        /// <summary>
        /// The name starts empty and Start fills it from the text tables.
        /// </summary>
        public CategoryConvert(CATEGORY _category, ItemElementBase.NewItemKind _itemElemKind)
        {
            category = _category;
            itemElemKind = _itemElemKind;
            cateName = string.Empty;
        }
    }

}
