/*
 * The log of world-versus-world messages (forces joining, objects taken): each message is added
 * to Log and shown in the chat as a system line. Instance holds the log of the session.
 */
using System.Collections.Generic;

public class WvWLog
{
    /// <summary>Messages kept at most.</summary>
    const int LOG_MAX = 100;

    static WvWLog s_Instance;

    public static WvWLog Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = new WvWLog();
            }
            return s_Instance;
        }
    }

    public readonly List<string> Log = new List<string>();

    public static void AddMessage(string message)
    {
        if (string.IsNullOrEmpty(message))
        {
            return;
        }
        List<string> log = Instance.Log;
        log.Add(message);
        if (log.Count > LOG_MAX)
        {
            log.RemoveAt(0);
        }
        Chat.AddSystemMessage(message);
    }
}
