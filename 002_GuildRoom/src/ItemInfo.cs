using System;
using System.Collections.Generic;
using System.Linq;

public class ItemInfo
{
    public ItemInfo() { }
    public ItemInfo(int itemUniqueNo, int itemNo, int NowCnt, bool locked) {  }
    public ItemInfo(int a0, int a1, int a2) {  }
    public static ItemInfo.SlotStateType GetSlotStateType(int a0, int a1, int a2, int a3) {  return default; }
    public void SetInfo(ItemElement a0) {  }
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
}
