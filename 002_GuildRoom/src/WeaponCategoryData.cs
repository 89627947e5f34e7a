using System;
using System.Collections.Generic;
using System.Linq;

public class WeaponCategoryData
{
    public void dispose() {  }
    public int[] elements;
    public void find(int a0, int a1 = default) {  }
}
