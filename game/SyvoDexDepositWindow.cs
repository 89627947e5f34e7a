/*
 * Shows a paged, sortable list of the player's items so one can be picked and sent to the market
 * deposit. Awake builds a fixed pool of ten bars, and Start builds the category and sort
 * pulldowns, loads the list through Init and then builds the keyboard/controller focus links. Each
 * change of category, sort, filter or inventory rebuilds m_SelectList, clears the current
 * selection and calls UpdateBar, which maps the current page onto the pooled bars and re-selects a
 * bar. Button taps go through OnChildClick into the OnClickTask coroutine, and isTaskRun,
 * m_isUpdateInfo and manager.IsWait keep taps from overlapping. Close saves the sort choice,
 * reports the result and destroys the window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class SyvoDexDepositWindow : UiPanelControl
{
    /// <summary>
    /// Shared market UI manager, set by Create; it supplies the item lists and runs the deposit
    /// request.
    /// </summary>
    private SyvoDexUIManager manager;
    /// <summary>
    /// Size of the bar pool and also the page size, so a list of 23 items spans 3 pages: 10, 10 and
    /// 3 bars.
    /// </summary>
    private readonly int MAX_BAR_COUNT = 10;
    /// <summary>
    /// If fewer items than this are left from the top of the current page, bar dragging is switched
    /// off, because a short list has nothing to scroll.
    /// </summary>
    private readonly int DRAGGABLE_BAR_COUNT = 4;

    [SerializeField] private UILabel m_LeftTitleLabel;
    [SerializeField] private UILabel m_CategoryButtonLabel;
    [SerializeField] private UILabel m_CloseButtonLabel;
    [SerializeField] private UILabel m_InventoryChageTextLabel;
    [SerializeField] private UILabel m_InventoryChageButtonLabel;
    [SerializeField] private UILabel m_CategoryTextLabel;
    [SerializeField] private GameObject m_CategoryButtonObj;
    [SerializeField] private UISprite m_CategoryButtonBack;
    [SerializeField] private UILabel m_SortButtonLabel;
    [SerializeField] private UILabel m_SortTextLabel;
    [SerializeField] private GameObject m_SortButtonObj;

    [SerializeField] private UILabel m_TitleLabel;
    [SerializeField] private UILabel m_SendButtonLabel;

    [SerializeField] private GameObject m_SendButtonObj;
    [SerializeField] private GameObject m_CloseButtonObj;

    [SerializeField] private BarPageControl m_BarPageCtrl;
    [SerializeField] private ItemDescPanel m_ItemDescPanel;
    [SerializeField] private ScrollBarPanel_lambda m_ScrollBarPanel;

    [SerializeField] private Camera m_BarScrollCamera;
    [SerializeField] private UICamera m_BarScrollUICamera;

    /// <summary>
    /// The sorted and filtered items behind the bars. UpdateBar indexes it by page, so it must be
    /// reassigned before every UpdateBar call.
    /// </summary>
    List<InventoryListResponsePacket.Bag> m_SelectList;
    [SerializeField] private UIViewport m_DraggableCamera;
    readonly string CREATE_BAR_PREFAB_NAME = "ui/GuildWindow/GuildItemBar";
    /// <summary>
    /// The pool of MAX_BAR_COUNT bars made once in CreateBar and reused for every page. Focus
    /// linking looks up entries by position, so the pool is never resized.
    /// </summary>
    List<ItemInfoBar> m_BarList;
    GameObject m_BarPrefab;

    private readonly int NON_TRADE_BAN_LEVEL = 4;

    //カテゴリー項目
    private string[] m_CategoryNames =
    {
        StringTable.GetStringTable(StringTable.TableData.CATEGORY_ALL),
        StringTable.GetStringTable(StringTable.TableData.CATEGORY_WEAPON),
        StringTable.GetStringTable(StringTable.TableData.CATEGORY_SHIELD),
        StringTable.GetStringTable(StringTable.TableData.CATEGORY_ARMOR),
        StringTable.GetStringTable(StringTable.TableData.CATEGORY_ITEM),
        StringTable.GetStringTable(StringTable.TableData.CATEGORY_MATERIAL),
        StringTable.GetStringTable(StringTable.TableData.CATEGORY_OTHER),
        StringTable.GetStringTable(StringTable.TableData.CATEGORY_SORT_FILTER),
    };
    /// <summary>
    /// Holds the category pulldown bars. Each bar's position in m_CategoryNames is cast straight to
    /// SyvoDexUIManager.ItemKind, so that array must stay in the enum's order, with the
    /// sort/filter entry last.
    /// </summary>
    [SerializeField] private UIGrid m_CategoryGrid;
    [SerializeField] private TweenScale m_TweenScale;
    /// <summary>
    /// Sized to the whole UI root in Awake so it catches every tap while the category pulldown is
    /// open. Its enabled flag doubles as the "category pulldown is open" state.
    /// </summary>
    [SerializeField] private BoxCollider m_CategoryFullCollider;

    private CategoryBar[] m_CategoryBarArray;

    //ソート項目
    private string[] m_SortNames =
    {
        StringTable.GetStringTable(StringTable.TableData.SORT_MODE_NAME),
        StringTable.GetStringTable(StringTable.TableData.SORT_MODE_LEVEL),
        StringTable.GetStringTable(StringTable.TableData.SORT_MODE_WEIGHT),
    };
    [SerializeField] private UIGrid m_SortGrid;
    [SerializeField] private TweenScale m_SortTweenScale;
    [SerializeField] private BoxCollider m_SortFullCollider;
    private CategoryBar[] m_SortBarArray;

    /// <summary>
    /// The PlayerPrefs key for the chosen sort kind. Close writes it and Start reads it back, and
    /// the stored int is used as an index into m_SortNames, so it must stay within 0 to 2.
    /// </summary>
    private const string SORT_SETTING_KEY = "ItemBagSortSetting";
    /// <summary>
    /// NGUI calls these by name through CategoryBar.callWhenSelected, so renaming SelectSortBar or
    /// CategoryRefine without changing these strings would break the pulldowns.
    /// </summary>
    private const string SORT_BAR_EVENT_METHOD_NAME = "SelectSortBar";
    private const string EVENT_METHOD_NAME = "CategoryRefine";

    // フォーカス用コントローラ
    private List<GameObject> focusList;
    private List<GameObject> item_detail_list;
    private GameObject[] a_page_ctrl;
    /// <summary>
    /// Start and end (exclusive) of the item bars inside focusList, set by GetFocusObjList. With
    /// two header buttons first, the bars occupy indices 2 to 11.
    /// </summary>
    private int bar_list_count_start = -1;
    private int bar_list_count_end = -1;
    private UIFocusableComponent m_FocusCom;
    private UIFocusableComponent m_PullDownFocusCom;
    private UIFocusableComponent m_DetailFocusCom;
    private UIFocusableComponent m_SortPullDownForcusCom;

    /// <summary>
    /// Absolute index of the selected item across pages, e.g. page 3, bar 4 gives 24. UpdateBar
    /// uses it to put the cursor back after the list is reloaded.
    /// </summary>
    int m_SelectBagPegeNum;
    ItemInfoBar m_SelectBar;
    /// <summary>
    /// The selected bag entry, or null when nothing is selected. The send button does nothing while
    /// it is null.
    /// </summary>
    InventoryListResponsePacket.Bag? m_SelectBag;
    SyvoDexUIManager.ItemKind m_NowDispKind;
    bool m_dispInventoryIsBag = true;
    SortFilterUtil.SortKind m_NowSortKind;
    /// <summary>
    /// Window result callback, invoked once in Close just before the object is destroyed.
    /// </summary>
    System.Action<GameConstants.WindowResult> m_Result;

    private bool m_useNewFilterSort = false;
    private ItemSortFilterWindow.SortFilterSettings m_sortFilterSettings;
    /// <summary>
    /// True while Init reloads data. Bar clicks are ignored during that time so a half-rebuilt list
    /// can't be selected.
    /// </summary>
    private bool m_isUpdateInfo = false;
    /// <summary>
    /// True from a button tap until its OnClickTask finishes. Clicks and bar selection are blocked
    /// in that window.
    /// </summary>
    private bool isTaskRun = false;

    /// <summary>
    /// ファクトリ関数
    /// </summary>
    /// <param name="res">ウィンドウ結果が代入されたコールバック</param>
    /// <returns>このウィンドウのインスタンス</returns>
    public static SyvoDexDepositWindow Create(System.Action<GameConstants.WindowResult> res)
    {
        // Instantiates the window prefab under the 2D UI root. Awake runs during this
        // instantiation, before manager and m_Result are assigned here, so Awake must not use
        // them.
        SyvoDexDepositWindow _component = CommonApiBase.CreateUi("UI Root (2D)", "ui/SyvoDex/SyvoDexDepositWindow").GetComponent<SyvoDexDepositWindow>();
        _component.manager = SyvoDexUIManager.inst;
        _component.m_Result = res;
        // Registers the object with the shared UI cleanup list, so it is removed together with
        // other managed UI.
        CommonApiBase.AddDeleteUIObject(_component.gameObject);
        return _component;
    }

    /// <summary>
    /// [Unityイベント]生成時の初期化処理
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_WAREHOUSE_DEPOSIT);
        m_SendButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.DESC_ITEM_SET);

        m_BarList = new List<ItemInfoBar>();
        // The bar prefab is loaded once here and then copied MAX_BAR_COUNT times in CreateBar.
        m_BarPrefab = Resources.Load(CREATE_BAR_PREFAB_NAME) as GameObject;

        //カテゴリー作成
        m_CategoryBarArray = new CategoryBar[m_CategoryNames.Length];
        // Both full-screen colliders are sized to the UI root so that, once open, a tap anywhere
        // outside the pulldown hits the collider and closes it.
        m_CategoryFullCollider.size = new Vector3(GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight, 0);

        //ソート作成
        m_SortBarArray = new CategoryBar[m_SortNames.Length];
        m_SortFullCollider.size = new Vector3(GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight, 0);

        m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.DEPOSIT_VIEW_DEPOSIT_LABEL);
        m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CLOSE);
        m_CategoryTextLabel.text = StringTable.GetStringTable(StringTable.TableData.CATEGORY);
        m_CategoryButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CATEGORY_ALL);
        m_InventoryChageTextLabel.text = StringTable.GetStringTable(StringTable.TableData.SET_TARGET);
        m_InventoryChageButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.DEPOSIT);
        m_SortTextLabel.text = StringTable.GetStringTable(StringTable.TableData.ITEM_SORT);
        m_ItemDescPanel.SetDescText(StringTable.GetStringTable(StringTable.TableData.DESC_ITEM_NOT_SELECTED));

        GameObject _ui = GameObject.Find("UI Root (2D)");
        if (_ui != null)
        {
            Transform _cameraTr = _ui.transform.Find("Camera");
            if (_cameraTr != null)
            {
                Camera _camera = _cameraTr.gameObject.GetComponent<Camera>();
                m_DraggableCamera.sourceCamera = _camera;
                // Matches the drag viewport to the main UI camera. The orthographic size is
                // divided by the viewport rect's height, so a camera drawing into a partial rect
                // still gives the full logical size.
                m_DraggableCamera.fullSize = _camera.orthographicSize / _camera.rect.height;
            }
        }

        // The bars must exist before Start's Init calls UpdateBar, which indexes m_BarList
        // directly.
        CreateBar();

        // When the page changes, the old highlight and selection are cleared before redrawing.
        // UpdateBar then selects the first bar on the new page, because scrollHold is left false.
        m_BarPageCtrl.UpdateFunc = (page) =>
        {
            if (m_SelectBar != null)
            {
                m_SelectBar.ChangeColor(false);
            }
            m_SelectBar = null;
            m_SelectBag = null;

            UpdateBar();
        };

        m_ScrollBarPanel.BarClickFunc = (bar) =>
        {
            if (m_isUpdateInfo) { return; }
            ClickBar(bar);
        };

        // The newer sort/filter flow is decided once here. The same flag later decides whether the
        // last category entry (the sort/filter screen) is created.
        m_useNewFilterSort = SortFilterUtil.IsEnableUseNewFilterSort(GameConstants.USE_NEW_SORT_FILTER_BAG);
        if (m_useNewFilterSort)
        {
            m_sortFilterSettings = SortFilterUtil.LoadItemSortFilterSettings(
                SortFilterUtil.ItemSortFilterUI.Bag
            );
        }
    }

    /// <summary>
    /// Unity runs this as a coroutine. The pulldowns are built and collapsed first, then Init loads
    /// the data, and only after that is focus set up. update_button_link therefore does nothing
    /// during Init's UpdateBar and is called from SetFocus instead.
    /// </summary>
    private IEnumerator Start()
    {
        int sortSetting = PlayerPrefs.GetInt(SORT_SETTING_KEY, 0);
        m_NowSortKind = (SortFilterUtil.SortKind)sortSetting;
        // The saved int is used both as the sort kind and as the label index, so SortKind values
        // must line up with m_SortNames.
        m_SortButtonLabel.text = m_SortNames[sortSetting];

        CategoryBarCreate();
        // Both pulldown tweens start disabled, reset to their closed scale, with their catch
        // colliders off. CategoryOpen and SortOpen later use the collider state to decide whether
        // to open or close.
        m_TweenScale.enabled = false;
        m_TweenScale.Reset(false);
        m_CategoryFullCollider.enabled = false;
        CreateSortBar();
        m_SortTweenScale.enabled = false;
        m_SortTweenScale.Reset(false);
        m_SortFullCollider.enabled = false;
        m_CategoryButtonBack.transform.parent.gameObject.GetComponent<UIButton>().UpdateColor(true, true);
        yield return Init();

        SetFocus();
        if (null != m_DetailFocusCom)
        {
            m_DetailFocusCom.enabled = false;
        }
        m_TweenScale.gameObject.SetActive(false);

        // A nonzero trade-ban value hides the send button for the whole life of the window.
        if (0 != NetManager.inst.banTradeLostHour)
        {
            m_SendButtonObj.SetActive(false);
        }
    }

    /// <summary>
    /// Refreshes the player status from the server, then rebuilds m_SelectList: through the filter
    /// settings when the sort/filter category is active, otherwise by category and sort kind. It
    /// then clamps the page and redraws while keeping the scroll position. The category button and
    /// bar clicks are blocked until it finishes.
    /// </summary>
    public IEnumerator Init()
    {
        // Disabling this collider makes OnChildClick ignore the category button while data is
        // loading.
        m_CategoryButtonObj.GetComponent<Collider>().enabled = false;
        if (null != m_DetailFocusCom)
        {
            m_DetailFocusCom.enabled = false;
        }

        CommonUtilBase.CreateConnectDialog();
        m_isUpdateInfo = true;
        yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>((status) =>
        {
            PlayerController.inst.playerStatus.UpdateStatus(status);
        }, new ChrStatRequestPacket());

        ReloadList();

        // scrollHold is true so UpdateBar puts the cursor back near m_SelectBagPegeNum instead of
        // on the first bar.
        UpdateBar(true);

        m_CategoryButtonObj.GetComponent<Collider>().enabled = true;
        m_isUpdateInfo = false;
        CommonUtilBase.DeleteConnectDialog();
    }
    /// <summary>
    /// Rebuilds m_SelectList through the filter settings when the sort/filter category is active,
    /// otherwise by category and sort kind, clamps the page and clears the selection.
    /// </summary>
    private void ReloadList()
    {
        if (m_useNewFilterSort && m_NowDispKind == SyvoDexUIManager.ItemKind.SORT_FILTER)
        {
            CreateFilterList();
            m_CategoryButtonLabel.text = SortFilterUtil.GetCategoryLabelText(
                m_sortFilterSettings
            );
        }
        else
        {
            // 一覧を取得
            m_SelectList = manager.GetItemBagInfos(m_NowDispKind);
            // ソート
            SortFilterUtil.ExecSortItem(
                ref m_SelectList, m_NowSortKind
            );
        }

        // The list may have shrunk since the last load. For example, if page 3 was showing and 15
        // items remain, the max page is 2, so the current page drops back to 2.
        m_BarPageCtrl.CalcMaxPage(m_SelectList.Count, MAX_BAR_COUNT);
        if (m_BarPageCtrl.NowPage > m_BarPageCtrl.MaxPage)
        {
            m_BarPageCtrl.NowPage = m_BarPageCtrl.MaxPage;
        }
        if (m_SelectBar != null)
        {
            m_SelectBar.ChangeColor(false);
        }
        m_SelectBar = null;
        m_SelectBag = null;
    }
    private void CreateBar()
    {
        for (int i = 0; i < MAX_BAR_COUNT; i++)
        {
            // Each bar gets a UIDragPanelContents component so dragging on a bar scrolls the
            // shared panel. UpdateBar switches that component on or off per page.
            ItemInfoBar o = CommonApiBase.CreatePreUI(m_BarPrefab, m_ScrollBarPanel.BarRoot.transform).GetComponent<ItemInfoBar>();
            o.gameObject.name = "ItemBar";
            UIDragPanelContents panelContent = o.gameObject.AddComponent<UIDragPanelContents>();
            panelContent.draggablePanel = m_ScrollBarPanel.draggablePanel;
            m_ScrollBarPanel.AddBar(o.gameObject);
            o.gameObject.SetActive(false);
            m_BarList.Add(o);
        }
        // Repositions the grid once so the pooled bars are laid out before any of them is shown.
        m_ScrollBarPanel.BarRoot.Reposition();
    }

    /// <summary>
    /// Fills the pooled bars for the current page. Worked example with 23 items on page 3: the top
    /// index is 20, only 3 items remain, so dragging is off, bars 0 to 2 show items 20 to 22 and
    /// bars 3 to 9 are hidden. An empty list instead shows bar 0 in off mode as a placeholder.
    /// Afterwards it re-selects a bar and resets the scroll.
    /// </summary>
    private void UpdateBar(bool scrollHold = false)
    {
        // 表示する一番上のバーの引数
        int _barTopNum = (m_BarPageCtrl.NowPage - 1) * MAX_BAR_COUNT;

        // ドラッグ可能な最小列数以上かどうか
        bool _enableDraggableBool = (m_SelectList.Count - _barTopNum) >= DRAGGABLE_BAR_COUNT;

        // Recomputed here because callers may have changed m_SelectList after their own
        // CalcMaxPage, for example after a deposit removes an item.
        m_BarPageCtrl.CalcMaxPage(m_SelectList.Count, MAX_BAR_COUNT);

        for (int i = 0; i < MAX_BAR_COUNT; ++i)
        {
            int n = _barTopNum + i;

            //ドラッグのオン・オフ
            m_BarList[i].gameObject.GetComponent<UIDragPanelContents>().enabled = _enableDraggableBool;

            if (n < m_SelectList.Count)
            {
                //有効バー
                m_BarList[i].gameObject.SetActive(true);
                ItemElement _item = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_SelectList[n].itemNo);
                // An item with no master data shows this bar in off mode, so it can't be selected.
                if (_item == null) { m_BarList[i].SetOffMode(); continue; }
                m_BarList[i].SetBag(m_SelectList[n]);
                
                //アイテム名表示
                m_BarList[i].SetLabel(_item.JpNameWithColor, string.Empty);
                
                //ここから装備マーク設定
                if ((_item.itemKind == ItemKind.EQUIPED_WEAPON) || (_item.itemKind == ItemKind.EQUIPED_ARMOR))
                {
                    //装備品
                    bool _SC;
                    // Only items flagged as shortcut-capable are checked against the character's
                    // shortcut set. The "S" mark is shown for items that are on a shortcut.
                    if (_item.isShortCut > 0)
                    {
                        _SC = ShortCutManager.m_inst.myCharaShortcut.IsShortCut(m_SelectList[n].itemUniqueNo);
                    }
                    else
                    {
                        _SC = false;
                    }
                    // Equipment bars are always drawn as not equipped here, and only the shortcut
                    // mark is set.
                    m_BarList[i].IsEquip = false;
                    m_BarList[i].BuffEffectLayer = AvabelLayerMask.inst.UI_EFFECT;
                    m_BarList[i].SetEquipMark(_SC, "S", new Color32(0, 200, 255, 255), new Color32(0, 0, 255, 255));
                }
                else if ((_item.itemKind == ItemKind.ITEM) && (_item.isShortCut > 0))
                {
                    //ノンスタック時
                    bool _SC = ShortCutManager.m_inst.myCharaShortcut.IsShortCut(m_SelectList[n].itemUniqueNo);
                    m_BarList[i].SetEquipMark(_SC, "S", new Color32(0, 200, 255, 255), new Color32(0, 0, 255, 255));
                }
                else
                {
                    m_BarList[i].SetEquipMark(false, string.Empty, Color.white, Color.white);
                }
            }
            else if (n == 0)
            {
                // Only reached when the list is empty, since n is 0 only for bar 0 on page 1. Off
                // mode makes ClickBar ignore this bar.
                m_BarList[i].gameObject.SetActive(true);
                m_BarList[i].SetOffMode();
            }
            else
            {
                //無効バー
                m_BarList[i].gameObject.SetActive(false);
            }
        }

        // Focus links depend on which bars are active, so they are rebuilt after every redraw.
        update_button_link();

        // By default the first bar is selected and the scroll sits near the top. A value of 0.001
        // is used here instead of 0.
        int scrollTo = 0;
        float fill = 0.001f;
        if (scrollHold && m_SelectList.Count > 0)
        {
            if (_enableDraggableBool == true)
            {
                // Keeps the current scroll position only when the page is long enough to drag.
                fill = m_ScrollBarPanel.ScrollBar.scrollValue;
            }

            // Example: with a remembered index of 17, bar 7 of the page is selected.
            scrollTo = m_SelectBagPegeNum % MAX_BAR_COUNT;
            // The remembered item is now past the end of the list, for example after the selected
            // item was deposited.
            if (m_SelectList.Count - 1 < m_SelectBagPegeNum)
            {
                if (scrollTo == 0)
                {
                    fill = 1.0f;
                }

                // Example: index 17 was selected and 15 items remain on page 2. latest = clamp(15
                // - 10, 0, 10) = 5, so bar 4, the last visible one, gets the cursor. The fill goes
                // to 1.0 only when the old index was the first bar of a page.
                int latest = (Mathf.Clamp(m_SelectList.Count - _barTopNum, 0, MAX_BAR_COUNT));

                //最下段にカーソルを当てるためー１している
                scrollTo = latest - 1;
            }
        }
        // Selecting through ClickBar also updates m_SelectBag and m_SelectBagPegeNum. If the
        // chosen bar is in off mode, nothing is selected.
        ClickBar(m_BarList[scrollTo].gameObject);
        m_ScrollBarPanel.ScrollReset();
        m_ScrollBarPanel.ScrollBar.scrollValue = fill;
    }

    /// <summary>
    /// Switches the shown category. It resets to page 1, reloads and re-sorts the list, and clears
    /// the selection before redrawing.
    /// </summary>
    private void ChangeCategory(SyvoDexUIManager.ItemKind kind)
    {
        m_NowDispKind = kind;
        m_BarPageCtrl.CalcMaxPage(manager.GetItemBagInfosCount(m_NowDispKind), MAX_BAR_COUNT);
        m_BarPageCtrl.NowPage = 1;

        //取り出すリスト
        m_SelectList = manager.GetItemBagInfos(m_NowDispKind);
        SortFilterUtil.ExecSortItem(
            ref m_SelectList, m_NowSortKind
        );

        if (m_SelectBar != null)
        {
            m_SelectBar.ChangeColor(false);
        }
        m_SelectBar = null;
        m_SelectBag = null;

        UpdateBar();
    }

    private void ChangeSort(SortFilterUtil.SortKind kind)
    {
        // Picking the sort that is already active does nothing, so the page and selection stay as
        // they are.
        if (m_NowSortKind == kind) return;

        m_NowSortKind = kind;
        // Sorting doesn't change the item count, so the page count can be computed before the
        // sort.
        m_BarPageCtrl.CalcMaxPage(m_SelectList.Count, MAX_BAR_COUNT);
        m_BarPageCtrl.NowPage = 1;
        SortFilterUtil.ExecSortItem(
            ref m_SelectList, m_NowSortKind
        );

        if (m_SelectBar != null)
        {
            m_SelectBar.ChangeColor(false);
        }
        m_SelectBar = null;
        m_SelectBag = null;

        UpdateBar();
    }

    /// <summary>
    /// Selects a bar: moves the highlight and records both the bag and its absolute list index. It
    /// is refused while the manager is busy, while a button task runs, for off-mode bars and for
    /// items with no master data.
    /// </summary>
    private void ClickBar(GameObject barObject)
    {
        //待機中は動作しない
        if (manager.IsWait || isTaskRun) { return; }

        ItemInfoBar selectObj = barObject.GetComponent<ItemInfoBar>();

        if (selectObj == null || selectObj.IsOffMode == true) { return; }
        //アイテムマスターにデータがない時
        ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(selectObj.Bag.itemNo);
        if (item == null) { return; }

        // The manager's busy flag is raised and lowered within this same synchronous call, so it
        // only guards against re-entry during the call itself.
        manager.IsWait = true;

        if (m_SelectBar != null)
        {
            m_SelectBar.ChangeColor(false);
        }

        selectObj.ChangeColor(true);

        m_SelectBag = selectObj.Bag;

        m_SelectBar = selectObj;

        for (int i = 0; i < MAX_BAR_COUNT; i++)
        {
            if (m_BarList[i] == selectObj)
            {
                // Converts the bar's position into an absolute index, e.g. page 2, bar 3 gives 13.
                m_SelectBagPegeNum = (m_BarPageCtrl.NowPage - 1) * MAX_BAR_COUNT + i;
                break;
            }
        }

        manager.IsWait = false;
    }

    /// <summary>
    /// Toggles between the two inventories. The flag flips first because DepositInit is given the
    /// new target. The current category is then reapplied, and the button label shows the other
    /// action.
    /// </summary>
    public IEnumerator ChangeInventory()
    {
        m_dispInventoryIsBag = !m_dispInventoryIsBag;

        yield return manager.DepositInit(m_dispInventoryIsBag);

        if (m_useNewFilterSort && m_NowDispKind == SyvoDexUIManager.ItemKind.SORT_FILTER)
        {
            ChangeSortFilter(m_sortFilterSettings);
        }
        else
        {
            ChangeCategory(m_NowDispKind);
        }

        if (m_dispInventoryIsBag)
        {
            m_InventoryChageButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.DEPOSIT);
        }
        else
        {
            m_InventoryChageButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_WAREHOUSE_WITHDRAW);
        }
    }

    /// <summary>
    /// Builds the category pulldown from the prefab. Without the newer filter flow, count drops by
    /// one so the last entry, the sort/filter screen, is never created.
    /// </summary>
    public void CategoryBarCreate()
    {
        List<GameObject> item = new List<GameObject>();
        GameObject _prefab = Resources.Load("ui/ItemBag/PullDownBar") as GameObject;
        int count = m_CategoryBarArray.Length;
        if (!m_useNewFilterSort)
        {
            count--;
        }
        for (int idx = 0; idx < count; ++idx)
        {
            m_CategoryBarArray[idx] = CommonApiBase.CreatePreUI(_prefab, m_CategoryGrid.transform).GetComponent<CategoryBar>();
            // The bar's index is used later as an ItemKind value in CategoryRefine.
            m_CategoryBarArray[idx].CategoryNo = idx;
            m_CategoryBarArray[idx].CategoryName = m_CategoryNames[idx];
            m_CategoryBarArray[idx].transform.parent = m_CategoryGrid.transform;
            m_CategoryBarArray[idx].transform.localPosition = Vector3.zero;
            m_CategoryBarArray[idx].transform.localScale = Vector3.one;
            // Selecting a bar calls CategoryRefine on this object by name.
            m_CategoryBarArray[idx].eventReceiver = this.gameObject;
            m_CategoryBarArray[idx].callWhenSelected = EVENT_METHOD_NAME;
            item.Add(m_CategoryBarArray[idx].gameObject);
        }
        // Gives the pulldown its own vertical focus group. CategoryOpen requests focus for it when
        // the pulldown opens.
        m_PullDownFocusCom = UIFocusableComponent.CreateAndSetFocus(item.ToArray(), UIFocusableComponent.OperationMode.VERTICALITY, this.gameObject);

        m_CategoryGrid.Reposition();
    }


    // カテゴリーのバー用
    private void CategoryRefine(CategoryBar bar)
    {
        m_CategoryButtonLabel.text = bar.CategoryName;
        // The pulldown is open when a bar is chosen, so this call toggles it closed before the
        // list changes.
        CategoryOpen();

        if (m_useNewFilterSort)
        {
            // The sort/filter entry opens the filter screen instead of changing the category. The
            // list only changes once that screen returns through ChangeSortFilter.
            if (bar.CategoryNo == (int)SyvoDexUIManager.ItemKind.SORT_FILTER)
            {
                m_NowDispKind = SyvoDexUIManager.ItemKind.SORT_FILTER;
                SortFilterClick();
            }
            else
            {
                ChangeCategory((SyvoDexUIManager.ItemKind)bar.CategoryNo);
            }
        }
        else
        {
            ChangeCategory((SyvoDexUIManager.ItemKind)bar.CategoryNo);
        }
    }

    // 手持ちに変える用
    private void InventoryChenge(CategoryBar bar)
    {
        manager.DepositInit(true);
        ChangeCategory(m_NowDispKind);
    }

    /// <summary>
    /// Builds the sort pulldown the same way as the category one. Each bar's index becomes the
    /// SortKind, and a selection calls SelectSortBar by name.
    /// </summary>
    public void CreateSortBar()
    {
        List<GameObject> item = new List<GameObject>();
        GameObject _prefab = Resources.Load("ui/ItemBag/PullDownBar") as GameObject;
        for (int idx = 0, cnt = m_SortBarArray.Length; idx < cnt; ++idx)
        {
            m_SortBarArray[idx] = CommonApiBase.CreatePreUI(_prefab, m_SortGrid.transform).GetComponent<CategoryBar>();
            m_SortBarArray[idx].CategoryNo = idx;
            m_SortBarArray[idx].CategoryName = m_SortNames[idx];
            m_SortBarArray[idx].transform.parent = m_SortGrid.transform;
            m_SortBarArray[idx].transform.localPosition = Vector3.zero;
            m_SortBarArray[idx].transform.localScale = Vector3.one;
            m_SortBarArray[idx].eventReceiver = this.gameObject;
            m_SortBarArray[idx].callWhenSelected = SORT_BAR_EVENT_METHOD_NAME;
            item.Add(m_SortBarArray[idx].gameObject);
        }
        m_SortPullDownForcusCom = UIFocusableComponent.CreateAndSetFocus(item.ToArray(), UIFocusableComponent.OperationMode.VERTICALITY, this.gameObject);

        m_SortGrid.Reposition();
    }
    private void SelectSortBar(CategoryBar bar)
    {
        m_SortButtonLabel.text = bar.CategoryName;
        SortOpen();

        ChangeSort((SortFilterUtil.SortKind)bar.CategoryNo);
    }

    public void SortFilterClick()
    {
        // The window is hidden while the filter screen is open. Deactivating it also triggers
        // OnDisable.
        this.gameObject.SetActive(false);
        ItemSortFilterWindow.CreateNameSearch((ret) =>
        {
            // The window is shown again before the returned settings are applied, and the list is
            // rebuilt through ChangeSortFilter.
            this.gameObject.SetActive(true);
            ChangeSortFilter(ret);
        },
            m_sortFilterSettings, SortFilterUtil.ItemSortFilterUI.Bag);
    }

    /// <summary>
    /// Stores the returned filter settings, puts their summary on the category label, and rebuilds
    /// the list from them. It then resets to page 1 and clears the selection before redrawing.
    /// </summary>
    private void ChangeSortFilter(ItemSortFilterWindow.SortFilterSettings settings)
    {
        m_sortFilterSettings = settings;

        m_CategoryButtonLabel.text = SortFilterUtil.GetCategoryLabelText(
            m_sortFilterSettings
        );

        CreateFilterList();

        m_BarPageCtrl.CalcMaxPage(m_SelectList.Count, MAX_BAR_COUNT);
        m_BarPageCtrl.NowPage = 1;

        if (m_SelectBar != null)
        {
            m_SelectBar.ChangeColor(false);
        }
        m_SelectBar = null;
        m_SelectBag = null;

        UpdateBar();
    }

    /// <summary>
    /// Toggles the category pulldown, using the enabled state of its full-screen collider as the
    /// open flag. Opening moves focus into the pulldown, lowers the list camera's depth and narrows
    /// its event mask to 1, so taps no longer reach the bars behind it.
    /// </summary>
    public void CategoryOpen()
    {
        m_TweenScale.gameObject.SetActive(true);
        m_TweenScale.Toggle();

        if (!m_CategoryFullCollider.enabled)
        {
            m_PullDownFocusCom.gameObject.SetActive(true);
            UIFocusManager.RequestFocus(m_PullDownFocusCom);
            m_CategoryFullCollider.enabled = true;

            m_BarScrollCamera.depth = 0;

            m_BarScrollUICamera.eventReceiverMask = 1;
        }
        else
        {
            m_PullDownFocusCom.gameObject.SetActive(false);
            m_CategoryFullCollider.enabled = false;

            // The list camera and the sort pulldown share these settings, so they are restored
            // only when the sort pulldown is closed as well.
            if (!m_SortFullCollider.enabled)
            {
                m_BarScrollCamera.depth = 5;
                m_BarScrollUICamera.eventReceiverMask = (1 << AvabelLayerMask.inst.UI);
            }
        }
    }

    /// <summary>
    /// Mirrors CategoryOpen for the sort pulldown, using m_SortFullCollider as its open flag.
    /// </summary>
    public void SortOpen()
    {
        m_SortTweenScale.gameObject.SetActive(true);
        m_SortTweenScale.Toggle();

        if (!m_SortFullCollider.enabled)
        {
            m_SortPullDownForcusCom.gameObject.SetActive(true);
            UIFocusManager.RequestFocus(m_SortPullDownForcusCom);
            m_SortFullCollider.enabled = true;

            m_BarScrollCamera.depth = 0;

            m_BarScrollUICamera.eventReceiverMask = 1;
        }
        else
        {
            m_SortPullDownForcusCom.gameObject.SetActive(false);
            m_SortFullCollider.enabled = false;

            // The camera is restored only when the category pulldown is also closed, for the same
            // reason as in CategoryOpen.
            if (!m_CategoryFullCollider.enabled)
            {
                m_BarScrollCamera.depth = 5;
                m_BarScrollUICamera.eventReceiverMask = (1 << AvabelLayerMask.inst.UI);
            }
        }
    }

    /// <summary>
    /// ボタンコンポーネントがタップされた際に呼ばれるコールバック
    /// </summary>
    /// <param name="component">ボタンコンポーネントが付与されたゲームオブジェクト</param>
    public override void OnChildClick(GameObject component)
    {
        // Only one button task runs at a time. Buttons whose collider is disabled, such as the
        // category button during Init, are ignored.
        if (isTaskRun || manager.IsWait) { return; }
        if (!component.GetComponent<Collider>().enabled) { return; }

        isTaskRun = true;
        StartCoroutine(OnClickTask(
                         (result) =>
                         {
                             // OnClickTask always reports false here, which clears isTaskRun once
                             // the task ends.
                             isTaskRun = result;
                         }
                         , component)
        );
    }

    /// <summary>
    /// Builds m_SelectList from all items through the filter settings. Each bag is wrapped with its
    /// index and master data, filtered and sorted, then unwrapped from metaData, dropping entries
    /// whose metaData isn't a bag. Finally the pulldown's sort kind is applied on top.
    /// </summary>
    void CreateFilterList()
    {
        List<InventoryListResponsePacket.Bag> sourceList = new List<InventoryListResponsePacket.Bag>();
        sourceList.AddRange(manager.GetItemBagInfos(SyvoDexUIManager.ItemKind.ALL));

        List<SortFilterUtil.SortItemInfo> sourceInfoList = new List<SortFilterUtil.SortItemInfo>();

        foreach (InventoryListResponsePacket.Bag x in sourceList)
        {
            sourceInfoList.Add(new SortFilterUtil.SortItemInfo(x.index, x.itemElement, x));
        }

        SortFilterUtil.ExecFilterSort(
            ref sourceInfoList, m_sortFilterSettings
        );

        m_SelectList = new List<InventoryListResponsePacket.Bag>();
        foreach (SortFilterUtil.SortItemInfo x in sourceInfoList)
        {
            InventoryListResponsePacket.Bag? filterBreak = x.metaData as InventoryListResponsePacket.Bag?;
            if (filterBreak != null)
            {
                m_SelectList.Add(filterBreak.Value);
            }
        }

        SortFilterUtil.ExecSortItem(
            ref m_SelectList, m_NowSortKind
        );
    }

    private void Close()
    {
        // Saves the sort choice for the next Start, then reports CLOSE and destroys the window at
        // once. Nothing on this object should run after this point.
        CommonUtilBase.DeleteConnectDialog();
        PlayerPrefs.SetInt(SORT_SETTING_KEY, (int)m_NowSortKind);
        CommonApi.ActionInspectionNotifyStart();
        m_Result.Invoke(GameConstants.WindowResult.CLOSE);
        DestroyImmediate(this.gameObject);
    }

    public override void OnBackKey()
    {
        Close();
    }

    private void SetFocus()
    {
        // The focus order comes from GetFocusObjList, which must run before update_button_link
        // because that method reads a_page_ctrl.
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.VERTICALITY, this.gameObject);
        m_FocusCom.onSubmitKeyAction = (submitObject) =>
        {
            // Pressing submit on an item bar hands focus to the detail group and starts it on the
            // second entry of item_detail_list.
            if (submitObject != null && submitObject.name == "ItemBar")
            {
                m_DetailFocusCom.enabled = true;
                m_DetailFocusCom.SelectReset();
                m_DetailFocusCom.SelectObjectWithCheck(item_detail_list[1]);
            }
        };
        m_FocusCom.disableDefaultLRMove = true;
        m_FocusCom.SetCancelButtonChange(m_CloseButtonObj);
        m_FocusCom.defaultMoveIgnoreCond = (_selobj) =>
        {
            // The predicate is true for everything from the page controls onward. IndexOf returns
            // -1 for objects not in the list, so those give false.
            int idx = focusList.IndexOf(_selobj);
            return bar_list_count_end <= idx;
        };

        update_button_link();

        // GetDetailFocusObjList calls GetFocusObjList again, so focusList, a_page_ctrl and the bar
        // bounds are rebuilt as new lists with the same contents.
        m_DetailFocusCom = UIFocusableComponent.CreateAndSetFocus(GetDetailFocusObjList().ToArray(), UIFocusableComponent.OperationMode.VERTICALITY, this.gameObject);
        m_DetailFocusCom.onCancelKeyAction = () =>
        {
            m_DetailFocusCom.enabled = false;
        };
        m_DetailFocusCom.disableDefaultMove = true;
        m_DetailFocusCom.enableDisabledColMove = true;
        // The first two entries of item_detail_list are linked to each other in every direction,
        // so focus inside the detail group alternates between them.
        m_DetailFocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(item_detail_list[0], item_detail_list[1], item_detail_list[1], item_detail_list[1], item_detail_list[1]));
        m_DetailFocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(item_detail_list[1], item_detail_list[0], item_detail_list[0], item_detail_list[0], item_detail_list[0]));
    }
    /// <summary>
    /// Rebuilds the explicit focus neighbours after each redraw. The last active bar is passed to
    /// the paging helper so moving off the list reaches the page controls. Both a_page_ctrl entries
    /// 0 and 1 are used, so the page control must supply at least two focus objects.
    /// </summary>
    private void update_button_link()
    {
        if (null == m_FocusCom)
        {
            return;
        }

        m_FocusCom.ResetItemLinkElem();
        GameObject top_bar = null;
        GameObject end_bar = null;
        foreach (ItemInfoBar bar in m_BarList)
        {
            // Walks the pool in order. Because the active bars are always a leading run, end_bar
            // ends up as the last visible bar.
            if (null != bar && null != bar.gameObject && bar.gameObject.activeInHierarchy)
            {
                if (null == top_bar)
                {
                    top_bar = end_bar = bar.gameObject;
                }
                else
                {
                    end_bar = bar.gameObject;
                }
            }
        }

        // ページングのリンク貼り
        UIFocusableItemLinkUtility.FormatPageCtrl(m_FocusCom, end_bar, m_CategoryButtonObj, a_page_ctrl);

        m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_CategoryButtonObj, a_page_ctrl[1], m_BarList[0].gameObject, m_SortButtonObj, null));
        m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_SortButtonObj, a_page_ctrl[1], m_BarList[0].gameObject, null, m_CategoryButtonObj));
        m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_CloseButtonObj, a_page_ctrl[1], m_CategoryButtonObj, null, a_page_ctrl[1]));
        m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(a_page_ctrl[1], m_SortButtonObj, m_SortButtonObj, m_SendButtonObj, a_page_ctrl[0]));
        m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_SendButtonObj, m_SortButtonObj, a_page_ctrl[1], m_CloseButtonObj, a_page_ctrl[1]));
    }

    /// <summary>
    /// Fixed focus order: category, sort, the ten bars, the page controls, the description panel,
    /// send and close. As a side effect it also records the bar bounds, a_page_ctrl and focusList.
    /// </summary>
    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> objList = new List<GameObject>();
        objList.Add(m_CategoryButtonObj);
        objList.Add(m_SortButtonObj);

        // アイテム一覧
        bar_list_count_start = objList.Count;
        foreach (ItemInfoBar bar in m_BarList)
        {
            objList.Add(bar.gameObject);
        }
        bar_list_count_end = objList.Count;

        // ページング
        List<GameObject> pageCtrlList = m_BarPageCtrl.GetFocusObjList();
        objList.AddRange(pageCtrlList);

        // 説明欄
        objList.AddRange(m_ItemDescPanel.GetFocusObjList());

        objList.Add(m_SendButtonObj);
        objList.Add(m_CloseButtonObj);

        a_page_ctrl = pageCtrlList.ToArray();
        focusList = objList;

        return objList;
    }

    private List<GameObject> GetDetailFocusObjList()
    {
        List<GameObject> objList = new List<GameObject>();

        item_detail_list = GetFocusObjList();

        objList.AddRange(item_detail_list);

        return objList;
    }

    /// <summary>
    /// Runs when the window is hidden by SortFilterClick as well as when it is destroyed.
    /// </summary>
    private void OnDisable()
    {
        StopCoroutine("OnClickTask");
    }

    /// <summary>
    /// ボタンがタップされた際の非同期処理
    /// </summary>
    /// <param name="result">処理実行結果</param>
    /// <param name="component">ボタンコンポーネントが付与されたゲームオブジェクト</param>
    /// <returns></returns>
    private IEnumerator OnClickTask(Action<bool> result, GameObject component)
    {
        switch (component.name)
        {
            case "SendButton":
                // 預け入れ
                if (m_SelectBag.HasValue)
                {
                    // After the deposit finishes, the list is reloaded for the current category
                    // or filter settings, sorted, and redrawn with the page clamped to the max
                    // page.
                    StartCoroutine(manager.ItemDepositTask(m_SelectBag.Value, () =>
                    {
                        ReloadList();
                        UpdateBar();
                    }));
                }
                break;
            case "CloseButton":
                // 閉じるリクエスト
                Close();
                break;
            case "InventoryChangeButton":
                // 対象変更リクエスト
                yield return ChangeInventory();
                break;
            case "CategoryButton":
                // The category pulldown won't open while the sort pulldown is open.
                if (m_SortFullCollider.enabled) { break; }
                CategoryOpen();
                break;
            case "CategoryCollider":
                // A tap on the catch area is ignored while its tween component is still enabled,
                // so a tap can't reverse the pulldown in the middle of its animation.
                if (m_TweenScale.enabled) { break; }
                CategoryOpen();
                break;
            case "SortButton":
                // The sort pulldown won't open while the category pulldown is open.
                if (m_CategoryFullCollider.enabled) { break; }
                SortOpen();
                break;
            case "SortCollider":
                if (m_SortTweenScale.enabled) { break; }
                SortOpen();
                break;
        }
        // Clears isTaskRun through OnChildClick's callback. After CloseButton this still runs,
        // even though the window was already destroyed in Close.
        result.Invoke(false);
        yield break;
    }
}
