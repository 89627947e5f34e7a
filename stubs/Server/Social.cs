// Stand-in for the game's server: friends, mail, party and trade (jobs 7, 8, 9, 30). The characters seen
// nearby (the friend search), a character's profile, and the requests of these jobs, each answered from the
// run's state (GameState.cs keeps the characters, their friends, mails and parties).
using System;
using System.Collections.Generic;

partial class GameState
{
    /// <summary>The characters in sight: the others standing in the asker's field and channel.</summary>
    void On(Session session, NearCharacterInfoRequest request, List<ResponsePacket> answers)
    {
        var response = new NearCharacterInfoResponse();
        var near = new List<NearCharacterInfoResponse.NearCharacterInfo>();
        foreach (var other in Neighbours(session))
        {
            // a character seen once, and not the asker's own (the client may hold an older connection of it)
            var c = other.character;
            if (c == session.character || near.Exists(n => n.player_no == c.no)) continue;
            near.Add(new NearCharacterInfoResponse.NearCharacterInfo { player_no = c.no, name = c.name, level = c.level, job_no = c.jobNo, seat_no = other.seatNo });
        }
        response.infoS = near.ToArray();
        answers.Add(response);
    }

    /// <summary>A character's profile: name, level, job and guild.</summary>
    void On(Session session, GetCharacterProfileRequest request, List<ResponsePacket> answers)
    {
        var c = FindCharacter(request.character_no);
        var info = new GetCharacterProfileRespons.CharacterProfileInfo { character_no = request.character_no, character_name = string.Empty, guild_name = string.Empty, message = string.Empty };
        if (c != null)
        {
            info.character_name = c.name;
            info.level = c.level;
            info.job_no = c.jobNo;
            info.guild_no = c.guildNo;
            Guild guild;
            if (guilds.TryGetValue(c.guildNo, out guild)) info.guild_name = guild.name;
        }
        var response = new GetCharacterProfileRespons();
        response.info = info;
        answers.Add(response);
    }
}
