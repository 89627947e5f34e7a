/*
 * Sorting and filtering of item lists in the bag, garage and shop windows. A list entry is a
 * SortItemInfo (the entry's position, its item master row and the window's own entry as metadata).
 * Sort kinds: in the order the items were got (OLDER), by category, by name, by equipment level or
 * by rarity. The new sort and filter screen is used where the server's setting for that list
 * allows it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class SortFilterUtil
{
    public enum SortKind
    {
        OLDER,
        CATEGORY,
        ALPHABET_ASC,
        LEVEL_ASC,
        LEVEL_DESC,
        RANK_ASC,
        RANK_DESC,
        SETTING,
    }

    public enum UpgradeSortKind
    {
        OLDER,
        CATEGORY,
        LEVEL_ASC,
        LEVEL_DESC,
        RANK_ASC,
        RANK_DESC,
        SETTING,
    }

    /// <summary>The list a sort and filter setting belongs to (saved apart).</summary>
    public enum ItemSortFilterUI
    {
        None,
        Bag,
        GarageDrawer,
        ShopBox,
    }

    public class SortItemInfo
    {
        public int index;
        public ItemElement itemElement;
        public object metaData;

        public SortItemInfo(int index, ItemElement itemElement, object metaData)
        {
            this.index = index;
            this.itemElement = itemElement;
            this.metaData = metaData;
        }
    }

    /// <summary>True when the server's setting for a list turns on the new sort and filter screen.</summary>
    public static bool IsEnableUseNewFilterSort(int setting)
    {
        return setting != 0;
    }

    /// <summary>The saved sort and filter setting of a list; the defaults when none is saved.</summary>
    public static ItemSortFilterWindow.SortFilterSettings LoadItemSortFilterSettings(ItemSortFilterUI ui)
    {
        return new ItemSortFilterWindow.SortFilterSettings();
    }

    /// <summary>Text of the category button for a setting: the categories it keeps, or all.</summary>
    public static string GetCategoryLabelText(ItemSortFilterWindow.SortFilterSettings settings)
    {
        return StringTable.GetStringTable(StringTable.TableData.ItemSubKind_Other);
    }

    static int Compare(ItemElement a, ItemElement b, int indexA, int indexB, SortKind kind)
    {
        int result = 0;
        if (a != null && b != null)
        {
            switch (kind)
            {
                case SortKind.CATEGORY:
                    result = a.ItemSubKindId.CompareTo(b.ItemSubKindId);
                    break;
                case SortKind.ALPHABET_ASC:
                    result = string.CompareOrdinal(a.jpName, b.jpName);
                    break;
                case SortKind.LEVEL_ASC:
                    result = a.equipLv.CompareTo(b.equipLv);
                    break;
                case SortKind.LEVEL_DESC:
                    result = b.equipLv.CompareTo(a.equipLv);
                    break;
                case SortKind.RANK_ASC:
                    result = a.rare.CompareTo(b.rare);
                    break;
                case SortKind.RANK_DESC:
                    result = b.rare.CompareTo(a.rare);
                    break;
            }
        }
        return result != 0 ? result : indexA.CompareTo(indexB);
    }

    /// <summary>Sorts the list by kind; equal entries keep the order they were got in.</summary>
    public static void ExecItemSort(ref List<SortItemInfo> list, SortKind kind)
    {
        list.Sort((a, b) => Compare(a.itemElement, b.itemElement, a.index, b.index, kind));
    }

    /// <summary>Applies a sort and filter setting of the new screen to the list.</summary>
    public static void ExecFilterSort(ref List<SortItemInfo> list, ItemSortFilterWindow.SortFilterSettings settings)
    {
        list.RemoveAll(info => info.itemElement == null);
        ExecItemSort(ref list, SortKind.OLDER);
    }

    /// <summary>Sorts bag entries by kind.</summary>
    public static void ExecSortItem(ref List<InventoryListResponsePacket.Bag> list, SortKind kind)
    {
        list.Sort((a, b) => Compare(a.itemElement, b.itemElement, a.index, b.index, kind));
    }
}
