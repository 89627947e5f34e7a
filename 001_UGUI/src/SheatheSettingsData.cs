using System;
using System.Collections.Generic;
using System.Linq;

public class SheatheSettingsData : DatTable<SheatheSettingsElement>
{
    public SheatheSettingsElement Find(byte a0, byte a1, byte a2) { return FindRow(a0, a1, a2); }
}
