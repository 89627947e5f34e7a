using System;
using System.Collections.Generic;
using System.Linq;

public class SecondFeatureSettingData : DatTable<SecondFeatureSettingElement>
{
    public SecondFeatureSettingElement find(object a0) { return FindRow(a0); }
}
