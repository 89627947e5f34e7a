using System;
using System.Collections.Generic;
using System.Linq;

public class BuffExElement
{
    public void GetStringEffect() {  }
    public bool effect_is_time_abs;
    public int effect_time;
    public BuffExElement.BuffExEffectType effect_type;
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
