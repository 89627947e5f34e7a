/*
 * Table of preview settings; Find passes its argument straight to FindRow.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class PreviewSettingData : DatTable<PreviewSettingElement>
{
    public PreviewSettingElement Find(object preview_setting) { return FindRow(preview_setting); }
}
