/*
 * The kind of a room. A player-made PvP room sends mode 0 (CommonApi.PvpMakeRoomStart, PvpListRoomStart).
 */
public enum PvpRoomMode
{
    PVP = 0,
    Defense,
    EvolutionDungeon,
    LEAGUE_MAX,
    Mission,
    Official,
    SpecialDefeat,
    TEST_PVP_MISSION,
    Technical,
    USER_RAID,
    USER_RAID_FIELD_SMALL,
    WorldBoss
}
