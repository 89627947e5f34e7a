public enum CommonItemKind
{
    /// <summary>The item table's kinds of avatar weapons and avatar clothing (ItemElementBase.NewItemKind), which
    /// the avatar recycling takes.</summary>
    AVATAR = 6,
    CLOTH = 1,
    COORDINATE = 7,
    OTHER = 3,
    SKILL = 4,
    STORY = 5,
    WEAPON = 6
}
