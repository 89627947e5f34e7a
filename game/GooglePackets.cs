/*
 * Google packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoogleReviewGainRequest : RequestPacket<GoogleReviewGainResponse>
{
    public override PacketType packetType { get { return PacketType.GOOGLE_REVIEW_GAIN; } }

    public GoogleReviewGainRequest()
    {
    }
}

public class GoogleReviewGainResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GOOGLE_REVIEW_GAIN; } }
    public ServerApiResult result;
}
