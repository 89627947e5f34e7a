/*
 * Achive packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AchiveAccountListRequest : RequestPacket<AchiveAccountListResponse>
{
    public override PacketType packetType { get { return PacketType.ACHIVE_ACCOUNT_LIST; } }

    public AchiveAccountListRequest()
    {
    }
}

public class AchiveAccountListResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.ACHIVE_ACCOUNT_LIST; } }
    public AchieveClearInfo[] clearS;
    public AchieveStatus[] statusS;
}
