using System;
using System.Collections.Generic;
using System.Linq;

public class DefaultValueData
{
    public enum ITEM_TYPE
    {
        ARMOR,
        WEAPON
    }
}
