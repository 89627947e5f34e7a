using System;
using System.Collections.Generic;
using System.Linq;

public class SiegeObjectData : DatTable<SiegeObjectElement>
{
    public SiegeObjectElement FindByID(int a0) { return FindRow(a0); }
    public SiegeObjectElement FindByPortalNo(object a0) { return FindRow(a0); }
}
