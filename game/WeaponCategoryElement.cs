/*
 * Row of WeaponCategoryData; weaponCategoryNo is a byte, so it ranges from 0 to 255.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class WeaponCategoryElement
{
    public int defaultSkillItemNo;
    public string weaponCategoryName;
    public byte weaponCategoryNo;
}
