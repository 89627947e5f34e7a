/*
 * The equipment evolution screen: it reads the bag, garage and the crystal / element cases,
 * keeps the equipment list and the unique values of the weapons and clothing, and leads through
 * its menus — choosing the equipment (main menu), choosing the material equipment for each
 * material slot, the success items, the confirmation, and the result — each a window under
 * "ui/EquipEvolutionMenu/". Inst is the open screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EquipEvolutionMenuManager : MonoBehaviour
{
    /// <summary>
    /// Each value indexes ItemList. MAX is the count, and Awake adds one list per value below it.
    /// Lists from CRYSTALCASE on are treated as in a case when bars are built.
    /// </summary>
    public enum ITEMLIST_TYPE
    {
        BAG,
        GARAGE,
        CRYSTALCASE,
        ELEMENTCASE,
        MAX,
    }

    const string PATH = "ui/EquipEvolutionMenu/";

    /// <summary>
    /// Awake sets this. OnDestroy clears it only while it still points at this object, so a newer
    /// screen's reference survives an older one being destroyed.
    /// </summary>
    public static EquipEvolutionMenuManager Inst;

    /// <summary>Items of each ITEMLIST_TYPE.</summary>
    public List<List<InventoryListResponsePacket.Bag>> ItemList = new List<List<InventoryListResponsePacket.Bag>>();
    /// <summary>
    /// This stays null until LoadTask's last request answers. CheckEquipItem passes it as it is to
    /// CommonUtil.CheckEquip.
    /// </summary>
    public EquipListResponsePacket EquipList;
    /// <summary>Material equipment chosen for each material slot.</summary>
    public InventoryListResponsePacket.Bag[] MatEquipItem = new InventoryListResponsePacket.Bag[0];
    /// <summary>The equipment to evolve was taken from a case.</summary>
    public bool selectItemInCase;
    /// <summary>Success items used, and the item number of the success item.</summary>
    public int useSuccessItemCount;
    /// <summary>
    /// A value of 0 means no success item: CheckSuccessItem then answers false for every item
    /// number, including 0.
    /// </summary>
    public int successItemNo;

    /// <summary>
    /// Both caches are keyed by itemUniqueNo. SetList writes an entry for every item of every list,
    /// whatever its kind. A later list holding the same unique number overwrites the earlier entry.
    /// </summary>
    readonly Dictionary<long, ItemInfoWeaponResponsePacket> m_WeaponInfos = new Dictionary<long, ItemInfoWeaponResponsePacket>();
    readonly Dictionary<long, ItemInfoClothingResponsePacket> m_ClothInfos = new Dictionary<long, ItemInfoClothingResponsePacket>();
    /// <summary>
    /// This is the one open window under PATH. OpenMenu destroys it before creating the next, so
    /// the windows replace each other rather than stack.
    /// </summary>
    GameObject m_Menu;
    /// <summary>The equipment chosen in the detail window, which the main menu evolves.</summary>
    EquipEvolutionEquipSelectBar.BarMetaData m_Selected;

    /// <summary>
    /// ItemList gets its lists before LoadTask starts, because SetList indexes ItemList by type.
    /// </summary>
    void Awake()
    {
        Inst = this;
        for (int i = 0; i < (int)ITEMLIST_TYPE.MAX; i++)
        {
            ItemList.Add(new List<InventoryListResponsePacket.Bag>());
        }
        StartCoroutine(LoadTask());
    }

    void OnDestroy()
    {
        if (Inst == this)
        {
            Inst = null;
        }
    }

    /// <summary>
    /// The requests run one after another because each is awaited with yield return. The connect
    /// dialog covers all of them. The select window opens only after the four lists and the
    /// equipment list are in, so its bars see every list and the worn state.
    /// </summary>
    IEnumerator LoadTask()
    {
        CommonUtilBase.CreateConnectDialog();
        yield return CommonApi.ListupBagStart((items, max) => SetList(ITEMLIST_TYPE.BAG, items));
        yield return CommonApi.ListupGarageStart((InventoryListResponsePacket.Bag[] items, int max) => SetList(ITEMLIST_TYPE.GARAGE, items));
        yield return CommonApi.ListupSubBagStart((items, max) => SetList(ITEMLIST_TYPE.CRYSTALCASE, items), InventoryType.CRYSTAL_CASE);
        yield return CommonApi.ListupElementCaseStart((items, max) => SetList(ITEMLIST_TYPE.ELEMENTCASE, items));
        yield return CommonUtil.GetEquipList(list => EquipList = list);
        CommonUtilBase.DeleteConnectDialog();
        ChangeSelectWindow();
    }

    /// <summary>
    /// The list is cleared first, so a repeated call replaces the contents rather than adding to
    /// them. A null answer leaves the list empty and touches neither info cache.
    /// </summary>
    void SetList(ITEMLIST_TYPE type, InventoryListResponsePacket.Bag[] items)
    {
        List<InventoryListResponsePacket.Bag> list = ItemList[(int)type];
        list.Clear();
        if (items == null)
        {
            return;
        }
        list.AddRange(items);
        foreach (InventoryListResponsePacket.Bag item in items)
        {
            // The foreach variable cannot be passed by ref, so the item is copied into a local
            // that the two calls can take by reference.
            InventoryListResponsePacket.Bag bag = item;
            m_WeaponInfos[bag.itemUniqueNo] = CommonUtil.GetDisguiseWeaponUniquePacket(ref bag);
            m_ClothInfos[bag.itemUniqueNo] = CommonUtil.GetDisguiseClothUniquePacket(ref bag);
        }
    }

    /// <summary>
    /// This returns null for a unique number that no SetList call has seen.
    /// </summary>
    public ItemInfoWeaponResponsePacket GetWeaponInfo(long itemUid)
    {
        ItemInfoWeaponResponsePacket info;
        return m_WeaponInfos.TryGetValue(itemUid, out info) ? info : null;
    }

    public ItemInfoClothingResponsePacket GetClothInfo(long itemUid)
    {
        ItemInfoClothingResponsePacket info;
        return m_ClothInfos.TryGetValue(itemUid, out info) ? info : null;
    }

    /// <summary>Upgrade level of an item (0 when unknown).</summary>
    public int GetItemLevel(long itemUid)
    {
        // The level is read from the weapon info alone. Any item whose stored weapon info is null
        // or missing reads as level 0.
        ItemInfoWeaponResponsePacket weapon = GetWeaponInfo(itemUid);
        return weapon != null ? weapon.inUpgradeCount : 0;
    }

    public bool CheckEquipItem(long itemUid)
    {
        return CommonUtil.CheckEquip(EquipList, itemUid);
    }

    public bool CheckSuccessItem(int itemNo)
    {
        return successItemNo != 0 && itemNo == successItemNo;
    }

    /// <summary>Success items held (bag and garage).</summary>
    public int GetSuccessItemCnt()
    {
        int count = 0;
        // The loop sums itemCount over every list in ItemList, the two cases included. For
        // example, success-item stacks of 3 in the bag and 2 in the garage give 5.
        foreach (List<InventoryListResponsePacket.Bag> list in ItemList)
        {
            foreach (InventoryListResponsePacket.Bag item in list)
            {
                if (CheckSuccessItem(item.itemNo))
                {
                    count += item.itemCount;
                }
            }
        }
        return count;
    }

    public MinimumItemInfo GetUseSucesccItemInfo()
    {
        // This packs the success item's number with the count chosen to use. While successItemNo
        // is 0, the item number sent is 0.
        MinimumItemInfo info = new MinimumItemInfo();
        info.item_no = successItemNo;
        info.item_amount = useSuccessItemCount;
        return info;
    }

    /// <summary>True when the recipe takes equipment as a material.</summary>
    public bool IsMaterialInEquipItem(ClientRecipesElement recipe)
    {
        if (recipe == null || recipe.createMaterialInfos == null)
        {
            return false;
        }
        // The loop starts at index 1, so createMaterialInfos[0] is never checked. A recipe with at
        // most one entry gives false.
        for (int i = 1; i < recipe.createMaterialInfos.Length; i++)
        {
            ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(recipe.createMaterialInfos[i].item_no);
            if (element != null && (element.isWeapon || element.isArmor))
            {
                return true;
            }
        }
        return false;
    }

    public void AddEquipMaterialItem(InventoryListResponsePacket.Bag item, int index)
    {
        // Growing to index + 1 keeps the earlier slots and fills any new ones with default values.
        // For example, an empty array with index 2 becomes length 3, with slots 0 and 1 default. A
        // negative index throws.
        if (index >= MatEquipItem.Length)
        {
            System.Array.Resize(ref MatEquipItem, index + 1);
        }
        MatEquipItem[index] = item;
    }

    /// <summary>
    /// The previous window is destroyed even when the new one fails to load. The result is null
    /// when creation fails or the prefab lacks a T component.
    /// </summary>
    T OpenMenu<T>(string name) where T : Component
    {
        if (m_Menu != null)
        {
            Destroy(m_Menu);
        }
        m_Menu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, PATH + name);
        return m_Menu != null ? m_Menu.GetComponent<T>() : null;
    }

    public void ChangeMainMenu()
    {
        EquipEvolutionMenu menu = OpenMenu<EquipEvolutionMenu>("EquipEvolutionMenu");
        if (menu != null)
        {
            // m_Selected comes from the last ChangeDetailWindow. It is set before Init runs so the
            // menu starts from that equipment.
            menu.selected_item = m_Selected;
            // The coroutine runs on this manager. The menu receives the same bag and garage list
            // objects that ItemList holds.
            StartCoroutine(menu.Init(useSuccessItemCount, ItemList[(int)ITEMLIST_TYPE.BAG], ItemList[(int)ITEMLIST_TYPE.GARAGE], selectItemInCase));
        }
    }

    /// <summary>The equipment of each list (weapons and armor) to choose from.</summary>
    public void ChangeSelectWindow()
    {
        EquipEvolutionEquipSelectWindow window = OpenMenu<EquipEvolutionEquipSelectWindow>("EquipEvolutionEquipSelectWindow");
        // One bar list is built per ItemList entry, in ITEMLIST_TYPE order. Only weapons and armor
        // with a known element are kept.
        List<EquipEvolutionEquipSelectBar.BarMetaData>[] lists = new List<EquipEvolutionEquipSelectBar.BarMetaData>[ItemList.Count];
        for (int i = 0; i < lists.Length; i++)
        {
            lists[i] = new List<EquipEvolutionEquipSelectBar.BarMetaData>();
            foreach (InventoryListResponsePacket.Bag item in ItemList[i])
            {
                ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);
                if (element != null && (element.isWeapon || element.isArmor))
                {
                    lists[i].Add(MetaData(item, i >= (int)ITEMLIST_TYPE.CRYSTALCASE));
                }
            }
        }
        // The lists are built even when the window failed to open. They are simply not handed over
        // in that case.
        if (window != null)
        {
            window.SetItemList(lists);
        }
    }

    EquipEvolutionEquipSelectBar.BarMetaData MetaData(InventoryListResponsePacket.Bag item, bool isInCase)
    {
        EquipEvolutionEquipSelectBar.BarMetaData data = new EquipEvolutionEquipSelectBar.BarMetaData();
        data.item_info = item;
        ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);
        // Weapon info is attached only to weapons and clothing info only to armor. An item with no
        // element gets neither.
        data.weapon_info = element != null && element.isWeapon ? GetWeaponInfo(item.itemUniqueNo) : null;
        data.clothing_info = element != null && element.isArmor ? GetClothInfo(item.itemUniqueNo) : null;
        data.is_equipped = CheckEquipItem(item.itemUniqueNo);
        data.is_InCase = isInCase;
        return data;
    }

    /// <summary>The chosen equipment's details; their decision opens the main menu for it.</summary>
    public IEnumerator ChangeDetailWindow(InventoryListResponsePacket.Bag item, bool isInCase)
    {
        // The selection and its case flag are stored before the window opens. ChangeMainMenu, also
        // reached through ConnectCancelAction, reads them later.
        m_Selected = MetaData(item, isInCase);
        selectItemInCase = isInCase;
        EquipEvolutionItemDetailWindow window = OpenMenu<EquipEvolutionItemDetailWindow>("EquipEvolutionItemDetailWindow");
        if (window != null)
        {
            // The coroutine ends only after the detail window's setInfo has finished.
            yield return window.setInfo(item, isInCase);
        }
    }

    /// <summary>Starts choosing the material equipment again from the first slot.</summary>
    public void ChangeMatEquipItemSelect()
    {
        // Discards materials from an earlier pass so slot indexes start again from 0.
        MatEquipItem = new InventoryListResponsePacket.Bag[0];
        OpenMenu<EquipEvolutionMatSelectMenu>("EquipEvolutionMatSelectMenu");
    }

    public void ChangeMatEquipItemSelect(EquipEvolutionMenu.EvolutionRecipeInfo info, bool isHaveSuccessItem, ClientRecipesElement recipe,
        InventoryListResponsePacket.Bag selectItem, List<List<InventoryListResponsePacket.Bag>> additionalItems, bool isDuplicate)
    {
        // Earlier material choices are discarded before the menu opens. Init gets the recipe and
        // the equipment to evolve, with 1 and 0 passed as its last two arguments.
        MatEquipItem = new InventoryListResponsePacket.Bag[0];
        EquipEvolutionMatSelectMenu menu = OpenMenu<EquipEvolutionMatSelectMenu>("EquipEvolutionMatSelectMenu");
        if (menu != null)
        {
            menu.Init(info, isHaveSuccessItem, recipe, selectItem, 1, 0);
        }
    }

    public void ChangeSuccessItemMenu(EquipEvolutionMenu.EvolutionRecipeInfo info)
    {
        EquipEvolutionSuccessItemWindow menu = OpenMenu<EquipEvolutionSuccessItemWindow>("EquipEvolutionSuccessItemWindow");
        if (menu != null)
        {
            menu.Init(info);
        }
    }

    public void ChangeConfirmMenu(EquipEvolutionMenu.EvolutionRecipeInfo info, bool isUseSuccessItem)
    {
        EquipEvolutionConfirmMenu menu = OpenMenu<EquipEvolutionConfirmMenu>("EquipEvolutionConfirmMenu");
        if (menu != null)
        {
            menu.Init(info, isUseSuccessItem);
        }
    }

    public void ChangeMatEquipItemConfirmMenu(EquipEvolutionMenu.EvolutionRecipeInfo info, bool isUseSuccessItem, List<InventoryListResponsePacket.Bag> materials)
    {
        // A null list keeps the materials already stored in MatEquipItem.
        if (materials != null)
        {
            // ToArray copies the list, so later changes to materials do not reach MatEquipItem.
            MatEquipItem = materials.ToArray();
        }
        ChangeConfirmMenu(info, isUseSuccessItem);
    }

    public void ChangeResultSuccessMenu(ClientRecipesElement recipe, int useSaveItemCount, EquipEvolutionMenu.EvolutionRecipeInfo info, CreationResponsePacket response)
    {
        EquipEvolutionResultSuccessMenu menu = OpenMenu<EquipEvolutionResultSuccessMenu>("EquipEvolutionResultSuccessMenu");
        if (menu != null)
        {
            menu.Init(recipe, useSaveItemCount, info, response);
        }
    }

    public void ChangeResultFailMenu()
    {
        // The fail window is only opened; it gets no data.
        OpenMenu<UiPanelControl>("EquipEvolutionResultFailMenu");
    }

    /// <summary>A request was cancelled while waiting: back to the main menu.</summary>
    public void ConnectCancelAction()
    {
        ChangeMainMenu();
    }

    public void Close()
    {
        // The open window goes first. Destroying this object then runs OnDestroy, which clears
        // Inst.
        if (m_Menu != null)
        {
            Destroy(m_Menu);
        }
        UIManager.MainUIVisible = true;
        Destroy(gameObject);
    }
}
