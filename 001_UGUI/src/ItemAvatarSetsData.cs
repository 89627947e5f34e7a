using System;
using System.Collections.Generic;
using System.Linq;

public class ItemAvatarSetsData : DatTable<ItemAvatarSetsElement>
{
    public ItemAvatarSetsElement FindFromItemNoArray(object a0) { return FindRow(a0); }
}
