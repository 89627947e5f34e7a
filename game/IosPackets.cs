/*
 * Ios packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class IosReviewGainRequest : RequestPacket<IosReviewGainResponse>
{
    public override PacketType packetType { get { return PacketType.IOS_REVIEW_GAIN; } }

    public IosReviewGainRequest()
    {
    }
}

public class IosReviewGainResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.IOS_REVIEW_GAIN; } }
    public ServerApiResult result;
}
