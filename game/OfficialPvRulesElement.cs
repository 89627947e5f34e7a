/*
 * One official PvP rule: its description (shown as rule text), game times, map, portal positions
 * and team limits.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class OfficialPvRulesElement
{
    public string description;
    public string game_end_time;
    public string game_start_time;
    public int game_time;
    public int join_team_max;
    public int mapNo;
    public int portal1_pop_pos;
    public int portal2_pop_pos;
    public int team_max_num;
}
