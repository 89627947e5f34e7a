/*
 * One guild level-up condition: its type, a member count, a skill array and a title.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class GuildLevelUpCheckInfo
{
    public GuildLevelUpCondType condType;
    public int member_cnt;
    public int[] skillarray;
    public string wordingTitle;
}
