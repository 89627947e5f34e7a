public enum PortalLooksType
{
    ENTRANCE
}
