namespace maze
{
    public static class Constants
    {
        /// <summary>How one comes into a field at an entrance (the entrance table's second key).</summary>
        public enum AppearingType
        {
            None
        }
    }
}
