using System;
using System.Collections.Generic;
using System.Linq;

public struct PvpRoomInfo
{
    public int campaign_id;
    public string comment;
    public int current_join;
    public string duration_sec;
    public bool has_password;
    public string map_no;
    public int maximum_join;
    public int mission_no;
    /// <summary>The room's password (empty for none), which the lobby compares with the one typed.</summary>
    public string password;
    public float rest_time_sec;
    /// <summary>The name typed at the room's creation.</summary>
    public string room_name;
    public long room_uid;
    public string rule;
    public int team_amount;
    public string team_capacity;
    public int waitTime_sec;
    public enum STATUS
    {
        GAMING,
        WAITING
    }
}
