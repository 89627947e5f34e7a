/*
 * One player of a room, as listed in PvpRoomDetailInfo.playerInfoS and
 * PvpRoomPlayerDetailResponsePacket.infoS, with level, team and scores.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public struct PvpRoomPalyerInfo
{
    public int all_dead_count;
    public string all_kill_count;
    public int base_lv;
    public int character_no;
    public int feature_no;
    public string name;
    public string rankingScore;
    public int score;
    public GameConstants.TeamType team_type;
}
