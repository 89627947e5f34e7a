/*
 * The equipment screen that changes the equipment of one part (the main menu's, ui/EquipWindow/
 * EquipSetPartsController): it keeps the bag, the equipment list, the items that lift equipment
 * level limits and the remaining times of items' special buffs (Mane), switches between choosing
 * an item (select: the bag's weapons and clothing, the worn ones marked) and confirming the change
 * (EquipChangeConformWindow, which puts the tapped item on, or takes it off when it is worn), and
 * reads the lists again after a change (Init, PartReInitialize). While AllowClick is false it takes
 * no input.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EquipSetPartsController : UiPanelControl
{
    public const string kResourcePath = "ui/EquipWindow/EquipSetPartsController";

    /// <summary>The lists the equipment windows read.</summary>
    public class Manager
    {
        public List<InventoryListResponsePacket.Bag> BagItemList = new List<InventoryListResponsePacket.Bag>();
        public List<InventoryListResponsePacket.Bag> LvUnlimitItemList = new List<InventoryListResponsePacket.Bag>();
        public EquipListResponsePacket EquipListRes;
        /// <summary>When the remaining buff times were read.</summary>
        public DateTime InitEnableItemSpecialBufftime = DateTime.Now;
        public readonly Dictionary<long, long> SpecialBuffRemainingTimes = new Dictionary<long, long>();

        /// <summary>Seconds of the item's special buff left when the times were read (0: none).</summary>
        public long GetItemSpecialBuffRemainingTime(long itemUid)
        {
            long time;
            return SpecialBuffRemainingTimes.TryGetValue(itemUid, out time) ? time : 0;
        }
    }

    public Manager Mane { get; private set; } = new Manager();
    public bool AllowClick { get; set; } = true;
    public InventoryListResponsePacket.Bag? SelectedItem { get; private set; }

    [SerializeField]
    private GameObject m_SelectWindow = null;
    [SerializeField]
    private GameObject m_ChangeWindow = null;

    ScrollBarPanel_lambda m_ItemList;
    GameObject m_CloseButton;
    EquipChangeConformWindow m_Change;

    public static EquipSetPartsController Create()
    {
        return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, kResourcePath).GetComponent<EquipSetPartsController>();
    }

    protected override void Awake()
    {
        base.Awake();
        m_ItemList = m_SelectWindow.GetComponent<ScrollBarPanel_lambda>();
        m_ItemList.BarClickFunc = OnBarClick;
        m_CloseButton = m_SelectWindow.transform.Find("CloseButton").gameObject;
        AddRedirectComponentToChild(m_CloseButton);
        m_Change = m_ChangeWindow.GetComponent<EquipChangeConformWindow>();
        SwitchEquipSelect();
        StartCoroutine(PartReInitialize(EquipListResponsePacket.EquipParts.WEAPON));
    }

    public override void OnChildClick(GameObject component)
    {
        if (component == m_CloseButton)
        {
            OnBackKey();
        }
    }

    public override void OnBackKey()
    {
        Destroy(gameObject);
    }

    bool IsWorn(long itemUid)
    {
        return Mane.EquipListRes != null && Array.IndexOf(Mane.EquipListRes.inEquipItemList, itemUid) >= 0;
    }

    /// <summary>The part a weapon or a piece of clothing is changed in.</summary>
    static EquipListResponsePacket.EquipParts PartOf(ItemElement element)
    {
        if (element.itemKind == ItemElementBase.ItemKind.WEAPON) return EquipListResponsePacket.EquipParts.WEAPON;
        switch ((ItemElement.ClothingSubKind)element.itemsubKind)
        {
            case ItemElement.ClothingSubKind.HEAD: return EquipListResponsePacket.EquipParts.HAT;
            case ItemElement.ClothingSubKind.ACCESSORY: return EquipListResponsePacket.EquipParts.ACCESSORY;
            default: return EquipListResponsePacket.EquipParts.ARMOR;
        }
    }

    /// <summary>The item number worn where element goes (0: nothing), which the change compares with.</summary>
    int WornItemNo(ItemElement element)
    {
        int slot = element.itemKind == ItemElementBase.ItemKind.WEAPON ? (int)ItemElement.ClothingPosition.WEAPON
            : element.itemsubKind == (int)ItemElement.ClothingSubKind.HEAD ? (int)ItemElement.ClothingPosition.HEAD
            : element.itemsubKind == (int)ItemElement.ClothingSubKind.BOOTS ? (int)ItemElement.ClothingPosition.BOOTS : (int)ItemElement.ClothingPosition.BODY;
        long uid = Mane.EquipListRes != null && slot < Mane.EquipListRes.inEquipItemList.Length ? Mane.EquipListRes.inEquipItemList[slot] : 0;
        int index = uid != 0 ? Mane.BagItemList.FindIndex(bag => bag.itemUniqueNo == uid) : -1;
        return index >= 0 ? Mane.BagItemList[index].itemNo : 0;
    }

    /// <summary>The tapped item goes to the change half: put on, or taken off when it is worn.</summary>
    void OnBarClick(GameObject barObject)
    {
        ItemBarBase bar = barObject.GetComponent<ItemBarBase>();
        if (bar == null || !AllowClick)
        {
            return;
        }
        InventoryListResponsePacket.Bag item = bar.ItemInfo;
        ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);
        UpdateItemInfo(item);
        // the change half runs the item's description on itself: it is shown first
        SwitchEquipChange();
        m_Change.Ctrl = this;
        m_Change.SetPartsName(PartOf(element));
        m_Change.SetCompareItem(WornItemNo(element));
        m_Change.SetItem(item);
        m_Change.SetKind(IsWorn(item.itemUniqueNo) ? EquipChangeConformWindow.ChangeKind.Remove : EquipChangeConformWindow.ChangeKind.Equip);
        m_Change.Init();
    }

    /// <summary>Reads the bag and the equipment list again.</summary>
    public IEnumerator Init()
    {
        yield return CommonApi.ListupBagStart((bag, max) =>
        {
            Mane.BagItemList = bag != null ? new List<InventoryListResponsePacket.Bag>(bag) : new List<InventoryListResponsePacket.Bag>();
        });
        yield return CommonUtil.GetEquipList(list => Mane.EquipListRes = list);
        Mane.InitEnableItemSpecialBufftime = DateTime.Now;
    }

    /// <summary>Reads the lists again after the part was changed and lists the bag's weapons and clothing again.</summary>
    public IEnumerator PartReInitialize(EquipListResponsePacket.EquipParts part)
    {
        yield return Init();
        List<InventoryListResponsePacket.Bag> items = Mane.BagItemList.FindAll(bag =>
        {
            ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(bag.itemNo);
            return element != null && (element.itemKind == ItemElementBase.ItemKind.WEAPON || element.itemKind == ItemElementBase.ItemKind.CLOTHING);
        });
        m_ItemList.AllBarDestroy();
        m_ItemList.CreateAndSetBar<ItemBarBase>((bar, i) =>
        {
            bar.SetItem(items[i]);
            bar.Emark.enabled = IsWorn(items[i].itemUniqueNo);
        }, null, items.Count, ItemBarBase.ResPath, m_ItemList);
    }

    public void UpdateItemInfo(InventoryListResponsePacket.Bag item)
    {
        SelectedItem = item;
    }

    static void SetActive(GameObject window, bool active)
    {
        if (window != null)
        {
            window.SetActive(active);
        }
    }

    /// <summary>Shows the confirmation of the change.</summary>
    public void SwitchEquipChange()
    {
        SetActive(m_SelectWindow, false);
        SetActive(m_ChangeWindow, true);
    }

    /// <summary>Shows the choice of items again.</summary>
    public void SwitchEquipSelect()
    {
        SetActive(m_ChangeWindow, false);
        SetActive(m_SelectWindow, true);
    }

    /// <summary>Gives the focus back to the item choice.</summary>
    public void SetFocusPrevSelectWindow()
    {
        SwitchEquipSelect();
    }

    public void DisableWindow()
    {
        SetActive(m_SelectWindow, false);
        SetActive(m_ChangeWindow, false);
    }
}
