/// <summary>
/// The ranking kinds a PvpTotalRankingRequest asks for; ALL is 0, the default.
/// </summary>
public enum PvpTotalRankingCorse
{
    ALL,
    DAILY,
    GUILD,
    GVG,
    JOB,
    NORMAL,
    OfficialOgvgFinal,
    OfficialOgvgQualifying,
    OfficialPvpFinal,
    OfficialPvpQualifying,
    TOP
}
