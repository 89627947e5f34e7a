/*
 * Party data with leader, channel, comment, level and inspection ranges, password and seat; as a
 * struct it is copied on assignment.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public struct PartyAcceptInfo
{
    public int amount;
    public int channel_no;
    public string comment;
    public int featureFilterNum;
    public int featureNo;
    public string leader_name;
    public int leader_no;
    public int maxInspection;
    public int maxLv;
    public int minInspection;
    public int minLv;
    public string password;
    public SeatNo seatNo;
}
