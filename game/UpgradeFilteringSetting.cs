using System.Collections.Generic;

/// <summary>
/// Which items the upgrade material list shows (EQUpgradeWindowManager.GetPossibleUpgradeList):
/// items of a rarity in excludeRare are filtered out; an empty set shows all.
/// </summary>
public class UpgradeFilteringSetting
{
    public HashSet<int> excludeRare = new HashSet<int>();

    public bool CheckEnableFiltering(ItemElement element)
    {
        return element != null && !excludeRare.Contains(element.rare);
    }
}
