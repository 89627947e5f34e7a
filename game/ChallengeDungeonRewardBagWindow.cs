/*
 * Shows the player's inventory beside a reward box window for one floor, so the player can pick
 * items to discard. Create loads the prefab, and Init(res, floor) spawns the box and builds
 * keyboard focus. Awake makes one empty list per category, then Start builds the category bars and
 * a pool of ten item bars and runs the loading coroutine. That coroutine fetches the equip list
 * and the inventory, drops equipped and locked items, sorts the rest into categories and sums the
 * weight; BarInit then pages the current category. Picking a bar hides both windows behind a
 * discard count dialog, and an OK reloads the bag and refreshes the box.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChallengeDungeonRewardBagWindow : UiPanelControl
{
    [SerializeField] private UILabel m_TitleLabel;
    [SerializeField] private UILabel m_CategoryButtonLabel;

    [SerializeField] private UILabel m_CloseButtonLabel;

    [SerializeField] private UILabel m_WeightLabel;
    [SerializeField] private UILabel m_WeightTextLabel;
    [SerializeField] private UILabel m_FrameLabel;
    [SerializeField] private UILabel m_FrameTextLabel;
    [SerializeField] private UILabel m_CategoryTextLabel;

    [SerializeField] private UIGrid m_BarGrid;
    [SerializeField] private UIDraggablePanel m_DraggablePanel;

    /// <summary>
    /// Fixed pool of MAX_BAR_COUNT bars, built once by CreateBar and reused for every page;
    /// UpdateBar indexes it 0 to 9, so it needs CreateBar to have run first.
    /// </summary>
    private List<ItemInfoBar> m_BarList;
    private GameObject m_BarPrefab;
    /// <summary>
    /// One list per entry of m_CategoryNames, indexed by ItemBagUIManager.ItemCategory cast to int;
    /// index 0 holds every shown item, and Init fills the other lists from it.
    /// </summary>
    private List<List<InventoryListResponsePacket.Bag>> m_ItemInfoList;

    [SerializeField] private UIGrid m_CategoryGrid;
    [SerializeField] private TweenScale m_TweenScale;
    [SerializeField] private BoxCollider m_FullCollider;
    /// <summary>
    /// Starts at 0, so the first list shown is the all-items category.
    /// </summary>
    private ItemBagUIManager.ItemCategory m_CategoryIndex;
    private CategoryBar[] m_CategoryBarArray;
    [SerializeField] private BarPageControl m_BarPageCtrl;
    /// <summary>
    /// Names of the methods reached by message on this GameObject: item bars call SelectExec with a
    /// Bag, and category bars call CategorySort.
    /// </summary>
    private readonly string SELECT_METHOD_NAME = "SelectExec";
    private readonly string EVENT_METHOD_NAME = "CategorySort";
    /// <summary>
    /// Scroll position and clip rectangle that are restored whenever the list is redrawn, so a new
    /// page or category starts unscrolled.
    /// </summary>
    private readonly Vector3 DEFAULT_PANEL_POS = new Vector3(-15F, 0, -1);
    private readonly Vector4 DEFAULT_PANEL_CLIPRANGE = new Vector4(0, 0, 480, 400);
    /// <summary>
    /// Bars per page; the page count in BarInit and the offsets in UpdateBar derive from it.
    /// </summary>
    private readonly int MAX_BAR_COUNT = 10;

    /// <summary>
    /// Weapon and armor details keyed by unique number, filled in Init and read by UpdateBar for
    /// each weapon or armor bar it shows.
    /// </summary>
    private CompactDictionary<long, CommonUtilBase.WeaponUniqueInfos> m_WeaponUniqueInfoList;
    private CompactDictionary<long, CommonUtilBase.ClothUniqueInfos> m_ClothUniqueInfoList;
    /// <summary>
    /// Latest equip list from the server; weapons and armor are matched against inEquipItemList,
    /// and costumes against avatarItemList.
    /// </summary>
    private EquipListResponsePacket m_EQListPacket;

    /// <summary>
    /// Display names in category order; its length fixes how many item lists and category bars
    /// exist, and the fixed indices in Init follow this order.
    /// </summary>
    private readonly string[] m_CategoryNames = new string[]{StringTable.GetStringTable(StringTable.TableData.ItemBagCategoryAll),
                                                             StringTable.GetStringTable(StringTable.TableData.ItemBagCategoryItem),
                                                             StringTable.GetStringTable(StringTable.TableData.ItemBagCategoryWeapon),
                                                             StringTable.GetStringTable(StringTable.TableData.ItemBagCategoryArmor),
                                                             StringTable.GetStringTable(StringTable.TableData.ItemBagCategoryCostume),
                                                             StringTable.GetStringTable(StringTable.TableData.ItemBagCategoryGuardianCostume),
                                                             StringTable.GetStringTable(StringTable.TableData.ItemBagCategoryGuardian),
                                                             };

    private System.Action<GameConstants.WindowResult> m_Result;
    private ChallengeDungeonRewardBoxWindow m_CDRewardBox;

    /// <summary>
    /// Setters that let subclasses replace the result callback and the linked box window.
    /// </summary>
    protected System.Action<GameConstants.WindowResult> window_result { set { m_Result = value; } }
    protected ChallengeDungeonRewardBoxWindow cd_reward_box { set { m_CDRewardBox = value; } }

    private UIFocusableComponent m_FocusCom;
    private UIFocusableComponent m_CatFocusCom;

    /// <summary>
    /// Instantiates the prefab under the 2D UI root; Unity runs Awake during instantiation, so Init
    /// below sees the lists Awake made, while Start and the data load come later.
    /// </summary>
    public static ChallengeDungeonRewardBagWindow Create(System.Action<GameConstants.WindowResult> res, int in_floor_no)
    {
        ChallengeDungeonRewardBagWindow window = CommonApiBase.CreateUi("UI Root (2D)", "ui/ChallengeDungeon/ChallengeDungeonRewardBagWindow").GetComponent<ChallengeDungeonRewardBagWindow>();
        window.Init(res, in_floor_no);

        return window;
    }

    private void Init(System.Action<GameConstants.WindowResult> res, int in_floor_no)
    {
        m_Result = res;
        m_CDRewardBox = ChallengeDungeonRewardBoxWindow.Create(this, in_floor_no);
        // Runs before Start, so no item or category bars exist yet; the main focus list gets the
        // bars through UpdateFocus after the first draw, and the category list gets them in
        // CategoryBarCreate.
        this.SetFocus();
    }

    protected override void Awake()
    {
        base.Awake();
        // Hides the main UI while this window is open.
        UIManager.MainUIVisible = false;
        m_BarList = new List<ItemInfoBar>();
        m_BarPrefab = (GameObject)Resources.Load("ui/EvolutionDungeonController/EvolutionRewardItemBar");
        m_ItemInfoList = new List<List<InventoryListResponsePacket.Bag>>();
        // One empty list per category name, so an index into m_ItemInfoList exists for every
        // category bar.
        for (int i = 0; i < m_CategoryNames.Length; i++)
        {
            m_ItemInfoList.Add(new List<InventoryListResponsePacket.Bag>());
        }
        m_CategoryBarArray = new CategoryBar[m_CategoryNames.Length];
        this.m_WeaponUniqueInfoList = new CompactDictionary<long, CommonUtilBase.WeaponUniqueInfos>();
        this.m_ClothUniqueInfoList = new CompactDictionary<long, CommonUtilBase.ClothUniqueInfos>();

        m_FullCollider.size = new Vector3(GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight, 0);
        m_FullCollider.enabled = false;

        m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.EvolutionRewardBagTitle);
        m_CategoryButtonLabel.text = m_CategoryNames[0];
        m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CommonClose);
        m_WeightTextLabel.text = StringTable.GetStringTable(StringTable.TableData.ItemBagWeight);
        m_FrameTextLabel.text = StringTable.GetStringTable(StringTable.TableData.ItemBagFrame);
        m_CategoryTextLabel.text = StringTable.GetStringTable(StringTable.TableData.ItemBagCategory);

        m_FullCollider.size = new Vector3(GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight, 0);
        m_FullCollider.enabled = false;
        var pos = this.transform.localPosition;
        // Pins the window near the left edge: with a root width of 1280, x becomes -640 + 265 =
        // -375.
        this.transform.localPosition = new Vector3((-GameSystemBase.UIRootWidth * 0.5f) + 265f, pos.y, 0);

        // The page control redraws through UpdateBar whenever its page changes.
        this.m_BarPageCtrl.UpdateFunc = (page) =>
        {
            this.UpdateBar(page);
        };
    }

    /// <summary>
    /// Builds the bars first, then loads data, so BarInit has the pool and page state it needs.
    /// </summary>
    private IEnumerator Start()
    {
        m_BarPageCtrl.NowPage = 1;
        CategoryBarCreate();
        CreateBar();
        // The category menu starts closed: tween reset and the full-screen blocker off.
        this.m_TweenScale.enabled = false;
        this.m_TweenScale.Reset(false);
        m_FullCollider.enabled = false;
        // Waits for the whole load, then hides the menu object until CategoryOpen shows it.
        yield return Init();
        CommonUtilBase.SetActiveRecursively(m_TweenScale.gameObject, false);
    }

    /// <summary>
    /// Same teardown as CloseButtonTask, but reports None instead of Cancel.
    /// </summary>
    public void DestroyObj()
    {
        m_Result(GameConstants.WindowResult.None);
        Object.Destroy(m_CDRewardBox.gameObject);
        Object.Destroy(this.gameObject);
    }

    private void AllListClear()
    {
        for (int i = 0; i < m_CategoryNames.Length; ++i)
        {
            m_ItemInfoList[i].Clear();
        }
        m_WeaponUniqueInfoList.Clear();
        m_ClothUniqueInfoList.Clear();
    }

    /// <summary>
    /// Reloads everything from the server; runs from Start and again after each confirmed discard.
    /// The equip list is awaited first because the filtering loop below needs it.
    /// </summary>
    public IEnumerator Init()
    {
        int weight = 0;
        AllListClear();
        // Resets the scroll so the reloaded list starts at the top.
        DraggablePanelReset();

        // The connect dialog stays up until the lists and labels are rebuilt at the end.
        CommonUtilBase.CreateConnectDialog();
        yield return NetManager.inst.ExchangePacket<EquipListResponsePacket>(equipList => this.m_EQListPacket = equipList, new EquipListRequestPacket());
        yield return CommonApi.GetInventoryItemListStart(inventory =>
        {
            // Every bag entry goes into the all-items list first; the loop below removes hidden
            // ones from it and copies the rest into their category lists.
            m_ItemInfoList[0].AddRange(inventory.inBag);
            // Uses the server's counts, so hidden equipped or locked items still count here, for
            // example "12/50".
            m_FrameLabel.text = inventory.inBagItemCount + "/" + inventory.inBagFrameCount;
        });

        for (int i = 0; i < m_ItemInfoList[0].Count; i++)
        {
            ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_ItemInfoList[0][i].itemNo);
            // Weight is added before any filter, so equipped and locked items count toward the
            // total: three entries of weight 4 add 12.
            weight += element.weight * m_ItemInfoList[0][i].itemCount;
            // 装備品が装備中であれば、表示しない
            if (element.itemKind == GlobalDefine.ITEM_CATEGORY.Weapon || element.itemKind == GlobalDefine.ITEM_CATEGORY.Armor)
            {
                // Equipped weapons and armor are removed; stepping i back means the entry that
                // moves into this slot is not skipped.
                if (System.Array.FindIndex(m_EQListPacket.inEquipItemList, id => m_ItemInfoList[0][i].itemUniqueNo == id) >= 0)
                {
                    m_ItemInfoList[0].Remove(m_ItemInfoList[0][i]);
                    i -= 1;
                    continue;
                }
            }
            else if (element.itemKind == GlobalDefine.ITEM_CATEGORY.PlayerArmors || element.itemKind == GlobalDefine.ITEM_CATEGORY.GuardianArmors)
            {
                // Costumes are checked against the avatar list rather than the equip list.
                if (System.Array.FindIndex(m_EQListPacket.avatarItemList, id => m_ItemInfoList[0][i].itemUniqueNo == id) >= 0)
                {
                    m_ItemInfoList[0].Remove(m_ItemInfoList[0][i]);
                    i -= 1;
                    continue;
                }
            }

            // Locked items are hidden whatever their kind.
            if(m_ItemInfoList[0][i].locked == true)
            {
                m_ItemInfoList[0].Remove(m_ItemInfoList[0][i]);
                i -= 1;
                continue;
            }
            
            // Fixed indices follow m_CategoryNames: 1 items, 4 costumes, 5 guardian costumes, 6
            // guardians. Kinds with no case stay only in the all-items list.
            switch (element.itemKind)
            {
                case (int)GlobalDefine.ITEM_CATEGORY.Weapon:
                    m_ItemInfoList[(int)ItemBagUIManager.ItemCategory.Weapon].Add(m_ItemInfoList[0][i]);
                    
                    // Details are stored by unique number so UpdateBar can look them up per bar.
                    CommonUtil.GetWeaponUniqueInfoNotSever(m_ItemInfoList[0][i], (weapon) => 
                    { m_WeaponUniqueInfoList.Add(weapon.wepPacket.inUniqueNo, weapon); 
                    },true);
                    break;
                case (int)GlobalDefine.ITEM_CATEGORY.Armor:
                    m_ItemInfoList[(int)ItemBagUIManager.ItemCategory.Armor].Add(m_ItemInfoList[0][i]);
                    CommonUtil.GetClothUniqueInfoNotSever(m_ItemInfoList[0][i], (cloth) => { m_ClothUniqueInfoList.Add(cloth.clothPacket.inUniqueNo, cloth); },true);
                    break;
                case (int)GlobalDefine.ITEM_CATEGORY.Item:
                    m_ItemInfoList[1].Add(m_ItemInfoList[0][i]);
                    break;
                case (int)GlobalDefine.ITEM_CATEGORY.Guardian:
                    m_ItemInfoList[6].Add(m_ItemInfoList[0][i]);
                    break;
                case (int)GlobalDefine.ITEM_CATEGORY.PlayerArmors:
                    m_ItemInfoList[4].Add(m_ItemInfoList[0][i]);
                    break;
                case (int)GlobalDefine.ITEM_CATEGORY.GuardianArmors:
                    m_ItemInfoList[5].Add(m_ItemInfoList[0][i]);
                    break;
            }
        }
        // Shows the carried weight against the player's maximum, for example "36/100".
        m_WeightLabel.GetComponent<UILabel>().text = weight + "/" + PlayerController.inst.playerStatus.maxWeight;
        // Lists are complete here, so the page count and bars can be rebuilt.
        BarInit();
        CommonUtilBase.DeleteConnectDialog();
    }

    private void BarInit()
    {
        // bar数更新
        int itemNumInPannel = m_ItemInfoList[(int)m_CategoryIndex].Count;
        // Page count is the ceiling of count / 10 with a minimum of one: 0 items gives 1 page, 10
        // gives 11/10 → 2, then back to 1 because 10 % 10 is 0, and 11 gives 2.
        int page = (itemNumInPannel / MAX_BAR_COUNT) + 1;
        if (page != 1 && itemNumInPannel % MAX_BAR_COUNT == 0)
        {
            --page;
        }
        m_BarPageCtrl.MaxPage = page;
        // Clamps the current page when the list shrinks, for example after a discard empties the
        // last page.
        if (m_BarPageCtrl.NowPage > page)
        {
            m_BarPageCtrl.NowPage = page;
        }

        UpdateBar(m_BarPageCtrl.NowPage);
    }

    /// <summary>
    /// Fills the pooled bars with one page of the current category; it is also the page control's
    /// callback.
    /// </summary>
    private void UpdateBar(int nowPage)
    {
        // Page 3 gives an offset of 20, so bars 0 to 9 show entries 20 to 29.
        int offset = (nowPage - 1) * MAX_BAR_COUNT;

        List<InventoryListResponsePacket.Bag> category_list = m_ItemInfoList[(int)m_CategoryIndex];
        for (int i = 0; i < MAX_BAR_COUNT; i++)
        {
            
            if (offset + i < category_list.Count)
            {
                InventoryListResponsePacket.Bag bag = category_list[offset + i];
                m_BarList[i].gameObject.SetActive(true);
                m_BarList[i].SetBag(bag);
                ItemElement element = m_BarList[i].Element;
                // Weapons and armor get a red E mark when equipped, plus details from the
                // dictionaries Init filled.
                if (element.itemKind == GlobalDefine.ITEM_CATEGORY.Weapon || element.itemKind == GlobalDefine.ITEM_CATEGORY.Armor)
                {
                    m_BarList[i].SetLabel(element.jpName, string.Empty);
                    var equiped = System.Array.FindIndex(m_EQListPacket.inEquipItemList, id => bag.itemUniqueNo == id) >= 0;
                    m_BarList[i].SetEquipMark(equiped, "E", new Color32(255, 0, 0, 255), new Color32(0, 0, 0, 255));
                    if (element.itemKind == GlobalDefine.ITEM_CATEGORY.Weapon)
                    {
                        m_BarList[i].SetWeaponInfo(m_WeaponUniqueInfoList[bag.itemUniqueNo]);
                    }
                    else
                    {
                        m_BarList[i].SetArmorInfo(m_ClothUniqueInfoList[bag.itemUniqueNo]);
                    }
                    
                }
                else if (element.itemKind == GlobalDefine.ITEM_CATEGORY.PlayerArmors || element.itemKind == GlobalDefine.ITEM_CATEGORY.GuardianArmors)
                {
                    m_BarList[i].SetLabel(element.jpName, string.Empty);
                    var equiped = System.Array.FindIndex(m_EQListPacket.avatarItemList, id => bag.itemUniqueNo == id) >= 0;
                    m_BarList[i].SetEquipMark(equiped, "E", new Color32(255, 0, 0, 255), new Color32(0, 0, 0, 255));
                }
                else if (element.itemKind == GlobalDefine.ITEM_CATEGORY.Item && element.isShortCut > 0)
                {
                    bool is_shortcut = ShortCutManager.m_inst.myCharaShortcut.IsShortCut(bag.itemUniqueNo);
                    m_BarList[i].SetLabel(element.jpName, string.Empty);
                    m_BarList[i].SetEquipMark(is_shortcut, "S", new Color32(0, 200, 255, 255), new Color32(0, 0, 255, 255));
                }
                else
                {
                    m_BarList[i].SetLabel(element.jpName, string.Empty);
                    m_BarList[i].SetEquipMark(false, string.Empty, Color.white, Color.white);
                }
            }
            else
            {
                m_BarList[i].gameObject.SetActive(false);
            }
        }
        // An empty category still shows one bar, switched to off mode.
        if (category_list.Count <= 0)
        {
            m_BarList[0].gameObject.SetActive(true);
            m_BarList[0].SetOffMode();

        }
        // Re-lays out the grid and resets the scroll, then refreshes focus because the set of
        // active bars changed.
        m_BarGrid.Reposition();
        m_DraggablePanel.transform.localPosition = DEFAULT_PANEL_POS;
        m_DraggablePanel.panel.clipRange = DEFAULT_PANEL_CLIPRANGE;
        m_DraggablePanel.DisableSpring();
        UpdateFocus();
    }
    /// <summary>
    /// Builds the ten-bar pool once; each bar drags with the panel, sends SelectExec to this
    /// object, and starts hidden.
    /// </summary>
    private void CreateBar()
    {
        for (int i = 0; i < MAX_BAR_COUNT; ++i)
        {
            GameObject scroll_icon = CommonApiBase.CreatePreUI(m_BarPrefab, m_BarGrid.transform);
            UIDragPanelContents draggable = scroll_icon.AddComponent<UIDragPanelContents>();
            draggable.draggablePanel = m_DraggablePanel;
            ItemInfoBar info_bar = scroll_icon.GetComponent<ItemInfoBar>();
            info_bar.WindowHalfSize = 200f;
            info_bar.SetEventReceiver(gameObject, SELECT_METHOD_NAME);
            info_bar.SetEquipMark(false, string.Empty, Color.white, Color.white);
            scroll_icon.gameObject.SetActive(false);
            m_BarList.Add(info_bar);
        }
        m_BarGrid.Reposition();
    }

    /// <summary>
    /// Hides both windows while a Destroy-type count dialog is open; OK reloads the bag and
    /// refreshes the box, and any other result just shows them again.
    /// </summary>
    private void SelectExec(InventoryListResponsePacket.Bag bag)
    {
        m_CDRewardBox.gameObject.SetActive(false);
        this.gameObject.SetActive(false);
        var window = EvolutionItemCountWindow.Create(
            (res) => 
            {
                m_CDRewardBox.gameObject.SetActive(true);
                this.gameObject.SetActive(true);

                if (res == GameConstants.WindowResult.OK)
                {
                    // Must come after SetActive(true), since Unity cannot start a coroutine on an
                    // inactive object.
                    StartCoroutine(Init());
                    m_CDRewardBox.infoUpdate();
                }
            }, bag, EvolutionItemCountWindow.Type.Destroy);

        var pos = window.transform.localPosition;
        window.transform.localPosition = new Vector3(pos.x, pos.y, 0);
    }

    public void DraggablePanelReset()
    {
        m_DraggablePanel.transform.localPosition = DEFAULT_PANEL_POS;
        m_DraggablePanel.panel.clipRange = DEFAULT_PANEL_CLIPRANGE;
    }

    /// <summary>
    /// Builds one bar per category name; CategoryNo is the index that CategorySort casts back to
    /// the category enum.
    /// </summary>
    public void CategoryBarCreate()
    {
        GameObject category_bar_prefab = (GameObject)Resources.Load("ui/ItemBag/CategoryBar");
        for (int i = 0; i < m_CategoryBarArray.Length; i++)
        {

            m_CategoryBarArray[i] = CommonApiBase.CreatePreUI(category_bar_prefab, m_CategoryGrid.transform).GetComponent<CategoryBar>();
            m_CategoryBarArray[i].CategoryNo = i;
            m_CategoryBarArray[i].CategoryName = m_CategoryNames[i];
            m_CategoryBarArray[i].transform.parent = m_CategoryGrid.transform;
            m_CategoryBarArray[i].transform.localPosition = Vector3.zero;
            m_CategoryBarArray[i].transform.localScale = Vector3.one;
            m_CategoryBarArray[i].eventReceiver = gameObject;
            m_CategoryBarArray[i].callWhenSelected = EVENT_METHOD_NAME;

        }
        m_CategoryGrid.Reposition();
        // Gives the category focus group its bars, since SetFocus built it while the array was
        // still empty.
        if (m_CatFocusCom != null)
        {
            m_CatFocusCom.SetParts(this.GetCatFocusObjList(), true);
        }
    }

    /// <summary>
    /// Called by a category bar: records the choice, closes the menu, and redraws from page 1.
    /// </summary>
    private void CategorySort(CategoryBar bar)
    {
        m_CategoryButtonLabel.text = bar.CategoryName;
        m_CategoryIndex = (ItemBagUIManager.ItemCategory)bar.CategoryNo;

        // The menu is open when a bar is picked, so this toggle closes it.
        CategoryOpen();

        m_DraggablePanel.DisableSpring();
        DraggablePanelReset();
        m_BarPageCtrl.NowPage = 1;
        BarInit();
    }

    /// <summary>
    /// Toggles the menu; the full-screen collider is on while it is open, so a tap outside closes
    /// it, and category focus follows the same state.
    /// </summary>
    public void CategoryOpen()
    {
        CommonUtilBase.SetActiveRecursively(m_TweenScale.gameObject, true);
        this.m_TweenScale.Toggle();

        if (!m_FullCollider.enabled)
        {
            m_FullCollider.enabled = true;
        }
        else
        {
            m_FullCollider.enabled = false;
        }
        if (m_CatFocusCom != null)
        {
            m_CatFocusCom.enabled = m_FullCollider.enabled;
        }
    }

    /// <summary>
    /// Runs after the menu tween; once the menu is closed, it hides every category bar.
    /// </summary>
    public void CategotyTweenEnd()
    {
        if (!m_FullCollider.enabled)
        {
            foreach (var item in m_CategoryBarArray)
            {
                CommonUtilBase.SetActiveRecursively(item.gameObject, false);
            }
        }
    }


    /// <summary>
    /// Routes clicks by object name; the category button and the full-screen collider both toggle
    /// the menu.
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        switch (component.name)
        {
            case "CloseButton":
                this.CloseButtonTask();
                break;
            case "CategoryButton":
                CategoryOpen();
                break;
            case "Collider":
                CategoryOpen();
                break;
        }
    }
    /// <summary>
    /// Reports Cancel, then destroys the box and this window; it is virtual so subclasses can
    /// change the close step.
    /// </summary>
    protected virtual void CloseButtonTask()
    {
        m_Result(GameConstants.WindowResult.Cancel);
        Object.Destroy(m_CDRewardBox.gameObject);
        Object.Destroy(this.gameObject);
    }
    /// <summary>
    /// The back key does nothing while an overlay panel exists.
    /// </summary>
    public override void OnBackKey()
    {
        if (OverlayUiPanelControl.isExist == true)
        {
            return;
        }
        this.CloseButtonTask();
    }
    /// <summary>
    /// Builds two cursor focus groups. The main group covers this window and the box; the category
    /// group starts disabled, turns on when the category button is submitted, and turns off again
    /// when a category is submitted.
    /// </summary>
    public void SetFocus()
    {
        var list = new List<GameObject>();
        list.AddRange(this.GetFocusObjList());
        list.AddRange(this.m_CDRewardBox.GetFocusObjList());
        this.m_FocusCom = UIFocusableComponent.CreateAndSetFocus(list.ToArray(), UIFocusableComponent.OperationMode.CURSOLE, this.gameObject);
        this.m_FocusCom.onSubmitKeyAction = (submitted) => 
        {
            if(submitted != null && submitted.name == "CategoryButton")
            {
                this.m_CatFocusCom.enabled = true;
            }
        };
        this.m_CatFocusCom = UIFocusableComponent.CreateAndSetFocus(this.GetCatFocusObjList().ToArray(), UIFocusableComponent.OperationMode.CURSOLE, this.gameObject);
        this.m_CatFocusCom.onSubmitKeyAction = (submitted) => 
        {
            if(submitted != null)
            {
                this.m_CatFocusCom.enabled = false;
            }
        };
        this.m_CatFocusCom.enabled = false;
    }
    /// <summary>
    /// Replaces the main group's parts; hidden pooled bars stay in the list.
    /// </summary>
    public void UpdateFocus()
    {
        var list = new List<GameObject>();
        list.AddRange(this.GetFocusObjList());
        list.AddRange(this.m_CDRewardBox.GetFocusObjList());
        if(this.m_FocusCom != null)
        {
            this.m_FocusCom.SetParts(list, false);
        }
    }
    /// <summary>
    /// Order sets the cursor order: category button, bars, pager, then close. The two buttons are
    /// taken as the parents of their labels.
    /// </summary>
    private List<GameObject> GetFocusObjList()
    {
        var list = new List<GameObject>();
        list.Add(this.m_CategoryButtonLabel.transform.parent.gameObject);
        foreach(var bar in m_BarList)
        {
            list.Add(bar.gameObject);
        }
        list.AddRange(m_BarPageCtrl.GetFocusObjList());
        list.Add(this.m_CloseButtonLabel.transform.parent.gameObject);
        
        return list;
    }

    /// <summary>
    /// Skips empty slots, so before CategoryBarCreate the list is empty.
    /// </summary>
    private List<GameObject> GetCatFocusObjList()
    {
        var list = new List<GameObject>();
        foreach (var cat in m_CategoryBarArray)
        {
            if (cat != null)
            {
                list.Add(cat.gameObject);
            }
        }
        return list;
    }
}
