/*
 * The shop screen of a merchant NPC (prefab "ui/ShopWindow/ShopWindowManager"): it holds what the
 * shop windows share — the merchant kind, the player's money and guild points, the bag and garage
 * items with their weapon / clothing details, the list queued for selling, the category list of
 * the buy side, the filter switches, the guild style bonus of the merchant, and the texts of the
 * screen (m_TextDict: the screen's numbered labels, "SHOP_LABEL_<n>" in the string table, and the
 * TEXT keys, "SHOP_<TEXT>"). Create opens a merchant's shop: the buy/sell choice, then the
 * categories of the items that its shops sell (ShopItemData) and their lineup, where a tapped item is
 * bought (BuyItemStart), or the sell window; closing the choice ends the screen. SetGuildPointGet / SetGuildPointBulkGet open the sell window
 * in the mode that turns items into guild points instead of money.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShopWindowManager : MonoBehaviour
{
    /// <summary>Keys after the numbered labels (0-99) of the screen.</summary>
    public enum TEXT
    {
        ALL = 100,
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

    const string PREFAB_PATH = "ui/ShopWindow/ShopWindowManager";
    const string SELL_WINDOW_PATH = "ui/ShopWindow/ShopSellSelectWindow";
    const string SELECT_WINDOW_PATH = "ui/ShopWindow/ShopBuySellSelectWindow";
    const string CATEGORY_WINDOW_PATH = "ui/ShopWindow/ShopCategorySelectWindow";
    const string COUNT_WINDOW_PATH = "ui/ShopWindow/ShopSellItemCountWindow";
    const int LABEL_COUNT = 100;

    /// <summary>The shops (ShopItemData's shopNo) whose items the merchant sells.</summary>
    int[] m_ShopNoS = new int[0];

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

    /// <summary>The numbered labels get "SHOP_LABEL_<n>" of the string table, each TEXT "SHOP_<TEXT>", else its own name.</summary>
    void LoadText()
    {
        m_TextDict = new CompactDictionary<int, string>();
        for (int i = 0; i < LABEL_COUNT; i++)
        {
            m_TextDict.Add(i, StringTable.StringTableGetValue("SHOP_LABEL_" + i));
        }
        foreach (TEXT key in Enum.GetValues(typeof(TEXT)))
        {
            string text = StringTable.StringTableGetValue("SHOP_" + key);
            m_TextDict.Add((int)key, string.IsNullOrEmpty(text) ? key.ToString() : text);
        }
    }

    /// <summary>Opens the shop of a merchant of the given kind that sells the items of shopNoS.</summary>
    public static ShopWindowManager Create(NPCType npcType, int[] shopNoS)
    {
        UnityEngine.Object prefab = Resources.Load(PREFAB_PATH);
        GameObject managerObject = (GameObject)Instantiate(prefab);
        managerObject.name = prefab.name;
        ShopWindowManager manager = managerObject.GetComponent<ShopWindowManager>();
        manager.NpcType = npcType;
        manager.m_ShopNoS = shopNoS ?? new int[0];
        manager.StartCoroutine(manager.ShopTask());
        return manager;
    }

    /// <summary>The buy/sell choice until it is closed; buying goes through the categories, selling through the sell window.</summary>
    IEnumerator ShopTask()
    {
        CreateCategoryDic();
        ShopBuySellSelectWindow select = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, SELECT_WINDOW_PATH).GetComponent<ShopBuySellSelectWindow>();
        select.SetManager(this);
        select.Boot();
        while (true)
        {
            while (!select.IsEnd)
            {
                yield return null;
            }
            select.End();
            if (select.SelectKind == ShopBuySellSelectWindow.eSelect.Buy)
            {
                yield return BuyTask();
            }
            else if (select.SelectKind == ShopBuySellSelectWindow.eSelect.Sell)
            {
                IsGuildPointGet = false;
                yield return SellTask();
            }
            else
            {
                break;
            }
            select.Boot();
        }
        Destroy(select.gameObject);
        Destroy(gameObject);
    }

    /// <summary>The items of the merchant's shops by category (main and sub kind), in the order of the data.</summary>
    void CreateCategoryDic()
    {
        m_CategoryItemDic.Clear();
        foreach (int shopNo in m_ShopNoS)
        {
            foreach (int itemNo in GlobalResources.GLOBAL_RESOURCES.shopItemData.FindItems(shopNo))
            {
                ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemNo);
                if (element == null)
                {
                    continue;
                }
                ItemElementBase.NewItemKind kind = element.isWeapon ? ItemElementBase.NewItemKind.WEAPON
                    : element.isArmor ? ItemElementBase.NewItemKind.ARMOR : ItemElementBase.NewItemKind.ITEM;
                ShopCategoryInfo category = new ShopCategoryInfo(kind, (ItemElementBase.NewItemSubKind)element.itemsubKind);
                List<int> items;
                if (!m_CategoryItemDic.TryGetValue(category, out items))
                {
                    items = new List<int>();
                    m_CategoryItemDic.Add(category, items);
                }
                if (!items.Contains(itemNo))
                {
                    items.Add(itemNo);
                }
            }
        }
    }

    /// <summary>The categories of the shop until the choice is closed; a chosen category shows its lineup.</summary>
    IEnumerator BuyTask()
    {
        if (m_CategoryItemDic.Count == 0)
        {
            yield break;
        }
        ShopCategorySelectWindow category = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, CATEGORY_WINDOW_PATH).GetComponent<ShopCategorySelectWindow>();
        category.SetManager(this);
        category.Boot();
        while (true)
        {
            while (!category.IsEnd)
            {
                yield return null;
            }
            if (category.SelectKind != ShopCategorySelectWindow.eSelect.Ok)
            {
                break;
            }
            category.End();
            yield return LineupTask(m_CategoryItemDic[m_NowSelectCategory]);
            category.Boot();
        }
        Destroy(category.gameObject);
    }

    /// <summary>Shows the items of the chosen category and their prices in the lineup until it is closed; a tapped item is bought.</summary>
    IEnumerator LineupTask(List<int> itemNos)
    {
        PaidShop.GachaDetailInfo lineup = new PaidShop.GachaDetailInfo();
        lineup.name = m_SelectCategoryName;
        lineup.gacha_prize = itemNos.ConvertAll(itemNo =>
        {
            ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemNo);
            PaidShop.GachaPrize prize = new PaidShop.GachaPrize();
            prize.game_id = itemNo;
            prize.product_id = itemNo;
            prize.product_name = element.jpName + " " + CommonUtil.GetTextOfMoneyAmount(element.cost, false) + "G";
            return prize;
        }).ToArray();
        lineup.gacha_prize_count = lineup.gacha_prize.Length;
        bool closed = false;
        ShopLineup.ShopLineupWindow window = ShopLineup.ShopLineupWindow.Create(() => closed = true);
        window.SetGachaInfo(lineup);
        yield return window.OpenTask();
        int chosen = 0;
        foreach (ShopLineup.ShopLineupItemBar bar in window.GetComponentsInChildren<ShopLineup.ShopLineupItemBar>())
        {
            Action<ShopLineup.ShopLineupItemBar> select = bar.TapFunc;
            bar.TapFunc = tapped => { select(tapped); chosen = tapped.ProductID; };
        }
        while (!closed)
        {
            if (chosen != 0)
            {
                yield return BuyTask(chosen);
                chosen = 0;
            }
            yield return null;
        }
        Destroy(window.gameObject);
    }

    /// <summary>Asks how many of the item to buy (up to what the money pays for; one of an item that does not
    /// stack, asked yes or no), buys them and says a refusal.</summary>
    IEnumerator BuyTask(int itemNo)
    {
        ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemNo);
        yield return LoadItemsTask();
        int count = 0;
        if (element.maxStack > 1)
        {
            ShopSellItemCountWindow window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, COUNT_WINDOW_PATH).GetComponent<ShopSellItemCountWindow>();
            window.SetManager(this);
            window.Boot(itemNo, 0, (int)Math.Min(element.maxStack, Math.Max(1, MyMoney / Math.Max(1, element.cost))), 0, 1, null);
            while (!window.IsEnd)
            {
                yield return null;
            }
            count = window.SelectKind == ShopSellItemCountWindow.eSelect.Ok ? window.ItemCount : 0;
            Destroy(window.gameObject);
        }
        else
        {
            bool? yes = null;
            YesNoExec.Create(answer => yes = answer, element.jpName, CommonUtil.GetTextOfMoneyAmount(element.cost, false) + "G");
            while (yes == null)
            {
                yield return null;
            }
            count = yes.Value ? 1 : 0;
        }
        ServerApiResult result = ServerApiResult.SUCCESS;
        if (count > 0)
        {
            yield return CommonApi.BuyItemStart(answer => result = answer, itemNo, count);
        }
        if (result != ServerApiResult.SUCCESS)
        {
            OkWindowExec.Create(ok => { }, StringTable.GetStringTable(StringTable.TableData.BUY_ERROR),
                StringTable.GetStringTable(result == ServerApiResult.not_enough_money ? (StringTable.TableData)3450 : StringTable.TableData.BUY_ERROR_SHOW));
        }
    }

    /// <summary>Reads the bag and garage items with their weapon / clothing details, what is worn, and the money.</summary>
    public IEnumerator LoadItemsTask()
    {
        yield return CommonUtil.GetBagAndGarageItemList((bag, garage) =>
        {
            m_MyItemList = bag;
            m_GarageItemList = garage;
        }, false);
        yield return CommonUtil.GetEquipList(list => EquipListPacket = list);
        foreach (InventoryListResponsePacket.Bag item in m_MyItemList)
        {
            InventoryListResponsePacket.Bag bag = item;
            m_WeaponIndividualInfo[bag.itemUniqueNo] = CommonUtil.GetDisguiseWeaponUniquePacket(ref bag);
            m_ArmorIndividualInfo[bag.itemUniqueNo] = CommonUtil.GetDisguiseClothUniquePacket(ref bag);
        }
        yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>(status => MyMoney = status.inHaveMoney, new ChrStatRequestPacket());
        if (IsGuildPointGet)
        {
            yield return CommonApi.GetGuildInfoStart((info, members) => MyGP = info.deliveryPoint, 0, false);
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

    /// <summary>The guild's sell window; the screen closes with it.</summary>
    IEnumerator OpenSellTask()
    {
        yield return SellTask();
        Destroy(gameObject);
    }

    /// <summary>Reads the items, money and equipment, then shows the sell window until it is closed.</summary>
    IEnumerator SellTask()
    {
        CommonUtilBase.CreateConnectDialog();
        yield return LoadItemsTask();
        CommonUtilBase.DeleteConnectDialog();

        GameObject windowObject = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, SELL_WINDOW_PATH);
        ShopSellSelectWindow window = windowObject != null ? windowObject.GetComponent<ShopSellSelectWindow>() : null;
        if (window == null)
        {
            yield break;
        }
        window.SetManager(this);
        window.Boot();
        while (!window.IsEnd)
        {
            yield return null;
        }
        window.End();
        Destroy(windowObject);
    }
}
