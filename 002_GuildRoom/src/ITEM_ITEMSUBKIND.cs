public static class ITEM_ITEMSUBKIND
{
    public const int DEFENSE_RECOVER = 0;
}
