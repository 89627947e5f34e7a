/*
 * Table of WvW weapon rows; FindUniqueID fetches one by its int key through FindRow.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class WvWWeaponData : DatTable<WvWWeaponElement>
{
    public WvWWeaponElement FindUniqueID(int a0) { return FindRow(a0); }
}
