public static class NPC_TYPE
{
    public const int FURNITURE = 0;
    /// <summary>The stall keeper: the street stall's menu (StStallSelectWindow).</summary>
    public const int STREET_STALL = 80;
}
