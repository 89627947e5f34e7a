/*
 * Weapon type rows; changeItemNo and changecost belong to the whole table, not to each row.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class WeaponTypeData : DatTable<WeaponTypeElement>
{
    public int changeItemNo;
    public int changecost;
    public WeaponTypeElement find(int a0) { return FindRow(a0); }
}
