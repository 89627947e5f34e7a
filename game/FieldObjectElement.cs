using System;
using System.Collections.Generic;
using System.Linq;

public class FieldObjectElement
{
    public string icon_name;
    public int id;
    public int quest_no;
    /// <summary>The field the object stands in, its model, and when it shows (empty ends: always).</summary>
    public int field_no;
    public string resource_path;
    public DateTime start_date;
    public DateTime end_date;

    public bool IsShown(DateTime now)
    {
        return (start_date == default(DateTime) || start_date <= now) && (end_date == default(DateTime) || now <= end_date);
    }
}
