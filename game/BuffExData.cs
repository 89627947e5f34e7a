using System;
using System.Collections.Generic;
using System.Linq;

public class BuffExData : DatTable<BuffExElement>
{
    /// <summary>The effects of a buff, or null when the table has no row of that id.</summary>
    public BuffExElementList find(int a0)
    {
        var result = new BuffExElementList();
        foreach (var ele in elements)
        {
            if (ele.id == a0) result.list.Add(ele);
        }
        return result.list.Count > 0 ? result : null;
    }
}
