public static class NPC_TYPE
{
    public const int FURNITURE = 0;
}
