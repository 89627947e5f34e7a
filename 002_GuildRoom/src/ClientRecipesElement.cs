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
    public bool isMaterialDuplicate(ref int a0, ref int a1) {  return default; }
    public bool isPermitLocale;
    public string key_material_info;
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
        public int item_level;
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
        return (start_date == default(DateTime) || start_date <= now) && (end_date == default(DateTime) || now <= end_date);
    }
}
