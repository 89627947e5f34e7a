using System;
using System.Collections.Generic;
using System.Linq;

public static class GlobalDefine
{
    public static class ITEM_CATEGORY
    {
        public const int Armor = 0;
        public const int Guardian = 1;
        public const int GuardianArmors = 2;
        public const int Item = 3;
        public const int PlayerArmors = 4;
        public const int Weapon = 5;
    }
}
