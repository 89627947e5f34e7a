// Stand-in for the SmartBeat crash-report SDK: nothing is reported anywhere; it keeps the user id
// it is given.
namespace SmartBeat
{
    public static class SmartBeat
    {
        public static string UserId { get; private set; }

        public static void setUserId(string userId) { UserId = userId; }
    }
}
