/*
 * Table of item level rows; find passes its argument straight to DatTable's FindRow.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class ItemLevelData : DatTable<ItemLevelElement>
{
    public ItemLevelElement find(int a0) { return FindRow(a0); }
}
