using System;
using System.Collections.Generic;
using System.Linq;

public class EffectElement
{
    public string effect_id;
    public string effect_path;
    public string low_effect_path;
    /// <summary>The effect is loaded before each PvP match.</summary>
    public bool isPvpNecessary;
}
