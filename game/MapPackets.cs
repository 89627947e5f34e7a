/*
 * Map packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Asks for radar entries between min_radius and max_radius.
/// </summary>
public class MapRadarRequest : RequestPacket<MapRadarResponsePacket>
{
    public override PacketType packetType { get { return PacketType.MAP_RADAR; } }
    public float max_radius;
    public float min_radius;

    private MapRadarRequest()
    {
    }

    /// <summary>
    /// The maximum comes first, so passing the two radii in the other order swaps the bounds.
    /// </summary>
    public MapRadarRequest(float max_radius, float min_radius)
    {
        this.max_radius = max_radius;
        this.min_radius = min_radius;
    }
}

public class MapRadarResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.MAP_RADAR; } }
    public MapRadarResponsePacket.MapRadarElement[] dataS;

    /// <summary>
    /// One radar entry: a position, a seat number and a team type.
    /// </summary>
    public class MapRadarElement
    {
        public Vector3 pos;
        public SeatNo seatNo;
        public GameConstants.TeamType teamType;
    }
}
