/*
 * Migration packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MigrationRequest : RequestPacket<MigrationResponse>
{
    public override PacketType packetType { get { return PacketType.MIGRATION; } }
    public string migration_code;
    public string src_garnorex_id;

    private MigrationRequest()
    {
    }

    public MigrationRequest(string migration_code, string src_garnorex_id)
    {
        this.migration_code = migration_code;
        this.src_garnorex_id = src_garnorex_id;
    }
}

public class MigrationResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.MIGRATION; } }
    public ServerApiResult result;
}
