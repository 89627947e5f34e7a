/*
 * Main packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Asks for the transport named by transport_id, optionally with an item named by item_uid; the
/// answer is MainTowerTransportResponsePacket under the same MAIN_TOWER_TRANSPORT type.
/// </summary>
public class MainTowerTransportRequest : RequestPacket<MainTowerTransportResponsePacket>
{
    public override PacketType packetType { get { return PacketType.MAIN_TOWER_TRANSPORT; } }
    public int transport_id;
    public long item_uid;

    private MainTowerTransportRequest()
    {
    }

    /// <summary>
    /// Leaves item_uid at 0, the default of a long field.
    /// </summary>
    public MainTowerTransportRequest(int transport_id)
    {
        this.transport_id = transport_id;
    }

    public MainTowerTransportRequest(int transport_id, long item_uid)
    {
        this.transport_id = transport_id;
        this.item_uid = item_uid;
    }
}

public class MainTowerTransportResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.MAIN_TOWER_TRANSPORT; } }
    public ServerApiResult result;
}
