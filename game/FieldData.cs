using System;
using System.Collections.Generic;
using System.Linq;

public class FieldData : DatTable<FieldElement>
{
    public FieldElement find(int a0) { return FindRow(a0); }
    /// <summary>A field shared by all servers (its players choose the international server).</summary>
    public bool IsInternationalSpecialMap(int fieldNo)
    {
        var field = find(fieldNo);
        return field != null && field.isInternationalSpecialMap;
    }
}
