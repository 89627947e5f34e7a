/// <summary>
/// Two room search kinds, with values 0 (MISSION_INTRUDE) and 1 (RECRUIT).
/// </summary>
public enum PvpRoomSerchOrganizeType
{
    MISSION_INTRUDE,
    RECRUIT
}
