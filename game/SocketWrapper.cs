/*
 * A connection to the game server as NetManager sees it: packets go out with sendPacket, and the
 * received ones wait in a queue until popPacketTry takes them in the main loop.
 */
using System.Collections.Generic;

public abstract class SocketWrapper
{
    protected readonly Queue<KeyValuePair<PacketType, ResponsePacket>> receivedPackets = new Queue<KeyValuePair<PacketType, ResponsePacket>>();

    /// <summary>パケット受信時（exchangePaket中）に呼ばれる</summary>
    public event PacketRecieveHandler packetRecieveEvent;

    public abstract bool Connected { get; }

    public abstract void sendPacket(RequestPacket packet);

    public abstract void closeSocket();

    /// <summary>受信済みパケットを1つ取り出す。無ければnull</summary>
    public ResponsePacket popPacketTry(ref PacketType type)
    {
        lock (receivedPackets)
        {
            if (receivedPackets.Count == 0) return null;
            var elem = receivedPackets.Dequeue();
            type = elem.Key;
            return elem.Value;
        }
    }

    protected void pushPacket(PacketType type, ResponsePacket packet)
    {
        lock (receivedPackets)
        {
            receivedPackets.Enqueue(new KeyValuePair<PacketType, ResponsePacket>(type, packet));
        }
    }

    protected void raisePacketRecieveEvent(PacketType type, ResponsePacket packet)
    {
        if (packetRecieveEvent != null) packetRecieveEvent(type, packet);
    }
}
