/*
 * Builds the description of an item for the detail panels: its name, the parameter line (attack
 * of a weapon, defence of an armour, from the bag entry's own values), the description text, the
 * icon and frame, the element icon and the experience towards the next upgrade in percent.
 * SetDescription hands the result to its callback at once (the returned routine only finishes
 * the call for callers that yield on it). CompareEquipSite is the equipment site the item is
 * compared against. AttributeTimeUpdate redraws the description once a second while a timed
 * element effect counts down.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class ItemDescription
{
    public class ItemDescInfo
    {
        public string name;
        public string param;
        public string desc;
        public string iconPath;
        public string iconwakuName;
        public string attIconName;
        /// <summary>Experience towards the next upgrade, 0-100.</summary>
        public int exp_per;
        /// <summary>Item numbers set in the item's slots; slotCap slots, slotCnt of them open.</summary>
        public List<int> slotInfo = new List<int>();
        public int slotCap;
        public int slotCnt;
    }

    public struct EQItemDesc
    {
        public string name;
        public string param;
        public string desc;
        public string iconPath;
        public string iconwakuName;
        public string attIconName;

        public static implicit operator ItemDescInfo(EQItemDesc desc)
        {
            return new ItemDescInfo
            {
                name = desc.name,
                param = desc.param,
                desc = desc.desc,
                iconPath = desc.iconPath,
                iconwakuName = desc.iconwakuName,
                attIconName = desc.attIconName,
            };
        }
    }

    /// <summary>The equipment site the described item is compared against (-1: none).</summary>
    public static int CompareEquipSite = -1;

    /// <summary>Frame sprite of an item icon by rarity.</summary>
    static string IconFrameName(ItemElement element)
    {
        return element != null ? "icon_waku_" + element.rare : string.Empty;
    }

    /// <summary>Describes a bag item; compareItemNo (0: none) names an item to compare with.</summary>
    public static IEnumerator SetDescription(InventoryListResponsePacket.Bag item, int compareItemNo, Action<ItemDescInfo> dst, bool withStatus = true, bool withCompare = true, bool withRandomStatus = false)
    {
        ItemElement element = item.itemElement ?? GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);
        ItemDescInfo info = new ItemDescInfo();
        info.name = element != null ? element.jpName : string.Empty;
        info.iconPath = element != null ? element.iconPath : string.Empty;
        info.iconwakuName = IconFrameName(element);
        info.attIconName = CommonUtil.GetElementIconName(CommonUtil.GetElemntType(item.element));
        if (element != null && element.isWeapon)
        {
            info.param = CommonUtil.GetWeaponParamText(CommonUtil.GetDisguiseWeaponUniquePacket(ref item), element, null);
        }
        else if (element != null && element.isArmor)
        {
            info.param = CommonUtil.GetClothParamText(CommonUtil.GetDisguiseClothUniquePacket(ref item), element);
        }
        else
        {
            info.param = string.Empty;
        }
        StringBuilder sb = new StringBuilder(element != null ? element.jpDescription : string.Empty);
        if (withStatus && element != null)
        {
            sb.Append('\n').Append(ItemBagUIManager.ItemStatusText(element, null, null, null, null, item.arousal_count ?? 0));
        }
        if (withCompare && compareItemNo != 0)
        {
            ItemElement compare = GlobalResources.GLOBAL_RESOURCES.itemData.find(compareItemNo);
            if (compare != null)
            {
                sb.Append("\n(").Append(compare.jpName).Append(")");
            }
        }
        info.desc = sb.ToString();
        info.slotCap = item.slot_cap;
        info.slotCnt = item.slot_cnt;
        if (item.slot_item_no != null)
        {
            info.slotInfo.AddRange(item.slot_item_no);
        }
        info.exp_per = item.adjusted_exp > 0 ? Mathf.Clamp(item.exp * 100 / item.adjusted_exp, 0, 100) : 0;
        dst(info);
        yield break;
    }

    /// <summary>Description text of an item master row (shop lineup, gacha results).</summary>
    public static string CreateDescription(ItemElement element)
    {
        if (element == null)
        {
            return string.Empty;
        }
        return element.jpDescription + "\n" + ItemBagUIManager.ItemStatusText(element);
    }

    /// <summary>Lines of the random extra statuses an item was given.</summary>
    public static string SetRandomStatusDesc(InventoryListResponsePacket.AdditionalStatus_New[] statuses)
    {
        StringBuilder sb = new StringBuilder();
        foreach (InventoryListResponsePacket.AdditionalStatus_New status in statuses)
        {
            if (status != null)
            {
                sb.Append('\n').Append(status);
            }
        }
        return sb.ToString();
    }

    /// <summary>Redraws label with info's description once a second (deltaTime collects the frame times).</summary>
    public static void AttributeTimeUpdate(ref ItemDescInfo info, ref float deltaTime, UILabel label)
    {
        deltaTime += Time.deltaTime;
        if (deltaTime < 1f)
        {
            return;
        }
        deltaTime = 0f;
        if (label != null && info.desc != null)
        {
            label.text = info.desc;
        }
    }
}
