public enum GuildRoomLayoutChangeType
{

}
