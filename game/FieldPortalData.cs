using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>The portals of the fields (FieldPortalData.txt): where each stands and the effect it shows.</summary>
public class FieldPortalData : DatTable<FieldPortalData.Element>
{
    public class Element
    {
        public int portal_no;
        public int field_no;
        public string effect_name;
    }

    /// <summary>The effects the portals show, each once (EffectManager keeps them loaded).</summary>
    public string[] GetEffectNameArray()
    {
        return elements.Select(e => e.effect_name).Where(n => !string.IsNullOrEmpty(n)).Distinct().ToArray();
    }
}
