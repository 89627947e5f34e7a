/*
 * Runs a two-pane picker for feeding a pet. The left pane lists foods from the bag or the garage,
 * filtered by category. The right pane lists what has been chosen, and a summary shows the chosen
 * count and the total experience. Create instantiates the prefab and calls Init, which starts
 * InitTask to fetch equip and garage data and then build the bar lists, focus and pull-down. Every
 * click that moves food between m_CurrentItemList and m_SelectItemList ends in UpdateInfo.
 * UpdateInfo rebuilds the left list from its source minus the chosen amounts, recomputes
 * experience, redraws the visible bars and refreshes the labels, the decide button and the focus.
 * OK hides this window and opens a confirmation menu, whose result is passed on to the callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// ペットフード使用メニュー
/// </summary>
public class PetFoodChooseMenu : UiPanelControl
{
    [SerializeField]
    private UILabel labelRightTitle;        //右のパネルのタイトルのラベル

    [SerializeField]
    private UILabel labelEnhancePet;        //左のパネルの「強化対象のペット」表示のラベル
    [SerializeField]
    private SynthesisPetBar barEnhancePet;    //左のパネルのペットデータ
    /// <summary>
    /// Recomputed from zero by CalcExp on every UpdateInfo, then passed to the confirmation menu by
    /// ClickOKButton.
    /// </summary>
    private int addExp;   //加算される経験値の合計
    /// <summary>
    /// Set from petData.pet_no in Init. It selects which foods this pet can eat (GetUseFoodList)
    /// and how much experience each food gives (petFoodItemData.Find).
    /// </summary>
    private int petId;  //ペットID

    [SerializeField]
    private UILabel labelSelectItem;        //右のパネルの「使用するペットフード」表示のラベル
    [SerializeField]
    private ScrollBarPanelInfo m_RightBarPabel;     //右のパネルのバーのパネル情報
    private ScrollBarList<PetFoodBar> m_RightScrollBarList;     //右のパネルのバー情報
    /// <summary>
    /// Placeholder shown while nothing is chosen. While it is non-null, UpdateMaterialPanel returns
    /// at once, so it must be destroyed before real right-side bars are filled.
    /// </summary>
    private PetFoodBar m_BarNotSelectedFood;       //選択されてない状態のバー
    [SerializeField]
    private UILabel valueLabelSelectCount;      //右のパネルの選択数表示のラベル
    [SerializeField]
    private UILabel labelRestExp;       //合成合計表示のラベル
    [SerializeField]
    private UILabel labelExp;       //右のパネルの最下部の経験値表示のラベル
    [SerializeField] 
    private UILabel valueLabelExp;      //右のパネルの最下部の経験値の値表示ラベル
    [SerializeField]
    private UIButton buttonDecide;      //強化ボタン
    [SerializeField]
    private UILabel buttonLabelDecide;      //強化ボタンのラベル
    [SerializeField]
    private BoxCollider boxcolDecideButton;     //強化ボタンのコライダー
    [SerializeField]
    private UISprite spriteDecideButton;    //強化ボタンのスプライト

    [SerializeField]
    private UILabel buttonLabelCancel;      //キャンセルボタン

    [SerializeField]
    private UILabel labelLeftTitle;     //左側のパネルのタイトルのラベル
    [SerializeField]
    private UILabel labelBagGarage;     //左側のパネルの「○○に表示しているフード」のラベル
    [SerializeField]
    private UILabel buttonLabelBagGarage;       //左側のパネルのインベントリ・ガレージ切り替えボタンのラベル
    [SerializeField]
    private UILabel labelCategory;      //左側のパネルの「カテゴリ」ラベル
    [SerializeField]
    private PullDownListButton m_PullDownList;      //左側のパネルのカテゴリ変更プルダウン
    /// <summary>
    /// Display name per category. Insertion order in Awake becomes the pull-down order, and the
    /// pull-down callback maps a chosen name back to its key by scanning for the first equal value.
    /// </summary>
    private CompactDictionary<ItemElementBase.NewItemKind, string> m_CatNameDic;    //左側のパネル用のカテゴリ名
    /// <summary>
    /// DEFAULT means no filter: UpdateCurrentItemList lets every item through.
    /// </summary>
    private ItemElementBase.NewItemKind m_NowDispKind = ItemElementBase.NewItemKind.DEFAULT; //現在表示しているカテゴリ
    [SerializeField]
    private UILabel buttonLabelCategory;        //左側のパネルの「カテゴリ変更」ボタンのラベル
    [SerializeField]
    private UILabel labelEquipInfo;     //左側のパネルの「付属情報」ラベル
    [SerializeField]
    private UILabel buttonLabelEquipInfo;       //左側のパネルの「付属情報」表示切り替えボタンのラベル
    /// <summary>
    /// Toggled by ClickEquipInfoButton and re-applied to each bar on every redraw, because bar
    /// objects are reused for different items.
    /// </summary>
    private bool isEquipStatusInfo;     //装備
    [SerializeField]
    private UICheckbox checkboxOpenDetail;      //左側のパネルの「詳細表示」チェックボックス
    [SerializeField]
    private UILabel checkboxLabelOpenDetail;        //左側のパネルの「詳細表示」チェックボックスのラベル
    [SerializeField]
    private ScrollBarPanelInfo m_LeftBarPabel;      //左のパネルのバーのパネル情報
    private ScrollBarList<PetFoodBar> m_LeftScrollBarList;      //左のパネルのバー情報
    /// <summary>
    /// Placeholder for an empty left list. While it is non-null, UpdatePetPanel returns at once.
    /// </summary>
    private PetFoodBar m_BarNotExistFood;      //該当なし表示のバー

    private System.Action<GameConstants.WindowResult> callBack;  //コールバック
    /// <summary>
    /// Garage items are kept only if their item number is in the pet's usable-food list. Selecting
    /// food never changes this list; the chosen amount is subtracted when m_CurrentItemList is
    /// rebuilt.
    /// </summary>
    private List<InventoryListResponsePacket.Bag> m_GarageItemList;     //ガレージの所有フードリスト
    /// <summary>
    /// Built from the list given to Init, leaving out equipped and locked items. Like the garage
    /// list, it keeps full stack counts while items are selected.
    /// </summary>
    private List<InventoryListResponsePacket.Bag> m_BagItemList;        //インベントリの所有フードリスト
    /// <summary>
    /// Keyed by itemUniqueNo and filled for both bag and garage items in InitTask. A bar gets
    /// weapon details only when its unique number is present here.
    /// </summary>
    private CompactDictionary<long, ItemInfoWeaponResponsePacket> m_UniqueWeaponInfo;   //選択したアイテム(武器)の固有情報
    private CompactDictionary<long, ItemInfoClothingResponsePacket> m_UniqueArmorInfo;      //選択したアイテム(防具)の固有情報
    /// <summary>
    /// Rebuilt by UpdateCurrentItemList. Each entry holds the remaining count, which is the source
    /// count minus any amount already chosen.
    /// </summary>
    private List<InventoryListResponsePacket.Bag> m_CurrentItemList;    //左側のパネルに表示しているフードのリスト
    /// <summary>
    /// Count from the previous refresh. UpdateInfo compares it with the new count to decide whether
    /// the left scroll space must be resized.
    /// </summary>
    private int prevCurrentItemCount = 0;       //現在の「左側のパネルに表示しているフード」の数
    /// <summary>
    /// Chosen entries, one per unique number with the chosen count. Merging into an existing entry
    /// keeps the same item from taking two slots.
    /// </summary>
    private List<InventoryListResponsePacket.Bag> m_SelectItemList;     //選択したフードのリスト
    private UIFocusableComponent m_FocusCom;      //フォーカスできるかどうかの制御クラス


    /// <summary>
    /// 選択するペットフードの最大数
    /// </summary>
    private int MATERIAL_MAX = 50;

    /// <summary>
    /// インベントリかガレージか
    /// </summary>
    private bool isBagList = true;
   

   
    /// <summary>
    /// 選択したバーのインデックス
    /// </summary>
    private int leftSelectBarIndex = -1;
    private int rightSelectBarIndex = -1;


    /// <summary>
    /// Creates the collections and scroll lists that Init and InitTask rely on.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        m_BagItemList = new List<InventoryListResponsePacket.Bag>();
        m_GarageItemList = new List<InventoryListResponsePacket.Bag>();
        m_SelectItemList = new List<InventoryListResponsePacket.Bag>();
        m_CurrentItemList = new List<InventoryListResponsePacket.Bag>();

        m_LeftScrollBarList = new ScrollBarList<PetFoodBar>();
        m_LeftScrollBarList.Initialize(m_LeftBarPabel);

        m_RightScrollBarList = new ScrollBarList<PetFoodBar>();
        m_RightScrollBarList.Initialize(m_RightBarPabel);

        m_CatNameDic = new CompactDictionary<ItemElementBase.NewItemKind, string>();

        m_UniqueWeaponInfo = new CompactDictionary<long, ItemInfoWeaponResponsePacket>();
        m_UniqueArmorInfo = new CompactDictionary<long, ItemInfoClothingResponsePacket>();

        // Gives each button's parent a UiComponentControl pointing back at this panel.
        // OnChildClick dispatches on those parent objects' names.
        buttonLabelDecide.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
        buttonLabelCancel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
        buttonLabelBagGarage.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
        buttonLabelEquipInfo.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

        // The order of these Adds is the order of the category pull-down entries, with DEFAULT
        // (all) first.
        m_CatNameDic.Add(ItemElementBase.NewItemKind.DEFAULT, StringTable.GetStringTable(StringTable.TableData.ALL));
        m_CatNameDic.Add(ItemElementBase.NewItemKind.USABLE, StringTable.GetStringTable(StringTable.TableData.USABLE));
        m_CatNameDic.Add(ItemElementBase.NewItemKind.PET_EQUIPMENT, StringTable.GetStringTable(StringTable.TableData.PET_EQUIPMENT));
        m_CatNameDic.Add(ItemElementBase.NewItemKind.PET_EQUIPPED_WEAPON, StringTable.GetStringTable(StringTable.TableData.PET_EQUIPPED_WEAPON));
        m_CatNameDic.Add(ItemElementBase.NewItemKind.PET_RIDING_GEAR, StringTable.GetStringTable(StringTable.TableData.PET_RIDING_GEAR));
        m_CatNameDic.Add(ItemElementBase.NewItemKind.OTHER, StringTable.GetStringTable(StringTable.TableData.OTHERS));
        m_CatNameDic.Add(ItemElementBase.NewItemKind.RARE_ITEM, StringTable.GetStringTable(StringTable.TableData.TREATS));

        m_NowDispKind = ItemElementBase.NewItemKind.DEFAULT;
    }



    /// <summary>
    /// 生成
    /// </summary>
    /// <param name="callBack">コールバック</param>
    /// <param name="itemList">ペットフードのリスト</param>
    /// <param name="petData">ペットデータ</param>
    public static PetFoodChooseMenu Create(System.Action<GameConstants.WindowResult> callBack, List<InventoryListResponsePacket.Bag> itemList, PetData petData)
    {
        // Awake has set up the lists and buttons on the instantiated object before Init runs here.
        // The bar lists are only filled once the coroutine started by Init completes.
        PetFoodChooseMenu instance = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/PetWindow/PetFoodChooseMenu").GetComponent<PetFoodChooseMenu>();
        instance.Init(callBack, itemList, petData);

        return instance;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="_callBack">コールバック</param>
    /// <param name="itemList">ペットフードのリスト</param>
    /// <param name="petData">ペットデータ</param>
    public void Init(System.Action<GameConstants.WindowResult> _callBack, List<InventoryListResponsePacket.Bag> itemList, PetData petData)
    {
        // petData must be non-null, since pet_no is read at once.
        callBack = _callBack;
        petId = petData.pet_no;
        barEnhancePet.PetData = petData;

        // Static labels are set right away, while the item lists wait for InitTask's server calls.
        SetText();

        StartCoroutine(InitTask(itemList));
    }

    /// <summary>
    /// 初期化タスク
    /// </summary>
    /// <param name="itemList">ペットフードリスト</param>
    private IEnumerator InitTask(List<InventoryListResponsePacket.Bag> itemList)
    {
        // Stays null unless the equip-info call delivers a response. It is used only to leave
        // equipped bag items out.
        EquipListResponsePacket eqRes = null;
        // The connecting dialog covers the server calls. While it exists, OnBackKey ignores the
        // back key, so cancel cannot fire before the lists are built.
        CommonUtilBase.CreateConnectDialog();

        yield return CommonApi.GetEquipInfoListStart((res) => { eqRes = res; });

        //ガレージの所有フードリスト
        InventoryListResponsePacket.Bag[] garageItems = { };
        // garageItems starts empty, so if the callback never assigns it, the filter loop runs zero
        // times and the garage shows nothing.
        yield return CommonApi.ListupGarageStart((bags, cap) => { garageItems = bags; });
        // Item numbers this pet can eat. Only garage items are filtered by it; the bag list given
        // to Init is taken as already limited to food.
        var foodItemList =
                    GlobalResources.GLOBAL_RESOURCES.petFoodItemData.
                    GetUseFoodList(petId);

        m_GarageItemList.Clear();
        for (int i = 0; i < garageItems.Length; ++i)
        {
            if (foodItemList.Contains(garageItems[i].itemNo))
            {
                //ガレージの所有フードリスト
                m_GarageItemList.Add(garageItems[i]);
            }
        }

        //インベントリの所有フードリスト
        foreach (var item in itemList)
        {
            // Keeps a bag item only if it is neither equipped according to eqRes nor locked.
            if (!CommonUtil.CheckEquip(eqRes, item.itemUniqueNo) &&
                false == item.locked)
            {
                m_BagItemList.Add(item);
            }

        }

        //マッピング生成
        m_UniqueWeaponInfo.Clear();
        // Both caches are cleared before refilling, so the maps hold only items from this screen's
        // bag and garage lists.
        m_UniqueArmorInfo.Clear();
        foreach (var item in m_BagItemList)
        {
            var elem = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);
            if (elem.itemKind == (int)ItemElementBase.NewItemKind.WEAPON)
            {
                m_UniqueWeaponInfo.Add(item.itemUniqueNo, CommonUtil.GetDisguiseWeaponUniquePacket(item));
            }
            else if (elem.itemKind == (int)ItemElementBase.NewItemKind.ARMOR)
            {
                m_UniqueArmorInfo.Add(item.itemUniqueNo, CommonUtil.GetDisguiseClothUniquePacket(item));
            }
        }
        // The dialog is removed after the bag mapping. The garage mapping below is local work and
        // needs no server call.
        CommonUtilBase.DeleteConnectDialog();

        foreach (var item in m_GarageItemList)
        {
            var elem = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);
            if (elem.itemKind == (int)ItemElementBase.NewItemKind.WEAPON)
            {
                m_UniqueWeaponInfo.Add(item.itemUniqueNo, CommonUtil.GetDisguiseWeaponUniquePacket(item));
            }
            else if (elem.itemKind == (int)ItemElementBase.NewItemKind.ARMOR)
            {
                m_UniqueArmorInfo.Add(item.itemUniqueNo, CommonUtil.GetDisguiseClothUniquePacket(item));
            }
        }

        // BarScrollFunc receives the new top index when a list scrolls, so the reused bar objects
        // are refilled with the items now in view.
        m_LeftScrollBarList.BarClickFunc = (bar) => { ClickLeftBar(bar); };
        m_LeftBarPabel.BarScrollFunc = UpdatePetPanel;
        // Creates one bar per bag item with an empty per-bar setup. Contents are written later by
        // UpdatePetPanel through UpdateInfo.
        m_LeftScrollBarList.CreateAndSetBar((bar, index) => { }, m_BagItemList.Count, PetFoodBar.resPath);

        m_RightScrollBarList.BarClickFunc = (bar) => { ClickRightBar(bar); };
        m_RightBarPabel.BarScrollFunc = UpdateMaterialPanel;
        // Nothing is chosen yet, so the right pane starts with its placeholder.
        CreateNoSelectedBar();

        // Must run before UpdateInfo, because UpdateInfo ends in UpdateFocus, which uses
        // m_FocusCom.
        SetFocus();

        // The first rebuild yields the full bag list (DEFAULT filter, empty selection), so the
        // difference is 0 and UpdateInfo does not resize the bars made above. With 12 bag items,
        // both counts are 12.
        prevCurrentItemCount = m_BagItemList.Count;
        UpdateInfo();

        List<string> strList = new List<string>();
        foreach (var item in m_CatNameDic.Values)
        {
            strList.Add(item);
        }

        // The pull-down hands back the chosen display name. It is mapped to a category by value,
        // and an unmatched name falls back to DEFAULT.
        m_PullDownList.Init(strList, (str) =>
        {
            ItemElementBase.NewItemKind nextNewItemKind = ItemElementBase.NewItemKind.DEFAULT;
            foreach (var pair in m_CatNameDic.GetEnumerable())
            {
                if (pair.Value == str)
                {
                    nextNewItemKind = pair.Key;
                    break;
                }
            }

            ChangeCategory(nextNewItemKind);
        });

        // Nothing is selected yet, so the decide button starts grayed and its collider is off.
        enableDecideButton(false);
        yield break;
    }


    /// <summary>
    /// 武器の固有情報のキャッシュ取得
    /// </summary>
    /// <param name="uniqueID">ユニークID</param>
    private Coroutine WeaponUniqueInfoGet(long uniqueID)
    {
        // Fetches one weapon's details and stores them under uniqueID when the response arrives.
        // Returning the Coroutine lets a caller yield until the cache entry exists.
        return StartCoroutine(CreateWindowManager.weaponUniqueInfoGet(
            delegate (ItemInfoWeaponResponsePacket in_res)
            {
                m_UniqueWeaponInfo.Add(uniqueID, in_res);
            },
            uniqueID));
    }

    /// <summary>
    /// 防具の固有情報のキャッシュ取得
    /// </summary>
    /// <param name="uniqueID">ユニークID</param>
    private Coroutine ArmorUniqueInfoGet(long uniqueID)
    {
        // Same as WeaponUniqueInfoGet but for armor; the result goes into m_UniqueArmorInfo.
        return StartCoroutine(CreateWindowManager.armorUniqueInfoGet(
            delegate (ItemInfoClothingResponsePacket in_res)
            {
                m_UniqueArmorInfo.Add(uniqueID, in_res);
            },
            uniqueID));
    }

    /// <summary>
    /// text取得
    /// </summary>
    private void SetText()
    {
        labelLeftTitle.text = StringTable.GetStringTable(StringTable.TableData.SYNTHESIS_SELECT);
        labelRightTitle.text = StringTable.GetStringTable(StringTable.TableData.SYNTHESIS_MATERIAL);

        labelBagGarage.text = StringTable.GetStringTable(StringTable.TableData.BAG);
        buttonLabelBagGarage.text = StringTable.GetStringTable(StringTable.TableData.SWICH_BAG_TO_GARAGE);

        labelCategory.text = StringTable.GetStringTable(StringTable.TableData.CATEGORY);

        labelEquipInfo.text = StringTable.GetStringTable(StringTable.TableData.EQUIP_INFO);
        buttonLabelEquipInfo.text = StringTable.GetStringTable(StringTable.TableData.SHOW_EQUIP_INFO);

        buttonLabelDecide.text = StringTable.GetStringTable(StringTable.TableData.OK);
        buttonLabelCancel.text = StringTable.GetStringTable(StringTable.TableData.CANCEL);

        labelEnhancePet.text = StringTable.GetStringTable(StringTable.TableData.ENHANCE_PET);
        labelSelectItem.text = StringTable.GetStringTable(StringTable.TableData.USE_PET_FOOD);

        // Shows 0 of MATERIAL_MAX until UpdateInfo writes the real count.
        valueLabelSelectCount.text = string.Format(StringTable.GetStringTable(StringTable.TableData.SELECTION_NUM), 0, MATERIAL_MAX);

        labelExp.text = StringTable.GetStringTable(StringTable.TableData.GAIN_EXP);
        checkboxLabelOpenDetail.text = StringTable.GetStringTable(StringTable.TableData.DETAIL_DISP);
    }

    /// <summary>
    /// クリック時に呼ばれるメソッド
    /// </summary>
    /// <param name="component">大元の呼び出し親になるBoxcolliderがついたオブジェクト</param>
    public override void OnChildClick(GameObject component)
    {
        // Cleared first so that the UpdateFocus run by a later refresh keeps focus on the pressed
        // button instead of jumping to a bar.
        leftSelectBarIndex = -1;
        rightSelectBarIndex = -1;

        // Dispatch relies on the prefab's GameObject names; renaming a button object in the prefab
        // silently stops its action.
        switch (component.name)
        {
            case "OKButton":
                ClickOKButton();
                break;
            case "CancelButton":
                ClickCancelButton();
                break;
            case "BagButton":
                ClickBagOrGrageButton();
                break;
            case "EquipInfoButton":
                ClickEquipInfoButton();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// バックキーを押したとき
    /// </summary>
    public override void OnBackKey()
    {
        // Back acts as cancel only when no connecting dialog is open.
        var isConnectDialogExists = ConnectingDialogBase.IsExist;
        if (!isConnectDialogExists)
        {
            ClickCancelButton();
        }
    }

    /// <summary>
    /// 使用するボタン押下時
    /// </summary>
    private void ClickOKButton()
    {
        // Hidden, not destroyed, so a Negative result can show it again with the selection intact.
        gameObject.SetActive(false);

        // Declared before assignment so the result lambda can destroy the menu it belongs to.
        PetFoodUseConfirmMenu menu = null;
        menu = PetFoodUseConfirmMenu.Create(
            res =>
            {
                // Positive and Evolve both close the confirmation menu and pass the result on,
                // leaving this window hidden for the callback's owner to handle. Other results do
                // nothing here.
                if (res == GameConstants.WindowResult.Positive)
                {
                    Destroy(menu.gameObject);
                    callBack.Invoke(GameConstants.WindowResult.Positive);
                }
                else if (res == GameConstants.WindowResult.Negative)
                {
                    Destroy(menu.gameObject);
                    this.gameObject.SetActive(true);
                }
                else if (res == GameConstants.WindowResult.Evolve)
                {
                    Destroy(menu.gameObject);
                    callBack.Invoke(res);
                }
            },
            PetFoodUseConfirmMenu.Mode.NormalConfirm,
            m_SelectItemList,
            barEnhancePet.PetData, addExp);
    }

    /// <summary>
    /// キャンセルボタン押下時
    /// </summary>
    private void ClickCancelButton()
    {
        // Only reports Negative; closing this window is left to the callback's owner.
        callBack.Invoke(GameConstants.WindowResult.Negative);
    }

    /// <summary>
    /// 「インベントリ」「ガレージ」切り替えボタン押下時
    /// </summary>
    private void ClickBagOrGrageButton()
    {
        // The button label names the list the next press switches to, so it is swapped along with
        // the flag.
        isBagList = !isBagList;

        if (isBagList)
        {
            buttonLabelBagGarage.text = StringTable.GetStringTable(StringTable.TableData.SWICH_BAG_TO_GARAGE);
        }
        else
        {
            buttonLabelBagGarage.text = StringTable.GetStringTable(StringTable.TableData.SWICH_GARAGE_TO_BAG);
        }

        // Rebuilds the left pane from the other source; chosen amounts are still subtracted
        // because the selection is kept.
        SwitchItemList();
    }

    /// <summary>
    /// 「付属情報」表示切り替えボタン押下時
    /// </summary>
    private void ClickEquipInfoButton()
    {
        // Applies the toggle at once to every bar object in both panes; later redraws re-apply it
        // per bar.
        isEquipStatusInfo = !isEquipStatusInfo;

        if (isEquipStatusInfo)
        {
            buttonLabelEquipInfo.text = StringTable.GetStringTable(StringTable.TableData.HIDE_EQUIP_INFO);
        }
        else
        {
            buttonLabelEquipInfo.text = StringTable.GetStringTable(StringTable.TableData.SHOW_EQUIP_INFO);
        }

        //付属情報の表示非表示
        for (int i = 0; i < m_LeftScrollBarList.list.Count; i++)
        {
            m_LeftScrollBarList.list[i].EnableStatusInfo(isEquipStatusInfo);
        }

        for (int i = 0; i < m_RightScrollBarList.list.Count; i++)
        {
            m_RightScrollBarList.list[i].EnableStatusInfo(isEquipStatusInfo);
        }
    }

    /// <summary>
    /// 右側パネルへバーを移動
    /// </summary>
    /// <param name="bar">バーの親になるコンポネート</param>
    private void ClickLeftBar(GameObject bar)
    {
        // Ignores the click when the entry limit is reached, when the left list is empty (only the
        // placeholder can be clicked), or when the pet is already at max level.
        if (m_SelectItemList.Count >= MATERIAL_MAX ||
            m_CurrentItemList.Count <= 0 ||
            barEnhancePet.isLvMax)
        {
            return;
        }

        var selectBar = bar.GetComponent<PetFoodBar>();

        //詳細を表示する場合
        if (checkboxOpenDetail.isChecked)
        {
            gameObject.SetActive(false);

            // 詳細ダイアログ用ボタン生成
            ItemDetailPreviewWindow menu = null;
            menu = ItemDetailPreviewWindow.Create(
                (str, cnt) =>
                {
                    // Shown again whether the picker ended with OK or cancel.
                    gameObject.SetActive(true);

                    if (str == "OKButton")
                    {
                        var item = new InventoryListResponsePacket.Bag();

                        item = selectBar.ItemInfo;
                        // Choosing the whole displayed stack counts as a full move. For example, a
                        // bar showing 5 with cnt 5 takes this branch, while cnt 2 takes the
                        // partial branch below.
                        if (cnt == selectBar.ItemInfo.itemCount)
                        {
                            // A full move of an item already partly chosen adds cnt to the
                            // existing entry and removes the left bar, because nothing of that
                            // item remains.
                            var idx = m_SelectItemList.FindIndex(it => it.itemUniqueNo == item.itemUniqueNo);
                            if (0 <= idx)
                            {
                                // 既に選んでいたら個数を更新
                                item = m_SelectItemList[idx];
                                item.itemCount += cnt;
                                m_SelectItemList[idx] = item;

                                //左側のパネルからバー削除
                                m_CurrentItemList.Remove(selectBar.ItemInfo);
                                if (m_LeftScrollBarList.ViewMax > m_CurrentItemList.Count)
                                {
                                    m_LeftScrollBarList.DestroyBar(selectBar);
                                }
                                else
                                {
                                    m_LeftScrollBarList.RemoveBarSpace();
                                }
                            }
                            else
                            {
                                AddFoodToRightPanel(selectBar);
                            }
                        }
                        else
                        {
                            {
                                var idx = m_SelectItemList.FindIndex(it => it.itemUniqueNo == item.itemUniqueNo);
                                if (0 <= idx)
                                {
                                    // 既に選んでいたら個数を更新
                                    item = m_SelectItemList[idx];
                                    item.itemCount += cnt;
                                    m_SelectItemList[idx] = item;
                                }
                                else
                                {
                                    // First partial pick of this item: the placeholder goes, a
                                    // right bar is added at the bottom, and the new entry records
                                    // only cnt units.
                                    DestroyNoSelectedBar();

                                    item.itemCount = cnt;
                                    var materialBar = m_RightScrollBarList.CreateAddBar(PetFoodBar.resPath);

                                    m_RightScrollBarList.RepositionBottom();

                                    materialBar.SetItemInfo(item, petId);

                                    m_SelectItemList.Add(item);
                                }
                            }
                            {
                                //左(現在表示しているフードリスト)の数を減らす
                                var idx = m_CurrentItemList.FindIndex(it => it.itemUniqueNo == item.itemUniqueNo);
                                item = m_CurrentItemList[idx];
                                item.itemCount -= cnt;
                                m_CurrentItemList[idx] = item;

                            }
                        }
                        // The refresh runs only on OK; a cancelled picker leaves both lists
                        // unchanged.
                        UpdateInfo();

                    }
                    else if (str == "CancelButton")
                    {

                    }

                    // The picker is destroyed on every outcome, after its result has been handled.
                    Destroy(menu.gameObject);
                },
                selectBar.ItemInfo, null);

            // Set after Create returns, because the window object must exist before its title can
            // be changed.
            menu.TitleLabelText = StringTable.GetStringTable(StringTable.TableData.NUM_DESIGNATION);

        }
        else
        {
            // Moves the full stack on the bar and refreshes.
            AddFoodToRightPanel(selectBar);
            UpdateInfo();
        }
    }

    /// <summary>
    /// 左側パネルバー移動
    /// </summary>
    /// <param name="bar">バーの親になるコンポネート</param>
    private void ClickRightBar(GameObject bar)
    {
        // Nothing is chosen, so the only right-side bar is the placeholder.
        if (m_SelectItemList.Count <= 0)
        {
            return;
        }


        var svParent = bar.GetComponent<PetFoodBar>();
        // Returns the whole chosen entry; there is no partial return.
        AddFoodToLeftPanel(svParent);

        UpdateInfo();
    }

    /// <summary>
    /// 左のバーの設定
    /// </summary>
    /// <param name="startIndex">表示開始的なアレ</param>
    private void UpdatePetPanel(int startIndex)
    {
        // While the placeholder is showing there are no real bars to fill.
        if (m_BarNotExistFood != null)
        {
            return;
        }

        // Clamps so the visible window never runs past the end. For example, with 10 items, 6 bars
        // and startIndex 7, 7+6 >= 10 gives startIndex 4, so items 4 to 9 are shown.
        if (startIndex < 0)
        {
            startIndex = 0;
        }
        else if (m_CurrentItemList.Count <= startIndex + m_LeftScrollBarList.listCount)
        {
            startIndex = m_CurrentItemList.Count - m_LeftScrollBarList.listCount;
        }

        // Read once for all bars. At the limit every bar is disabled with a reason text, even
        // though its item is still listed.
        bool isMax = m_SelectItemList.Count >= MATERIAL_MAX;

        for (int i = 0; i < m_LeftScrollBarList.listCount; i++)
        {
            // Each reused bar is refilled, and weapon or armor details are attached only when the
            // cache has this unique number.
            m_LeftScrollBarList.list[i].SetItemInfo(m_CurrentItemList[startIndex], petId);
           
                //防具・武器であれば
                if (m_UniqueWeaponInfo.ContainsKey(m_CurrentItemList[startIndex].itemUniqueNo) == true)
                {
                    m_LeftScrollBarList.list[i].SetWeaponInfo(m_CurrentItemList[startIndex], m_UniqueWeaponInfo[m_CurrentItemList[startIndex].itemUniqueNo]);
                }
                else if (m_UniqueArmorInfo.ContainsKey(m_CurrentItemList[startIndex].itemUniqueNo) == true)
                {
                    m_LeftScrollBarList.list[i].SetArmorInfo(m_CurrentItemList[startIndex], m_UniqueArmorInfo[m_CurrentItemList[startIndex].itemUniqueNo]);
                }


            if (isMax == true)
            {
                m_LeftScrollBarList.list[i].DisableSelect(StringTable.GetStringTable(StringTable.TableData.CHEAP));
            }
            else if (barEnhancePet.isLvMax)
            {
               //強化するペットのレベルが最大の場合
               m_LeftScrollBarList.list[i].DisableSelect(StringTable.GetStringTable(StringTable.TableData.NO_USE_EXPOVER));
            }
            else
            {
                m_LeftScrollBarList.list[i].EnableSelect();
            }

            //左側のパネルの「状態異常付与」
            m_LeftScrollBarList.list[i].EnableStatusInfo(isEquipStatusInfo);

            ++startIndex;
        }

    }

    /// <summary>
    /// マテリアルのバーの設定
    /// </summary>
    /// <param name="startIndex">表示開始的なアレ</param>
    private void UpdateMaterialPanel(int startIndex)
    {
        // Skipped while the no-selection placeholder exists.
        if (m_BarNotSelectedFood != null)
        {
            return;
        }

        // Same clamping as UpdatePetPanel, over m_SelectItemList. Right bars are never disabled,
        // so a chosen item can always be returned.
        if (startIndex < 0)
        {
            startIndex = 0;
        }
        else if (m_SelectItemList.Count <= startIndex + m_RightScrollBarList.listCount)
        {
            startIndex = m_SelectItemList.Count - m_RightScrollBarList.listCount;
        }

        for (int i = 0; i < m_RightScrollBarList.listCount; i++)
        {

            m_RightScrollBarList.list[i].SetItemInfo(m_SelectItemList[startIndex], petId);

           
                //防具・武器であれば
                if (m_UniqueWeaponInfo.ContainsKey(m_SelectItemList[startIndex].itemUniqueNo) == true)
                {
                    m_RightScrollBarList.list[i].SetWeaponInfo(m_SelectItemList[startIndex], m_UniqueWeaponInfo[m_SelectItemList[startIndex].itemUniqueNo]);
                }
                else if (m_UniqueArmorInfo.ContainsKey(m_SelectItemList[startIndex].itemUniqueNo) == true)
                {
                    m_RightScrollBarList.list[i].SetArmorInfo(m_SelectItemList[startIndex], m_UniqueArmorInfo[m_SelectItemList[startIndex].itemUniqueNo]);
                }


            //右側のパネルの「状態異常付与」
            m_RightScrollBarList.list[i].EnableStatusInfo(isEquipStatusInfo);

            ++startIndex;
        }

    }

    /// <summary>
    /// ペットフードを右側パネルへ移動
    /// </summary>
    /// <param name="selectBar">移動するペットフードのデータ</param>
    private void AddFoodToRightPanel(PetFoodBar selectBar)
    {
        {
            // Remembers where the clicked bar was, so UpdateFocus can put focus back on the bar
            // that now takes its place.
            rightSelectBarIndex = -1;
            leftSelectBarIndex = m_LeftScrollBarList.FindIndex(selectBar);

            // The first choice replaces the right placeholder.
            DestroyNoSelectedBar();
            
                // 現在表示しているフードリストから削除
                m_CurrentItemList.Remove(selectBar.ItemInfo);

            // When the remaining items all fit in view, the bar object itself is destroyed.
            // Otherwise the bar objects are kept and the scroll space shrinks by one, and the next
            // redraw shifts the items up.
            if (m_LeftScrollBarList.ViewMax > m_CurrentItemList.Count)
            {
                m_LeftScrollBarList.DestroyBar(selectBar);
            }
            else
            {
                m_LeftScrollBarList.RemoveBarSpace();
            }

            {
                // Merges with an existing entry so one item never takes two entries. In that case
                // it returns before the left list is repositioned.
                var idx = m_SelectItemList.FindIndex(item => item.itemUniqueNo == selectBar.ItemInfo.itemUniqueNo);
                if (idx >= 0)
                {
                    // 既に選んでいたら個数を更新
                    var item = m_SelectItemList[idx];
                    item.itemCount += selectBar.ItemInfo.itemCount;
                    m_SelectItemList[idx] = item;
                    return;
                }
                else
                {
                    // A new right bar is appended at the bottom. Its contents are written by the
                    // UpdateInfo that follows.
                    m_SelectItemList.Add(selectBar.ItemInfo);
                    var materialBar = m_RightScrollBarList.CreateAddBar(PetFoodBar.resPath);
                    m_RightScrollBarList.RepositionBottom();
                }
            }
            // Keeps the current scroll offset instead of jumping to the top.
            m_LeftScrollBarList.RepositionHoldScroll();
        }
    }

    /// <summary>
    /// ペットフードを左側パネルへ移動
    /// </summary>
    /// <param name="selectBar">移動するペットフードのデータ</param>
    private void AddFoodToLeftPanel(PetFoodBar selectBar)
    {
        leftSelectBarIndex = -1;
        // Remembers the right-side position for the focus restore in UpdateFocus.
        rightSelectBarIndex = m_RightScrollBarList.FindIndex(selectBar);

        // A returned item gives the left pane content, so its placeholder goes first.
        DestroyNotExistBar();

        // From here on the item no longer counts as chosen. That alone is enough for it to
        // reappear when its source list is next rebuilt.
        m_SelectItemList.Remove(selectBar.ItemInfo);

        // Destroys the bar when everything fits in view, and shows the placeholder again once the
        // selection is empty. Otherwise only the scroll space shrinks.
        if (m_RightScrollBarList.ViewMax > m_SelectItemList.Count)
        {
            m_RightScrollBarList.DestroyBar(selectBar);

            if (0 >= m_SelectItemList.Count)
            {
                CreateNoSelectedBar();
            }
        }
        else
        {
            m_RightScrollBarList.RemoveBarSpace();
        }

        int idx = -1;

        if (isBagList == true)
        {
            idx = m_BagItemList.FindIndex(item => item.itemUniqueNo == selectBar.ItemInfo.itemUniqueNo);
        } else
        {
            idx = m_GarageItemList.FindIndex(item => item.itemUniqueNo == selectBar.ItemInfo.itemUniqueNo);
        }
        
        // An item whose source is not the list now shown gets no left bar here. It comes back when
        // the player switches to its list.
        if (idx < 0) { return; }

        var returnElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(selectBar.ItemInfo.itemNo);
        if (m_NowDispKind != ItemElementBase.NewItemKind.DEFAULT
            && returnElement.itemKind != (int)m_NowDispKind) { return; }

        // 現在表示しているフードリストに足す
        {
            // キャッシュにあったら個数を増やす、でなければ生成
            idx = m_CurrentItemList.FindIndex(item => item.itemUniqueNo == selectBar.ItemInfo.itemUniqueNo);
            if (idx >= 0)
            {
                // 既に選んでいたら個数を更新
                var item = m_CurrentItemList[idx];
                item.itemCount += selectBar.ItemInfo.itemCount;
                m_CurrentItemList[idx] = item;
                return;
            }
            else
            {
                m_CurrentItemList.Add(selectBar.ItemInfo);
                var bar = m_LeftScrollBarList.CreateAddBar(PetFoodBar.resPath);
            }
        }
        // Keeps both panes at their current scroll offsets after the bar changes.
        m_LeftScrollBarList.RepositionHoldScroll();
        m_RightScrollBarList.RepositionHoldScroll();
    }

    /// <summary>
    /// Clears every left bar, then creates the placeholder once and reuses it, reset to the top of
    /// the list.
    /// </summary>
    private void CreateNotExistBar()
    {
        m_LeftScrollBarList.AllBarDestroy();

        if (m_BarNotExistFood == null)
        {
            m_BarNotExistFood = CommonApiBase.CreateUi(m_LeftScrollBarList.BarRoot.name, PetFoodBar.resPath, true).GetComponent<PetFoodBar>();
            m_BarNotExistFood.gameObject.name = "NotExistBar";
    
            m_LeftScrollBarList.AddBar(m_BarNotExistFood);
            // Placed at local z 0 after being added to the list.
            m_BarNotExistFood.transform.SetLocalPosZ(0);
        }
        m_BarNotExistFood.SetNotExist(StringTable.GetStringTable(StringTable.TableData.PET_FOOD));
        m_BarNotExistFood.gameObject.SetActive(true);
        m_LeftScrollBarList.ScrollReset();

    }

    /// <summary>
    /// Nulling the field is what lets UpdatePetPanel fill bars again.
    /// </summary>
    private void DestroyNotExistBar()
    {
        if (m_BarNotExistFood != null)
        {
            m_LeftScrollBarList.DestroyBar(m_BarNotExistFood);
            m_BarNotExistFood = null;
        }
    }

    /// <summary>
    /// Right-pane counterpart of CreateNotExistBar, labelled as "nothing selected".
    /// </summary>
    private void CreateNoSelectedBar()
    {
        m_RightScrollBarList.AllBarDestroy();
        if (m_BarNotSelectedFood == null)
        {
            m_BarNotSelectedFood = CommonApiBase.CreateUi(m_RightScrollBarList.BarRoot.name, PetFoodBar.resPath, true).GetComponent<PetFoodBar>();
            m_BarNotSelectedFood.gameObject.name = "NonSelectBar";

            m_RightScrollBarList.AddBar(m_BarNotSelectedFood);
            m_BarNotSelectedFood.transform.SetLocalPosZ(0);
        }
        m_BarNotSelectedFood.SetNotExist(StringTable.GetStringTable(StringTable.TableData.NO_SELECTED));
        m_BarNotSelectedFood.gameObject.SetActive(true);
        m_RightScrollBarList.ScrollReset();

    }

    /// <summary>
    /// After this runs, UpdateMaterialPanel fills bars again; it is called before the first real
    /// right bar is added.
    /// </summary>
    private void DestroyNoSelectedBar()
    {
        if (m_BarNotSelectedFood != null)
        {
            m_RightScrollBarList.DestroyBar(m_BarNotSelectedFood);
            m_BarNotSelectedFood = null;
        }

    }

    /// <summary>
    /// プロパティの表記を更新
    /// </summary>
    private void UpdateInfo()
    {
        // The rebuild comes first because the empty check and the resize below depend on the new
        // count.
        UpdateCurrentItemList();

        if (m_CurrentItemList.Count <= 0)
        {
            CreateNotExistBar();
        }
        else if (Mathf.Abs(prevCurrentItemCount - m_CurrentItemList.Count) >= 2 ||
            (prevCurrentItemCount == 0 && m_CurrentItemList.Count == 1))
        {
            // Going from 0 to 1 means the placeholder was showing, so it is removed before the
            // real bar space is built.
            DestroyNotExistBar();
            m_LeftScrollBarList.SetBarSpaceSize(PetFoodBar.resPath, m_CurrentItemList.Count);
        }
        prevCurrentItemCount = m_CurrentItemList.Count;

        // Runs before the redraw, so UpdatePetPanel reads barEnhancePet.isLvMax after
        // CalculateSynthesisLv has been given the new total.
        CalcExp();

        UpdatePetPanel(m_LeftScrollBarList.topIndex);
        UpdateMaterialPanel(m_RightScrollBarList.topIndex);

        valueLabelSelectCount.text = string.Format(StringTable.GetStringTable(StringTable.TableData.SELECTION_NUM), m_SelectItemList.Count, MATERIAL_MAX);
        // Turns red when the entry limit is reached, the same moment left bars become disabled.
        valueLabelSelectCount.color = (m_SelectItemList.Count >= MATERIAL_MAX) ? Color.red : Color.white;

        // Enabled as soon as at least one entry is chosen.
        enableDecideButton(m_SelectItemList.Count > 0);

        // Runs last so focus targets the bars as they now exist.
        UpdateFocus();
    }


    /// <summary>
    ///  現在表示しているフードリストを更新
    /// </summary>
    void UpdateCurrentItemList()
    { 
        // Built fresh from the source list on every call; the displayed kind filter and the
        // selection decide its contents.
        m_CurrentItemList.Clear();

        List<InventoryListResponsePacket.Bag> itemList = null;
        if (isBagList == true)
        {
            itemList = m_BagItemList;
        } else
        {
            itemList = m_GarageItemList;
        }

        foreach (InventoryListResponsePacket.Bag itemInfo in itemList)
        {
            var itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemInfo.itemNo);

            // DEFAULT lets every item through; any other kind must match the item's itemKind from
            // itemData.
            if (m_NowDispKind == ItemElementBase.NewItemKind.DEFAULT
                || itemElement.itemKind == (int)m_NowDispKind)
            {
                // Shows only what is left of a partly chosen item. For example, a stack of 8 with
                // 3 chosen shows 5, and with all 8 chosen it is left out because the counts match.
                int idx = m_SelectItemList.FindIndex(it => it.itemUniqueNo == itemInfo.itemUniqueNo);
                if (idx >= 0)
                {
                    // リストには入っているのにリストのアイテムの個数と一致しない場合、
                    // 差の個数を取得
                    if (m_SelectItemList[idx].itemCount != itemInfo.itemCount)
                    {
                        var tmpItemInfo = new InventoryListResponsePacket.Bag();
                        tmpItemInfo = itemInfo;
                        tmpItemInfo.itemCount -= m_SelectItemList[idx].itemCount;
                        m_CurrentItemList.Add(tmpItemInfo);
                    }
                    continue;
                }

                m_CurrentItemList.Add(itemInfo);
            }
        }
    }

    private void SwitchItemList()
    {
        // Unlike UpdateInfo, the bar space is always resized, because the whole list has changed.
        // Experience and count labels stay as they are, since the selection has not changed.
        UpdateCurrentItemList();

        if (m_CurrentItemList.Count <= 0)
        {
            CreateNotExistBar();
        }
        else
        {
            DestroyNotExistBar();
            m_LeftScrollBarList.SetBarSpaceSize(PetFoodBar.resPath, m_CurrentItemList.Count);
        }
        prevCurrentItemCount = m_CurrentItemList.Count;

        UpdatePetPanel(m_LeftScrollBarList.topIndex);

        UpdateFocus();
    }

    /// <summary>
    /// 加算される経験値を計算
    /// </summary>
    private void CalcExp()
    {
        // Sums each chosen entry's experience times its count. Foods with no data for this pet add
        // nothing. For example, 3 units at 100 plus 2 at 250 give 800, shown as "800Exp". The #,0
        // format adds group separators, so 12345 shows as "12,345Exp" under a culture that uses
        // commas.
        addExp = 0;

        foreach (var item in m_SelectItemList.GetEnumerable())
        {
            var elem = GlobalResources.GLOBAL_RESOURCES.petFoodItemData.Find(item.itemNo, petId);
            if (elem != null)
                addExp += elem.exp * item.itemCount;
        }

        valueLabelExp.text = string.Format("{0:#,0}Exp", addExp);

        // Gives the pet bar the projected total; restNextExp read below is the value after this
        // call.
        barEnhancePet.CalculateSynthesisLv(addExp);

        labelRestExp.text = string.Format(StringTable.GetStringTable(StringTable.TableData.NEXT_EXPO), CommonUtil.GetTextOfMoneyAmount(barEnhancePet.restNextExp));
    }

    /// <summary>
    /// 決定ボタンの状態変更
    /// </summary>
    /// <param name="_enable">操作可能</param>
    private void enableDecideButton(bool _enable)
    {
        // Turning off the collider is what blocks clicks; the gray colors only show the state.
        if (_enable == true)
        {
            buttonLabelDecide.color = Color.white;
            spriteDecideButton.color = Color.white;
            boxcolDecideButton.enabled = true;
        }
        else
        {
            buttonLabelDecide.color = Color.gray;
            spriteDecideButton.color = Color.gray;
            boxcolDecideButton.enabled = false;
        }
    }

  



    /// <summary>
    /// カテゴリの変更
    /// </summary>
    private void ChangeCategory(ItemElementBase.NewItemKind dispKind)
    {
        // The placeholder is dropped first so UpdatePetPanel is not blocked. SwitchItemList then
        // recreates it if the new category has no items.
        m_NowDispKind = dispKind;
        DestroyNotExistBar();
        SwitchItemList();
    }

    /// <summary>
    /// フォーカスのセット
    /// </summary>
    private void SetFocus()
    {
        // Builds focus over the current controls. The cancel key moves focus to the cancel button
        // instead of closing the window.
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.BtoUtoLtoR, gameObject);
        m_FocusCom.onCancelKeyAction = () =>
        {
            m_FocusCom.SelectObject(buttonLabelCancel.transform.parent.gameObject);
        };

        // Lets each scroll list move focus across its bars through the shared focus component.
        m_LeftScrollBarList.SetFocusMoveAction(m_FocusCom);
        m_RightScrollBarList.SetFocusMoveAction(m_FocusCom);
    }

    /// <summary>
    /// フォーカスの更新
    /// </summary>
    private void UpdateFocus()
    {
        // Keeps the current focus unless a bar position was recorded by a move.
        GameObject nextSelectedObject = m_FocusCom.selectedObject;
        // Registers the parts again because bars may have been created or destroyed since the last
        // refresh.
        m_FocusCom.SetParts(GetFocusObjList(), true);

        #region 選択したオブジェクトの更新

        //左側パネルのバーを選択させる場合
        if (leftSelectBarIndex >= 0)
        {
            // Clamps to the last existing bar. For example, if focus was on bar index 5 and only 5
            // bars remain, index 4 is selected.
            if (leftSelectBarIndex >= m_LeftScrollBarList.listCount)
            {
                leftSelectBarIndex = (m_LeftScrollBarList.listCount - 1);
            }

            GameObject nextSelectObject = m_LeftScrollBarList.GetBarObject(leftSelectBarIndex);

            nextSelectedObject = nextSelectObject;
        }

        //右側パネルのバーを選択させる場合
        else if (rightSelectBarIndex >= 0)
        {
            if (rightSelectBarIndex >= m_RightScrollBarList.listCount)
            {
                rightSelectBarIndex = (m_RightScrollBarList.listCount - 1);
            }

            GameObject nextSelectObject = m_RightScrollBarList.GetBarObject(rightSelectBarIndex);

            nextSelectedObject = nextSelectObject;
        }

        if (nextSelectedObject != null)
        {
            m_FocusCom.SelectObject(nextSelectedObject);
        }

        #endregion

        #region 左右パネルとボタン類のフォーカスリンクの更新

        // Links are rebuilt after every refresh, because the bar objects they point to may have
        // changed.
        UpdateFocusLink();

        #endregion
    }
    /// <summary>
    /// Clears the old links, then ties the bag/garage, category and equip-info buttons to the
    /// detail checkbox, and the checkbox back to the bag/garage button.
    /// </summary>
    private void UpdateFocusLink()
    {
        //邪魔なリンクを外す
        m_FocusCom.ResetItemLinkElem();

        //インベントリ・ギャラリーボタン
        UIFocusableItemLinkElem buttonLabelBagGarageLink =
            new UIFocusableItemLinkElem(buttonLabelBagGarage.transform.parent.gameObject, null,
            checkboxOpenDetail.gameObject, null, null);

        m_FocusCom.AddItemLinkElem(buttonLabelBagGarageLink);

        //カテゴリ表示ボタン
        UIFocusableItemLinkElem buttonLabelCategoryLink =
            new UIFocusableItemLinkElem(buttonLabelCategory.transform.parent.gameObject, null,
            checkboxOpenDetail.gameObject, null, null);
        m_FocusCom.AddItemLinkElem(buttonLabelCategoryLink);

        //付属情報表示ボタン
        UIFocusableItemLinkElem buttonLabelEquipInfoLink =
            new UIFocusableItemLinkElem(buttonLabelEquipInfo.transform.parent.gameObject, null,
            checkboxOpenDetail.gameObject, null, null);
        m_FocusCom.AddItemLinkElem(buttonLabelEquipInfoLink);

        //詳細表示チェックボックス
        UIFocusableItemLinkElem checkboxOpenDetailLink =
            new UIFocusableItemLinkElem(checkboxOpenDetail.gameObject, buttonLabelBagGarage.transform.parent.gameObject,
            null, null, null);
        m_FocusCom.AddItemLinkElem(checkboxOpenDetailLink);

        // Ties both scroll lists to the detail checkbox and the decide button, so focus can leave
        // a pane in either direction.
        m_LeftScrollBarList.SetFocusLink(m_FocusCom, checkboxOpenDetail.gameObject, buttonLabelDecide.transform.parent.gameObject);

        m_RightScrollBarList.SetFocusLink(m_FocusCom, checkboxOpenDetail.gameObject, buttonLabelDecide.transform.parent.gameObject);
    }


    /// <summary>
    /// フォーカスオブジェクトのリスト取得
    /// </summary>
    List<GameObject> GetFocusObjList()
    {
        // Rebuilt on every call so it includes the pull-down's items and whichever bars currently
        // exist in both panes.
        List<GameObject> ret = new List<GameObject>();
        ret.Add(buttonLabelBagGarage.transform.parent.gameObject);    //インベントリ・ギャラリーボタン
        ret.AddRange(m_PullDownList.GetFocusObjList()); //下方向プルダウンリスト
        ret.Add(buttonLabelEquipInfo.transform.parent.gameObject);    //付属情報表示ボタン
        ret.Add(checkboxOpenDetail.gameObject);      //詳細表示チェックボックス
        ret.AddRange(m_LeftScrollBarList.GetFocusList());       //左のパネルのバー情報
        ret.AddRange(m_RightScrollBarList.GetFocusList());      //右のパネルのバー情報
        ret.Add(buttonLabelDecide.transform.parent.gameObject);       //強化ボタン
        ret.Add(buttonLabelCancel.transform.parent.gameObject);       //キャンセルボタン

        return ret;
    }

}
