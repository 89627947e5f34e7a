using System;
using System.Collections.Generic;
using System.Linq;

public class ItemAvatarSetsData : DatTable<ItemAvatarSetsElement>
{
    /// <summary>The sets that hold an item, or null when none does.</summary>
    public List<ItemAvatarSetsElement> FindFromItemNoArray(int itemNo)
    {
        var sets = elements.Where(e => e.itemNo != null && Array.IndexOf(e.itemNo, itemNo) >= 0).ToList();
        return sets.Count > 0 ? sets : null;
    }
}
