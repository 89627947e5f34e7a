public static class NPC_TYPE
{
    public const int FURNITURE = 0;
    /// <summary>Offers the dungeons (DungeonSelectMenu: training and challenge dungeons).</summary>
    public const int DUNGEON_SELECT = 40;
    /// <summary>Keeps the PvP room lobby (PvRoomWindowManager) of its shop's rules (shopNoS).</summary>
    public const int PVP_ROOM = 41;
}
