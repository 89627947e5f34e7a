/*
 * The server-wide world bonus messages: each one the server announces is shown as a system line
 * in the chat and kept as the current bonus message.
 */
public static class WorldSpecialBonus
{
    public static string currentMessage { get; private set; }

    /// <summary>Takes the server's notice arguments (the message parts) and shows them.</summary>
    public static void AddMsg(string[] args)
    {
        if (args == null || args.Length == 0)
        {
            return;
        }
        currentMessage = string.Join(" ", args);
        Chat.AddSystemMessage(currentMessage);
    }
}
