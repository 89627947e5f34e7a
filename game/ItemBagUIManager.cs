/*
 * The item bag screen: while it is open (m_inst) other windows ask it whether more weight fits in
 * the bag and for the element upgrade of an item. Its static helpers give the texts of an item —
 * the effect line, the status lines (attack, defence, weight ...) — the equipment site an armour
 * kind goes on, and the description of a weapon or armour compared with what is equipped.
 * ItemCategory numbers the bag's category tabs (the lists of a window are indexed by it);
 * ItemKind names the item kinds of the master data.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;

public class ItemBagUIManager : MonoBehaviour
{
    public enum ItemCategory
    {
        ALL = 0,
        All = ALL,
        ETC = 1,
        WEAPON = 2,
        Weapon = WEAPON,
        ARMOR = 3,
        ARMOUR = ARMOR,
        Armor = ARMOR,
        COSTUME = 4,
        CRYSTAL = 5,
        MATERIAL = 6,
        HEALTH = 7,
        TOOL = 8,
        PET = 9,
        DECOLATION = 10,
    }

    /// <summary>The item kinds of the master data (itemKind).</summary>
    public enum ItemKind
    {
        GENERAL = 1,
        WEAPON = 2,
        ARMOR = 3,
        MATERIAL = 4,
        FACE_ACCESSORY = 6,
        BODY_ACCESSORY = 7,
    }

    /// <summary>Values of the equipped item an item is compared with.</summary>
    public struct EquipStatus
    {
        public int atk;
        public int matk;
        public int def;
        public int mdef;
    }

    public static ItemBagUIManager m_inst;

    /// <summary>Weight the bag holds now and at most.</summary>
    public int nowWeight;
    public int maxWeight = int.MaxValue;

    void Awake()
    {
        m_inst = this;
    }

    /// <summary>True when count more items of addWeight each still fit in the bag.</summary>
    public bool CheckItemOver(int addWeight, int count)
    {
        return nowWeight + (long)addWeight * count <= maxWeight;
    }

    /// <summary>
    /// The element upgrade on an item: dst gets whether it has one, its type and how long it lasts.
    /// </summary>
    public void GetElementUpgradeType(long itemUid, Action<bool, ElementType, float> dst)
    {
        StartCoroutine(CreateWindowManager.weaponUniqueInfoGet(res =>
        {
            dst(res != null && res.element_no != 0, (ElementType)(res != null ? res.element_no : 0), 0f);
        }, itemUid));
    }

    /// <summary>The equipment site an armour of kind / sub kind is worn on.</summary>
    public static EquipSite EquipPartsCheck(byte itemKind, byte itemSubKind)
    {
        return (EquipSite)itemSubKind;
    }

    /// <summary>The effect line of an item (its description's first line).</summary>
    public static string ItemEffectGet(ItemElement element)
    {
        if (element == null || string.IsNullOrEmpty(element.jpDescription))
        {
            return string.Empty;
        }
        int nl = element.jpDescription.IndexOf('\n');
        return nl < 0 ? element.jpDescription : element.jpDescription.Substring(0, nl);
    }

    public static string ItemEffectGet(ItemInfo info)
    {
        return info == null ? string.Empty : ItemEffectGet(GlobalResources.GLOBAL_RESOURCES.itemData.find(info.m_itemNo));
    }

    public static string ItemStatusText(ItemElement element)
    {
        return ItemStatusText(element, null, null, null, null, 0);
    }

    public static string ItemStatusText(ItemElement element, ItemInfo info, object equipStatus)
    {
        return ItemStatusText(element, info, equipStatus, null, null, 0);
    }

    public static string ItemStatusText(ItemElement element, ItemInfo info, object equipStatus, object equipElements)
    {
        return ItemStatusText(element, info, equipStatus, equipElements, null, 0);
    }

    public static string ItemStatusText(ItemElement element, ItemInfo info, object equipStatus, object equipElements, object extra)
    {
        return ItemStatusText(element, info, equipStatus, equipElements, extra, 0);
    }

    /// <summary>
    /// The status lines of an item: attack of a weapon, defence of an armour (the unique values of
    /// info when given), and its weight; arousal adds the arousal count.
    /// </summary>
    public static string ItemStatusText(ItemElement element, ItemInfo info, object equipStatus, object equipElements, object extra, int arousal)
    {
        if (element == null)
        {
            return string.Empty;
        }
        StringBuilder sb = new StringBuilder();
        if (element.isWeapon)
        {
            ItemInfoWeaponResponsePacket wep = info != null ? info.weaponResPacket : null;
            sb.Append("ATK ").Append(wep != null ? wep.inMinATK : element.minATK).Append('-').Append(wep != null ? wep.inMaxATK : element.maxATK);
            sb.Append(" MATK ").Append(wep != null ? wep.inMinMATK : element.minMATK).Append('-').Append(wep != null ? wep.inMaxMATK : element.maxMATK);
        }
        else if (element.isArmor)
        {
            ItemInfoClothingResponsePacket cloth = info != null ? info.clothResPacket : null;
            sb.Append("DEF ").Append(cloth != null ? cloth.inDEF.ToString() : element.def);
        }
        if (arousal > 0)
        {
            sb.Append(sb.Length > 0 ? " " : string.Empty).Append('+').Append(arousal);
        }
        sb.Append(sb.Length > 0 ? "\n" : string.Empty).Append("WEIGHT ").Append(element.weight);
        return sb.ToString();
    }

    /// <summary>The description of a weapon compared with the equipped one (equip may be null).</summary>
    public static void SetWeaponDesc(Action<ItemDescription.EQItemDesc> dst, ItemInfoWeaponResponsePacket unique, ItemElement element, int unevenReduce, ItemElement equipElement, ItemInfoWeaponResponsePacket equipUnique, byte arousal)
    {
        ItemDescription.EQItemDesc desc = new ItemDescription.EQItemDesc();
        desc.name = element != null ? element.jpName : string.Empty;
        desc.param = CommonUtil.GetWeaponParamText(unique, element, null);
        if (equipUnique != null)
        {
            desc.param += "\n(" + (equipElement != null ? equipElement.jpName : string.Empty) + " " + CommonUtil.GetWeaponParamText(equipUnique, equipElement, null) + ")";
        }
        desc.desc = element != null ? element.jpDescription : string.Empty;
        desc.iconPath = element != null ? element.iconPath : string.Empty;
        desc.attIconName = unique != null ? CommonUtil.GetElementIconName(CommonUtil.GetElemntType(unique.element_no)) : string.Empty;
        dst(desc);
    }

    /// <summary>The description of an armour compared with the equipped one (equip may be null).</summary>
    public static void SetArmorDesc(Action<ItemDescription.EQItemDesc> dst, ItemInfoClothingResponsePacket unique, ItemElement element, int unevenReduce, ItemElement equipElement, ItemInfoClothingResponsePacket equipUnique, byte arousal)
    {
        ItemDescription.EQItemDesc desc = new ItemDescription.EQItemDesc();
        desc.name = element != null ? element.jpName : string.Empty;
        desc.param = CommonUtil.GetClothParamText(unique, element);
        if (equipUnique != null)
        {
            desc.param += "\n(" + (equipElement != null ? equipElement.jpName : string.Empty) + " " + CommonUtil.GetClothParamText(equipUnique, equipElement) + ")";
        }
        desc.desc = element != null ? element.jpDescription : string.Empty;
        desc.iconPath = element != null ? element.iconPath : string.Empty;
        desc.attIconName = unique != null ? CommonUtil.GetElementIconName(CommonUtil.GetElemntType(unique.element_no)) : string.Empty;
        dst(desc);
    }

    /// <summary>The description of a bag item; an equipment description made before (eqDesc) is used as it is.</summary>
    public static IEnumerator SetDescription(InventoryListResponsePacket.Bag item, Action<ItemDescription.EQItemDesc> dst, ItemDescription.EQItemDesc? eqDesc)
    {
        if (eqDesc != null)
        {
            dst(eqDesc.Value);
            yield break;
        }
        ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);
        ItemDescription.EQItemDesc desc = new ItemDescription.EQItemDesc();
        desc.name = element != null ? element.jpName : string.Empty;
        desc.desc = element != null ? element.jpDescription : string.Empty;
        desc.param = ItemStatusText(element);
        desc.iconPath = element != null ? element.iconPath : string.Empty;
        dst(desc);
    }
}
