// Stand-in for the game's Android Google Play Games / Google+ plug-in (Java class
// com.garnorex.avabel.GooglePlayGameServicesManager, reached through AndroidJavaClass): a device
// without Google Play services. No one is ever signed in; a sign-in attempt answers false to the
// listener that create named, so the game stays on its guest path. Achievement and leaderboard
// calls are accepted and change nothing.
using com.unity3d.player;

namespace com.garnorex.avabel
{
    public static class GooglePlayGameServicesManager
    {
        const string ReplyMethod = "OnRecieve";

        public static string ListenerObject { get; private set; }
        public static string ListenerMethod { get; private set; }
        public static string DisplayMessages { get; private set; }
        public static bool DebugLog { get; private set; }

        public static void setDisplayMessages(string messages) { DisplayMessages = messages; }

        public static void enableDebugLog(bool enable) { DebugLog = enable; }

        public static void create(string listenerObject, string listenerMethod)
        {
            ListenerObject = listenerObject;
            ListenerMethod = listenerMethod;
        }

        public static bool isSignedInGooglePlus() { return false; }

        public static string getSignedInPlayerId() { return string.Empty; }

        public static void loginGooglePlus()
        {
            if (ListenerObject != null) UnityPlayer.UnitySendMessage(ListenerObject, ListenerMethod, "false");
        }

        public static void logoutGooglePlus() { }

        public static void showAchievements() { }

        public static void unlockAchievement(string id) { }

        public static void incrementAchievement(string id, int numSteps) { }

        /// <summary>Answers "status,id": not signed in, so the increment fails.</summary>
        public static void incrementAchievementImmediate(string recieverName, string id, int numSteps)
        {
            UnityPlayer.UnitySendMessage(recieverName, ReplyMethod, "-1," + id);
        }

        /// <summary>Answers the player id and then one line per achievement: no player, none.</summary>
        public static void loadAchievements(string recieverName)
        {
            UnityPlayer.UnitySendMessage(recieverName, ReplyMethod, string.Empty);
        }

        public static void showAllLeaderboards() { }
    }
}
