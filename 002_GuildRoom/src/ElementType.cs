public enum ElementType
{
    NORMAL
}
