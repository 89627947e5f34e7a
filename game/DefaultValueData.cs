using System;
using System.Collections.Generic;
using System.Linq;

public class DefaultValueData
{
    /// <summary>The item table's kinds (ItemElement.itemKind) of weapons and armour.</summary>
    public enum ITEM_TYPE
    {
        ARMOR = (int)CommonItemKind.CLOTH,
        WEAPON = (int)CommonItemKind.WEAPON
    }
}
