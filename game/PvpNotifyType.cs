/// <summary>
/// The notices a PvpNotifyResponsePacket carries in its type field; Cancel is 0.
/// </summary>
public enum PvpNotifyType
{
    Cancel,
    End,
    GAME_START,
    PVE_CLEAR,
    PVE_FAIL,
    Remove
}
