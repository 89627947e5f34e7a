public enum ShortcutKind
{
    Attack,
    Emotion,
    Item,
    Jump,
    Non,
    Skill,
    SkillBoost,
    Step
}
