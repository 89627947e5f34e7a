/*
 * One guild member's entry: character and job numbers, level, name, login state, channel and time,
 * the scout flag and the sub-leader flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class GuildMemberInfo
{
    public int charactor_no;
    public int job_no;
    public bool login_active;
    public string login_channel;
    public DateTime login_date;
    public int lv;
    public string name;
    public bool permission_scout;
    public int sub_leader_flg;
}
