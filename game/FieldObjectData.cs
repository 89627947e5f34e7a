using System;
using System.Collections.Generic;
using System.Linq;

public class FieldObjectData : DatTable<FieldObjectElement>
{
    /// <summary>The models of the objects a field shows at a time, with the low-quality suffix when one is given.</summary>
    public string[] GetResourcePaths(int fieldNo, DateTime now, string lowSuffix)
    {
        return elements.Where(e => e.field_no == fieldNo && e.IsShown(now) && !string.IsNullOrEmpty(e.resource_path))
            .Select(e => e.resource_path + (lowSuffix ?? string.Empty)).Distinct().ToArray();
    }
}
