// Stand-in for the game's server: chat. A line a character says (ChatRequestPacket) comes back to the sayer and
// reaches those its type names: a whisper only its addressee, a party or guild line the party's or guild's
// members, a shout everyone, any other line the characters in the sayer's field and channel. A debug command
// ("/item ...", Records.cs) is applied instead of said. An emotion a character shows is seen by it and by the
// characters in its field; the emotion menu lists those whose quests the character has cleared.
using System.Collections.Generic;
using System.Linq;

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

    /// <summary>An emotion the character shows (0: it ends it): back to it and to the characters in its field.</summary>
    void On(Session session, EmotionRequest request, List<ResponsePacket> answers)
    {
        var emotion = new EmotionResponsePacket
        {
            emotion_no = request.emotion_no, emotion_no_two = -1, random_value = request.emotion_effect_random_value, seatNo = session.seatNo,
        };
        answers.Add(emotion);
        foreach (var other in Neighbours(session)) other.Push(emotion);
    }

    void On(Session session, QuestClearListRequest request, List<ResponsePacket> answers)
    {
        var cleared = session.character == null ? new int[0] : GrowthOf(session.character).clearedQuests.ToArray();
        answers.Add(new QuestClearListResponse { result = ServerApiResult.OK, infoS = cleared.Select(q => new QuestClearInfo { quest_id = q }).ToArray() });
    }
}
