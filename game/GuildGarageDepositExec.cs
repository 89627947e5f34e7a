/*
 * Builds the deposit panel, which lists the items in the player's bag as one bar per item, ten to
 * a page. On activation, InfoUpdate fetches the bag from the server, totals the carried weight and
 * files every item into the category lists in m_itemList. It then fetches the equip list and only
 * after that draws the current page. Paging and category changes rebuild the bars from those
 * cached lists through CreateExec, which reads numPage and maxBarCount. CreateBar marks equipped
 * weapons and clothing, and consumables registered as shortcuts. The equip data fetched here is
 * also stored on GuildGarageManager, and the drawer panel waits for it before drawing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class GuildGarageDepositExec : MonoBehaviour
{
    // 表示部分変数
    [SerializeField] UILabel m_weightLabel = null;
    [SerializeField] UILabel m_frameLabel = null;
    [SerializeField] UILabel m_categoryLabel = null;
    [SerializeField] GameObject m_categoryObj = null;
    [SerializeField] InputCheck m_pageInput = null;
    [SerializeField] UILabel m_pageLabel = null;
    [SerializeField] Transform m_barParent = null;
    [SerializeField] UISlider m_slider = null;
    [SerializeField] UISlicedSprite m_sliderBack = null;
    [SerializeField] GameObject m_thumb = null;
    // 機能部分変数
    [SerializeField] GameObject m_leftPageObj = null;
    [SerializeField] GameObject m_rightPageObj = null;
    /// <summary>
    /// Ten lists indexed by category number: index 0 holds every item, 1 holds consumables, 2
    /// holds weapons and clothing and 3 holds collectibles. An item sits in two lists as the same
    /// ItemInfo object.
    /// </summary>
    List<List<ItemInfo>> m_itemList = null;
    /// <summary>
    /// Bars on screen, in display order; a bar's index here sets its vertical position.
    /// </summary>
    List<GameObject> barList = null;
    /// <summary>
    /// Maps an item unique ID to the bar of a weapon or clothing item. It is emptied on every
    /// reload and on every category change.
    /// </summary>
    CompactDictionary<long, GuildGarageBar> m_equipBarList;
    GameObject m_barPrefab = null;
    /// <summary>
    /// Vertical step between bars, so bar n sits at y = -100 × n under m_barParent.
    /// </summary>
    float m_barSpace = 100.0f;
    SpringPosition m_springPos = null;
    bool thumbPress = false;
    bool m_fillStarted = false;
    PlayerController myPlayerController = null;
    /// <summary>
    /// Bars per page; also the divisor used to compute pageMax.
    /// </summary>
    int maxBarCount = 10;
    int pageMax = 1;
    /// <summary>
    /// 1-based current page. It is public so the window's button handlers can step it.
    /// </summary>
    public int numPage = 1;
    /// <summary>
    /// Sum of weight × count over every bag item, rebuilt from zero on each InfoUpdate.
    /// </summary>
    int m_weightNum = 0;
    int m_frameNum = 0;
    int m_itemAllNum = 0;
    float m_sliderRate = 0;
    /// <summary>
    /// Indexed by m_categoryIndex. Its length bounds the cycle in CategoryChange, so only
    /// categories 0 to 3 can be selected.
    /// </summary>
    string[] m_categoryName = { "全て", "消費", "武具", "収集品" };
    ItemBagUIManager.ItemCategory m_categoryIndex = ItemBagUIManager.ItemCategory.All;
    EquipElementData[] m_equipElementData;
    void Awake()
    {
        // Shifts the panel left by half the UI root width; the drawer panel uses the matching
        // positive offset.
        transform.localPosition = new Vector3(
        -GameSystemBase.UIRootWidth * 0.5f,
        transform.localPosition.y,
        transform.localPosition.z);

        // オブジェクト登録
        gameObject.AddComponent<GuildGarageDepositWindow>();

        // Barのプレファブ取得
        m_barPrefab = Resources.Load("ui/GuildWindow/GuildGarageBar") as GameObject;
        // リスト初期化
        barList = new List<GameObject>();
        m_equipBarList = new CompactDictionary<long, GuildGarageBar>();
        m_itemList = new List<List<ItemInfo>>();
        // Ten lists so category values up to 6 can index directly; AllListClear clears the same
        // count.
        for (int i = 0; i < 10; i++)
        {
            m_itemList.Add(new List<ItemInfo>());
        }

        // PlayerController取得
        myPlayerController = PlayerController.inst;
    }
    // Use this for initialization
    IEnumerator Start()
    {
        // First fill when the object starts, unless Exec has already started one; Exec starts the
        // same coroutine again each time the panel is reshown.
        if (!m_fillStarted)
        {
            yield return InfoUpdate();
        }
    }
    // Update is called once per frame
    void Update()
    {
    }
    /// <summary>
    /// Acts only when the requested state differs from the current one. Hiding destroys the bars
    /// before deactivating. Showing activates first, because Unity cannot start a coroutine on an
    /// inactive object.
    /// </summary>
    public void Exec(bool in_active)
    {
        if (gameObject.activeInHierarchy != in_active)
        {
            if (!in_active)
            {
                DeleteBar();
                CommonUtilBase.SetActiveRecursively(gameObject, in_active);
            }
            else
            {
                CommonUtilBase.SetActiveRecursively(gameObject, in_active);
                m_fillStarted = true;
                StartCoroutine(InfoUpdate());
            }
        }
    }
    IEnumerator InfoUpdate()
    {
        // カテゴリ表示名更新
        m_categoryLabel.text = m_categoryName[(int)m_categoryIndex];

        // The category button stays unclickable until the lists are rebuilt, so a category change
        // cannot read half-filled lists.
        m_categoryObj.GetComponent<Collider>().enabled = false;

        m_weightNum = 0;

        // リスト生成
        AllListClear();

        InventoryListResponsePacket m_inventoryListResPacket = null;
        // Suspends until the server's inventory reply arrives; the callback keeps the packet for
        // the reads below.
        yield return CommonApi.GetInventoryItemListStart((response) =>
        {
            m_inventoryListResPacket = response;
        });

        // The frame label later reads items/frames from these two counts, e.g. "23/40".
        m_frameNum = m_inventoryListResPacket.inBagFrameCount;
        m_itemAllNum = m_inventoryListResPacket.inBagItemCount;
        // Runs inBagItemCount times over inBag, so the packet must hold at least that many
        // entries.
        for (int i = 0; i < m_itemAllNum; i++)
        {
            ItemInfo itemInfo = new ItemInfo(
                m_inventoryListResPacket.inBag[i].itemUniqueNo,
                m_inventoryListResPacket.inBag[i].itemNo,
                m_inventoryListResPacket.inBag[i].itemCount);

            ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemInfo.m_itemNo);

            itemInfo.m_itemName = element.jpName;
            itemInfo.m_itemKind = element.itemKind;

            // For example, an item of weight 3 held 5 times adds 15 to the carried weight.
            m_weightNum += element.weight * itemInfo.m_itemNum;

            ListCategory(itemInfo);
        }

        // 装備データ更新を待つ
        yield return EquipDataGet();

        // リストの選択されているカテゴリの情報を更新
        InfoUpdate(m_itemList[(int)m_categoryIndex]);
        m_categoryObj.GetComponent<Collider>().enabled = true;
    }
    /// <summary>
    /// Computes pageMax by rounding up. For example, 23 items give 23/10 = 2 with remainder 3, so 3
    /// pages; an empty list still gets 1 page so the label never reads "/0".
    /// </summary>
    void InfoUpdate(List<ItemInfo> in_itemInfoList)
    {
        m_categoryObj.GetComponent<Collider>().enabled = false;

        pageMax = in_itemInfoList.Count / maxBarCount;
        if (in_itemInfoList.Count % maxBarCount > 0)
        {
            pageMax += 1;
        }
        if (pageMax == 0)
        {
            pageMax += 1;
        }
        if (numPage > pageMax)
        {
            numPage = pageMax;
        }

        // With no items, a single placeholder bar carrying IDs of 0 and the no-items text stands
        // in for the list.
        if (in_itemInfoList.Count > 0)
        {
            // Bar生成
            CreateExec(in_itemInfoList);
        }
        else
        {
            ItemInfo item = new ItemInfo(0, 0, 0);
            item.m_itemName = "アイテムがありません";
            GameObject placeNone = CreateBar(item);
            barList.Add(placeNone);
        }

        m_categoryObj.GetComponent<Collider>().enabled = true;
        LabelUpdate();
    }
    /// <summary>
    /// Rebuilds only the bars of numPage. For example, page 3 of 23 items gives pageTop = 20 and
    /// remain = 3, so items 20 to 22 become bars at y = 0, -100 and -200.
    /// </summary>
    void CreateExec(List<ItemInfo> in_itemInfoList)
    {
        // 子オブジェクト削除
        DeleteBar();

        int pageTop = (numPage - 1) * maxBarCount;
        int itemListRemain = in_itemInfoList.Count - pageTop;
        int barCount = maxBarCount;
        if (itemListRemain < maxBarCount)
        {
            barCount = itemListRemain;
        }
        // Bar生成
        for (int i = pageTop; i < pageTop + barCount; i++)
        {
            GameObject clone = CreateBar(in_itemInfoList[i]);
            // A null bar (missing prefab) is skipped and not added to barList, so the next bar
            // takes its vertical slot.
            if (clone != null)
            {
                clone.transform.localPosition = new Vector3(
                    0,
                    barList.Count * -m_barSpace,
                    0);
                barList.Add(clone);
            }
        }
    }
    /// <summary>
    /// Instantiates a bar under m_barParent, hands it the ItemInfo as a deposit bar and sets its
    /// mark. The second argument of EquipMarkActiveChange is true only for equipped gear or
    /// shortcut consumables.
    /// </summary>
    GameObject CreateBar(ItemInfo in_itemInfo)
    {
        if (m_barPrefab != null)
        {
            //プレールをオブジェクト化
            GameObject ui = CommonApiBase.CreatePreUI(m_barPrefab, m_barParent);
            if (ui != null)
            {
                GuildGarageBar bar = ui.GetComponent<GuildGarageBar>();

                // バーの情報更新
                bar.m_itemInfo = in_itemInfo;
                bar.m_garageKind = GuildGarageInputExec.GarageKind.Deposit;
                bar.InfoUpdate();
                bool equipped = false;

                // 装備中アイテムマーク処理
                // 武具
                if(in_itemInfo.m_itemKind == (int)CommonItemKind.WEAPON ||
                    in_itemInfo.m_itemKind == (int)CommonItemKind.CLOTH)
                {
                    // 装備アイテム保持辞書に装備中の装備Uniqueがあれば値の情報を更新
                    if (!m_equipBarList.ContainsKey(in_itemInfo.m_itemUniqueID))
                    {
                        m_equipBarList.Add(in_itemInfo.m_itemUniqueID, bar);
                    }
                    if (m_equipElementData.Length > 0)
                    {
                        for (int i = 0; i < m_equipElementData.Length; i++)
                        {
                            // A slot whose unique ID matches takes this bag ItemInfo as its
                            // itemInfo, which links the equip slot to the listed object.
                            if (in_itemInfo.m_itemUniqueID == m_equipElementData[i].uniqueID)
                            {
                                m_equipElementData[i].itemInfo = in_itemInfo;
                                bar.EquipMarkActiveChange(true, true);
                                equipped = true;
                                break;
                            }
                        }
                    }
                }
                // 消費がショートカット登録中
                else if (in_itemInfo.m_itemKind == 1)
                {
                    // 登録状態ならマーク表示
                    if (ShortCutManager.m_inst.myCharaShortcut.IsShortCut(in_itemInfo.m_itemUniqueID))
                    {
                        bar.EquipMarkActiveChange(false, true);
                        equipped = true;
                    }
                    else
                    {
                        equipped = false;
                    }
                }
                // Everything not marked above, including collectibles and the placeholder, gets
                // its mark turned off.
                if (!equipped)
                {
                    bar.EquipMarkActiveChange(true, false);
                }
                return ui;
            }
        }
        return null;
    }
    /// <summary>
    /// DestroyImmediate removes the bars within this call, so a page rebuilt right after starts
    /// from an empty parent.
    /// </summary>
    void DeleteBar() { 
        if (barList != null)
        {
            for (int i = 0; i < barList.Count; i++)
            {
                DestroyImmediate(barList[i]);
            }
            barList.Clear();
        }
    }
    /// <summary>
    /// Every item goes into the All list and at most one kind list; kinds 2 and 3 share the arms
    /// list.
    /// </summary>
    void ListCategory(ItemInfo in_itemInfo)
    {
        // 全て
        m_itemList[(int)ItemBagUIManager.ItemCategory.All].Add(in_itemInfo);

        // 消費
        if (in_itemInfo.m_itemKind == 1)
        {
            m_itemList[1].Add(in_itemInfo);
        }
        // 武具
        else if (in_itemInfo.m_itemKind == (int)CommonItemKind.WEAPON ||
            in_itemInfo.m_itemKind == (int)CommonItemKind.CLOTH)
        {
            m_itemList[2].Add(in_itemInfo);
        }
        // 収集品
        else if (in_itemInfo.m_itemKind == 4)
        {
            m_itemList[3].Add(in_itemInfo);
        }
    }
    /// <summary>
    /// Steps the category 0 → 1 → 2 → 3 → 0 and relabels it. It does not redraw; the window calls
    /// SortBar afterwards.
    /// </summary>
    public void CategoryChange()
    {
        if (m_categoryIndex < (ItemBagUIManager.ItemCategory)m_categoryName.Length - 1)
        {
            m_categoryIndex += 1;
            m_categoryLabel.text = m_categoryName[(int)m_categoryIndex];
        }
        else
        {
            m_categoryIndex = 0;
            m_categoryLabel.text = m_categoryName[(int)m_categoryIndex];
        }
    }
    /// <summary>
    /// Redraws the selected category from the cached lists without contacting the server. It stops
    /// the spring animation, clears the bars and the gear map, snaps the list to its top and
    /// returns to page 1.
    /// </summary>
    public void SortBar()
    {
        if (m_springPos == null)
        {
            m_springPos = m_barParent.GetComponent<SpringPosition>();
        }
        if (m_springPos != null)
        {
            m_springPos.enabled = false;
        }
        DeleteBar();
        // バー保持用辞書を初期化
        m_equipBarList.Clear();
        // 148 is the list's top position; PageUpdate and BarParentInit reset to the same y.
        m_barParent.localPosition = new Vector3(0, 148.0f, 0);

        numPage = 1;
        InfoUpdate(m_itemList[(int)m_categoryIndex]);
    }
    ItemInfo EquipFind(long in_uniqueID)
    {
        return m_itemList[0].Find(info => info.m_itemUniqueID == in_uniqueID);
    }
    /// <summary>
    /// Requests the equip list, which holds one unique ID per slot. A positive ID is an equipped
    /// item looked up through EquipFind, and its unique details are fetched. An ID of zero or less
    /// is treated as bare-handed, with no item.
    /// </summary>
    IEnumerator EquipDataGet()
    {
        EquipListResponsePacket equipListResPacket = null;
        yield return NetManager.inst.ExchangePacket<EquipListResponsePacket>((response) =>
        {
            equipListResPacket = response;
        }, new EquipListRequestPacket());

        m_equipElementData = new EquipElementData[equipListResPacket.inEquipItemList.Length];
        for (int i = 0; i < equipListResPacket.inEquipItemList.Length; i++)
        {
            if (equipListResPacket.inEquipItemList[i] > 0)
            {
                // 武具
                m_equipElementData[i].itemInfo = EquipFind(equipListResPacket.inEquipItemList[i]);
                m_equipElementData[i].equipElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_equipElementData[i].itemInfo.m_itemNo);
                EquipUniqueInfoGet(m_equipElementData[i].itemInfo);
            }
            else
            {
                // 素手
                m_equipElementData[i].itemInfo = null;
                m_equipElementData[i].equipElement = null;
            }
            // Stored for every slot, empty ones included, which is what CreateBar compares bag IDs
            // against.
            m_equipElementData[i].uniqueID = equipListResPacket.inEquipItemList[i];
        }

        // Published for the drawer panel, whose InfoUpdate polls this field until it is non-null.
        GuildGarageManager.m_inst.m_equipElementData = m_equipElementData;
    }

    // 装備品のUnique情報獲得コルーチン
    Coroutine EquipUniqueInfoGet(ItemInfo in_info)
    {
        return StartCoroutine(equipUniqueInfoGet(in_info));
    }
    /// <summary>
    /// Asks the server for one item's details and waits for the weapon or clothing reply carrying
    /// the same unique number. It then stores the reply on the ItemInfo and renames the item with
    /// its upgrade level, e.g. "name Lv3" when the upgrade count is 3.
    /// </summary>
    IEnumerator equipUniqueInfoGet(ItemInfo in_info)
    {
        ItemInfo itemInfo = in_info;
        #region 装備 Unique情報の獲得
        if (itemInfo.m_itemKind == (int)CommonItemKind.WEAPON)
        {
            ItemInfoWeaponResponsePacket weaponResPacket = null;

            NetManager.inst.SendPacket(new ItemInfoRequestPacket(itemInfo.m_itemUniqueID), true);

            PacketRecieveHandler handler = (packetType, packet) =>
            {
                // The handler sees every incoming packet, so it filters by both the reply type and
                // the unique number; replies for other items are ignored.
                if (packet is ItemInfoWeaponResponsePacket &&
                    ((ItemInfoWeaponResponsePacket)packet).inUniqueNo == itemInfo.m_itemUniqueID)
                {
                    weaponResPacket = (ItemInfoWeaponResponsePacket)packet;
                }
            };
            NetManager.inst.packetRecieveEvent += handler;
            // Polls once per frame until the handler has captured the matching reply.
            while (weaponResPacket == null)
            {
                yield return null;
            }
            // Unsubscribes so the handler stops inspecting later packets once its reply is in.
            NetManager.inst.packetRecieveEvent -= handler;

            itemInfo.weoinResPacket = weaponResPacket;
            if (weaponResPacket.inUpgradeCount > 0)
            {
                ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemInfo.m_itemNo);
                itemInfo.m_itemName = element.jpName + " Lv" + weaponResPacket.inUpgradeCount.ToString();
            }
        }
        else if (itemInfo.m_itemKind == (int)CommonItemKind.CLOTH)
        {
            ItemInfoClothingResponsePacket clothingResPacket = null;

            NetManager.inst.SendPacket(new ItemInfoRequestPacket(itemInfo.m_itemUniqueID), true);

            PacketRecieveHandler handler = (packetType, packet) =>
            {
                if (packet is ItemInfoClothingResponsePacket &&
                    ((ItemInfoClothingResponsePacket)packet).inUniqueNo == itemInfo.m_itemUniqueID)
                {
                    clothingResPacket = (ItemInfoClothingResponsePacket)packet;
                }
            };
            NetManager.inst.packetRecieveEvent += handler;
            while (clothingResPacket == null)
            {
                yield return null;
            }
            NetManager.inst.packetRecieveEvent -= handler;

            itemInfo.clothResPacket = clothingResPacket;
            if (clothingResPacket.inUpgradeCount > 0)
            {
                ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemInfo.m_itemNo);
                itemInfo.m_itemName = element.jpName + " Lv" + clothingResPacket.inUpgradeCount.ToString();
            }
        }
        // Puts this ItemInfo at the All-list slot with the same unique ID, first match only.
        for (int i = 0; i < m_itemList[(int)ItemBagUIManager.ItemCategory.All].Count; i++)
        {
            if (m_itemList[(int)ItemBagUIManager.ItemCategory.All][i].m_itemUniqueID == itemInfo.m_itemUniqueID)
            {
                m_itemList[(int)ItemBagUIManager.ItemCategory.All][i] = itemInfo;
                break;
            }
        }
        #endregion
    }

    /// <summary>
    /// Does nothing when there is only one page. Out-of-range requests wrap around: with 3 pages,
    /// going left from page 1 asks for 0 and lands on 3, and going right from page 3 lands on 1.
    /// Page buttons and input are disabled while the bars are rebuilt.
    /// </summary>
    public void PageUpdate(int in_page)
    {
        if (pageMax <= 1)
        {
            return;
        }
        // ボタンやウィジェット無効化
        m_leftPageObj.GetComponent<Collider>().enabled = false;
        m_rightPageObj.GetComponent<Collider>().enabled = false;
        m_pageInput.GetComponent<Collider>().enabled = false;

        if (m_springPos == null)
        {
            m_springPos = m_barParent.GetComponent<SpringPosition>();
        }
        if (m_springPos != null)
        {
            m_springPos.enabled = false;
        }
        // ページ数更新
        int page = in_page;
        if (page < 1)
        {
            page = pageMax;
        }
        else if (page > pageMax)
        {
            page = 1;
        }
        numPage = page;
        LabelUpdate();
        // barParentのポジションリセット
        m_barParent.localPosition = new Vector3(0, 148.0f, -1.0f);
        // Bar生成
        CreateExec(m_itemList[(int)m_categoryIndex]);

        // 5.ボタンやウィジェット有効化
        m_leftPageObj.GetComponent<Collider>().enabled = true;
        m_rightPageObj.GetComponent<Collider>().enabled = true;
        m_pageInput.GetComponent<Collider>().enabled = true;
    }
    /// <summary>
    /// Unlike the arrow buttons, typed pages are clamped rather than wrapped: 7 with 3 pages
    /// becomes 3, 0 or less becomes 1, and non-numeric text becomes 1.
    /// </summary>
    public void SubmitTask()
    {
        if (int.TryParse(m_pageInput.text, out int inputPage))
        {
            if (inputPage > pageMax)
            {
                inputPage = pageMax;
            }
            else if (inputPage < 1)
            {
                inputPage = 1;
            }
            numPage = inputPage;
            m_pageInput.text = numPage.ToString();
        }
        else
        {
            numPage = 1;
            m_pageInput.text = numPage.ToString();
        }
        PageUpdate(numPage);
    }

    /// <summary>
    /// Empties all ten category lists and the gear-bar map before a fresh fetch refills them.
    /// </summary>
    void AllListClear()
    {
        for (int i = 0; i < 10; i++)
        {
            m_itemList[i].Clear();
        }
        m_equipBarList.Clear();
    }
    /// <summary>
    /// Refreshes carried weight against the player's maxWeight, the items-to-frames count and the
    /// page label, and writes the current page back into the input field.
    /// </summary>
    void LabelUpdate()
    {
        // 装備した重さを反映
        PlayerStatus param = myPlayerController.playerStatus;
        m_weightLabel.text = m_weightNum.ToString() + "/" + param.maxWeight.ToString();
        m_frameLabel.text = m_itemAllNum + "/" + m_frameNum;
        m_pageLabel.text = "ページ" + numPage + "/" + pageMax;
        m_pageInput.text = numPage.ToString();
    }
    /// <summary>
    /// Snaps the bar list back to its top scroll position.
    /// </summary>
    public void BarParentInit() {
        m_barParent.localPosition = new Vector3(0, 148.0f, 0);
    }
}
