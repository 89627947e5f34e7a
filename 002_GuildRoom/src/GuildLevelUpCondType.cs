public enum GuildLevelUpCondType
{
    Member
}
