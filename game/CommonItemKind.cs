public enum CommonItemKind
{
    /// <summary>The item table's kinds (ItemElementBase.NewItemKind: 1 use item, 2 weapon, 3 clothing, 4 collected
    /// or material, 6 and 7 avatar weapon and clothing; no row has 5), which the upgrade's bars (WEAPON, CLOTH; a
    /// count for SKILL, OTHER and STORY) and the avatar recycling (AVATAR, COORDINATE) compare.</summary>
    AVATAR = 6,
    CLOTH = 3,
    COORDINATE = 7,
    OTHER = 4,
    SKILL = 1,
    STORY = 5,
    WEAPON = 2
}
