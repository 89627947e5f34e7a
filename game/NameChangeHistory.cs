/*
 * Shows the names a character had before (read with the game command "GetNameChangeHistory":
 * one name an answer field, oldest first) in a message window; onClose runs when it is closed.
 */
using System;
using System.Collections;

public static class NameChangeHistory
{
    public static void StartTask(Action onClose, int playerNo)
    {
        CommonUtilBase.StartCoroutine(Task(onClose, playerNo));
    }

    static IEnumerator Task(Action onClose, int playerNo)
    {
        string[] names = new string[0];
        yield return GameCommandApi.CallCommand(result => names = result ?? new string[0], "GetNameChangeHistory", playerNo);
        yield return CommonApiBase.MessageBoxTask(null, string.Empty, string.Join("\n", names), true);
        if (onClose != null)
        {
            onClose();
        }
    }
}
