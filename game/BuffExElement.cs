using System;
using System.Collections.Generic;
using System.Linq;

public class BuffExElement
{
    /// <summary>The buff this row belongs to; a buff has one row an effect.</summary>
    public int id;
    /// <summary>The effect as a line of the status effect list: its kind and its value.</summary>
    public string GetStringEffect() { return ((BuffExEffectType)effect_type).ToString() + " " + effect_value; }
    public bool effect_is_time_abs;
    public int effect_time;
    public byte effect_type;
    public int effect_value;
    public enum BuffExEffectType
    {
        DropRataUp,
        GetExpUp,
        GetJobExpUp,
        OreYomeInfo,
        SKILLBOOST_CATTLEYA,
        SKILLBOOST_CORDY,
        SKILLBOOST_DIANTHUS,
        SkillCoolTimeDown
    }
}
