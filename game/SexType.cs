/// <summary>
/// A character's sex; by declaration order, Female is 0 and Male is 1.
/// </summary>
public enum SexType
{
    Female,
    Male
}
