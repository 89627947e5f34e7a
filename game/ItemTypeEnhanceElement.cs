/*
 * One type enhance row: its id, a type byte, and three cost item fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class ItemTypeEnhanceElement
{
    public TypeEnhanceCostItemInfo cost_item1;
    public TypeEnhanceCostItemInfo cost_item2;
    public TypeEnhanceCostItemInfo cost_item3;
    public int id;
    public byte type;
}
