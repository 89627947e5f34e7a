using System;
using System.Collections.Generic;
using System.Linq;

public class PreviewSettingData : DatTable<PreviewSettingElement>
{
    public PreviewSettingElement Find(object a0) { return FindRow(a0); }
}
