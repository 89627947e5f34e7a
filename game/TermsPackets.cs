/*
 * Terms packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TermsAgreeReportRequest : RequestPacket<TermsAgreeReportResponse>
{
    public override PacketType packetType { get { return PacketType.TERMS_AGREE_REPORT; } }

    public TermsAgreeReportRequest()
    {
    }
}

public class TermsAgreeReportResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.TERMS_AGREE_REPORT; } }
    public ServerApiResult result;
}
