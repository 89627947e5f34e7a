/*
 * Area packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AreaPartyGetMyAcceptPartyRequest : RequestPacket<AreaPartyGetMyAcceptPartyResponse>
{
    public override PacketType packetType { get { return PacketType.AREA_PARTY_GET_MY_ACCEPT_PARTY; } }

    public AreaPartyGetMyAcceptPartyRequest()
    {
    }
}

public class AreaPartyGetMyAcceptPartyResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.AREA_PARTY_GET_MY_ACCEPT_PARTY; } }
    public PartyAcceptInfo AcceptInfo;
}
