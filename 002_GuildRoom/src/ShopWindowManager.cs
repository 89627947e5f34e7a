/*
 * The shop screen of a merchant NPC (prefab "ui/ShopWindow/ShopWindowManager"): it holds what the
 * shop windows share — the merchant kind, the player's money and guild points, the bag and garage
 * items with their weapon / clothing details, the list queued for selling, the category list of
 * the buy side, the filter switches, the guild style bonus of the merchant, and the texts of the
 * screen (m_TextDict, by TEXT). SetGuildPointGet / SetGuildPointBulkGet open the sell window in
 * the mode that turns items into guild points instead of money.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShopWindowManager : MonoBehaviour
{
    public enum TEXT
    {
        ALL,
        WEAPON,
        ARMOR,
        TOOLS,
        COLLECTION,
        AVATAR_WEAPON,
        AVATAR_ARMOR,
        BAG,
        CHANGE_BAG,
        CHANGE_GARAGE,
        SELL,
        SELL_PRICE,
        SORT,
        BACK,
        MY_MONEY,
        MY_GP,
        DELIVERY_POINT,
        TITLE_DELIVERY,
        TITLE_HAVE_ALL_GP,
    }

    /// <summary>A buy-side category: main and sub kind of item.</summary>
    public class ShopCategoryInfo
    {
        public ItemElementBase.NewItemKind mainKind;
        public ItemElementBase.NewItemSubKind subKind;

        public ShopCategoryInfo(ItemElementBase.NewItemKind mainKind, ItemElementBase.NewItemSubKind subKind)
        {
            this.mainKind = mainKind;
            this.subKind = subKind;
        }

        public override bool Equals(object obj)
        {
            ShopCategoryInfo other = obj as ShopCategoryInfo;
            return other != null && other.mainKind == mainKind && other.subKind == subKind;
        }

        public override int GetHashCode()
        {
            return ((int)mainKind << 16) ^ (int)subKind;
        }
    }

    /// <summary>An item queued for selling.</summary>
    public class SellItemInfo
    {
        public int itemNo;
        public long uniqueNo;
        public int count;
        /// <summary>The item's equipment level is released for a character.</summary>
        public bool isReleased;

        public SellItemInfo(int itemNo, long uniqueNo, int count, bool isReleased)
        {
            this.itemNo = itemNo;
            this.uniqueNo = uniqueNo;
            this.count = count;
            this.isReleased = isReleased;
        }
    }

    const string SELL_WINDOW_PATH = "ui/ShopWindow/ShopSellSelectWindow";

    public NPCType NpcType;
    public long MyMoney;
    public long MyGP;

    public bool IsGuildPointGet;
    public bool IsGuildPointBulkGet;
    public bool IsUseNewFilterSort;
    public bool IsCntCheck;
    public bool IsNoDetailCheck;
    public bool IsNoRareItemCheck;
    public bool IsNoUpgradeItemCheck;

    /// <summary>The merchant uses the guild's style; UseGuildStyleEffect1 is its sell price bonus in percent.</summary>
    public bool IsUsingGuildStyleMerchant;
    public int UseGuildStyleEffect1;

    public EquipListResponsePacket EquipListPacket;
    public List<InventoryListResponsePacket.Bag> m_MyItemList = new List<InventoryListResponsePacket.Bag>();
    public List<InventoryListResponsePacket.Bag> m_GarageItemList = new List<InventoryListResponsePacket.Bag>();
    public Dictionary<long, ItemInfoWeaponResponsePacket> m_WeaponIndividualInfo = new Dictionary<long, ItemInfoWeaponResponsePacket>();
    public Dictionary<long, ItemInfoClothingResponsePacket> m_ArmorIndividualInfo = new Dictionary<long, ItemInfoClothingResponsePacket>();
    public List<SellItemInfo> SellItemInfoList = new List<SellItemInfo>();

    /// <summary>Item numbers sold in each buy-side category.</summary>
    public Dictionary<ShopCategoryInfo, List<int>> m_CategoryItemDic = new Dictionary<ShopCategoryInfo, List<int>>();
    public ShopCategoryInfo m_NowSelectCategory;
    public string m_SelectCategoryName = string.Empty;

    public CompactDictionary<int, string> m_TextDict;

    void Awake()
    {
        LoadText();
        IsUseNewFilterSort = SortFilterUtil.IsEnableUseNewFilterSort(GameConstants.USE_NEW_SORT_FILTER_BAG);
    }

    /// <summary>Each TEXT gets the string table entry "SHOP_<TEXT>" where one exists, else its own name.</summary>
    void LoadText()
    {
        m_TextDict = new CompactDictionary<int, string>();
        foreach (TEXT key in Enum.GetValues(typeof(TEXT)))
        {
            StringTable.TableData data;
            string text = Enum.TryParse("SHOP_" + key, out data) ? StringTable.GetStringTable(data) : key.ToString();
            m_TextDict.Add((int)key, text);
        }
    }

    public void SetGuildPointGet()
    {
        IsGuildPointGet = true;
        IsGuildPointBulkGet = false;
        StartCoroutine(OpenSellTask());
    }

    public void SetGuildPointBulkGet()
    {
        IsGuildPointGet = true;
        IsGuildPointBulkGet = true;
        StartCoroutine(OpenSellTask());
    }

    /// <summary>Reads the items, money and equipment, then opens the sell window; the screen closes with it.</summary>
    IEnumerator OpenSellTask()
    {
        CommonUtilBase.CreateConnectDialog();
        yield return CommonUtil.GetBagAndGarageItemList((bag, garage) =>
        {
            m_MyItemList = bag;
            m_GarageItemList = garage;
        }, false);
        yield return CommonUtil.GetEquipList(list => EquipListPacket = list);
        if (IsGuildPointGet)
        {
            yield return CommonApi.GetGuildInfoStart((info, members) => MyGP = info.deliveryPoint, 0, false);
        }
        foreach (InventoryListResponsePacket.Bag item in m_MyItemList)
        {
            InventoryListResponsePacket.Bag bag = item;
            m_WeaponIndividualInfo[bag.itemUniqueNo] = CommonUtil.GetDisguiseWeaponUniquePacket(ref bag);
            m_ArmorIndividualInfo[bag.itemUniqueNo] = CommonUtil.GetDisguiseClothUniquePacket(ref bag);
        }
        CommonUtilBase.DeleteConnectDialog();

        GameObject obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, SELL_WINDOW_PATH);
        ShopSellSelectWindow window = obj != null ? obj.GetComponent<ShopSellSelectWindow>() : null;
        if (window == null)
        {
            Destroy(gameObject);
            yield break;
        }
        window.SetManager(this);
        while (obj != null)
        {
            yield return null;
        }
        Destroy(gameObject);
    }
}
