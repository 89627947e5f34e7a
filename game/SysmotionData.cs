using System;
using System.Collections.Generic;
using System.Linq;

public class SysmotionData : DatTable<SysmotionElement>
{
    public int element_count;
    public SysmotionElement findElem(byte a0, byte a1, byte a2, string a3) { return FindRow(a0, a1, a2, a3); }
    /// <summary>The motion name of a system motion for a sex, weapon pair and motion type, or null.</summary>
    public string findMotionID(byte sexNo, byte weaponCategory, byte dualType, string motionType)
    {
        var elem = findElem(sexNo, weaponCategory, dualType, motionType);
        return elem != null ? elem.motion_name : null;
    }
}
