// Stand-in for the game's server: friends, mail, party and trade (jobs 7, 8, 9, 30). The characters seen
// nearby (the friend search) and the requests of these jobs (a character's profile is answered in Character.cs), each answered from the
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
}
