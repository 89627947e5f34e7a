using System;
using System.Collections.Generic;
using System.Linq;

public class ClientRecipesData : DatTable<ClientRecipesElement>
{
    public ClientRecipesElement[] FindAll(object a0) { return FindRows(a0).ToArray(); }
    public ClientRecipesElement find(int a0) { return FindRow(a0); }
    public List<string> npc_category_name_list = new List<string>();
    public List<string> skill_category_name_list = new List<string>();

    /// <summary>Category names in the order of their first recipe, apart for skill recipes and shop (builder) recipes.</summary>
    protected override void OnLoaded()
    {
        npc_category_name_list.Clear();
        skill_category_name_list.Clear();
        foreach (var ele in elements)
        {
            var list = ele.recipeType == ClientRecipesElement.RecipeType.SKILL ? skill_category_name_list : npc_category_name_list;
            if (ele.category_name != null && !list.Contains(ele.category_name)) list.Add(ele.category_name);
        }
    }
}
