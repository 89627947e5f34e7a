/*
 * Called for every packet received on a socket (NetManager.packetRecieveEvent, TcpSocketWrapper.packetRecieveEvent).
 */
public delegate void PacketRecieveHandler(PacketType packetType, ResponsePacket packet);
