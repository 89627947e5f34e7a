/// <summary>
/// An enum with one member, NORMAL, whose value is 0.
/// </summary>
public enum ElementType
{
    NORMAL
}
