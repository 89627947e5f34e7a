public enum GuildRoomHouseSloteState
{
    COMPLETED,
    LOCKED,
    UNDER_PRODUCTION,
    /// <summary>Open and making nothing.</summary>
    EMPTY
}
