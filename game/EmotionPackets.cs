/*
 * Emotion packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sends an emotion number with a flag and a random value for its effect; the private constructor
/// leaves only the public one for callers.
/// </summary>
public class EmotionRequest : RequestPacket<EmotionResponsePacket>
{
    public override PacketType packetType { get { return PacketType.EMOTION; } }
    public int emotion_no;
    public bool flag;
    public int emotion_effect_random_value;

    private EmotionRequest()
    {
    }

    public EmotionRequest(int emotion_no, bool flag, int emotion_effect_random_value)
    {
        this.emotion_no = emotion_no;
        this.flag = flag;
        this.emotion_effect_random_value = emotion_effect_random_value;
    }
}

public class EmotionResponsePacket : ResponsePacket
{
    /// <summary>
    /// The answer uses PACKET_TYPE_EMOTION_KBN, not EMOTION as the request does, and carries two
    /// emotion numbers, the random value and a seat.
    /// </summary>
    public override PacketType packetType { get { return PacketType.PACKET_TYPE_EMOTION_KBN; } }
    public int emotion_no;
    public int emotion_no_two;
    public int random_value;
    public SeatNo seatNo;
}
