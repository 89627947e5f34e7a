/*
 * Fort packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Has no fields. Its type argument names FortInfoDetailResponse as the answer, and both carry
/// FORT_INFO_DETAIL.
/// </summary>
public class FortInfoDetailRequest : RequestPacket<FortInfoDetailResponse>
{
    public override PacketType packetType { get { return PacketType.FORT_INFO_DETAIL; } }

    public FortInfoDetailRequest()
    {
    }
}

public class FortInfoDetailResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.FORT_INFO_DETAIL; } }
    /// <summary>
    /// Declared nullable, so whoever reads it must allow for the detail being absent.
    /// </summary>
    public SiegeFortDetailInfo? info;
}

/// <summary>
/// Empty like the detail request; FortInfoListResponse answers it under FORT_INFO_LIST.
/// </summary>
public class FortInfoListRequest : RequestPacket<FortInfoListResponse>
{
    public override PacketType packetType { get { return PacketType.FORT_INFO_LIST; } }

    public FortInfoListRequest()
    {
    }
}

public class FortInfoListResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.FORT_INFO_LIST; } }
    /// <summary>
    /// Summary entries, one SiegeFortSimpleInfo each; the list request sends no filter to narrow
    /// them.
    /// </summary>
    public SiegeFortSimpleInfo[] infoS;
}
