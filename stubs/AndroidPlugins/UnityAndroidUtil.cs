// Stand-in for the game's Android device plug-in (Java class com.garnorex.avabel.UnityAndroidUtil,
// reached through AndroidJavaClass): answers as this machine would, for the calls the game reaches
// outside its Android-only blocks. The app's version name is the engine's Application.version.

namespace com.garnorex.avabel
{
    public static class UnityAndroidUtil
    {
        public static string getVersionName() { return UnityEngine.Application.version; }
    }
}
