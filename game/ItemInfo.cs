using System;
using System.Collections.Generic;
using System.Linq;

public class ItemInfo
{
    public ItemInfoClothingResponsePacket clothResPacket;
    public int m_itemKind;
    public string m_itemName;
    public int m_itemNo;
    public int m_itemNum;
    public string m_itemTexture;
    public long m_itemUniqueID;
    public int m_released_character_no;
    public int tradeState;
    public ItemInfoWeaponResponsePacket weaponResPacket;
    public ItemInfoWeaponResponsePacket weoinResPacket;
    public enum SlotStateType
    {
        AttachedSlot,
        LockedSlot,
        SlotNotExist,
        SpaceSlot
    }
    public ItemInfo() { }

    /// <summary>An item of the bag: its unique number, item number and count; the rest is taken from the item data.</summary>
    public ItemInfo(long itemUniqueNo, int itemNo, int nowCount, bool locked = false)
    {
        m_itemUniqueID = itemUniqueNo;
        m_itemNo = itemNo;
        m_itemNum = nowCount;
        m_locked = locked;
        SetInfo(GlobalResources.GLOBAL_RESOURCES.itemData.find(itemNo));
    }

    /// <summary>The item is locked against selling and destroying.</summary>
    public bool m_locked;

    /// <summary>Takes the name, kind and icon of an item (nothing for an unknown item).</summary>
    public void SetInfo(ItemElement element)
    {
        if (element == null) return;
        m_itemName = element.jpName;
        m_itemKind = element.itemKind;
        m_itemTexture = element.iconPath;
    }

    /// <summary>
    /// The state of slot index of an equipment: slots beyond its capacity do not exist, slots beyond the unlocked
    /// ones are locked, the first attachedCount unlocked slots hold an attachment and the others are free.
    /// </summary>
    public static SlotStateType GetSlotStateType(int index, int capacity, int unlocked, int attachedCount)
    {
        if (index >= capacity) return SlotStateType.SlotNotExist;
        if (index >= unlocked) return SlotStateType.LockedSlot;
        return index < attachedCount ? SlotStateType.AttachedSlot : SlotStateType.SpaceSlot;
    }
}
