/*
 * Loads the player's bag and storage lists in two coroutines, then links each weapon or armour
 * entry to its upgrade data in two dictionaries keyed by unique number, and fills one entry per
 * equip slot from the server's equip list. The static factories set the shop number, event number
 * and create type before they instantiate the prefab, so the new instance sees those values from
 * its first frame. Start waits until both lists are non-null before touching them, and LoadEndFlag
 * stays false for the whole load. After that, the material queries, possession counts and the
 * recipe check all read these lists, and other windows reach the live instance through m_inst.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class CreateWindowManager : MonoBehaviour {
    /// <summary>
    /// Static, so it outlives any one window. Every CreateWindowManagerCreate overload writes it
    /// before instantiating, and the create-type overload resets it to 0.
    /// </summary>
    public static int Shop_no = 0;
    private static int eventNo;
    /// <summary>
    /// Written only by the overload that takes both a shop and an event number. The other factories
    /// leave whatever value the last such call set.
    /// </summary>
    static public int EventNo {
        get {
            return eventNo;
        }
        set {
            eventNo = value;
        }
    }

    /// <summary>
    /// Created in Awake under the 2D UI root, which is a separate hierarchy, so Delete has to
    /// destroy it explicitly.
    /// </summary>
    private CreateCategoryWindow CategoryWindow; //カテゴリ選択ウィンドウ

    //カバンのアイテムリスト
    private InventoryListResponsePacket.Bag[] BagItems;
    //倉庫のアイテムリスト
    private InventoryListResponsePacket.Bag[] WarehouseItems;
    //武器のユニークデータリスト
    private CompactDictionary<long, ItemInfoWeaponResponsePacket> WeaponUniqueInfoList;
    //防具のユニークデータリスト
    private CompactDictionary<long, ItemInfoClothingResponsePacket> ArmorUniqueInfoList;
    //装備中リスト
    private EquipListResponsePacket EquipInfo;

    /// <summary>
    /// One entry per equip slot, in the same order as the server's equip list. Null until Start has
    /// read that list.
    /// </summary>
    private EquipElementData[] m_equipElementData;

    /// <summary>
    /// False while Start or Init is loading, and true once the item lists and upgrade data are in
    /// place.
    /// </summary>
    public bool LoadEndFlag = false;

	/// <summary>
	/// Read only in Delete: when it is set, closing the screen reserves a quest progress check.
	/// </summary>
	private bool _isCreateItem = false;
	public bool isCreateItem {
		set {
			_isCreateItem = value;
		}
	} 

    /// <summary>
    /// Static, so the value chosen by a factory carries over into the new instance. The material
    /// bag window reads it through m_inst to decide which selection window it drives.
    /// </summary>
    static private CreateType m_createType = CreateType.NPC;
    public CreateType createType {
        get {
            return m_createType;
        }
        set {
            m_createType = value;
        }
    }

    public enum CreateType {
        NPC,
        SKILL,
        Evolution,
    }

	//作成画面の生成
	public static GameObject CreateWindowManagerCreate(CreateType in_createType) {
        // Set before Instantiate, so everything the new instance does already runs under this
        // type.
        m_createType = in_createType;
        Shop_no = 0;

		// Loads the prefab from Resources on every call. The new object's Awake starts the
		// inventory requests immediately.
		GameObject window = Instantiate(Resources.Load("ui/CreateWindow/CreateWindowManager")) as GameObject;
		return window;
	}

    //店IDのセット
    static public GameObject CreateWindowManagerCreate(int shop_no) {
        m_createType = CreateType.NPC;
        Shop_no = shop_no;

        GameObject window = Instantiate(Resources.Load("ui/CreateWindow/CreateWindowManager")) as GameObject;
        return window;
    }
    //店IDのセット
    static public GameObject CreateWindowManagerCreate(int shop_no, int event_no)
    {
        m_createType = CreateType.NPC;
        Shop_no = shop_no;
        EventNo= event_no;

        GameObject window = Instantiate(Resources.Load("ui/CreateWindow/CreateWindowManager")) as GameObject;
        return window;
    }

    //バッグのアイテムリストを取得
    public InventoryListResponsePacket.Bag[] GetBagItems() { return BagItems; }
    //倉庫のアイテムリストを取得
    public InventoryListResponsePacket.Bag[] GetWarehouseItems() { return WarehouseItems; }
    //アイテム一つを取得
    public InventoryListResponsePacket.Bag? GetItemInfo(long uniqueID) {
        //カバンの中
        foreach (InventoryListResponsePacket.Bag bag in BagItems) {
            // The bag is searched before storage, so when a unique number is in both, the bag
            // entry wins. Returns null when neither list holds it. Both lists must already be
            // loaded, because foreach over a null array throws.
            if (bag.itemUniqueNo == uniqueID) {
                return bag;
            }
        }
        //倉庫の中
        foreach (InventoryListResponsePacket.Bag bag in WarehouseItems) {
            if (bag.itemUniqueNo == uniqueID) {
                return bag;
            }
        }
        return null;
    }

    public EquipElementData[] GetEquipElementData() { return m_equipElementData; }

    //武器のユニークデータ取得
    public ItemInfoWeaponResponsePacket GetWeaponUniqueInfo(long uniqueID) { return WeaponUniqueInfoList[uniqueID]; }
    //防具のユニークデータ取得
    public ItemInfoClothingResponsePacket GetArmorUniqueInfo(long uniqueID) { return ArmorUniqueInfoList[uniqueID]; }

    /// <summary>
    /// Set in Awake to the most recently created instance. It is static so other windows can reach
    /// the manager without holding a reference.
    /// </summary>
    public static CreateWindowManager m_inst;

	void Awake ()
	{
        // Assigned first, so the category window created below can already find the manager.
        m_inst = this;

		//ルート
		UIManager.MainUIVisible = false;

		//バッグ
		StartCoroutine(this.GetItemBag());

		//倉庫
		StartCoroutine(this.GetWarehouse());

        //ユニークIDごとのアイテム情報
        WeaponUniqueInfoList = new CompactDictionary<long, ItemInfoWeaponResponsePacket>();
        // Created here, before Start runs, because Start's loops add entries to them.
        ArmorUniqueInfoList = new CompactDictionary<long, ItemInfoClothingResponsePacket>();

        var uiRoot = CommonApi.CreateUi("UI Root (2D)", "ui/CreateWindow/CreateCategoryWindow");
        CategoryWindow = uiRoot.GetComponent<CreateCategoryWindow>();

	}

    private IEnumerator Start()
    {
        // A connecting dialog stays up for the whole load and is removed at the end of Start.
        CommonUtil.CreateConnectDialog();

        //初回はロード処理が終わるまで待機
        LoadEndFlag = false;
        while (BagItems == null || WarehouseItems == null) yield return null;

        //アイテム名を修正
        for (int i = 0; i < BagItems.Length; ++i) {
            // Looks up the master data by item number and writes it back into the array element,
            // so later code, including the equip slots below, can read itemElement without another
            // lookup. Only weapons and clothing get upgrade data.
            ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(BagItems[i].itemNo);
            BagItems[i].itemElement = item;
            if (item.itemKind == (int)ItemElementBase.NewItemKind.WEAPON)
            {
                GetWeaponUniqueInfo(BagItems[i]);
            }
            else if (item.itemKind == (int)ItemElementBase.NewItemKind.CLOTH)
            {
                GetArmorUniqueInfo(BagItems[i]);
            }
        }
        for (int i = 0; i < WarehouseItems.Length; ++i) {
            ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(WarehouseItems[i].itemNo);
            WarehouseItems[i].itemElement = item;
            if (item.itemKind == (int)ItemElementBase.NewItemKind.WEAPON)
            {
                GetWeaponUniqueInfo(WarehouseItems[i]);
            }
            else if (item.itemKind == (int)ItemElementBase.NewItemKind.CLOTH)
            {
                GetArmorUniqueInfo(WarehouseItems[i]);
            }
        }
        // Waits for the equip list reply before building slot data, because EquipInfo is read on
        // the very next line.
        yield return NetManager.inst.ExchangePacket<EquipListResponsePacket>((EquipListResponsePacket res) => {
            EquipInfo = res;
        }, new EquipListRequestPacket());
        // The number of slots follows the length of the server's equip list.
        m_equipElementData = new EquipElementData[EquipInfo.inEquipItemList.Length];
        for (int i = 0; i < m_equipElementData.Length; ++i) {
            // An id of 0 or less marks an empty slot, and its fields are cleared in the else
            // branch.
            if (EquipInfo.inEquipItemList[i] > 0) {
                // Only the bag is searched for the equipped item. The upgrade packet is taken from
                // the dictionaries filled above, so those loops must run first.
                foreach (InventoryListResponsePacket.Bag bag in BagItems) {
                    if (EquipInfo.inEquipItemList[i] == bag.itemUniqueNo) {
                        m_equipElementData[i].itemInfo = new ItemInfo(bag.itemUniqueNo, bag.itemNo, bag.itemCount);
                        m_equipElementData[i].equipElement = bag.itemElement;
                        m_equipElementData[i].uniqueID = bag.itemUniqueNo;
                        if (m_equipElementData[i].equipElement.itemKind == (int)ItemElementBase.NewItemKind.WEAPON) {
                            m_equipElementData[i].itemInfo.weoinResPacket = WeaponUniqueInfoList[bag.itemUniqueNo];
                        } else if (m_equipElementData[i].equipElement.itemKind == (int)ItemElementBase.NewItemKind.CLOTH) {
                            m_equipElementData[i].itemInfo.clothResPacket = ArmorUniqueInfoList[bag.itemUniqueNo];
                        }
                    }
                }
            } else {
                m_equipElementData[i].itemInfo = null;
                m_equipElementData[i].equipElement = null;
                m_equipElementData[i].uniqueID = 0;
            }
        }

        //プレイヤーステータス
        StartCoroutine(this.GetPlayerStatus());
        //読み込み完了
        LoadEndFlag = true;

        CommonUtil.DeleteConnectDialog();
    }

    //初期化( 同期 )
    public IEnumerator InitExec()
    {
        // Unlike Start, this also waits for the status refresh, so a caller that yields on it gets
        // fully updated data.
        yield return Init();
        yield return this.GetPlayerStatus();
    }

    //初期化
    private IEnumerator Init()
    {
        LoadEndFlag = false;

        // Nulling both arrays first means the wait below ends only on fresh replies, not on the
        // lists from the previous load.
        BagItems = null;
        WarehouseItems = null;
        // Emptied because every weapon and armour entry is added again with Add below.
        WeaponUniqueInfoList.Clear();
        ArmorUniqueInfoList.Clear();

        //バッグ
        StartCoroutine(this.GetItemBag());
        //倉庫
        StartCoroutine(this.GetWarehouse());
        while (BagItems == null || WarehouseItems == null) yield return null;

        //アイテム名を修正
        for (int i = 0; i < BagItems.Length; ++i) {
            ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(BagItems[i].itemNo);
            BagItems[i].itemElement = item;
            InventoryListResponsePacket.Bag bag = BagItems[i];
            if (item.itemKind == (int)ItemElementBase.NewItemKind.WEAPON) {
                GetWeaponUniqueInfo(bag);
            } else if (item.itemKind == (int)ItemElementBase.NewItemKind.CLOTH) {
                GetArmorUniqueInfo(bag);
            }
        }
        for (int i = 0; i < WarehouseItems.Length; ++i) {
            ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(WarehouseItems[i].itemNo);
            WarehouseItems[i].itemElement = item;
            InventoryListResponsePacket.Bag bag = WarehouseItems[i];
            if (item.itemKind == (int)ItemElementBase.NewItemKind.WEAPON) {
                GetWeaponUniqueInfo(bag);
            } else if (item.itemKind == (int)ItemElementBase.NewItemKind.CLOTH) {
                GetArmorUniqueInfo(bag);
            }
        }
        LoadEndFlag = true;
    }
    

    //バックのスタートを行い、情報をリストにセットする。 (ロードなどで使用する為)
    private IEnumerator GetItemBag()
    {
        // The callback only keeps the bag array from the reply. The coroutine ends when the helper
        // coroutine finishes.
        yield return CommonApi.GetInventoryItemListStart((InventoryListResponsePacket inventory) => {
            BagItems = inventory.inBag;
        });
    }

    //倉庫のスタートを行い、情報をリストにセットする。 (ロードなどで使用する為)
    private IEnumerator GetWarehouse()
    {
        // Of the two callback arguments, only the first, the storage list, is kept.
        yield return CommonApi.ListupGarageStart((bags, capacity) => {
            WarehouseItems = bags;
        });
    }

    //武器のユニークデータを取得し、リストにセットする
    public void GetWeaponUniqueInfo(InventoryListResponsePacket.Bag item)
    {
        // The upgrade data comes from a local helper rather than a server request, and is stored
        // under the item's unique number.
        ItemInfoWeaponResponsePacket res = CommonUtil.GetDisguiseWeaponUniquePacket(ref item);
        WeaponUniqueInfoList.Add(item.itemUniqueNo, res);
    }

    //武器ユニークをサーバーから取得する ( 汎用 )
    public static IEnumerator weaponUniqueInfoGet(System.Action<ItemInfoWeaponResponsePacket> res, long uniqueID)
    {
        // Sends an item info request, then checks every incoming packet for a weapon reply with
        // the same unique number. Replies for other items are ignored.
        ItemInfoWeaponResponsePacket weaponResPacket = null;
        NetManager.inst.SendPacket(new ItemInfoRequestPacket(uniqueID), true);
        PacketRecieveHandler handler = new PacketRecieveHandler((PacketType packetType, ResponsePacket packet) => {
            if (packet as ItemInfoWeaponResponsePacket != null && (packet as ItemInfoWeaponResponsePacket).inUniqueNo == uniqueID)
            {
                weaponResPacket = (ItemInfoWeaponResponsePacket)packet;
            }
        });
        NetManager.inst.packetRecieveEvent += handler;
        while (weaponResPacket == null) yield return null;
        NetManager.inst.packetRecieveEvent -= handler;
        res(weaponResPacket);
    }

    //防具のユニークデータを取得し、リストにセットする
    private void GetArmorUniqueInfo(InventoryListResponsePacket.Bag bag)
    {
        ItemInfoClothingResponsePacket res = CommonUtil.GetDisguiseClothUniquePacket(ref bag);
        // Stored under the unique number, the same way weapons are.
        ArmorUniqueInfoList.Add(bag.itemUniqueNo, res);
    }

    //防具ユニークをサーバーから取得する ( 汎用 )
    public static IEnumerator armorUniqueInfoGet(System.Action<ItemInfoClothingResponsePacket> res, long uniqueID)
    {
        // Same flow as weaponUniqueInfoGet, but it matches clothing replies instead.
        ItemInfoClothingResponsePacket clothingResPacket = null;
        NetManager.inst.SendPacket(new ItemInfoRequestPacket(uniqueID), true);
        PacketRecieveHandler handler = new PacketRecieveHandler((PacketType packetType, ResponsePacket packet) => {
            if (packet as ItemInfoClothingResponsePacket != null && (packet as ItemInfoClothingResponsePacket).inUniqueNo == uniqueID)
            {
                clothingResPacket = (ItemInfoClothingResponsePacket)packet;
            }
        });
        NetManager.inst.packetRecieveEvent += handler;
        while (clothingResPacket == null) yield return null;
        NetManager.inst.packetRecieveEvent -= handler;
        res(clothingResPacket);
    }

    //現在保持している素材用の機材一覧を取得(装備中の雑貨も入ってるので注意)
    public InventoryListResponsePacket.Bag[] GetMaterialItemsAll(int in_itemNo, byte in_minLevel, bool garageInclude)
    {
        //保持している素材一覧(倉庫の中身)
        List<InventoryListResponsePacket.Bag> materialList = new List<InventoryListResponsePacket.Bag>();
        //倉庫の中身
        if (garageInclude == true && WarehouseItems != null)
        {
            // Storage is scanned before the bag. Neither pass filters on the locked flag or equip
            // state, so such items are included.
            foreach (InventoryListResponsePacket.Bag item in WarehouseItems)
            {
                if (item.itemNo == in_itemNo)
                {
                    // A minimum level of 0 skips the upgrade lookup. Otherwise, with minLevel 3, a
                    // weapon with upgrade count 3 is kept and one with 2 is dropped.
                    if (in_minLevel <= 0 || IsSatisfiesMinimumLevel(in_itemNo, item.itemUniqueNo, in_minLevel) == true)
                    {
                        materialList.Add(item);
                    }
                }
            }
        }
        //バッグの中身
        if (BagItems != null)
        {
            foreach (InventoryListResponsePacket.Bag item in BagItems)
            {
                if (item.itemNo == in_itemNo)
                {
                    if (in_minLevel <= 0 || IsSatisfiesMinimumLevel(in_itemNo, item.itemUniqueNo, in_minLevel) == true)
                    {
                        materialList.Add(item);
                    }
                }
            }
        }
        // Returns an empty array when nothing matches or neither list is loaded.
        return materialList.ToArray();
    }

    //現在保持している素材用の機材一覧を取得
    public InventoryListResponsePacket.Bag[] GetMaterialItems(int in_itemNo, byte in_minLevel, bool garageInclude, bool equipInclude = false)
    {
        //保持している素材一覧
        List<InventoryListResponsePacket.Bag> materialList = new List<InventoryListResponsePacket.Bag>();
        //カバンの中身
        if (BagItems != null)
        {
            foreach (InventoryListResponsePacket.Bag item in BagItems)
            {
                // Locked entries are always left out. Equipped ones are also left out unless
                // equipInclude is true.
                if (item.itemNo == in_itemNo && item.locked == false)
                {
                    if (equipInclude == true || IsEquip(item.itemUniqueNo) == false)
                    {
                        if (in_minLevel <= 0 || IsSatisfiesMinimumLevel(in_itemNo, item.itemUniqueNo, in_minLevel) == true)
                        {
                            materialList.Add(item);
                        }
                    }
                }
            }
        }
        //倉庫の中身
        if (garageInclude == true && WarehouseItems != null)
        {
            foreach (InventoryListResponsePacket.Bag item in WarehouseItems)
            {
                // The storage pass checks the locked flag and level but not equip state.
                if (item.itemNo == in_itemNo && item.locked == false)
                {
                    if (in_minLevel <= 0 || IsSatisfiesMinimumLevel(in_itemNo, item.itemUniqueNo, in_minLevel) == true)
                    {
                        materialList.Add(item);
                    }
                }
            }
        }
        return materialList.ToArray();
    }

    //最低レベル下限のチェック
    private bool IsSatisfiesMinimumLevel(int itemNo,long item_uid,byte minLevel)
    {
        ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemNo);
        // Item kinds other than weapon and clothing pass whatever minLevel is.
        switch ((ItemElementBase.NewItemKind)item.itemKind)
        {
            case ItemElementBase.NewItemKind.WEAPON:
            {
                ItemInfoWeaponResponsePacket weaponInfo = WeaponUniqueInfoList[item_uid];
                // A null packet counts as failing the level check.
                if (weaponInfo == null || weaponInfo.inUpgradeCount < minLevel)
                {
                    return false;
                }
            }
            break;
            case ItemElementBase.NewItemKind.CLOTH:
            {
                ItemInfoClothingResponsePacket clothInfo = ArmorUniqueInfoList[item_uid];
                if (clothInfo == null || clothInfo.inUpgradeCount < minLevel)
                {
                    return false;
                }
            }
            break;
            default:
            break;
        }
        return true;
    }

    /// <summary>
    /// 装備中かどうかのチェック
    /// </summary>
    public bool IsEquip(long uniqueID)
    {
        // Until the equip list has arrived, every item counts as equipped, so material lists and
        // possession counts leave it out.
        if (EquipInfo == null) return true;
        foreach (long id in EquipInfo.inEquipItemList)
        {
            if (uniqueID == id) return true;
        }
        // Avatar items also count as equipped.
        foreach (long id in EquipInfo.avatarItemList)
        {
            if (uniqueID == id) return true;
        }
        return false;
    }

    //作成画面の削除
    public void Delete () {
		// A quest progress check is reserved with no delay, and only when a creation was flagged.
		if (_isCreateItem == true) {
			SceneManager.questProgressManager.ReservationQuestProgressCheck(0f, QuestProgressManager.RESERVE_TYPE.DEFAULT);
		}
		UIManager.MainUIVisible = true;
        Destroy(CategoryWindow.gameObject);
        Destroy(gameObject);
    }

    void OnDestroy() { }

    public IEnumerator GetPlayerStatus()
    {
        // Replaces the status held by PlayerController.inst with the server's reply.
        yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>(charaStatus => { PlayerController.inst.playerStatus.UpdateStatus(charaStatus); }, new ChrStatRequestPacket());
    }

    /// <summary>
    /// 現在の素材所持数を返す
    /// </summary>
    /// <param name="itemNo">アイテムID</param>
    /// <returns>素材所持数</returns>
    public int GetPossessionNum(int itemNo) {
        // Adds up the stack counts of every unlocked, unequipped entry with this item number in
        // the bag and storage. For example, bag stacks of 5 and 3 plus a storage stack of 2 give
        // 10, and a locked stack of 4 adds nothing. Returns 0 when neither list is loaded.
        int possessionNum = 0;
        if (BagItems != null) {
            for (int i = 0; i < BagItems.Length; ++i) {
                if (BagItems[i].itemNo == itemNo && BagItems[i].locked == false && IsEquip( BagItems[i].itemUniqueNo) == false) {
                    possessionNum += BagItems[i].itemCount;
                }
            }
        }
        if (WarehouseItems != null) {
            for (int i = 0; i < WarehouseItems.Length; ++i) {
                if (WarehouseItems[i].itemNo == itemNo && WarehouseItems[i].locked == false && IsEquip( WarehouseItems[i].itemUniqueNo) == false) {
                    possessionNum += WarehouseItems[i].itemCount;
                }
            }
        }

        return possessionNum;
    }

    /// <summary>
    /// 生産可能かどうか
    /// </summary>
	/// <param name="CheckRecipe">生産のアイテムを消費して生産するレシピ</param>
    /// <returns>生産可能かどうか</returns>
    public bool CheckOnMoreCreate(ClientRecipesElement CheckRecipe)
    {
        {
            // Money is checked before any material. For example, 500 money against a create_cost
            // of 800 returns false straight away.
            int money = SceneManager.fieldPlayerManager.GetMyPlayer().GetComponent<PlayerController>().playerStatus.money;
            if (money < CheckRecipe.create_cost) return false;
        }

        for (int i = 0; i < CheckRecipe.createMaterialInfos.Length; ++i)
        {
            // Every material must be owned at least need_count times. For example, needing 4 with
            // 3 owned fails the whole recipe.
            if (CheckRecipe.createMaterialInfos[i].need_count > GetPossessionNum(CheckRecipe.createMaterialInfos[i].item_no)) return false;
        }

        return true;
    }
}
