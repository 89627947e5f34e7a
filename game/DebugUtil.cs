using UnityEngine;

/// <summary>The game's log output.</summary>
public static class DebugUtil
{
    public static void LogError(string message)
    {
        Debug.LogError(message);
    }
}
