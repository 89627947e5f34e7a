using System;
using System.Collections.Generic;
using System.Linq;

public class MonsterCollectsElement
{
    public PreviewSettingElement GetPreviewElement() {  return default; }
    public int monster_no;
    /// <summary>The field where the mob is found.</summary>
    public int field_no;
    public string mesh_name;
}
