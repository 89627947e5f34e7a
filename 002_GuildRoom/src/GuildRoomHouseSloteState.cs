public enum GuildRoomHouseSloteState
{
    COMPLETED,
    LOCKED,
    UNDER_PRODUCTION
}
