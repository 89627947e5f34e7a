/*
 * A packet the server sends: the answer to a request or a notice pushed on its own.
 */
public abstract class ResponsePacket : Packet
{
}
