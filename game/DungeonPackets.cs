/*
 * Dungeon packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DungeonClearListRequest : RequestPacket<DungeonClearListResponsePacket>
{
    public override PacketType packetType { get { return PacketType.DUNGEON_CLEAR_LIST; } }

    public DungeonClearListRequest()
    {
    }
}

public class DungeonClearListResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.DUNGEON_CLEAR_LIST; } }
    public DungeonClearInfo[] infoS;
}

public class DungeonEnemyRest : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PACKET_TYPE_DUNGEON_ENEMY_COUNT_NOTIFY; } }
    public int maxCount;
    public int remainingCount;
}
