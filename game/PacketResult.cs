/*
 * Result code of a character request (CharaDelResponse); 0 is success.
 */
public enum PacketResult
{
    SUCCESS = 0,
    FAILURE = 1,
}
