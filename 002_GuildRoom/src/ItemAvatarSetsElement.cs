using System;
using System.Collections.Generic;
using System.Linq;

public class ItemAvatarSetsElement
{
    public static int ITEM_NO_MAX;
    public int index;
    public int[] itemNo;
    public string setName;
}
