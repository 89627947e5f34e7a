/// <summary>
/// Looks a portal can take; ENTRANCE is the only one.
/// </summary>
public enum PortalLooksType
{
    ENTRANCE
}
