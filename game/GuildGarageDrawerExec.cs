/*
 * Builds the withdrawal panel: GuildGarageDrawerWindow routes button clicks and page input to the
 * GuildGarageDrawerExec held by GuildGarageManager. On activation the exec fetches the guild
 * garage contents and capacity and files each item into category lists. It then waits until the
 * deposit panel has published the equip data on the manager, and only then draws the current page.
 * Paging, category cycling and bar layout work as on the deposit side, but there is no weight
 * total and no bar ever shows a mark.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class GuildGarageDrawerWindow : UiPanelControl
{

    GuildGarageDrawerExec drawer;

    /// <summary>
    /// 初期化
    /// </summary>
    void Start()
    {
        // The drawer is taken from the manager here, so GuildGarageManager must already hold
        // garageDrawer when this window starts.
        drawer = GuildGarageManager.m_inst.garageDrawer;
    }
    public override void OnChildClick(GameObject component)
    {
        StartCoroutine(OnClickTask(component));
    }

    IEnumerator OnClickTask(GameObject component)
    {
        switch (component.name)
        {
            // CategoryChange only relabels, so SortBar must follow to redraw the list from page 1.
            case "CategoryButton":
                {
                    drawer.CategoryChange();
                    drawer.SortBar();
                }
                break;
            case "LeftButton":
                {
                    // Passes page ± 1 unchecked; PageUpdate wraps 0 to the last page and pageMax +
                    // 1 to page 1.
                    drawer.PageUpdate(drawer.numPage - 1);
                }
                break;
            case "RightButton":
                {
                    drawer.PageUpdate(drawer.numPage + 1);
                }
                break;
            default:
                break;
        }
        yield break;
    }
    
    public override void OnChildSubmit(GameObject component)
    {
        // Only the page input field triggers a page change on submit.
        if (component.name == "Input")
            // ページData更新
            drawer.SubmitTask();
    }
}

public class GuildGarageDrawerExec : MonoBehaviour
{
    // 表示部分変数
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
    List<List<ItemInfo>> m_itemList = null;
    List<GameObject> barList = null;
    CompactDictionary<long, GuildGarageBar> m_equipBarList;
    GameObject m_barPrefab = null;
    float m_barSpace = 100.0f;
    SpringPosition m_springPos = null;
    bool thumbPress = false;
    bool m_fillStarted = false;
    int maxBarCount = 10;
    int pageMax = 1;
    public int numPage = 1;
    int m_frameNum = 0;
    int m_itemAllNum = 0;
    float m_sliderRate = 0;
    string[] m_categoryName = { "全て", "消費", "武具", "収集品" };
    ItemBagUIManager.ItemCategory m_categoryIndex = ItemBagUIManager.ItemCategory.All;
    EquipElementData[] m_equipElementData;
    void Awake()
    {
        // Shifts the panel right by half the UI root width, opposite the deposit panel.
        transform.localPosition = new Vector3(
        GameSystemBase.UIRootWidth * 0.5f,
        transform.localPosition.y,
        transform.localPosition.z);

        // オブジェクト登録
        gameObject.AddComponent<GuildGarageDrawerWindow>();

        // Barのプレファブ取得
        m_barPrefab = Resources.Load("ui/GuildWindow/GuildGarageBar") as GameObject;
        // リスト初期化
        barList = new List<GameObject>();
        m_equipBarList = new CompactDictionary<long, GuildGarageBar>();
        m_itemList = new List<List<ItemInfo>>();
        for (int i = 0; i < 10; i++)
        {
            m_itemList.Add(new List<ItemInfo>());
        }
    }
    // Use this for initialization
    IEnumerator Start()
    {
        if (!m_fillStarted)
        {
            yield return InfoUpdate();
        }
    }
    // Update is called once per frame
    void Update()
    {
    }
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
    /// <summary>
    /// Public, and also started by Start and by Exec on reshow. It disables the category button,
    /// refills the lists from the garage listing and draws the selected category.
    /// </summary>
    public IEnumerator InfoUpdate()
    {
        // カテゴリ表示名更新
        m_categoryLabel.text = m_categoryName[(int)m_categoryIndex];

        m_categoryObj.GetComponent<Collider>().enabled = false;

        // リスト生成
        AllListClear();

        int cap = 0;
        InventoryListResponsePacket.Bag[] bag = null;
        // Suspends until the garage listing returns its item array and frame capacity.
        yield return CommonApi.ListupGuildGarageStart((in_bag, in_cap) =>
        {
            bag = in_bag;
            cap = in_cap;
        });

        m_frameNum = cap;
        // The item count is the array length, so the label reads e.g. "23/40" for 23 items in 40
        // frames.
        m_itemAllNum = bag.Length;
        for (int i = 0; i < m_itemAllNum; i++)
        {
            ItemInfo itemInfo = new ItemInfo(bag[i].itemUniqueNo, bag[i].itemNo, bag[i].itemCount);
            ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemInfo.m_itemNo);

            itemInfo.m_itemName = element.jpName;
            itemInfo.m_itemKind = element.itemKind;
            ListCategory(itemInfo);
        }

        while (GuildGarageManager.m_inst.m_equipElementData == null) yield return null;

        // リストの選択されているカテゴリの情報を更新
        InfoUpdate(m_itemList[(int)m_categoryIndex]);
        m_categoryObj.GetComponent<Collider>().enabled = true;
    }
    void InfoUpdate(List<ItemInfo> in_itemInfoList)
    {
        m_categoryObj.GetComponent<Collider>().enabled = false;

        // Rounds up to whole pages, e.g. 23 items → 3 pages; an empty list still counts as 1 page.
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
    void CreateExec(List<ItemInfo> in_itemInfoList)
    {
        // 子オブジェクト削除
        DeleteBar();

        // Same slicing as the deposit panel: page 2 of 15 items → pageTop 10, remain 5, so five
        // bars at y = 0 down to -400.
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
    /// Builds a withdrawal bar under m_barParent. Gear of kinds 2 and 3 is recorded by unique ID,
    /// and every bar, gear included, gets its mark turned off.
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
                bar.m_garageKind = GuildGarageInputExec.GarageKind.Drawer;
                bar.InfoUpdate();

                // 装備中アイテムマーク処理
                // 武具
                if(in_itemInfo.m_itemKind == (int)CommonItemKind.WEAPON ||
                    in_itemInfo.m_itemKind == (int)CommonItemKind.CLOTH)
                {
                    m_equipBarList.Add(in_itemInfo.m_itemUniqueID, bar);
                }
                bar.EquipMarkActiveChange(true, false);
                return ui;
            }
        }
        return null;
    }
    /// <summary>
    /// Destroys the current bars within this call so the next page starts from an empty parent.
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
    /// All list plus one kind list: kind 1 at index 1, kinds 2 and 3 at index 2, kind 4 at index 3.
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
    /// Cycles the four named categories and wraps 3 back to 0, relabelling without redrawing.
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
    /// Stops the spring, clears the bars and gear map, resets the scroll to the top and page 1,
    /// then redraws from the cached lists.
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
        m_barParent.localPosition = new Vector3(0, 148.0f, 0);

        numPage = 1;
        InfoUpdate(m_itemList[(int)m_categoryIndex]);
    }

    // 装備品のUnique情報獲得コルーチン
    Coroutine EquipUniqueInfoGet(ItemInfo in_info)
    {
        return StartCoroutine(equipUniqueInfoGet(in_info));
    }
    /// <summary>
    /// Same per-item detail request as on the deposit side: it waits for the reply matching the
    /// unique number, then names the item with " Lv" and the upgrade count when that count is above
    /// 0.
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
                if (packet is ItemInfoWeaponResponsePacket &&
                    ((ItemInfoWeaponResponsePacket)packet).inUniqueNo == itemInfo.m_itemUniqueID)
                {
                    weaponResPacket = (ItemInfoWeaponResponsePacket)packet;
                }
            };
            NetManager.inst.packetRecieveEvent += handler;
            while (weaponResPacket == null)
            {
                yield return null;
            }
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
        // Puts the updated ItemInfo at the All-list slot with the same unique ID, first match
        // only.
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
    /// Wraps page requests past either end and rebuilds only the bars, with page controls disabled
    /// during the rebuild; it does nothing for a single page.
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
    /// Clamps the typed page into 1..pageMax; text that is not a number resets to page 1.
    /// </summary>
    public void SubmitTask()
    {
        if (int.TryParse(m_pageInput.text, out int inputPage))
        {
            if (inputPage > pageMax)
            {
                inputPage = pageMax;
            }else if (inputPage < 1)
            {
                inputPage = 1;
            }
            numPage = inputPage;
            m_pageInput.text = numPage.ToString();
        } else
        {
            numPage = 1;
            m_pageInput.text = numPage.ToString();
        }
        PageUpdate(numPage);
    }

    void AllListClear()
    {
        for (int i = 0; i < 10; i++)
        {
            m_itemList[i].Clear();
        }
        m_equipBarList.Clear();
    }
    /// <summary>
    /// Shows items against frames and the page position. The garage panel shows no weight.
    /// </summary>
    void LabelUpdate()
    {
        m_frameLabel.text = m_itemAllNum + "/" + m_frameNum;
        m_pageLabel.text = "ページ" + numPage + "/" + pageMax;
        m_pageInput.text = numPage.ToString();
    }
    public void BarParentInit() {
        m_barParent.localPosition = new Vector3(0, 148.0f, 0);
    }
}
