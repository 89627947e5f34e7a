/*
 * Loads the recipe table. The base loader reads the plain columns, Load then fills the two list
 * columns from the raw rows, and OnLoaded gathers category names, clearing them first so a reload
 * adds no repeats.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class ClientRecipesData : DatTable<ClientRecipesElement>
{
    /// <summary>The recipes that start from item a0 (their first material: the evolution recipes of an item).</summary>
    public ClientRecipesElement[] FindAll(object a0) { return elements.Where(e => e.createMaterialInfos.Length > 0 && DatTableBase.KeyText(e.createMaterialInfos[0].item_no) == DatTableBase.KeyText(a0)).ToArray(); }
    public ClientRecipesElement find(int a0) { return FindRow(a0); }
    public List<string> npc_category_name_list = new List<string>();
    public List<string> skill_category_name_list = new List<string>();

    /// <summary>Reads the rows; the materials (item_level,item_no,need_count) and products (item_no,max_num) are split at ';'.</summary>
    public override void Load(string text)
    {
        var lines = text.Replace("\r", string.Empty).Split('\n').Select(line => line.Split('\t')).ToArray();
        int materials = Array.IndexOf(lines[0], "createMaterialInfos"), products = Array.IndexOf(lines[0], "createProductInfos");
        // Data rows get the material and product cells emptied before base.Load, so it never
        // parses the ';'-joined lists. The header row (l == 0) is kept whole, and a missing
        // column's index of -1 matches no cell.
        base.Load(string.Join("\n", lines.Select((cells, l) => string.Join("\t", cells.Select((cell, i) => l > 0 && (i == materials || i == products) ? string.Empty : cell)))));
        // elements[i] is paired with data[i], so this filter (no empty rows, no rows starting with
        // '#') must keep the same rows, in the same order, as base.Load does.
        var data = lines.Skip(1).Where(cells => string.Join("\t", cells).Length > 0 && !cells[0].StartsWith("#")).ToArray();
        for (int i = 0; i < elements.Length; i++)
        {
            if (materials >= 0) elements[i].createMaterialInfos = Parts<ClientRecipesElement.CreateMaterialInfo>(data[i], materials).ToArray();
            if (products >= 0) elements[i].createProductInfos = Parts<ClientRecipesElement.CreateProductInfo>(data[i], products);
        }
    }

    static List<T> Parts<T>(string[] row, int column)
    {
        var cell = column < row.Length ? row[column].Trim() : string.Empty;
        // Example: "1,100,2; 1,200,3" splits into two parts, each trimmed and converted by
        // ParseValue. A blank or absent cell gives an empty list.
        return cell.Length == 0 ? new List<T>() : cell.Split(';').Select(part => (T)ParseValue(part.Trim(), typeof(T))).ToList();
    }

    /// <summary>Category names in the order of their first recipe, apart for skill recipes and shop (builder) recipes.</summary>
    protected override void OnLoaded()
    {
        npc_category_name_list.Clear();
        skill_category_name_list.Clear();
        foreach (var ele in elements)
        {
            // Every recipe that is not SKILL goes to the npc list. Null names and repeats are
            // skipped, so each name appears once, in order of first use.
            var list = ele.recipeType == ClientRecipesElement.RecipeType.SKILL ? skill_category_name_list : npc_category_name_list;
            if (ele.category_name != null && !list.Contains(ele.category_name)) list.Add(ele.category_name);
        }
    }
}
