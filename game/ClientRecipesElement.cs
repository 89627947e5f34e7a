/*
 * One recipe row: its materials, products, cost, category, and the span of time in which it may be
 * used. isMaterialDuplicate reads the materials in row order, and isPeriod checks a time against
 * start_date and end_date.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class ClientRecipesElement
{
    public string category_name;
    public ClientRecipesElement.CreateMaterialInfo[] createMaterialInfos;
    public List<ClientRecipesElement.CreateProductInfo> createProductInfos;
    public int create_cost;
    public string failue_effect_id;
    public int hide;
    /// <summary>Whether two material rows (up to the first empty one) name the same item; gives that item and the count all its rows need.</summary>
    public bool isMaterialDuplicate(ref int itemNo, ref int needCount)
    {
        if (createMaterialInfos == null) return false;
        // Both loops stop at the first item_no of 0. Example: item_no 5,7,5,0,5 with need_count
        // 2,1,3,9,4 gives itemNo 5 and needCount 5, and the 5 after the 0 is not counted. Only the
        // first repeated item is reported, and on false the ref values stay as passed.
        for (int i = 0; i < createMaterialInfos.Length && createMaterialInfos[i].item_no != 0; i++)
        {
            int total = createMaterialInfos[i].need_count;
            bool repeated = false;
            for (int j = i + 1; j < createMaterialInfos.Length && createMaterialInfos[j].item_no != 0; j++)
            {
                if (createMaterialInfos[j].item_no != createMaterialInfos[i].item_no) continue;
                total += createMaterialInfos[j].need_count;
                repeated = true;
            }
            if (repeated)
            {
                itemNo = createMaterialInfos[i].item_no;
                needCount = total;
                return true;
            }
        }
        return false;
    }
    public bool isPermitLocale;
    public ClientRecipesElement.CreateMaterialInfo key_material_info = new ClientRecipesElement.CreateMaterialInfo();
    public ClientRecipesElement.RecipeType recipeType;
    public string recipe_name;
    public int recipe_no;
    public short releas_level_max;
    public short releas_level_min;
    public int shop_no;
    public string success_effect_id;
    public int usable_skill;
    public enum RecipeType
    {
        BUILDER,
        SKILL
    }
    public class CreateMaterialInfo
    {
        public byte item_level;
        public int item_no;
        public int need_count;
    }
    public class CreateProductInfo
    {
        public int item_no;
        public int max_num;
    }
    /// <summary>When the recipe can be used; empty ends mean no limit.</summary>
    public DateTime start_date;
    public DateTime end_date;

    public bool isPeriod(DateTime now)
    {
        // Both ends are inclusive, so now equal to end_date still passes. A default DateTime on
        // either end lifts that limit.
        return (start_date == default(DateTime) || start_date <= now) && (end_date == default(DateTime) || now <= end_date);
    }
}
