/*
 * A guild's summary as the server sends it; being a struct, it is copied whenever it is assigned
 * or passed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public struct GuildInfo
{
    public int create_date;
    public long deliveryPoint;
    public bool enable;
    public byte extend_member_lv;
    public int guild_inspection;
    public int guild_no;
    public int leader_no;
    public int lv;
    public string message;
    public string name;
}
