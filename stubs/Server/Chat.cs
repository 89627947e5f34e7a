// Stand-in for the game's server: chat. A line a character says (ChatRequestPacket) comes back to the sayer and
// reaches those its type names: a whisper only its addressee, a party or guild line the party's or guild's
// members, a shout everyone, any other line the characters in the sayer's field and channel.
using System.Collections.Generic;

partial class GameState
{
    void On(Session session, ChatRequestPacket request, List<ResponsePacket> answers)
    {
        var me = session.character;
        if (me == null || DebugChat(session, request, answers)) return;
        var line = new ChatResponsePacket
        {
            inCharacterNo = me.no, inName = me.name, inChatType = request.type, inMessage = request.text,
            inTargetCharacterNo = request.targetCharacterNo, stampNo = request.stampNo,
        };
        answers.Add(line);
        foreach (var other in sessions)
            if (other != session && other.character != null && Hears(other, session, (ChatType)request.type, request.targetCharacterNo))
                other.Push(line);
    }

    bool Hears(Session listener, Session sayer, ChatType type, int targetCharacterNo)
    {
        var c = listener.character;
        switch (type)
        {
            case ChatType.WHIS: return c.no == targetCharacterNo;
            case ChatType.PARTY: return sayer.character.partyId != 0 && c.partyId == sayer.character.partyId;
            case ChatType.GUILD: return sayer.character.guildNo != 0 && c.guildNo == sayer.character.guildNo;
            case ChatType.SHOUT: return true;
            default: return Neighbours(sayer).Contains(listener);
        }
    }
}
