using System;
using System.Collections.Generic;
using System.Linq;

public class PetFoodItemData : DatTable<PetFoodItemElement>
{
    public PetFoodItemElement Find(object item_no, int pet_no) { return FindRow(item_no, pet_no); }
    /// <summary>The food items the pet pet_no eats (rows: item_no, pet_no, exp).</summary>
    public List<int> GetUseFoodList(int pet_no) { return elements.Where(e => e.pet_no == pet_no).Select(e => e.item_no).ToList(); }
}
