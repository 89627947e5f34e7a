/// <summary>
/// Kinds of level-up condition; Member is its only value, numbered 0.
/// </summary>
public enum GuildLevelUpCondType
{
    Member
}
