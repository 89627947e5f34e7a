using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>The fixed element of an element-fixed item.</summary>
public class ItemElementFixEquipElement
{
    public int element_no;
    public string GetElementIconPath() { return CommonUtil.GetElementIconName(CommonUtil.GetElemntType(element_no)); }
}
