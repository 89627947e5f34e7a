// Stand-in for the engine's Android player bridge (com.unity3d.player.UnityPlayer): a Java plug-in
// answers the game by sending a text message to a named object, which SendMessage delivers.
using UnityEngine;

namespace com.unity3d.player
{
    public static class UnityPlayer
    {
        public static void UnitySendMessage(string objectName, string methodName, string message)
        {
            GameObject target = GameObject.Find(objectName);
            if (target != null) target.SendMessage(methodName, message, SendMessageOptions.DontRequireReceiver);
        }
    }
}
