/// <summary>What a guild room layout change does with a piece of furniture: places it from the garage, moves it, or
/// puts it back in the garage.</summary>
public enum GuildRoomLayoutChangeType
{
    PLACEMENT,
    MOVE,
    REMOVAL,
}
