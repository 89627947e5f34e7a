/*
 * Auto packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AutoHuntChangeStatusRequest : RequestPacket
{
    public override PacketType packetType { get { return PacketType.AUTO_HUNT_CHANGE_STATUS; } }
    public byte state;

    private AutoHuntChangeStatusRequest()
    {
    }

    public AutoHuntChangeStatusRequest(byte state)
    {
        this.state = state;
    }
}

public class AutoHuntStatusNotice : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PACKET_TYPE_AUTO_HUNT_STATUS_NOTICE; } }
    public int autohunt_status;
    public int target_seat_no;
}
