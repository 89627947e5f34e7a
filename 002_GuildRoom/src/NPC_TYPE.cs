public static class NPC_TYPE
{
    public const int FURNITURE = 0;
    /// <summary>Raises equipment: the upgrade select menu (upgrade, evolution, arousal, element, type enhance).</summary>
    public const int EQUIP_UPGRADE = 10;
    /// <summary>Makes equipment from recipes of the NPC's shop (shopNoS).</summary>
    public const int EQUIP_CREATE = 11;
    /// <summary>Keeps crystals and element weapons in their cases.</summary>
    public const int CASE_SELECT = 12;
}
