// Stand-in for the game's Android device plug-in (Java class com.garnorex.avabel.UnityAndroidUtil,
// reached through AndroidJavaClass): answers as this machine would, for the calls the game reaches
// outside its Android-only blocks. The app's version name is the engine's Application.version; free
// memory comes from /proc/meminfo (0 where it cannot be read).
using System;
using System.IO;

namespace com.garnorex.avabel
{
    public static class UnityAndroidUtil
    {
        public static string getVersionName() { return UnityEngine.Application.version; }

        /// <summary>Free memory in bytes: MemFree + Buffers + Cached.</summary>
        public static long GetLinuxHeapAvailableSize()
        {
            return (MemInfoKb("MemFree") + MemInfoKb("Buffers") + MemInfoKb("Cached")) * 1024L;
        }

        static long MemInfoKb(string key)
        {
            try
            {
                foreach (string line in File.ReadAllLines("/proc/meminfo"))
                {
                    if (!line.StartsWith(key + ":")) continue;
                    string[] parts = line.Substring(key.Length + 1).Trim().Split(' ');
                    long kb;
                    return long.TryParse(parts[0], out kb) ? kb : 0;
                }
            }
            catch (IOException) { }
            catch (UnauthorizedAccessException) { }
            return 0;
        }
    }
}
