public static class NPC_TYPE
{
    /// <summary>A piece of furniture of a my room (shown to the room's owner only).</summary>
    public const int FURNITURE = 60;
    /// <summary>The my room keeper: the room entry menu (MyRoomEnter).</summary>
    public const int MY_ROOM = 61;
    /// <summary>The guild room's housing keeper: the housing window (GuildRoom).</summary>
    public const int GUILD_ROOM_HOUSING = 62;
    /// <summary>The guild farm's keeper: the field's plots (GuildRoomField).</summary>
    public const int GUILD_ROOM_FIELD = 63;
    /// <summary>The guild mine's keeper: the mining (GuildRoomMining).</summary>
    public const int GUILD_ROOM_MINING = 64;
}
