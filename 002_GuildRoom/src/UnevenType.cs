public enum UnevenType
{

}
