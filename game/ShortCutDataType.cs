/// <summary>
/// Kinds of shortcut data: emotion, item, skill, special, or none.
/// </summary>
public enum ShortCutDataType
{
    EMOTION,
    ITEM,
    NONE,
    SKILL,
    SPECIAL
}
