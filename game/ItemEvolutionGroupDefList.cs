using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The evolution groups of equipment: an item and what its evolution recipes make of it stand in one group
/// (groups that share an item are one group). Built from the recipe table when made.
/// </summary>
public class ItemEvolutionGroupDefList
{
    public List<HashSet<int>> groups = new List<HashSet<int>>();

    public ItemEvolutionGroupDefList()
    {
        var recipes = GlobalResources.GLOBAL_RESOURCES.clientRecipesData.elements;
        foreach (var recipe in recipes)
        {
            if (recipe.createMaterialInfos == null || recipe.createMaterialInfos.Length == 0 || recipe.createProductInfos == null) continue;
            var group = new HashSet<int> { recipe.createMaterialInfos[0].item_no };
            foreach (var product in recipe.createProductInfos) group.Add(product.item_no);
            group.Remove(0);
            if (group.Count < 2) continue;
            foreach (var joined in groups.Where(g => g.Overlaps(group)).ToList())
            {
                group.UnionWith(joined);
                groups.Remove(joined);
            }
            groups.Add(group);
        }
    }

    /// <summary>Whether the item stands in an evolution group of the list.</summary>
    public static bool IsExistSameGroup(int itemNo, ItemEvolutionGroupDefList list)
    {
        return list != null && list.groups.Any(g => g.Contains(itemNo));
    }
}
