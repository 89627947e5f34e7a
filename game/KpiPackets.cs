/*
 * Kpi packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class KpiEventRequest : RequestPacket<KpiEventRespons>
{
    public override PacketType packetType { get { return PacketType.KPI_EVENT; } }
    public KpiEventRequest.KpiType kpi_type;

    private KpiEventRequest()
    {
    }

    public KpiEventRequest(KpiEventRequest.KpiType kpi_type)
    {
        this.kpi_type = kpi_type;
    }

    public enum KpiType
    {
        GAMESTART,
        GameStart,
        GameStartCompleteLoad,
    }
}

public class KpiEventRespons : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.KPI_EVENT; } }
}
