/*
 * Lets the player pick recycle materials, with the bag or warehouse items on the left and the
 * chosen items on the right. Awake creates both scroll lists, reads the required count and wires
 * the click and scroll callbacks. Start then hooks up the buttons and runs Init, which filters the
 * inventory. Each click moves one item between the sides and ends in UpdateInfo, which rebuilds
 * m_CurrentItems, refills the visible bars, toggles the exchange button and restores focus.
 * Exchanging opens the confirmation window; an OK result reloads everything through AllInitTask.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// ガレージ屋内でのアバター用素材合成ウインドウ
public class AvatarRecycleSelectWindow : UiPanelControl
{
	//--------------------------------
	// インスペクタ設定項目
	//--------------------------------
    
    [SerializeField] // 左上の所持リスト
    private UILabel m_LeftTitleLabel = null;

    [SerializeField] // 右上の素材リスト
    private UILabel m_RightTitleLabel = null;

    [SerializeField] // アイテムが0個の時の表示
	private UILabel m_BagNameTextLabel = null;
	
	[SerializeField] // アイテムボタン表示
	private UILabel m_ReferencesButtonLabel = null;
	
    [SerializeField] // 交換実行
	private UILabel m_ExchangeButtonLabel = null;
	
	[SerializeField] // 戻る
	private UILabel m_BackButtonLabel = null;

	[SerializeField] // メッセージ
	private UILabel m_MessageTextLabel = null;

    [SerializeField] // 素材ラベル
    private UILabel m_MaterialLabel = null;

    [SerializeField] // 素材所持数
    private UILabel m_MaterialCountLabel = null;

    [SerializeField] // 交換実行オブジェクト
    private GameObject m_ExchangeButtonObj = null;

    [SerializeField] // 交換実行オブジェクト
    private UISlicedSprite m_ExchangeButtonBack = null;

    [SerializeField] // アバターのバー表示
    private ScrollBarPanelInfo m_AvatarScrollBarPanel = null;
	/// <summary>
	/// Left-hand bars. UpdateAvatarPanel fills them from m_CurrentItems according to the scroll
	/// position.
	/// </summary>
	private ScrollBarList<ItemInfoBar> m_AvatarBarList = null; // アバターの格納リスト (m_BagAvaItems or m_WareAvaItems)

	/// <summary>
	/// Prefab used for every bar in both lists, the placeholder bars included.
	/// </summary>
	private const string barPath = "ui/AvatarRecycle/AvatarRecycleItemBar"; // バーの場所

    /// <summary>
    /// Placeholder shown when the current left list is empty. It is created lazily and set back to
    /// null when destroyed, so it is rebuilt on next use.
    /// </summary>
    private ItemInfoBar m_NotExistBar = null; // 格納アバターが無い時の表示バー

    [SerializeField] // アバターのバー表示
    private ScrollBarPanelInfo m_SelectScrollBarPanel = null;
    private ScrollBarList<ItemInfoBar> m_SelectBarList = null; // 選択アバターの格納リスト
    /// <summary>
    /// Right-side placeholder shown while nothing is chosen. It has the same lazy create and
    /// null-on-destroy rule as m_NotExistBar.
    /// </summary>
    private ItemInfoBar m_NotSelectedBar = null; // 選択してないという表示バー

	//--------------------------------
	// メンバー
    //--------------------------------

    private List<InventoryListResponsePacket.Bag> m_BagAvaItems = null; // 画面で表示している全アバター情報格納リスト
    /// <summary>
    /// Filled by Init from warehouse items. Unlike the bag list, it gets no equipped check.
    /// </summary>
    private List<InventoryListResponsePacket.Bag> m_WareAvaItems = null; // 倉庫にあるアバター
    /// <summary>
    /// Rebuilt by UpdateCurrentItemList from the bag or warehouse list minus chosen items. Left
    /// bars index into this list.
    /// </summary>
    private List<InventoryListResponsePacket.Bag> m_CurrentItems = null; // 選択してるリストの表示する分だけ格納
    /// <summary>
    /// Chosen materials in click order, matched against the inventory by unique number.
    /// </summary>
    private List<InventoryListResponsePacket.Bag> m_SelectMaterialItems = null; // 選択中のアバターリスト

    /// <summary>
    /// A value of -1 means no focus restore. At most one of the two indices is non-negative at a
    /// time, because each click handler clears the other.
    /// </summary>
    private int leftSelectBarIndex = -1; // 直前に選択したバーのIndex. 選択情報をリストから消す前にIndexを取得しておく
    private int rightSelectBarIndex = -1;
    /// <summary>
    /// Starts at -1, so the first non-empty list always differs by at least two and gets its bar
    /// space sized. For example, with one item the difference is |-1-1| = 2.
    /// </summary>
    private int prevCurrentItemCount = -1; // 前回のアイテム数。増減した時リポジションし直す
    /// <summary>
    /// True shows the bag list and false the warehouse list. Only BagKindChange flips it.
    /// </summary>
    private bool isBagList = true; // メッセージ表示しているリストが所持限界リスト？倉庫リスト？

    /// <summary>
    /// The default of 5 is replaced in Awake by the constant-data value when that value exists.
    /// </summary>
    private int m_RecycleNeedAvatarCount = 5; // 素材合成に必要なアバター数

    private SpringPosition m_SpringPos = null; // スクロールスプリング
		
	// フォーカス設定
	private UIFocusableComponent m_FocusCom = null;

    private System.Action<GameConstants.WindowResult> m_Result = null; // 操作結果があれば

    //--------------------------------
    // クラス処理
    //--------------------------------

    // ウィンドウの作成処理
    public static AvatarRecycleSelectWindow Create(System.Action<GameConstants.WindowResult> result)
    {
        AvatarRecycleSelectWindow createUi = CommonApiBase.CreateUi("UI Root (2D)", "ui/AvatarRecycle/AvatarRecycleSelectWindow").GetComponent<AvatarRecycleSelectWindow>();
        // Only the callback is set here. The lists are loaded later, from Start.
        createUi.m_Result = result;
        return createUi;
    }


	//--------------------------------
	// メソッド
	//--------------------------------

    // 記憶とボタンにスクリプトくっつける
    private void Start()
    {
        // Each button's parent object gets a UiComponentControl that points back at this panel.
        m_ReferencesButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
        m_ExchangeButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
        m_BackButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		
		// Runs in Start, after Awake has created the lists, the collections and the focus
		// component that Init relies on.
		Init();
    }

    protected override void Awake()
	{
		base.Awake();

        //-------------------------
        // 変数初期化
        //-------------------------
        m_AvatarBarList = new ScrollBarList<ItemInfoBar>();
        m_SelectBarList = new ScrollBarList<ItemInfoBar>();
        m_AvatarBarList.Initialize(m_AvatarScrollBarPanel);
        m_SelectBarList.Initialize(m_SelectScrollBarPanel);

        m_BagAvaItems = new List<InventoryListResponsePacket.Bag>();
        m_WareAvaItems = new List<InventoryListResponsePacket.Bag>();
        m_CurrentItems = new List<InventoryListResponsePacket.Bag>();
        m_SelectMaterialItems = new List<InventoryListResponsePacket.Bag>();

        //-------------------------
        // 定数初期化
        //-------------------------
        ConstElement recycleNeedAvatar = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.RECYCLE_NEED_AVATAR_COUNT);
        if (recycleNeedAvatar != null)
        {
            // Only the first value is read. int.Parse throws on a non-integer value.
            m_RecycleNeedAvatarCount = int.Parse(recycleNeedAvatar.value[0]);
        }

        //-------------------------
        // 各テキスト初期化
        //-------------------------
        
        // タイトル
        m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.AVATAR_RECYCLE_LEFT_TITLE);
        // タイトル
        m_RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.RECIPE_MATERIAL);

        // 持ち物表示テキスト
        m_BagNameTextLabel.text = StringTable.GetStringTable(StringTable.TableData.ITEM_CHANGE_BAG);
		
		// 所持品、倉庫表示ボタン
		m_ReferencesButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.LIST_BAG);
        // リサイクルボタン
        m_ExchangeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.AVATAR_RECYCLE_OK_BUTTON);
		// 戻るボタン
		m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.RETURN_GARAGE);

        // 説明文
        m_MessageTextLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.INVENTORY_AVA_TO_RECYCLE), m_RecycleNeedAvatarCount);
        // 素材ラベル
        m_MaterialLabel.text = StringTable.GetStringTable(StringTable.TableData.AVATAR_RECYCLE_HEADLINE);
        // 素材所持数
        m_MaterialCountLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.RECIPE_SELECT_MATERIAL_COUNT), 0, m_RecycleNeedAvatarCount);
        //-------------------------
        // バー初期化
        //-------------------------
        m_AvatarBarList.BarClickFunc = (GameObject bar) => { BagBarSelectExec(bar); };
        // Scroll callbacks pass the new top index, so only the visible bars are refilled with the
        // matching items.
        m_AvatarScrollBarPanel.BarScrollFunc = (int startIndex) => { UpdateAvatarPanel(startIndex); };

        m_SelectBarList.BarClickFunc = (GameObject bar) => { SelectBarSelectExec(bar); };
        m_SelectScrollBarPanel.BarScrollFunc = (int startIndex) => { UpdateSelectPanel(startIndex); };

		// Focus is built from the bars that exist now. UpdateFocus re-registers them whenever bars
		// are added or destroyed.
		SetFocus();
	}

    // メインとなる初期化処理
    private IEnumerator AllInitTask()
    {
        // Reload after a successful exchange. The selection is cleared first so that Init's
        // already-chosen check starts empty. CreateWindowManager's data is re-initialised before
        // Init filters it again.
        CommonUtilBase.CreateConnectDialog();

        // 素材アイテムのリストを空に。
        m_SelectMaterialItems.Clear();

        yield return CreateWindowManager.m_inst.InitExec();
        Init();
        CommonUtilBase.DeleteConnectDialog();
    }

    private void Init()
    {
        // Rebuilds both source lists from CreateWindowManager. Items already in
        // m_SelectMaterialItems are left out by unique number.
        CommonUtilBase.CreateConnectDialog();

        InventoryListResponsePacket.Bag[] bags = new InventoryListResponsePacket.Bag[0];

        //----------------------
        // バックからの初期化
        //----------------------
        m_BagAvaItems.Clear();
        m_WareAvaItems.Clear();

        bags = CreateWindowManager.m_inst.GetBagItems();
        // A bag entry is kept only when its item and unique numbers are positive, it is unlocked
        // and unequipped, it is not already chosen, its isRecycle flag is false and its kind is
        // AVATAR or COORDINATE.
        for (int i = 0; i < bags.Length; ++i)
        {
            // アイテムDBにないIDのアイテムなどを省く
            if (bags[i].itemNo <= 0
                || bags[i].itemUniqueNo <= 0
                || bags[i].locked == true
                || CreateWindowManager.m_inst.IsEquip(bags[i].itemUniqueNo) == true)
            {
                continue;
            }
            // 同じユニークIDのアイテムが素材に入っていたら
            if (m_SelectMaterialItems.Exists(item => item.itemUniqueNo == bags[i].itemUniqueNo) == true)
            {
                continue;
            }
            // アイテム
            ItemElement itemData = GlobalResources.GLOBAL_RESOURCES.itemData.find(bags[i].itemNo);

            // 分解不可のアイテムなら除外
            if (itemData.isRecycle || (itemData.itemKind != (int)CommonItemKind.AVATAR && itemData.itemKind != (int)CommonItemKind.COORDINATE))
            {
                continue;
            }

            m_BagAvaItems.Add(bags[i]);
        }

        //-------------
        // 倉庫からの初期化
        //-------------
        bags = CreateWindowManager.m_inst.GetWarehouseItems();
        // Warehouse entries pass the same checks as bag entries, except the equipped check.
        for (int i = 0; i < bags.Length; ++i)
        {
            // アイテムDBにないIDのアイテムなどを省く
            if (bags[i].itemNo <= 0
                || bags[i].itemUniqueNo <= 0
                || bags[i].locked == true)
            {
                continue;
            }
            // 同じユニークIDのアイテムが素材に入っていたら
            if (m_SelectMaterialItems.Exists(item => item.itemUniqueNo == bags[i].itemUniqueNo) == true)
            {
                continue;
            }
            // アイテム
            ItemElement itemData = GlobalResources.GLOBAL_RESOURCES.itemData.find(bags[i].itemNo);

            // 分解不可のアイテムなら除外
            if (itemData.isRecycle || (itemData.itemKind != (int)CommonItemKind.AVATAR && itemData.itemKind != (int)CommonItemKind.COORDINATE))
            {
                continue;
            }

            m_WareAvaItems.Add(bags[i]);
        }

        //-----------
        // バーの管理
        //-----------
        // バー作成
        m_AvatarBarList.CreateAndSetBar((myBar, i) => { }, m_BagAvaItems.Count, barPath);

        // Left bars are created one per bag item, and the right side starts with its placeholder.
        // UpdateInfo then refills and resizes everything for the list currently shown.
        CreateNoSelectedBar();
        UpdateInfo();
        CommonUtilBase.DeleteConnectDialog();
    }

    // AvatarPanelの更新
    private void UpdateAvatarPanel(int startIndex)
    {
        // アイテムが無かったら
        if (m_CurrentItems.Count <= 0)
        {
            // When the current list is empty, the placeholder bar is left as it is.
            return;
        }

        // 素材が入り切っているか
        bool isFull = m_SelectMaterialItems.Count >= m_RecycleNeedAvatarCount;

        // AvatarPanelのバー作成ごとの処理
        foreach (ItemInfoBar bar in m_AvatarBarList.list)
        {
            // 作成処理
            ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_CurrentItems[startIndex].itemNo);

            // Bars are filled in order from startIndex: with topIndex 3 and four bars, they show
            // items 3 to 6, so the bar count must not exceed the items remaining. When the
            // selection is full, every bar shows MATERIAL_FULL and cannot be selected.
            bar.SetBag(m_CurrentItems[startIndex]);
            bar.SetLabel(item.jpName, string.Empty); // アイテム名
            bar.SetEquipMark(false, string.Empty, Color.white, Color.white); // アバターに装備されているか
            if (isFull)
            {
                bar.DisableSelect(StringTable.GetStringTable(StringTable.TableData.MATERIAL_FULL));
            }
            else
            {
                bar.EnableSelect();
            }

            ++startIndex;
        }
    }

    // SelectPanelの更新表示
    private void UpdateSelectPanel(int startIndex)
    {
        // アイテムが無かったら
        if (m_SelectMaterialItems.Count <= 0)
        {
            return;
        }

        // SelectPanelのバー作成ごとの処理
        foreach (ItemInfoBar bar in m_SelectBarList.list)
        {
            // 作成処理
            ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_SelectMaterialItems[startIndex].itemNo);

            // Right bars likewise show the chosen items from startIndex onward, in click order.
            bar.SetBag(m_SelectMaterialItems[startIndex]);
            bar.SetLabel(item.jpName, string.Empty); // アイテム名
            bar.SetEquipMark(false, string.Empty, Color.white, Color.white); // アバターに装備されているか

            ++startIndex;
        }
    }

    /// 新しく作成するリストを決める
    private void UpdateCurrentItemList()
    {
        m_CurrentItems.Clear();
        List<InventoryListResponsePacket.Bag> targetList = null;
        if (isBagList == true) // バックか倉庫か
        {
            targetList = m_BagAvaItems;
        }
        else
        {
            targetList = m_WareAvaItems;
        }
        foreach (InventoryListResponsePacket.Bag itemInfo in targetList)
        {
            //-----------------
            // 選択済みの素材かどうか
            //-----------------
            ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemInfo.itemNo);
            // A chosen item is hidden from the left side. If the chosen entry's itemCount differs
            // from the inventory's, the remainder is shown instead: inventory 3 and chosen 1 shows
            // 2.
            int i = m_SelectMaterialItems.FindIndex(it => it.itemUniqueNo == itemInfo.itemUniqueNo);
            if (i >= 0)
            {
                if (m_SelectMaterialItems[i].itemCount != itemInfo.itemCount)
                {
                    InventoryListResponsePacket.Bag tempInfo = new InventoryListResponsePacket.Bag();
                    tempInfo = itemInfo;
                    tempInfo.itemCount -= m_SelectMaterialItems[i].itemCount;
                    m_CurrentItems.Add(tempInfo);
                }
                continue;
            }
            m_CurrentItems.Add(itemInfo);
        }
        if (m_CurrentItems.Count <= 0) // アイテムがなかったら
        {
            CreateNotExistBar();
        }
        else if (Mathf.Abs(prevCurrentItemCount - m_CurrentItems.Count) >= 2 || (prevCurrentItemCount == 0 && m_CurrentItems.Count == 1)) // 総数が0だけど、保存してたリストが１以上の時と、増減が２以上の時
        {
            // Bar space is resized only for changes of two or more, or from 0 to 1. For example, 5
            // to 3 resizes but 5 to 4 does not, because a single-step change relies on the bar
            // that the click handler already added or destroyed.
            m_AvatarBarList.SetBarSpaceSize(barPath, m_CurrentItems.Count);
        }
        prevCurrentItemCount = m_CurrentItems.Count;
    }

    // 情報更新メソッド
    private void UpdateInfo()
    {
        UpdateCurrentItemList();
        // Each list is refilled from its own current top index.
        UpdateAvatarPanel(m_AvatarScrollBarPanel.BarRoot.topIndex);
        UpdateSelectPanel(m_SelectScrollBarPanel.BarRoot.topIndex);
        m_MaterialCountLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.RECIPE_SELECT_MATERIAL_COUNT), m_SelectMaterialItems.Count, m_RecycleNeedAvatarCount);
        if (m_SelectMaterialItems.Count >= m_RecycleNeedAvatarCount) // 素材入り切ったら
        {
            // The collider decides whether the exchange button can be clicked. The gray colours
            // below mark it as disabled.
            m_ExchangeButtonObj.GetComponent<Collider>().enabled = true;
            m_ExchangeButtonBack.color = Color.white;
            m_ExchangeButtonLabel.color = Color.white;
            m_MaterialCountLabel.color = Color.red;
            leftSelectBarIndex = -1; // -1にしてフォーカス移動送りを防ぐ
            rightSelectBarIndex = -1;
            m_FocusCom.SelectObject(m_ExchangeButtonObj, false);
        }
        else
        {
            m_ExchangeButtonObj.GetComponent<Collider>().enabled = false;
            m_ExchangeButtonBack.color = Color.gray;
            m_ExchangeButtonLabel.color = Color.gray;
            m_MaterialCountLabel.color = Color.white;
        }
        // When the selection is full, both indices are -1 here, so UpdateFocus keeps the exchange
        // button selected.
        UpdateFocus();
    }

    // バー生成メソッド
    private void CreateNotExistBar()
    {
        // Clears all left bars before showing the placeholder. The placeholder is created once and
        // reused until DestroyNotExistBar.
        m_AvatarBarList.AllBarDestroy();

        // もし未作成なら作る
        if (m_NotExistBar == null)
        {
            m_NotExistBar = CommonApiBase.CreateUi(m_AvatarBarList.BarRoot.name, barPath, true).GetComponent<ItemInfoBar>();
            m_NotExistBar.gameObject.name = "NotExistBar";
            m_AvatarBarList.AddBar(m_NotExistBar);
        }

        m_NotExistBar.SetOffMode();
        m_NotExistBar.gameObject.SetActive(true);
        m_AvatarBarList.ScrollReset();
    }

    // NotExistBarの削除
    private void DestroyNotExistBar()
    {
        // Nullでなければ
        if (m_NotExistBar != null)
        {
            // Clearing the field ensures that the next CreateNotExistBar builds a fresh
            // placeholder.
            m_AvatarBarList.DestroyBar(m_NotExistBar);
            m_NotExistBar = null;
        }
    }

    // バー生成メソッド
    private void CreateNoSelectedBar()
    {
        // Right-list counterpart of CreateNotExistBar, shown while no material is chosen.
        m_SelectBarList.AllBarDestroy();
        // もし未作成なら作る
        if (m_NotSelectedBar == null)
        {
            m_NotSelectedBar = CommonApiBase.CreateUi(m_SelectBarList.BarRoot.name, barPath, true).GetComponent<ItemInfoBar>();
            m_NotSelectedBar.gameObject.name = "NonSelectBar";
            m_SelectBarList.AddBar(m_NotSelectedBar);
        }
        m_NotSelectedBar.SetOffMode();
        m_NotSelectedBar.gameObject.SetActive(true);
        m_SelectBarList.ScrollReset();
    }

    // NotSelectedBarの削除
    private void DestroyNoSelectedBar()
    {
        // Nullでなければ
        if (m_NotSelectedBar != null)
        {
            m_SelectBarList.DestroyBar(m_NotSelectedBar);
            m_NotSelectedBar = null;
        }
    }

    // バーをクリックした時の処理
    private void BagBarSelectExec(GameObject _bar)
    {
        // Clearing the right index lets UpdateFocus restore focus to the left list. The right
        // placeholder is removed before a real bar is added.
        rightSelectBarIndex = -1;
        DestroyNoSelectedBar();

        // Refuses to add beyond the required count, even if a bar is clicked while the selection
        // is full.
        if (m_SelectMaterialItems.Count >= m_RecycleNeedAvatarCount)
        {
            return;
        }

        ItemInfoBar bar = _bar.GetComponent<ItemInfoBar>();
        // The index is taken before DestroyBar removes the bar, so afterwards it points at the bar
        // that moved into that slot.
        leftSelectBarIndex = m_AvatarBarList.FindIndex(bar); // 記録しておいて後でフォーカスを戻しておく

        // バー削除
        m_AvatarBarList.DestroyBar(bar);

        // bar.Bag is the entry that UpdateAvatarPanel assigned. UpdateInfo then rebuilds the left
        // list without it.
        m_SelectMaterialItems.Add(bar.Bag);

        //---------
        // Selectバー生成
        //---------
        m_SelectBarList.CreateAddBar(barPath);
        // The new right bar goes at the bottom, matching the item's place at the end of the
        // selection.
        m_SelectBarList.RepositionBottom();

        UpdateInfo();
    }

    // 選択済みバーをクリックした時の処理
    private void SelectBarSelectExec(GameObject bar)
    {
        leftSelectBarIndex = -1;
        DestroyNotExistBar();

        ItemInfoBar nowBar = bar.GetComponent<ItemInfoBar>();
        // The item returns to the inventory side, and UpdateInfo lists it on the left again
        // because it is no longer chosen.
        m_SelectMaterialItems.Remove(nowBar.Bag);
        // The index is read before the bar is destroyed, so focus can land on the bar that moves
        // into its slot.
        rightSelectBarIndex = m_SelectBarList.FindIndex(nowBar); // 後でフォーカスに使う
        m_SelectBarList.DestroyBar(nowBar); // 選択済みバーを削除

        // When the last chosen item is removed, the right placeholder comes back.
        if (m_SelectMaterialItems.Count <= 0)
        {
            CreateNoSelectedBar();
        }

        // Avatarのバー生成
        m_AvatarBarList.CreateAddBar(barPath);
        m_AvatarBarList.RepositionHoldScroll(); // 作成したバーがスクロールで見えなくなるのを防ぐ

        UpdateInfo();
    }

    // 子ボタンをクリックした時の動作
    public override void OnChildClick(GameObject component)
    {
        rightSelectBarIndex = -1;
        leftSelectBarIndex = -1; // 右クリックを押した時に召喚したくない。
        switch (component.name)
        {
            //---------
            // 所持品、倉庫変更
            //---------
            case "ReferencesButton":
                // Switching lists keeps the selection: items chosen from the other list stay on
                // the right. The left scroll returns to the top.
                BagKindChange();
                m_AvatarBarList.ScrollReset();
                break;

            //---------
            // 交換ボタン
            //---------
            case "ExchangeButton":
                // The exchange is refused until the required count is reached, matching the
                // collider check in UpdateInfo.
                if (m_SelectMaterialItems.Count < m_RecycleNeedAvatarCount) // 素材数が足りない時
                {
                    return;
                }
                // This window stays hidden while the confirmation window is open, and receives an
                // array copy of the selection. On OK, AllInitTask reloads the inventory and clears
                // the selection; on Cancel, the selection is kept.
                gameObject.SetActive(false);
                AvatarRecycleEnterWindow.Create((GameConstants.WindowResult res) => {
                    if (res == GameConstants.WindowResult.Cancel) // 戻った！
                    {
                        gameObject.SetActive(true);
                    }
                    else if (res == GameConstants.WindowResult.OK) // 作成成功
                    {
                        gameObject.SetActive(true);
                        StartCoroutine(AllInitTask());
                    }
                    else
                    {
                        // Any other result closes this window and reports Close.
                        m_Result.Invoke(GameConstants.WindowResult.Close);
                        Destroy(gameObject);
                    }
                }, m_SelectMaterialItems.ToArray());
                break;

            //---------
            // 戻るボタン
            //---------
            case "BackButton":
                // Leaves without exchanging, reporting Cancel to the caller.
                m_Result.Invoke(GameConstants.WindowResult.Cancel);
                Destroy(gameObject);
                break;
        }
    }
    
    // 所持品と倉庫の切り替えメソッド
    private void BagKindChange()
    {
        // Updates the button text to name the list now shown. The placeholder is dropped so
        // UpdateInfo can recreate it if the new list is empty.
        isBagList = !isBagList;
        if (isBagList)
        {
            m_ReferencesButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.LIST_BAG);
        }
        else
        {
            m_ReferencesButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.LIST_WAREHOUSE);
        }
        DestroyNotExistBar();
        UpdateInfo();
    }
    
    public override void OnBackKey()
    {
		// とりあえず全画面関連は戻れないように
		if (OverlayUiPanelControl.isExist == true)
		{
			return;
		}
		
        // The back key acts like the back button, but is ignored while an overlay panel exists.
        m_Result.Invoke(GameConstants.WindowResult.Cancel);
        Destroy(gameObject);
	}
	
	
	
	//-------------------------
	// フォーカス処理
	//-------------------------
	
	// フォーカス設定
	private void SetFocus()
	{
		// Both bar lists share this focus component for their focus moves. UpdateFocus then
		// registers the parts and links.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.ALWAYS, gameObject);
        m_AvatarBarList.SetFocusMoveAction(m_FocusCom);
        m_SelectBarList.SetFocusMoveAction(m_FocusCom);
        UpdateFocus();
    }
	
	// フォーカス対象リスト取得
    private List<GameObject> GetFocusObjList()
	{
		// Focus order: the list switch button, the left bars, the right bars, the exchange button
		// and then the back button.
		List<GameObject> objs = new List<GameObject>();
        objs.Add(m_ReferencesButtonLabel.transform.parent.gameObject);
        objs.AddRange(m_AvatarBarList.GetFocusList());
        objs.AddRange(m_SelectBarList.GetFocusList());
        objs.Add(m_ExchangeButtonObj);
        objs.Add(m_BackButtonLabel.transform.parent.gameObject);
        return objs;
	}

    // フォーカス対象のリスト更新
    private void UpdateFocus()
    {
        // Keeps the current selection by default and re-registers the parts, because bars may have
        // been added or destroyed. A saved bar index then overrides the selection.
        GameObject workObj = m_FocusCom.selectedObject;
        m_FocusCom.SetParts(GetFocusObjList(), true);
        // フォーカスを戻す
        if (leftSelectBarIndex >= 0)
        {
            // Clamped to the last bar when the removed bar was the last one. For example, removing
            // index 4 of 5 leaves four bars, so focus goes to index 3.
            if (leftSelectBarIndex >= m_AvatarBarList.listCount)
                leftSelectBarIndex = m_AvatarBarList.listCount - 1; // フォーカスの置き場所を作る
            workObj = m_AvatarBarList.GetBarObject(leftSelectBarIndex);
        }
        else if (rightSelectBarIndex >= 0)
        {
            if (rightSelectBarIndex >= m_SelectBarList.listCount)
                rightSelectBarIndex = m_SelectBarList.listCount - 1; // フォーカスの置き場所を作る
            workObj = m_SelectBarList.GetBarObject(rightSelectBarIndex);
        }

        if (workObj != null)
            m_FocusCom.SelectObject(workObj, false);

        UpdateFocusLink();
    }

    // フォーカスの上下繋げ先情報更新
    private void UpdateFocusLink()
    {
        // Links are reset and rebuilt each time, so both lists connect up to the switch button and
        // down to the exchange button using their current bars.
        m_FocusCom.ResetItemLinkElem();
        m_AvatarBarList.SetFocusLink(m_FocusCom, m_ReferencesButtonLabel.transform.parent.gameObject, m_ExchangeButtonObj);
        m_SelectBarList.SetFocusLink(m_FocusCom, m_ReferencesButtonLabel.transform.parent.gameObject, m_ExchangeButtonObj);
    }
}
