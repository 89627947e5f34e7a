/*
 * Recycle packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Recycle
{
    public class RecycleExchageItemForPointRequestPacket : RequestPacket<RecycleExchageItemForPointResponsePacket>
    {
        public override PacketType packetType { get { return PacketType.RECYCLE_EXCHAGE_ITEM_FOR_POINT; } }
        public Recycle.ExchangeItemInfo[] changeItems;

        private RecycleExchageItemForPointRequestPacket()
        {
        }

        public RecycleExchageItemForPointRequestPacket(Recycle.ExchangeItemInfo[] changeItems)
        {
            this.changeItems = changeItems;
        }
    }

    public class RecycleExchagePointForItemRequestPacket : RequestPacket<RecycleExchagePointForItemResponsePacket>
    {
        public override PacketType packetType { get { return PacketType.RECYCLE_EXCHAGE_POINT_FOR_ITEM; } }
        public int shopItemID;
        public byte tradeCount;

        private RecycleExchagePointForItemRequestPacket()
        {
        }

        public RecycleExchagePointForItemRequestPacket(int shopItemID, byte tradeCount)
        {
            this.shopItemID = shopItemID;
            this.tradeCount = tradeCount;
        }
    }

    public class RecycleGetInfoRequestPacket : RequestPacket<RecycleGetInfoResponsePacket>
    {
        public override PacketType packetType { get { return PacketType.RECYCLE_GET_INFO; } }

        public RecycleGetInfoRequestPacket()
        {
        }
    }

    /// <summary>A bag stack to convert into points and how many of it.</summary>
    public class ExchangeItemInfo
    {
        public long item_uid;
        public int item_amount;
    }

    /// <summary>The points the items gave and the points held now.</summary>
    public class RecycleExchageItemForPointResponsePacket : ResponsePacket
    {
        public override PacketType packetType { get { return PacketType.RECYCLE_EXCHAGE_ITEM_FOR_POINT; } }
        public ServerApiResult result;
        public int gain_point;
        public int point;
    }

    /// <summary>The points held after the trade (unchanged when it is refused).</summary>
    public class RecycleExchagePointForItemResponsePacket : ResponsePacket
    {
        public override PacketType packetType { get { return PacketType.RECYCLE_EXCHAGE_POINT_FOR_ITEM; } }
        public ServerApiResult result;
        public int point;
    }

    /// <summary>The recycle points the character holds.</summary>
    public class RecycleGetInfoResponsePacket : ResponsePacket
    {
        public override PacketType packetType { get { return PacketType.RECYCLE_GET_INFO; } }
        public int point;
    }
}
