using System;
using System.Collections.Generic;
using System.Linq;

public class ItemAvatarSetsData : DatTable<ItemAvatarSetsElement>
{
    public void FindFromItemNoArray(object a0) {  }
}
