/*
 * Entry point for chat lines from anywhere in the client: a line (speaker, text, channel, speaker
 * and target numbers, GM flag) goes into the session's chat log (GameSystem.inst.chatDatas),
 * which the chat windows show. AddSystemMessage adds a system line. The labels of the detail chat
 * window are kept for the name buttons in it.
 */
using UnityEngine;

public static class Chat
{
    static UILabel[] s_LabelButtons = new UILabel[0];

    public static UILabel[] labelButtons
    {
        get { return s_LabelButtons; }
    }

    public static void AddMessage(string name, string message, ChatType type)
    {
        AddMessage(name, message, type, 0, false, 0);
    }

    public static void AddMessage(string name, string message, ChatType type, int charaNo)
    {
        AddMessage(name, message, type, charaNo, false, 0);
    }

    /// <summary>A line as the server sends it: the GM flag as a number (non-zero: GM).</summary>
    public static void AddMessage(string name, string message, ChatType type, int charaNo, int isGm, int targetCharaNo)
    {
        AddMessage(name, message, type, charaNo, isGm != 0, targetCharaNo);
    }

    public static void AddMessage(string name, string message, ChatType type, int charaNo, bool isGm, int targetCharaNo)
    {
        if (GameSystem.inst == null || string.IsNullOrEmpty(message))
        {
            return;
        }
        GameSystem.inst.chatDatas.AddTextMessage(name, message, type, charaNo, isGm, targetCharaNo);
    }

    public static void AddSystemMessage(string message)
    {
        AddMessage(string.Empty, message, ChatType.SYSTEM, 0, false, 0);
    }

    public static void SetLabelButtonList(UILabel[] labels)
    {
        s_LabelButtons = labels ?? new UILabel[0];
    }
}
