/// <summary>What a shortcut slot holds; Non (nothing) is 0, as an unsaved slot reads.</summary>
public enum ShortcutKind
{
    Non,
    Attack,
    Emotion,
    Item,
    Jump,
    Skill,
    SkillBoost,
    Step
}
