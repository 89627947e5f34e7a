/*
 * The detail of one PvP room as PvpRoomDetailResponsePacket carries it: limits, mode, rule,
 * players and teams, whether it finished, and winTeamIndex.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public struct PvpRoomDetailInfo
{
    public int any_master_id;
    public float duration_sec;
    public bool finished;
    public int limit_lv_max;
    public int limit_lv_min;
    public int limit_reincarnation_count_max;
    public int limit_reincarnation_count_min;
    public int maximum_join;
    public PvpRoomPalyerInfo[] playerInfoS;
    public int raid_id;
    public PvpRoomMode roomMode;
    public FieldVsRule rule;
    public PvpRoomTeamInfo[] teamInfoS;
    public int waitTime_sec;
    public int winTeamIndex;
}
