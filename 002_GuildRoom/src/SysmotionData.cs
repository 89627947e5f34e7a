using System;
using System.Collections.Generic;
using System.Linq;

public class SysmotionData : DatTable<SysmotionElement>
{
    public int element_count;
    public SysmotionElement findElem(byte a0, byte a1, byte a2, string a3) { return FindRow(a0, a1, a2, a3); }
    public string findMotionID(byte a0, byte a1, byte a2, string a3) {  return default; }
}
