/*
 * One team of a room, listed in PvpRoomDetailInfo.teamInfoS, with its leader, guild, score and
 * counts.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class PvpRoomTeamInfo
{
    public int all_dead_count;
    public string all_kill_count;
    public int guild_no;
    public int leader_character_no;
    public int rankingScore;
    public int score;
    public GameConstants.TeamType team_type;
}
