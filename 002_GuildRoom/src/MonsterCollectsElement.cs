using System;
using System.Collections.Generic;
using System.Linq;

public class MonsterCollectsElement
{
    public PreviewSettingElement GetPreviewElement() {  return default; }
    public string mesh_name;
}
