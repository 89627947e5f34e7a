/*
 * Sends what the player wrote: to the current chat channel, or as a whisper to a character.
 */
public interface IChatMessageSender
{
    void ChatMessageSend(string message);

    void ChatMessageSend(int targetCharacterNo, string message);
}
