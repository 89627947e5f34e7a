/*
 * Team data sent in OffisialPvPGetTeaminfoResponse.infoS; the team window shows score plus
 * final_score.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public struct OfficialPvpTeamdata
{
    public int final_score;
    public string leader_name;
    public int leader_no;
    public int member_num;
    public int score;
    public string team_name;
    public int team_no;
}
