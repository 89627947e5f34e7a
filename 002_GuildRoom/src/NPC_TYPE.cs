public static class NPC_TYPE
{
    public const int FURNITURE = 0;
    /// <summary>The guild NPC: its menu (GuildNpcMenu: create or break up a guild, points, style, room).</summary>
    public const int GUILD = 20;
    /// <summary>The guild guardian keeper (GuildGuardianWindow).</summary>
    public const int GUILD_GUARDIAN = 21;
    /// <summary>The guide to the guild's dedicated maps (GuildDedicatedMapMenu of the NPC's shop).</summary>
    public const int GUILD_DEDICATED_MAP = 22;
}
