/// <summary>State of the skill boost: boosting, cooling down, or none (the SKILLBOOST_ names are the same states).</summary>
public enum SKILLBOOST_STATE
{
    BOOST,
    COOL_TIME,
    NONE,
    SKILLBOOST_BOOST = BOOST,
    SKILLBOOST_COOLTIME = COOL_TIME,
    SKILLBOOST_NONE = NONE,
    UNSETTING
}
