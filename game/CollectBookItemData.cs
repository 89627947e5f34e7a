/*
 * Book item table; find looks up a row by the number given.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class CollectBookItemData : DatTable<CollectBookItemElement>
{
    public CollectBookItemElement find(int a0) { return FindRow(a0); }
}
