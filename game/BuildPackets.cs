/*
 * Build packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Outside code can only build this request through the five-argument constructor, since the
/// parameterless one is private.
/// </summary>
public class BuildArosalRequest : RequestPacket<BuildArosalResponse>
{
    public override PacketType packetType { get { return PacketType.BUILD_AROSAL; } }
    public long tgt_item_uid;
    public long cost_item_uid;
    public AmountStackInfo[] oab_itemS;
    public AmountStackInfo[] stone_itemS;
    public AmountStackInfo[] spc_itemS;

    private BuildArosalRequest()
    {
    }

    /// <summary>
    /// The three arrays are stored by reference, not copied, so changing them before the send
    /// changes what is sent.
    /// </summary>
    public BuildArosalRequest(long tgt_item_uid, long cost_item_uid, AmountStackInfo[] oab_itemS, AmountStackInfo[] stone_itemS, AmountStackInfo[] spc_itemS)
    {
        this.tgt_item_uid = tgt_item_uid;
        this.cost_item_uid = cost_item_uid;
        this.oab_itemS = oab_itemS;
        this.stone_itemS = stone_itemS;
        this.spc_itemS = spc_itemS;
    }
}

public class BuildArosalResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.BUILD_AROSAL; } }
    /// <summary>
    /// The answer carries a server result and, apart from it, a success flag, both as the server
    /// sends them.
    /// </summary>
    public ServerApiResult result;
    public bool sucess;
}
