using System;
using System.Collections.Generic;
using System.Linq;

public class AchievementData : DatTable<AchievementElement>
{
    /// <summary>The categories of the achievements, in the order they first appear in the data.</summary>
    public string[] AllCategoryNames = new string[0];
    public AchievementElement find(int a0) { return FindRow(a0); }

    protected override void OnLoaded()
    {
        AllCategoryNames = elements.Select(e => e.categoryName).Distinct().ToArray();
    }
}
