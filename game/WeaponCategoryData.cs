/*
 * Table of weapon categories; find(a0) looks up with a1 defaulting to 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class WeaponCategoryData : DatTable<WeaponCategoryElement>
{
    public WeaponCategoryElement find(int a0, int a1 = default) { return FindRow(a0, a1); }
}
