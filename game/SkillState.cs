/// <summary>
/// States a skill passes through, from appearing to the delay after casting.
/// </summary>
public enum SkillState
{
    Appears,
    AutoApproach,
    Casting,
    DelayAfterCast
}
