/*
 * Bundles an item's element definition, its item info and its unique number.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public struct EquipElementData
{
    public ItemElement equipElement;
    public ItemInfo itemInfo;
    public long uniqueID;
}
