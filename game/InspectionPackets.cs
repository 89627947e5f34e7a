/*
 * Inspection packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each request names its answer type through the generic argument of RequestPacket, and both sides
/// report the same PacketType member unless noted.
/// </summary>
public class InspectionDisplayFlagRequestPacket : RequestPacket<InspectionDisplayFlagResponsePacket>
{
    public override PacketType packetType { get { return PacketType.INSPECTION_DISPLAY_FLAG; } }

    /// <summary>
    /// Carries nothing but its packet type; the flag comes back in the response.
    /// </summary>
    public InspectionDisplayFlagRequestPacket()
    {
    }
}

public class InspectionDisplayFlagResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.INSPECTION_DISPLAY_FLAG; } }
    /// <summary>
    /// Only value of the answer to the flag request.
    /// </summary>
    public bool IsRelease;
}

public class InspectionDisplayRequestPacket : RequestPacket<InspectionDisplayResponsePacket>
{
    public override PacketType packetType { get { return PacketType.INSPECTION_DISPLAY; } }
    /// <summary>
    /// Sent as given to the constructor; nothing else is in the request.
    /// </summary>
    public bool isEnabled;

    /// <summary>
    /// Private, so code outside the class has to pass isEnabled through the other constructor.
    /// </summary>
    private InspectionDisplayRequestPacket()
    {
    }

    public InspectionDisplayRequestPacket(bool isEnabled)
    {
        this.isEnabled = isEnabled;
    }
}

/// <summary>
/// Has no fields beyond ResponsePacket's, so only the base result tells whether the display change
/// went through.
/// </summary>
public class InspectionDisplayResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.INSPECTION_DISPLAY; } }
}

public class InspectionNotifyRequestPacket : RequestPacket<InspectionNotifyResponsePacket>
{
    public override PacketType packetType { get { return PacketType.INSPECTION_NOTIFY; } }

    public InspectionNotifyRequestPacket()
    {
    }
}

public class InspectionNotifyResponsePacket : ResponsePacket
{
    /// <summary>
    /// Reports PACKET_TYPE_INSPECTION_NOTIFY, a different PacketType member from the
    /// INSPECTION_NOTIFY its request reports.
    /// </summary>
    public override PacketType packetType { get { return PacketType.PACKET_TYPE_INSPECTION_NOTIFY; } }
    /// <summary>
    /// Two values side by side, so a receiver can compare the current value with the previous one.
    /// </summary>
    public int nowInspection;
    public int oldInspection;
}

public class InspectionRankingBoardMyRankRequestPacket : RequestPacket<InspectionRankingBoardMyRankResponsePacket>
{
    public override PacketType packetType { get { return PacketType.INSPECTION_RANKING_BOARD_MY_RANK; } }
    /// <summary>
    /// The character whose own rank is asked for.
    /// </summary>
    public int characterNo;

    private InspectionRankingBoardMyRankRequestPacket()
    {
    }

    public InspectionRankingBoardMyRankRequestPacket(int characterNo)
    {
        this.characterNo = characterNo;
    }
}

public class InspectionRankingBoardMyRankResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.INSPECTION_RANKING_BOARD_MY_RANK; } }
    /// <summary>
    /// Name, value and rank of that one character.
    /// </summary>
    public string characterName;
    public int inspection;
    public int rank;
}

public class InspectionRankingBoardOrderRequestPacket : RequestPacket<InspectionRankingBoardOrderResponsePacket>
{
    public override PacketType packetType { get { return PacketType.INSPECTION_RANKING_BOARD_ORDER; } }

    /// <summary>
    /// Empty request; the whole board comes back in rankingInfo.
    /// </summary>
    public InspectionRankingBoardOrderRequestPacket()
    {
    }
}

public class InspectionRankingBoardOrderResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.INSPECTION_RANKING_BOARD_ORDER; } }
    /// <summary>
    /// One RankingData for each entry on the board, in the order the server sends them.
    /// </summary>
    public InspectionRankingBoardOrderResponsePacket.RankingData[] rankingInfo;

    /// <summary>
    /// Same four values as the my-rank answer, plus characterNo to tell entries apart.
    /// </summary>
    public class RankingData
    {
        public string characterName;
        public int characterNo;
        public int inspection;
        public int rank;
    }
}
