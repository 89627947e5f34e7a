using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

/// <summary>The special places of the fields (FieldSpecials.txt); reading it sets the system fields of FieldSpecialInfo.</summary>
public class FieldSpecials : DatTable<FieldSpecialInfo>
{
    /// <summary>The first place of a kind, in any field.</summary>
    public static FieldSpecialInfo? Find(FieldSpecials list, FieldSpecialInfo.FieldSpecialType type)
    {
        foreach (var info in list.elements)
        {
            if (info.type == type) return info;
        }
        return null;
    }

    /// <summary>The place of a kind in one field.</summary>
    public static FieldSpecialInfo? Find(FieldSpecials list, FieldSpecialInfo.FieldSpecialType type, int fieldNo)
    {
        foreach (var info in list.elements)
        {
            if (info.type == type && info.fieldId == fieldNo) return info;
        }
        return null;
    }

    protected override void OnLoaded()
    {
        foreach (var info in elements)
        {
            if (string.IsNullOrEmpty(info.name)) continue;
            var field = typeof(FieldSpecialInfo).GetField(info.name, BindingFlags.Public | BindingFlags.Static);
            if (field != null && field.FieldType == typeof(FieldSpecialInfo)) field.SetValue(null, info);
        }
    }
}
