/// <summary>
/// Gacha categories; LOGIN_TICKET is the only member, with value 0.
/// </summary>
public enum GachaCategoryType
{
    LOGIN_TICKET
}
