/*
 * ServerDebug packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ServerDebug
{
    public class ServerDebugRequestPacket : RequestPacket<ServerDebugResponsePacket>
    {
        public override PacketType packetType { get { return PacketType.SERVER_DEBUG; } }

        public ServerDebugRequestPacket()
        {
        }
    }

    public class ServerDebugResponsePacket : ResponsePacket
    {
        public override PacketType packetType { get { return PacketType.SERVER_DEBUG; } }
        public string ServerVersion;
    }
}
