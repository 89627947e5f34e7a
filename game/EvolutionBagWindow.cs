/*
 * Shows the player's bag as paged bars, so the player can pick an item to stock as an evolution
 * material, next to a linked reward window created with it. Init fetches the equipment list first
 * and then the inventory. It drops equipped and locked items, sorts the rest into per-category
 * lists and builds one page of bars for the chosen category. Category choice, the page buttons and
 * the page input all rebuild the bars through CreateExec, which reads the shared lists, the page
 * counters and the cached equipment packet. Picking a bar opens a count dialog, and an OK result
 * reloads everything and tells the reward window to update. Keyboard focus is split between a main
 * focus set and a category focus set, switched as the category list opens and closes.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using System;

/// <summary>
/// 進化素材備蓄ウィンドウ
/// </summary>
public class EvolutionBagWindow : UiPanelControl
{
    [SerializeField]
    private UILabel m_TitleLabel;               //タイトル
    [SerializeField]
    private UILabel m_CategoryButtonLabel;      //カテゴリ名前
    [SerializeField]
    private UILabel m_CloseButtonLabel;         //閉じるボタン
    [SerializeField]
    private UILabel m_WeightLabel;              //重さ
    [SerializeField]
    private UILabel m_WeightTextLabel;          //重さラベル
    [SerializeField]
    private UILabel m_FrameLabel;               //バッグの数
    [SerializeField]
    private UILabel m_FrameTextLabel;           //バッグの数ラベル
    [SerializeField]
    private UILabel m_CategoryTextLabel;        //カテゴリラベル
    [SerializeField]
    private UILabel m_PageLabel;                //ページ数ラベル
    [SerializeField]
    private GameObject m_helpBookButton;        //ヘルプボタン
    [SerializeField]
    private InputCheck m_PageInput;             //ページ入力枠

    [SerializeField]
    private UIGrid m_BarGrid;                   //バーのグリッド
    [SerializeField]
    private UIDraggablePanel m_DraggablePanel;  //ドラッグ用パネル
    private List<ItemInfoBar> m_BarList;        //バーのリスト
    private GameObject m_BarPrefab;             //バープレハブ
    /// <summary>
    /// One list per category name, indexed by category number. List 0 is filled with the whole bag
    /// and then trimmed in place to the items that may be shown; the other lists hold subsets of
    /// it.
    /// </summary>
    private List<List<InventoryListResponsePacket.Bag>> m_ItemInfoList;    //アイテム所持リスト
    [SerializeField]
    private UIGrid m_CategoryGrid;              //カテゴリのグリッド
    [SerializeField]
    private TweenScale m_TweenScale;            //カテゴリのイージング
    [SerializeField]
    private BoxCollider m_FullCollider;         //全体の当たり判定
    /// <summary>
    /// These names are invoked by message from the item bars and category bars, so SelectExec and
    /// CategorySort must keep these names and their single-parameter signatures.
    /// </summary>
    private readonly string SELECT_METHOD_NAME = "SelectExec";   //コールバック用
    private readonly string EVENT_METHOD_NAME = "CategorySort";  //コールバック用
    /// <summary>
    /// DraggablePanelReset restores this before every rebuild, so a new page or category starts
    /// from the panel's resting position.
    /// </summary>
    private readonly Vector3 DEFAULT_PANEL_POS = new Vector3(-15, 0, -1);    //ドラッグ用パネルの初期値
    private readonly Vector4 DEFAULT_PANEL_CLIPRANGE = new Vector4(0, 0, 480f, 400f);   //ドラッグ用パネルの初期値

    /// <summary>
    /// Selects which of m_ItemInfoList the bars are built from. It is kept across reloads, so an OK
    /// from the count dialog redraws the same category.
    /// </summary>
    private ItemBagUIManager.ItemCategory m_CategoryIndex = ItemBagUIManager.ItemCategory.ALL;  //カテゴリのインデックス
    private CategoryBar[] m_CategoryBarArray;       //カテゴリのバー保管用配列
    /// <summary>
    /// Bars per page. With 23 items a category spans 3 pages, and page 3 shows items 20 to 22.
    /// </summary>
    private readonly int MAX_BAR_COUNT = 10;      //バーの最大数
    /// <summary>
    /// Never below 1, even for an empty category, because CreateExec forces a zero page count up to
    /// one.
    /// </summary>
    private int m_PageMax = 1;                      //最大ページ数
    private int m_NumPage = 1;                      //現在のページ数
    private SpringPosition m_SpringPos;             //スプリングポジション
    /// <summary>
    /// The order here sets each category's number. Awake makes one item list per entry,
    /// CategoryBarCreate gives bar i the number i, and CategorySort casts that number back into the
    /// index used for the lists.
    /// </summary>
    private readonly string[] m_CategoryNames =
    {
        //カテゴリ名
        StringTable.GetStringTable((StringTable.TableData)199),    //全種
        StringTable.GetStringTable((StringTable.TableData)200),    //道具
        StringTable.GetStringTable((StringTable.TableData)201),    //武器
        StringTable.GetStringTable((StringTable.TableData)202),    //防具
        StringTable.GetStringTable((StringTable.TableData)203),    //食糧
        StringTable.GetStringTable((StringTable.TableData)204),    //状態回復
        StringTable.GetStringTable((StringTable.TableData)205),    //装飾品
    };

    /// <summary>
    /// Keyed by item unique number. Init fills it for every weapon kept in the bag, and CreateExec
    /// reads it when it draws a weapon bar.
    /// </summary>
    CompactDictionary<long, CommonUtilBase.WeaponUniqueInfos> m_WeaponUniqueInfoList; //武器の個別アイテム情報リスト
    /// <summary>
    /// Same as the weapon table, but for armour bars.
    /// </summary>
    CompactDictionary<long, CommonUtilBase.ClothUniqueInfos> m_ClothUniqueInfoList;    //防具の個別アイテム情報リスト

    /// <summary>
    /// Cached by the first request in Init. It is used both to drop equipped items from the lists
    /// and to set equip marks on bars.
    /// </summary>
    private EquipListResponsePacket m_EQListPacket; //装備アイテム情報をサーバーから取得しておくやつ

    /// <summary>
    /// Called when the window closes: OUT_CANCEL from the close button or back key, and OUT_NORMAL
    /// from DestroyObj.
    /// </summary>
    private Action<GameConstants.WindowResult> m_Result;    //窓うｘ記のResultをリターンするやつ。

    //進化報酬ウィンドウ
    private EvolutionRewardWindow m_EvolutionReward;

    //ヘルプ
    HelpBookElement m_helpBookElement = null;

    /// <summary>
    /// 生成
    /// </summary>
    /// <param name="res"></param>
    /// <returns></returns>
    public static EvolutionBagWindow Create(System.Action<GameConstants.WindowResult> res)
    {
        // Resource path of the window prefab, which is instantiated under the root named "UI Root
        // (2D)".
        const string ADDRESS = "ui/EvolutionDungeonController/EvolutionBagWindow";

        GameObject windowObject = CommonApiBase.CreateUi("UI Root (2D)", ADDRESS);
        EvolutionBagWindow window = windowObject.GetComponent<EvolutionBagWindow>();
        // Set right after creation, because every close path calls it without a null check.
        window.m_Result = res;
        return window;
    }

    /// <summary>
    /// Main focus set: category button, bars, page controls, close button and the reward window's
    /// own focus objects.
    /// </summary>
    public UIFocusableComponent m_FocusCom; //うい専用のフォーカスコンポ
    /// <summary>
    /// Focus set for the category bars. It is enabled only while the category list is open.
    /// </summary>
    private UIFocusableComponent m_CatFocusCom; //うい専用のフォーカスコンポ

    protected override void Awake()
    {
        base.Awake();

        UIManager.MainUIVisible = false;

        m_BarList = new List<ItemInfoBar>();                                                                                                    //バーのリスト初期化
        // Every page instantiates its bars from this prefab, so it is loaded once here.
        m_BarPrefab = (GameObject)Resources.Load("ui/EvolutionDungeonController/EvolutionRewardItemBar");                                       //バープレハブロード
        m_ItemInfoList = new List<List<InventoryListResponsePacket.Bag>>();                                                                             //アイテム所持リスト初期化
        // One empty list per category name, so list i lines up with m_CategoryNames[i].
        for(int i = 0; i < m_CategoryNames.Length; ++i)
        {
            //カテゴリ数分リスト作る
            m_ItemInfoList.Add(new List<InventoryListResponsePacket.Bag>());
        }

        m_CategoryBarArray = new CategoryBar[m_CategoryNames.Length];   //カテゴリバー配列初期化
        m_WeaponUniqueInfoList = new CompactDictionary<long, CommonUtilBase.WeaponUniqueInfos>(); //武器の情報初期化
        m_ClothUniqueInfoList = new CompactDictionary<long, CommonUtilBase.ClothUniqueInfos>();    //防具の情報初期化

        // Full-screen collider sized to the UI root. CategoryOpen turns it on while the category
        // list is open and uses its enabled state as the open flag.
        m_FullCollider.size = new Vector3(GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight, 0);

        m_FullCollider.enabled = false;                                                 //全体の当たり判定無効化

        m_TitleLabel.text = StringTable.GetStringTable((StringTable.TableData)811);                            //"タイトルラベル"
        m_CategoryButtonLabel.text = m_CategoryNames[0];                                //カテゴリ名前設定
        m_CloseButtonLabel.text = StringTable.GetStringTable(0);                        //"閉じるボタン"
        m_WeightTextLabel.text = StringTable.GetStringTable((StringTable.TableData)196);                       //"重さラベル初期値"
        m_FrameTextLabel.text = StringTable.GetStringTable((StringTable.TableData)197);                        //"バッグの数ロベル"
        m_CategoryTextLabel.text = StringTable.GetStringTable((StringTable.TableData)198);                     //"カテゴリラベル"

        m_FullCollider.size = new Vector3(GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight, 0);

        m_FullCollider.enabled = false;                                                 //全体の当たり判定無効化

        // Created here so its focus objects already exist when SetFocus and Init ask for them.
        // Every close path destroys it together with this window.
        m_EvolutionReward = EvolutionRewardWindow.Create(this);  //進化報酬ウィンドウ生成

        var pos = transform.localPosition;
        // Sets the window's x position from the UI root width. With a width of 1280 it becomes
        // -640 + 265 = -375.
        transform.localPosition = new Vector3(-GameSystemBase.UIRootWidth * 0.5f + 265, pos.y, pos.z);

        //ヘルプ
        SetHelpBookElement();

        //フォーカス
        SetFocus();
    }

    /// <summary>
    /// ヘルプ
    /// </summary>
    private void SetHelpBookElement()
    {
        // Help is offered only when this window has an enabled invite entry whose help book id
        // resolves. Otherwise the help button is hidden.
        ContentInviteElement? e = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.EvolutionDungeonBag);
        if (e != null)
        {
            // The find result is a nullable struct, so it is unwrapped only after the null check.
            ContentInviteElement element = (ContentInviteElement)e;
            if (element.isEnable)
            {
                m_helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(element.help_book_id);
            }
        }
        if (m_helpBookElement == null)
        {
            m_helpBookButton.SetActive(false);
        }
    }

    // Use this for initialization
    IEnumerator Start()
    {
        // Runs after Awake, where SetFocus built m_CatFocusCom from an empty list because the bar
        // array was still all null. This call fills the array and hands the bars to that focus
        // set.
        CategoryBarCreate();    //カテゴリバー生成

        m_TweenScale.enabled = false;   //イージング
        m_TweenScale.Reset(false);      //イージング
        m_FullCollider.enabled = false; //全体の当たり判定無効化

        // Init waits for both server replies, so the first bars appear only after this yield.
        yield return Init();

        CommonUtilBase.SetActiveRecursively(m_TweenScale.gameObject, false);  //イージングのオブジェを非アクティブ化（これやらないとなぜか落ちる）
    }

    /// <summary>
    /// リストを全部初期化する。
    /// </summary>
    private void AllListClear()
    {
        // Empties every category list and both detail tables, so a reload started from SelectExec
        // rebuilds them from scratch instead of adding on top.
        for (int i = 0; i < m_CategoryNames.Length; ++i)
        {
            m_ItemInfoList[i].Clear();
        }
        m_WeaponUniqueInfoList.Clear();
        m_ClothUniqueInfoList.Clear();
    }


    /// <summary>
    /// Init
    /// </summary>
    public IEnumerator Init()
    {
        int weight = 0;

        AllListClear();            //リスト全部クリア

        DraggablePanelReset();      //ドラッグパネルリセット

        // Stays up for the whole load and is removed only after the bars are built.
        CommonUtilBase.CreateConnectDialog();                                               //うき

        //先に装備品一覧を取得する
        yield return NetManager.inst.ExchangePacket<EquipListResponsePacket>(
            (EquipListResponsePacket equipList) =>
            {
                m_EQListPacket = equipList; //格納
            }
            , new EquipListRequestPacket());
        // Requested after the equipment list because the filter loop below looks items up in
        // m_EQListPacket.
        yield return CommonApi.GetInventoryItemListStart(
            (InventoryListResponsePacket inventory) =>
            {
                // All bag items go into list 0 first. The loop below removes the ones that must
                // not be shown.
                m_ItemInfoList[0].AddRange(inventory.inBag);                          //バッグリストのアイテムを入れる

                // Shows the used count over the capacity as the server reports them, before any
                // filtering.
                m_FrameLabel.text = inventory.inBagItemCount + "/" + inventory.inBagFrameCount;

            });


        // Walks list 0 while removing from it. Each removal steps i back by one, so the item that
        // slides into the freed slot is not skipped.
        for (int i = 0; i < m_ItemInfoList[0].Count; ++i)
        {
            //アイテム種別を取得するようのやつ
            ItemElement itemCsv = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_ItemInfoList[0][i].itemNo);

            // Weight is added before any filtering, so equipped and locked items still count
            // toward the total shown against the player's max weight.
            weight += itemCsv.weight * m_ItemInfoList[0][i].itemCount;                                                              //重さ

            //装備アイテムだった場合
            if (itemCsv.itemKind == GameConstants.EquipCategory.WEAPON || itemCsv.itemKind == GameConstants.EquipCategory.ARMOUR)
            {
                //外すために残しておく
                if (Array.FindIndex(m_EQListPacket.inEquipItemList, id => m_ItemInfoList[0][i].itemUniqueNo == id) >= 0)
                {
                    // Equipped weapons and armour are dropped from list 0 and never reach a
                    // category list.
                    m_ItemInfoList[0].Remove(m_ItemInfoList[0][i]);
                    i--;
                    continue;
                }
            }
            //かわいい装備だった場合
            else if (itemCsv.itemKind == GameConstants.EquipCategory.CUTE || itemCsv.itemKind == GameConstants.EquipCategory.UNDIES)
            {
                //外すために残しておく
                if (Array.FindIndex(m_EQListPacket.avatarItemList, id => m_ItemInfoList[0][i].itemUniqueNo == id) >= 0)
                {
                    // Same for items found in the avatar equipment list.
                    m_ItemInfoList[0].Remove(m_ItemInfoList[0][i]);
                    i--;
                    continue;
                }
            }

            //ロック状態のアイテムはリストに入れない
            if (m_ItemInfoList[0][i].locked)
            {
                // Locked items are dropped after the equip checks. Each branch continues after
                // removing, so an item is removed at most once.
                m_ItemInfoList[0].Remove(m_ItemInfoList[0][i]);
                i--;
                continue;
            }

            //ここからカテゴリごとに分愛
            switch (itemCsv.itemKind)
            {
                // Each kept item is added to its category list and also stays in list 0. Weapon
                // and armour details are looked up here so CreateExec can read them by unique
                // number.
                case GameConstants.EquipCategory.WEAPON:        //武器
                    m_ItemInfoList[(int)ItemBagUIManager.ItemCategory.WEAPON].Add(m_ItemInfoList[0][i]);       //カテゴリごとに追加していく
                    CommonUtil.GetWeaponUniqueInfoNotSever(m_ItemInfoList[0][i], (weapon) =>
                    {
                        m_WeaponUniqueInfoList.Add(weapon.wepPacket.inUniqueNo, weapon);    //武器の詳細情報追加
                    }, true);
                    break;
                case GameConstants.EquipCategory.ARMOUR:        //防具
                    m_ItemInfoList[(int)ItemBagUIManager.ItemCategory.ARMOUR].Add(m_ItemInfoList[0][i]);
                    CommonUtil.GetClothUniqueInfoNotSever(m_ItemInfoList[0][i], (cloth) =>
                    {
                        m_ClothUniqueInfoList.Add(cloth.clothPacket.inUniqueNo, cloth);     //防具の詳細情報追加
                    }, true);
                    break;
                case GameConstants.EquipCategory.USE:
                    m_ItemInfoList[(int)ItemBagUIManager.ItemCategory.TOOL].Add(m_ItemInfoList[0][i]);
                    break;
                case GameConstants.EquipCategory.JOIN_PARTY:    //ペット
                    m_ItemInfoList[(int)ItemBagUIManager.ItemCategory.PET].Add(m_ItemInfoList[0][i]);
                    break;
                case GameConstants.EquipCategory.CUTE:          //装飾品
                    m_ItemInfoList[(int)ItemBagUIManager.ItemCategory.DECOLATION].Add(m_ItemInfoList[0][i]);
                    break;
                case GameConstants.EquipCategory.UNDIES:
                    m_ItemInfoList[(int)ItemBagUIManager.ItemCategory.DECOLATION].Add(m_ItemInfoList[0][i]);
                    break;
                // Items of any other kind stay only in list 0.
                default:                                        //ゴミ
                    break;
            }
        }
        
        // 重さ
        m_WeightLabel.GetComponent<UILabel>().text = weight + "/" + PlayerController.inst.playerStatus.maxWeight;

        // 武器、アーマーの詳細情報から呼ばれるので待ち人数は武器アーマーの数
        int waitAllNum = m_ItemInfoList[(int)ItemBagUIManager.ItemCategory.WEAPON].Count + m_ItemInfoList[(int)ItemBagUIManager.ItemCategory.ARMOUR].Count;

        // Rebuilds the bars for the current category. CreateExec pulls the page number back into
        // range if the reloaded list got shorter.
        CreateExec(m_ItemInfoList[(int)m_CategoryIndex]);

        // うき
        CommonUtilBase.DeleteConnectDialog();

        // Focus parts are reset to the new bars plus the reward window's objects.
        var items = new List<GameObject>();
        items.AddRange(GetFocusObjList());
        items.AddRange(m_EvolutionReward.GetFocusObjList());

        m_FocusCom.SetParts(items);
    }

    /// <summary>
    /// バーを生成
    /// </summary>
    private void CreateExec(List<InventoryListResponsePacket.Bag> items)
    {
        // Old bars are removed first, so m_BarList only ever holds the current page.
        DeleteBar();    //要らないバーは削除

        // Ceiling division: 23 items give 23 / 10 = 2 with remainder 3, so 3 pages; 20 items give
        // exactly 2.
        m_PageMax = items.Count / MAX_BAR_COUNT;        //最大ページ計算
        if ((items.Count % MAX_BAR_COUNT) > 0.0f)
        {
            m_PageMax++;
        }

        //ページがなければ強制的に1ページ
        if (m_PageMax == 0)
        {
            m_PageMax++;
        }

        //聞いたことあるよね
        if (m_NumPage > m_PageMax)
        {
            // If a list shrinks while the window is on page 3 and leaves 15 items, the max becomes
            // 2 and the current page drops to 2.
            m_NumPage = m_PageMax;
        }

        PageLabelUpdate();

        // An empty category shows one bar in off mode instead of an empty panel.
        if (items.Count <= 0)
        {
            GameObject item = CommonApiBase.CreatePreUI(m_BarPrefab, m_BarGrid.transform);
            ItemInfoBar barItem = item.GetComponent<ItemInfoBar>();
            barItem.SetOffMode();
            m_BarList.Add(barItem);
            m_BarGrid.Reposition();
            List<GameObject> emptyFocus = GetFocusObjList();
            emptyFocus.AddRange(m_EvolutionReward.GetFocusObjList());
            m_FocusCom.SetParts(emptyFocus, false);
            return;
        }

        // Index of the page's first item. Page 3 starts at (3 - 1) * 10 = 20, and with 23 items
        // count becomes 3.
        int beginNo = (m_NumPage - 1) * MAX_BAR_COUNT;
        int count = items.Count - beginNo;

        //バーの数が超えてたら最大値にする
        if (count > MAX_BAR_COUNT)
        {
            count = MAX_BAR_COUNT;
        }

        //表示させる分だけ生成
        for (int i = beginNo; i < beginNo + count; i++)
        {
            //生成
            GameObject item = CommonApiBase.CreatePreUI(m_BarPrefab, m_BarGrid.transform);
            if(item != null)
            {
                // Lets a drag that starts on a bar scroll the panel.
                var c = item.AddComponent<UIDragPanelContents>();
                c.draggablePanel = m_DraggablePanel;

                ItemInfoBar barItem = item.GetComponent<ItemInfoBar>();

                ItemElement itemCsv = GlobalResources.GLOBAL_RESOURCES.itemData.find(items[i].itemNo);

                barItem.WindowHalfSize = 200;
                barItem.SetBag(items[i]);                                                                               //アイテム情報をバーにセット
                barItem.SetEventReceiver(this.gameObject, SELECT_METHOD_NAME);                                          //イベントレシーバーを登録
                // ラベル
                if (itemCsv.itemKind == GameConstants.EquipCategory.WEAPON || itemCsv.itemKind == GameConstants.EquipCategory.ARMOUR)
                {
                    // Weapon and armour bars get a red "E" mark when their unique number is in the
                    // equipment list, plus the detail read from the tables filled in Init.
                    barItem.SetLabel(itemCsv.jpName, string.Empty);
                    bool isEquip = Array.FindIndex(m_EQListPacket.inEquipItemList, id => items[i].itemUniqueNo == id) >= 0 ? true : false;
                    barItem.SetEquipMark(isEquip, "E", new Color32(255, 0, 0, 255), new Color32(0, 0, 0, 255));

                    if (itemCsv.itemKind == GameConstants.EquipCategory.WEAPON)
                    {
                        barItem.SetWeaponInfo(m_WeaponUniqueInfoList[items[i].itemUniqueNo]);
                    }
                    else
                    {
                        barItem.SetArmorInfo(m_ClothUniqueInfoList[items[i].itemUniqueNo]);
                    }
                }
                else if (itemCsv.itemKind == GameConstants.EquipCategory.CUTE || itemCsv.itemKind == GameConstants.EquipCategory.UNDIES)
                {
                    barItem.SetLabel(itemCsv.jpName, string.Empty);
                    bool isEquip = Array.FindIndex(m_EQListPacket.avatarItemList, id => items[i].itemUniqueNo == id) >= 0 ? true : false;
                    barItem.SetEquipMark(isEquip, "E", new Color32(255, 0, 0, 255), new Color32(0, 0, 0, 255));
                }
                else if (itemCsv.itemKind == GameConstants.EquipCategory.USE && itemCsv.isShortCut > 0)
                {
                    // Use items that allow shortcuts get an "S" mark when the character's shortcut
                    // set holds this unique number.
                    bool isEquip = ShortCutManager.m_inst.myCharaShortcut.IsShortCut(items[i].itemUniqueNo);
                    barItem.SetLabel(itemCsv.jpName, string.Empty);
                    barItem.SetEquipMark(isEquip, "S", new Color32(0, 200, 255, 255), new Color32(0, 0, 255, 255));
                }
                else
                {
                    // Every other item gets its name with no mark.
                    barItem.SetLabel(itemCsv.jpName, string.Empty);
                    barItem.SetEquipMark(false, string.Empty, Color.white, Color.white);
                }

                m_BarList.Add(barItem); //バー格納
            }
        }

        m_BarGrid.Reposition(); //バーのグリッドを整列

        // Refreshing focus here keeps keyboard navigation in step with the bars just built.
        var items2 = new List<GameObject>();
        items2.AddRange(GetFocusObjList());
        items2.AddRange(m_EvolutionReward.GetFocusObjList());

        m_FocusCom.SetParts(items2, false);
    }

    /// <summary>
    /// バーを削除
    /// </summary>
    private void DeleteBar()
    {
        if (m_BarList != null)
        {
            for (int i = 0; i < m_BarList.Count; i++)
            {
                // DestroyImmediate removes the bars at once, so the grid Reposition later in
                // CreateExec lays out only the new bars.
                UnityEngine.Object.DestroyImmediate(m_BarList[i].gameObject);
            }
            m_BarList.Clear();
        }
    }

    /// <summary>
    /// バーを選んだ
    /// </summary>
    /// <param name="bag"></param>
    private void SelectExec(InventoryListResponsePacket.Bag bag)
    {
        // Both windows stay hidden while the count dialog is open. The callback shows them again
        // whatever the result.
        CommonUtilBase.SetActiveRecursively(m_EvolutionReward.gameObject, false);
        CommonUtilBase.SetActiveRecursively(gameObject, false);

        EvolutionItemCountWindow.Create((GameConstants.WindowResult res) =>
        {
            CommonUtilBase.SetActiveRecursively(m_EvolutionReward.gameObject, true);
            CommonUtilBase.SetActiveRecursively(gameObject, true);

            // Reactivating this window recursively also turns the help button back on, so it is
            // hidden again when there is no help.
            if (m_helpBookElement == null)
            {
                m_helpBookButton.SetActive(false);
            }

            // Only OUT_OK changes data. Any other result just returns to the list.
            if (res != GameConstants.WindowResult.OUT_OK)
            {
                return;
            }

            // Reloads from the server so the bag reflects the count just taken. The reward window
            // is told to refresh as well.
            StartCoroutine(Init());         //初期化

            //進化報酬ウィンドウに更新の合図を出す
            m_EvolutionReward.infoUpdate();
        }, bag, EvolutionItemCountWindow.Type.Destroy);
    }

    
    /// <summary>
    /// ページ切り替え
    /// </summary>
    private void PageUpdate(int in_page)
    {
        //ページがなければ即終了
        if (m_PageMax <= 1)
        {
            return;
        }

        //スプリングポジション取得
        if (m_SpringPos == null)
        {
            m_SpringPos = m_DraggablePanel.GetComponent<SpringPosition>();
        }

        //てすとてすと
        if (m_SpringPos != null)
        {
            // The SpringPosition is fetched once and disabled, so a running spring cannot pull the
            // panel away from the position the reset sets.
            m_SpringPos.enabled = false;
        }

        int numPage = in_page;

        //ページが最小値を下回ったら
        if (numPage < 1)
        {
            // Out-of-range pages wrap around. Going left from page 1 asks for page 0 and lands on
            // the last page; going right past the last page lands on page 1.
            numPage = m_PageMax;    //末端ページへ飛ぶ
        }                           
        //ページが最大値を上回ったら
        else if (numPage > m_PageMax)
        {
            numPage = 1;            //先頭ページへ飛ぶ
        }

        m_NumPage = numPage;

        // The panel is reset before the rebuild, so the new page is not shown at the old scroll
        // offset.
        DraggablePanelReset();                                      //ドラッグパネルリセット
        CreateExec(m_ItemInfoList[(int)m_CategoryIndex]);    //ページごとに作り直していく
    }

    /// <summary>
    /// ページ表示ラベル更新
    /// </summary>
    private void PageLabelUpdate()
    {
        // The label shows a fixed prefix and then the current page over the max. The input box
        // gets the page number alone.
        m_PageLabel.text = StringTable.GetStringTable((StringTable.TableData)208) + m_NumPage.ToString() + "/" + m_PageMax.ToString();
        m_PageInput.text = m_NumPage.ToString();
    }


    /// <summary>
    /// ドラッグパネル初期化
    /// </summary>
    public void DraggablePanelReset()
    {
        // Called at the start of Init and before every page or category rebuild.
        m_DraggablePanel.gameObject.transform.localPosition = DEFAULT_PANEL_POS;    //位置初期化
        m_DraggablePanel.panel.clipRange = DEFAULT_PANEL_CLIPRANGE;                 //クリップ領域初期化
    }

    /// <summary>
    /// カテゴリに応じたバー生成
    /// バーに情報いれる
    /// </summary>
    public void CategoryBarCreate()
    {
        GameObject item = (GameObject)Resources.Load("ui/ItemBag/CategoryBar"); //プレハブロード

        for (int i = 0; i < m_CategoryBarArray.Length; ++i)
        {
            // Builds one bar per category name. CategoryNo and the callback name set here are what
            // CategorySort reads later.
            m_CategoryBarArray[i] = CommonApiBase.CreatePreUI(item, m_CategoryGrid.transform).GetComponent<CategoryBar>(); //生成
            m_CategoryBarArray[i].CategoryNo = i;                                                   //CategoryBarのカテゴリ指定
            m_CategoryBarArray[i].CategoryName = m_CategoryNames[i];                                //CategoryBarのカテゴリの名前指定
            m_CategoryBarArray[i].transform.parent = m_CategoryGrid.transform;                      //親指定
            m_CategoryBarArray[i].transform.localPosition = Vector3.zero;                           //初期位置
            m_CategoryBarArray[i].transform.localScale = Vector3.one;                               //初期スケール指定
            m_CategoryBarArray[i].eventReceiver = this.gameObject;                                  //イベントレシーバー指定
            m_CategoryBarArray[i].callWhenSelected = EVENT_METHOD_NAME;                             //コールバックのメソッド名指定
        }

        m_CategoryGrid.Reposition();    //カテゴリグリッド整列

        // Hands the new bars to the category focus set created earlier in SetFocus.
        m_CatFocusCom.SetParts(GetCatFocusObjList());
    }

    /// <summary>
    /// カテゴリをソート
    /// </summary>
    /// <param name="bar">選んだカテゴリバー</param>
    private void CategorySort(CategoryBar bar)
    {
        m_CategoryButtonLabel.text = bar.CategoryName;

        // The bar's number becomes the list index that CreateExec reads.
        m_CategoryIndex = (ItemBagUIManager.ItemCategory)bar.CategoryNo;

        // Toggles the list closed again, since a bar can only be picked while the list is open.
        CategoryOpen();         //カテゴリ開く

        //スプリングポジション取得
        if (m_SpringPos == null)
        {
            m_SpringPos = m_DraggablePanel.GetComponent<SpringPosition>();
        }

        //てすとてすと
        if (m_SpringPos != null)
        {
            m_SpringPos.enabled = false;
        }

        DraggablePanelReset();                                   //ドラッグパネルリセット
        // A newly chosen category always starts on page 1.
        m_NumPage = 1;                                          //ページリセット
        CreateExec(m_ItemInfoList[(int)m_CategoryIndex]);   //選んだカテゴリで更新
    }

    /// <summary>
    /// カテゴリボタン押したらイージング起動
    /// </summary>
    public void CategoryOpen()
    {
        // The tween object must be active before it can play, because Start deactivates it.
        CommonUtilBase.SetActiveRecursively(m_TweenScale.gameObject, true);
        m_TweenScale.Toggle();

        // The full collider's enabled flag doubles as the open state of the category list. Each
        // call flips it, and the category focus set follows it.
        if (!m_FullCollider.enabled)
        {
            m_FullCollider.enabled = true;
        }
        else
        {
            m_FullCollider.enabled = false;
        }
        m_CatFocusCom.enabled = m_FullCollider.enabled;
    }

    /// <summary>
    /// カテゴリイージング終了
    /// </summary>
    public void CategotyTweenEnd()
    {
        // Bars are hidden only when the list has just been toggled closed. When it opens they stay
        // visible.
        if (!m_FullCollider.enabled)
        {
            foreach (var item in m_CategoryBarArray)
            {
                CommonUtilBase.SetActiveRecursively(item.gameObject, false);
            }
        }
    }

    public override void OnChildClick(GameObject component)
    {
        switch (component.name)
        {
            // Reports a cancel and destroys the reward window along with this one.
            case "CloseButton":
                m_Result(GameConstants.WindowResult.OUT_CANCEL);
                Destroy(m_EvolutionReward.gameObject);
                Destroy(gameObject);
                break;
            case "CategoryButton":
                CategoryOpen();
                break;
            // The page buttons pass the current page plus or minus one, and PageUpdate wraps past
            // either end.
            case "LeftPageButton":
                PageUpdate(m_NumPage - 1);
                break;
            case "RightPageButton":
                PageUpdate(m_NumPage + 1);
                break;
            // A click on the full-screen collider outside the list toggles the list closed.
            case "Collider":
                CategoryOpen();
                break;
            case "HelpBookButton":
                OnClickHelpBook();
                break;
            default:
                break;
        }
    }

    public override void OnChildSubmit(GameObject component)
    {
        if (component.name == "PageInput")
        {
            // The typed text is turned into a page between 1 and m_PageMax and written back to the
            // box. It is then passed to PageUpdate, which does nothing when there is only one
            // page.
            m_NumPage = CommonUtilBase.StringToInt(1, m_PageMax, m_PageInput.text);
            m_PageInput.text = m_NumPage.ToString();
            PageUpdate(m_NumPage);
        }
    }

    /// <summary>
    /// Escボタン
    /// </summary>
    public override void OnBackKey()
    {
        // Same close path as the close button.
        m_Result(GameConstants.WindowResult.OUT_CANCEL);
        Destroy(m_EvolutionReward.gameObject);
        Destroy(gameObject);
    }

    public void DestroyObj()
    {
        // Closes like the back key, but reports OUT_NORMAL instead of a cancel.
        m_Result(GameConstants.WindowResult.OUT_NORMAL);
        Destroy(m_EvolutionReward.gameObject);
        Destroy(gameObject);
    }

    private void OnClickHelpBook()
    {        
        if (m_helpBookElement == null)
        {
            return;
        }
        // Both windows stay hidden until the help content reports back through its callback.
        m_EvolutionReward.gameObject.SetActive(false);
        gameObject.SetActive(false);
        HelpContentExec ct = HelpContentExec.Create((bool res) =>
        {
            m_EvolutionReward.gameObject.SetActive(true);
            gameObject.SetActive(true);
        }, m_helpBookElement);

    }


    #region ui_focus

    private void SetFocus()
    {
        var items = new List<GameObject>();
        items.AddRange(GetFocusObjList());
        items.AddRange(m_EvolutionReward.GetFocusObjList());

        // Built in Awake, before any bars exist. Init and CreateExec later replace its parts with
        // the built bars.
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(items.ToArray(), UIFocusableComponent.OperationMode.DEFAULT, this.gameObject);
        m_FocusCom.onSubmitKeyAction = (submitted) =>
        {
            //キーでフォーカス実行した時にカテゴリボタンをフォーカスさせないようにしてあげないと
            if (submitted != null && submitted.name == "CategoryButton")
            {
                // Submitting on the category button hands key input to the category bars.
                m_CatFocusCom.enabled = true;
            }
        };

        // Starts empty and disabled. CategoryBarCreate fills it, and CategoryOpen enables it while
        // the list is open.
        m_CatFocusCom = UIFocusableComponent.CreateAndSetFocus(GetCatFocusObjList().ToArray(), UIFocusableComponent.OperationMode.DEFAULT, this.gameObject);
        //カテゴリのフォーカスオブジェクトは警告のみ
        //カテゴリが指定されたらカテゴリのフォーカスオブジェクトをフォーカス不可にしないと、次回から基本フォーカスされなくなるので
        m_CatFocusCom.onSubmitKeyAction = (submitted) =>
        {
            if (submitted != null)
            {
                // After a category bar is submitted, this set turns itself off so the main set
                // takes keys again.
                m_CatFocusCom.enabled = false;
            }
        };
        m_CatFocusCom.enabled = false;

    }


    public List<GameObject> GetFocusObjList()
    {
        List<GameObject> list = new List<GameObject>();

        // The order here is the navigation order: category button, the page's bars from top to
        // bottom, left page, page input, right page, then the close button, found as the parent of
        // its label.
        list.Add(transform.Find("CategoryButton").gameObject);
        foreach (var item in m_BarList)
        {
            list.Add(item.gameObject);
        }
        list.Add(transform.Find("LeftPageButton").gameObject);
        list.Add(m_PageInput.gameObject);
        list.Add(transform.Find("RightPageButton").gameObject);
        list.Add(m_CloseButtonLabel.transform.parent.gameObject);

        return list;
    }

    private List<GameObject> GetCatFocusObjList()
    {
        //カテゴリボタンのフォーカス設定
        List<GameObject> list = new List<GameObject>();

        // Null entries are skipped. All entries are null when SetFocus runs in Awake.
        foreach (var item in m_CategoryBarArray)
        {
            if (item != null)
            {
                list.Add(item.gameObject);
            }
        }
        return list;
    }

    #endregion ui_focus
}
