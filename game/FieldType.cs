/// <summary>
/// Kinds of field, such as Town, Lobby, NORMAL and battle types.
/// </summary>
public enum FieldType
{
    BATTLEARENA,
    BATTLE_ROYAL,
    CASTLE_TOURNAMENT,
    GUILD_BATTLE,
    Lobby,
    NORMAL,
    PF,
    PVPFIELD,
    RADE,
    SINRYU,
    Town
}
