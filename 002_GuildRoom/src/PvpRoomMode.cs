public enum PvpRoomMode
{
    Defense,
    EvolutionDungeon,
    LEAGUE_MAX,
    Mission,
    Official,
    PVP,
    SpecialDefeat,
    TEST_PVP_MISSION,
    Technical,
    USER_RAID,
    USER_RAID_FIELD_SMALL,
    WorldBoss
}
