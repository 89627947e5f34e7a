/*
 * A packet the client sends. RequestPacket<TResponse> names the response that answers it, so
 * NetManager.ExchangePacket can infer the response type from the request alone.
 */
public abstract class RequestPacket : Packet
{
}

public abstract class RequestPacket<TResponse> : RequestPacket where TResponse : ResponsePacket
{
}
