using System;
using System.Collections.Generic;
using System.Linq;

public class AchievementData : DatTable<AchievementElement>
{
    public string[] AllCategoryNames;
    public AchievementElement find(int a0) { return FindRow(a0); }
}
