/// <summary>
/// Window ids that the farm and mine screens' CreateWindow switches on to open the next screen.
/// </summary>
public static class GuildRoomWindowType
{
    public const int FIELD_NONE_ITEM = 0;
    public const int INFO = 1;
    public const int SELECT_FRAME = 2;
    public const int SET_ITEM = 3;
}
