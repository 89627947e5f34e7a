using System;
using System.Collections.Generic;
using System.Linq;

public static class GlobalDefine
{
    /// <summary>The item table's kinds (itemKind: 1 use item, 2 weapon, 3 clothing, 7 avatar clothing), which the bag
    /// windows compare; the table has no kind for guardians and their costumes.</summary>
    public static class ITEM_CATEGORY
    {
        public const int Armor = 3;
        public const int Guardian = 8;
        public const int GuardianArmors = 9;
        public const int Item = 1;
        public const int PlayerArmors = 7;
        public const int Weapon = 2;
    }
}
