/*
 * One friend's entry as FriendInfoResponsePacket.infoS carries it: name, numbers, level and last
 * login.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public struct FriendInfo
{
    public string inCharaName;
    public int inCharaNo;
    public int inJobNo;
    public int inLevel;
    public bool inLogined;
    public string login_channel;
    public DateTime login_date;
}
