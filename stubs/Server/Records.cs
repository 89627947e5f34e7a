// Stand-in for the game's server: the debug commands that the client's debug panels send as chat ("/item 100001 3").
// A command applies to the speaker's character when its result shows on a screen: /item puts items in the bag
// (one when no count is given), /setPvPScore and /setGvGScore keep a score that /getPvPScore and /getGvGScore tell
// back as a system message. Other commands are told as unknown; a text that is no command is left to the chat.
using System;
using System.Collections.Generic;
using System.Globalization;

partial class GameState
{
    /// <summary>The scores a character's debug commands set, by character number.</summary>
    readonly Dictionary<int, int> pvpScores = new Dictionary<int, int>();
    readonly Dictionary<int, int> gvgScores = new Dictionary<int, int>();

    void On(Session session, ChatRequestPacket request, List<ResponsePacket> answers)
    {
        if (session.character != null && request.text != null && request.text.StartsWith("/"))
        {
            DebugCommand(session.character, request.text.Substring(1).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries), answers);
        }
    }

    /// <summary>Applies a debug command (its name and arguments) to c and tells the result as a system message.</summary>
    void DebugCommand(Character c, string[] words, List<ResponsePacket> answers)
    {
        string name = words.Length > 0 ? words[0] : string.Empty;
        int value = 0;
        bool number = words.Length > 1 && int.TryParse(words[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
        string told;
        switch (name)
        {
            case "item":
                int count = 1;
                if (!number || Table<ItemData>().find(value) == null || (words.Length > 2 && !int.TryParse(words[2], out count)) || count <= 0)
                {
                    told = "/item: no such item or count";
                    break;
                }
                AddItem(c, value, count);
                told = "item " + value + " x" + count + " is in the bag";
                break;
            case "setPvPScore":
            case "setGvGScore":
                if (!number)
                {
                    told = "/" + name + ": give a number";
                    break;
                }
                (name == "setPvPScore" ? pvpScores : gvgScores)[c.no] = value;
                told = name.Substring(3) + " " + value;
                break;
            case "getPvPScore":
            case "getGvGScore":
                int score;
                (name == "getPvPScore" ? pvpScores : gvgScores).TryGetValue(c.no, out score);
                told = name.Substring(3) + " " + score;
                break;
            default:
                told = "/" + name + ": unknown command";
                break;
        }
        answers.Add(new SysMsgResponsePacket { inMessage = told });
    }
}
