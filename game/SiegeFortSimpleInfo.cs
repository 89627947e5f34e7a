/*
 * Struct holding a fort's number, owner alliance and guild name, and battle rest time.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public struct SiegeFortSimpleInfo
{
    public TimeSpan battle_rest_time;
    public int fort_no;
    public int owner_allience_no;
    public string owner_guild_name;
}
