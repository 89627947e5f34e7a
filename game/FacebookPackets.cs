/*
 * Facebook packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FacebookGainCheckRequest : RequestPacket<FacebookGainCheckResponse>
{
    public override PacketType packetType { get { return PacketType.FACEBOOK_GAIN_CHECK; } }

    public FacebookGainCheckRequest()
    {
    }
}

public class FacebookGainCheckResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.FACEBOOK_GAIN_CHECK; } }
    public bool facebook;
    public bool google_review;
    public bool ios_review;
}
