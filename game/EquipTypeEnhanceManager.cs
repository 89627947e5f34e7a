/*
 * Loads the player's bag, storage, gold and equipped items from the server, then drives a
 * three-step menu: pick an equipped item, pick an enhancement type, confirm. Init fills the shared
 * lists and creates the three sub-menus once. ChangeState shows exactly one sub-menu and starts
 * its InitInfo. The sub-menus report their choices back through callbacks stored at creation, and
 * read the results through the static inst and its public properties. Cost checks compare the
 * selected item's half-price gold cost and the required materials against the loaded bag, storage
 * and gold.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EquipTypeEnhanceManager : MonoBehaviour {

    public static EquipTypeEnhanceManager inst;

    /// <summary>
    /// Steps of the menu flow; ChangeState maps each value to which sub-menu is visible or what
    /// happens next.
    /// </summary>
    public enum State
    {
        None, 
        EquipItemSelect,
        EnhanceTypeSelect,
        Confirm,
        ReInit,
        Close,
    }

    private EquipTypeEnhanceItemSelectMenu m_EnhanceItemSelectMenu;
    private EquipTypeEnhanceTypeSelectMenu m_EnhanceTypeSelectMenu;
    private EquipTypeEnhanceConfirmMenu m_EquipTypeEnhanceConfirmMenu;

    private EquipListResponsePacket m_EqListPacket;
    private InventoryListResponsePacket.Bag[] m_BagItemList;
    private InventoryListResponsePacket.Bag[] m_GarageItemList;
    private int m_MyMoney;
    /// <summary>
    /// Divisor applied to the selected item's catalogue cost to get the gold fee, e.g. cost 1000
    /// gives 500, and 1001 also gives 500 through integer division.
    /// </summary>
    private readonly int COST_DIVISION_INDEX = 2;

    private EquipItemInfo[] m_equipItemList;
    private EquipListResponsePacket.EquipParts m_selectParts;
    private ItemTypeEnhanceElement m_selectTypeEnhanceEle;

    public EquipItemInfo[] EquipItemList {
        get {
            return m_equipItemList;
        }
    }

    /// <summary>
    /// Indexes the equip list by the chosen slot, which works because Init stores slot i at index i
    /// and tags it with EquipParts i; it needs the item select menu to have reported a slot first.
    /// </summary>
    public EquipItemInfo SelectEquipItem
    {
        get {
            return m_equipItemList[(int)m_selectParts];
        }
    }

    public int MyMoney {
        get {
            return m_MyMoney;
        }
    }

    public ItemTypeEnhanceElement SelectTypeEnhanceEle {
        get {
            return m_selectTypeEnhanceEle;
        }
    }

    /// <summary>
    /// One equipped slot: the bag entry plus the weapon or clothing detail packet; all three null
    /// marks an empty or unsupported slot.
    /// </summary>
    public class EquipItemInfo {
        public EquipItemInfo() {
            Bag = null;
            WeaponInfo = null;
            ClothInfo = null;
            // Placeholder slot; Init overwrites EquipParts with the real slot index after
            // creation.
            EquipParts = EquipListResponsePacket.EquipParts.EQUIP_WEAPON;
        }

        /// <summary>
        /// EquipParts is not set here and keeps the enum default until Init assigns the slot index.
        /// </summary>
        public EquipItemInfo(InventoryListResponsePacket.Bag? Bag, ItemInfoWeaponResponsePacket WeaponInfo, ItemInfoClothingResponsePacket ClothInfo) {
            this.Bag = Bag;
            this.WeaponInfo = WeaponInfo;
            this.ClothInfo = ClothInfo;
        }

        public bool isEmpty {
            get {
                return Bag == null && WeaponInfo == null && ClothInfo == null;
            }
        }

        /// <summary>
        /// Only a filled slot whose monster_type is still 0 qualifies; isEmpty is checked first, so
        /// Bag.Value is never read on an empty slot.
        /// </summary>
        public bool isTypeEnhanceEnable {
            get {
                return !isEmpty && Bag.Value.monster_type == 0;
            }
        }

        public InventoryListResponsePacket.Bag? Bag { set; get; }
        public ItemInfoWeaponResponsePacket WeaponInfo { set; get; }
        public ItemInfoClothingResponsePacket ClothInfo { set; get; }
        public EquipListResponsePacket.EquipParts EquipParts { set; get; }
    }

    /// <summary>
    /// Replaces any existing instance and builds the prefab under the UI root; Start then loads
    /// data on its own.
    /// </summary>
    public static EquipTypeEnhanceManager Create () {
        if (inst != null) {
            Destroy (inst);
        }

        var prefab = CommonApiBase.CreateUi (GameConstants.UI_ROOT_PATH, "ui/EquipTypeEnhanceMenu/EquipTypeEnhanceManager");
        inst = prefab.GetComponent<EquipTypeEnhanceManager> ();
        return inst;
    }

    private void Start() {

        StartCoroutine (Init (() => {
            inst.ChangeState(State.EquipItemSelect);
        }));
    }

	/// <summary>
	/// The sub-menus are created by their own Create calls rather than by this object, so they are
	/// destroyed explicitly together with it.
	/// </summary>
	void OnDestroy () {
        inst = null;
        Destroy(m_EnhanceItemSelectMenu.gameObject);
        Destroy(m_EnhanceTypeSelectMenu.gameObject);
        Destroy(m_EquipTypeEnhanceConfirmMenu.gameObject);
    }

    /// <summary>
    /// Order matters: bag, storage, gold and equip list are each awaited before the per-slot
    /// lookup, because GetEquipItemInfo searches m_BagItemList by unique number. The connect dialog
    /// stays up for the whole load.
    /// </summary>
    private IEnumerator Init(System.Action dst) {

        CommonUtil.CreateConnectDialog ();
        yield return CommonApi.GetInventoryItemListStart ((InventoryListResponsePacket inventory) => {
            m_BagItemList = inventory.inBag;
        });
        yield return CommonApi.ListupGarageStart ((InventoryListResponsePacket.Bag[] garageBags, int capacity) => {
            m_GarageItemList = garageBags;
        });
        yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket> ((ChrStatResponsePacket status) =>
        {
            m_MyMoney = status.inHaveMoney;
        }, new ChrStatRequestPacket());
        
        yield return CommonUtil.GetEquipList((EquipListResponsePacket equipList) => {
            m_EqListPacket = equipList;
        });

        m_equipItemList = new EquipItemInfo[m_EqListPacket.inEquipItemList.Length];
        for (int i = 0; i < m_equipItemList.Length; ++i) {
            // The outer loop waits for this nested routine, and the routine calls back before it
            // ends, so i still holds this slot's index inside the callback.
            yield return GetEquipItemInfo ((EquipItemInfo itemInfo) => {
                itemInfo.EquipParts = (EquipListResponsePacket.EquipParts)i;
                m_equipItemList[i] = itemInfo;
            }, m_EqListPacket.inEquipItemList[i]);
        }
        CommonUtil.DeleteConnectDialog();

        // The null checks let ReInit reload the data without creating duplicate sub-menus.
        if (m_EnhanceItemSelectMenu == null){
            m_EnhanceItemSelectMenu = EquipTypeEnhanceItemSelectMenu.Create((EquipListResponsePacket.EquipParts parts) => {
                m_selectParts = parts;
            });
        }

        if (m_EnhanceTypeSelectMenu == null){
            m_EnhanceTypeSelectMenu = EquipTypeEnhanceTypeSelectMenu.Create((ItemTypeEnhanceElement typeEnhance) => {
                m_selectTypeEnhanceEle = typeEnhance;
            });
        }

        if (m_EquipTypeEnhanceConfirmMenu == null) {
            m_EquipTypeEnhanceConfirmMenu = EquipTypeEnhanceConfirmMenu.Create();
        }

        // Runs only after every menu exists, so the callback's ChangeState can reach all three.
        dst();
        yield break;
    }

    /// <summary>
    /// Collects every matching stack, bag first then storage, so the caller can add up counts held
    /// in both places.
    /// </summary>
    public List<InventoryListResponsePacket.Bag> FindItem(TypeEnhanceCostItemInfo cost_item) {
        List<InventoryListResponsePacket.Bag> ret = new List<InventoryListResponsePacket.Bag>();
        foreach (var bag in m_BagItemList) {
            if (bag.itemNo == cost_item.id) {
                ret.Add(bag);
            }
        }
        foreach (var bag in m_GarageItemList) {
            if (bag.itemNo == cost_item.id) {
                ret.Add(bag);
            }
        }
        return ret;
    }

    public string GetCostMoneyString () {
        string ret = string.Empty;
        int cost_money = GetCostMoney();
        // NGUI colour markup puts the amount in white when the gold is enough and in red
        // otherwise, e.g. "[FF0000]500G" when the player holds less than 500.
        ret = string.Format("{0}{1}G", isEnableCostMoney() ? "[FFFFFF]" : "[FF0000]", cost_money);
        return ret;
    }

    public bool isEnableCostMoney() {
        return this.MyMoney >= GetCostMoney();
    }

    private int GetCostMoney () {
        // Needs a non-empty selected slot, since Bag.Value is read directly; an item missing from
        // the catalogue costs 0.
        ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(SelectEquipItem.Bag.Value.itemNo);
        int cost = 0;
        if (item != null) {
            cost = item.cost / COST_DIVISION_INDEX;
        }
        return cost;
    }

    /// <summary>
    /// Builds two aligned, newline-joined columns, name×required and owned, for up to three cost
    /// slots, and returns whether every listed material is covered. Slots with num 0 or an unknown
    /// item id are skipped, so if all are skipped the texts are empty and the result stays true. A
    /// null element means no type was chosen: it returns false with both texts empty.
    /// </summary>
    public bool GetCostItemString(ItemTypeEnhanceElement typeEnhanceEle, ref string desc_text, ref string count_text) {
        bool ret = true;
        if (typeEnhanceEle != null) {
            var cost_item_array = new TypeEnhanceCostItemInfo[] { typeEnhanceEle.cost_item1, typeEnhanceEle.cost_item2, typeEnhanceEle.cost_item3 };
            string concat = string.Empty;
            string concat2 = string.Empty;
            bool first = true;
            foreach (var cost_item in cost_item_array) {
                if (cost_item.num > 0) {
                    ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(cost_item.id);
                    if (item != null) {
                        var list = FindItem(cost_item);
                        string color="";
                        int count = 0;
                        for (int i = 0; i < list.Count; ++i) {
                            count += list[i].itemCount;
                        }
                        // Example: 3 needed, 2 in the bag plus 2 in storage gives 4, so the line
                        // is white; 1 plus 1 gives 2, so it is red.
                        color = (count < cost_item.num) ? "[FF0000]" : "[FFFFFF]";
                        concat += string.Format("{0}{1}{2}x{3}", first ? string.Empty : "\n", color, item.jpName, cost_item.num);
                        concat2 += string.Format("{0}{1}{2}", first ? string.Empty : "\n", color, count);
                        first = false;
                        // Once one material is short the result stays false, even if later
                        // materials are covered.
                        if (ret) {
                            ret = count >= cost_item.num;
                        }
                    }
                }
            }
            count_text = concat2;
            desc_text = concat;
        }else {
            ret = false;
            count_text = string.Empty;
            desc_text = string.Empty;
        } 
        return ret;
    }

    /// <summary>
    /// Searches only the bag list, not storage; returns null when no entry has that unique number.
    /// </summary>
    public InventoryListResponsePacket.Bag? FindBagItemUnqNo(long uid) {
        int idx = System.Array.FindIndex<InventoryListResponsePacket.Bag>(m_BagItemList, (InventoryListResponsePacket.Bag bag) => {
            return bag.itemUniqueNo == uid;
        });
        if (idx >= 0) {
            return m_BagItemList[idx];
        }
        return null;
    }

    /// <summary>
    /// Equipped ids missing from the bag, and items that are neither weapons nor plain armor
    /// (accessories and jewels), all come back as empty slots, so isEmpty and isTypeEnhanceEnable
    /// treat them as not enhanceable.
    /// </summary>
    private IEnumerator GetEquipItemInfo(System.Action<EquipItemInfo> dst, long uid) {
        var bag = FindBagItemUnqNo(uid);
        if (bag == null) {
            dst(new EquipItemInfo());
            yield break;
        }

        ItemInfoWeaponResponsePacket weaponInfo = null;
        ItemInfoClothingResponsePacket clothInfo = null;
        var itemData = GlobalResources.GLOBAL_RESOURCES.itemData.find(bag.Value.itemNo);
        if (itemData.isWeapon) {
            weaponInfo = CommonUtil.GetDisguiseWeaponUniquePacket(bag.Value);
        }else if(itemData.isArmor && !itemData.isAccessory && !itemData.isJewel) {
            clothInfo = CommonUtil.GetDisguiseClothUniquePacket(bag.Value);
        }else {
            bag = null;
            weaponInfo = null;
            clothInfo = null;
        }
        dst(new EquipTypeEnhanceManager.EquipItemInfo(bag, weaponInfo, clothInfo));
        yield break;
    }

    /// <summary>
    /// Each visible state hides the other two sub-menus and starts the shown one's InitInfo on this
    /// object, so that routine keeps running while the sub-menu is inactive.
    /// </summary>
    public void ChangeState(State state) {
        switch(state) {
            case State.None:
                m_EnhanceItemSelectMenu.gameObject.SetActive(false);
                m_EnhanceTypeSelectMenu.gameObject.SetActive(false);
                m_EquipTypeEnhanceConfirmMenu.gameObject.SetActive(false);
                break;

            case State.EquipItemSelect:
                m_EnhanceItemSelectMenu.gameObject.SetActive(true);
                m_EnhanceTypeSelectMenu.gameObject.SetActive(false);
                m_EquipTypeEnhanceConfirmMenu.gameObject.SetActive(false);
                StartCoroutine(m_EnhanceItemSelectMenu.InitInfo());
                break;

            case State.EnhanceTypeSelect:
                m_EnhanceItemSelectMenu.gameObject.SetActive(false);
                m_EnhanceTypeSelectMenu.gameObject.SetActive(true);
                m_EquipTypeEnhanceConfirmMenu.gameObject.SetActive(false);
                StartCoroutine(m_EnhanceTypeSelectMenu.InitInfo());
                break;

            case State.Confirm:
                m_EnhanceItemSelectMenu.gameObject.SetActive(false);
                m_EnhanceTypeSelectMenu.gameObject.SetActive(false);
                m_EquipTypeEnhanceConfirmMenu.gameObject.SetActive(true);
                StartCoroutine(m_EquipTypeEnhanceConfirmMenu.InitInfo());
                break;

            // Hides everything and runs Init again, which refreshes inventory, gold and equip
            // data; afterwards it returns to item select.
            case State.ReInit:
                m_EnhanceItemSelectMenu.gameObject.SetActive(false);
                m_EnhanceTypeSelectMenu.gameObject.SetActive(false);
                m_EquipTypeEnhanceConfirmMenu.gameObject.SetActive(false);
                StartCoroutine (Init (() => {
                    inst.ChangeState(State.EquipItemSelect);
                }));
                break;

            // Destroys this menu, which through OnDestroy also removes the sub-menus, and opens
            // the upgrade select UI.
            case State.Close:
                Destroy(gameObject);
                CommonApiBase.CreateUi (GameConstants.UI_ROOT_PATH, "ui/EquipEvolutionMenu/UpgradeUISelectMenu", false);
                break;
        }
    }
}
