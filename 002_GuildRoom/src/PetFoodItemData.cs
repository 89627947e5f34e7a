using System;
using System.Collections.Generic;
using System.Linq;

public class PetFoodItemData
{
    public void Clear() {  }
    public void Find(object a0, int a1) {  }
    public List<int> GetUseFoodList(int a0) {  return default; }
}
