public enum CommonItemKind
{
    AVATAR,
    CLOTH,
    COORDINATE,
    OTHER,
    SKILL,
    STORY,
    WEAPON
}
