/*
 * A row of WeaponTypeData, holding only the weapon type's name.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class WeaponTypeElement
{
    public string name;
}
