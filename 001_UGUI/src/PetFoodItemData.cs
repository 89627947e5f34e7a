using System;
using System.Collections.Generic;
using System.Linq;

public class PetFoodItemData : DatTable<PetFoodItemElement>
{
    public PetFoodItemElement Find(object a0, int a1) { return FindRow(a0, a1); }
    public List<int> GetUseFoodList(int a0) {  return default; }
}
