public enum EJobRank
{
    FIRST_GRADUATE,
    SECONDARY_GRADUATE
}
