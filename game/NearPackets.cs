/*
 * Near packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NearCharacterInfoRequest : RequestPacket<NearCharacterInfoResponse>
{
    public override PacketType packetType { get { return PacketType.NEAR_CHARACTER_INFO; } }

    public NearCharacterInfoRequest()
    {
    }
}

public class NearCharacterInfoResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.NEAR_CHARACTER_INFO; } }
    public NearCharacterInfoResponse.NearCharacterInfo[] infoS;

    public class NearCharacterInfo
    {
        public int job_no;
        public int level;
        public string name;
        public int player_no;
        public SeatNo seat_no;
    }
}
