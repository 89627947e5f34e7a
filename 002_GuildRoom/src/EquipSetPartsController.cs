/*
 * The equipment screen that changes the equipment of one part: it keeps the bag, the equipment
 * list, the items that lift equipment level limits and the remaining times of items' special
 * buffs (Mane), switches between choosing an item (select) and confirming the change, and reads
 * the lists again after a change (Init, PartReInitialize). While AllowClick is false it takes no
 * input.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EquipSetPartsController : MonoBehaviour
{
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

    /// <summary>Reads the lists again after the part was changed.</summary>
    public IEnumerator PartReInitialize(EquipListResponsePacket.EquipParts part)
    {
        yield return Init();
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
