/*
 * One party member's state: name, level, job, HP and MP rates, login status, channel and seat.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public struct PartyMemberInfo
{
    public float hpRate;
    public int jobNo;
    public string login_channel;
    public bool logined;
    public int lv;
    public float mpRate;
    public string name;
    public int playerNo;
    public SeatNo seatNo;
}
