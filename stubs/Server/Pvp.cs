// Stand-in for the game's server: the fights of PvP rooms and official PvP battles (the rooms are
// Battle.cs's). In the map of a battle room that plays, each other member is seen on its side of the room (ChrInfo's
// team: the asker's own side GOOD, as the client's player is), a hit on a rival (HitAttackRequest on a player's seat)
// takes its HP as a hit on a monster does, and at none it falls: the hitter's kill and the fallen one's death are
// counted for the room's result (its members' and teams' counts and scores). An official team is read by its members
// (OPvPTeamMemberRequest, with its job) and, by its team number, as a guild (the result window names a team so). An
// official room's start is a match of its members (a few a day; OPvPGetAffTable and OGvGGetAffTable tell the matches
// left), and its end keeps the winning team's battle points.
using System;
using System.Collections.Generic;
using System.Linq;

partial class GameState
{
    /// <summary>Official team numbers start above the guilds' numbers, as a team number is read as a guild's.</summary>
    const int OfficialTeamNoBase = 1000000;

    /// <summary>Kills and deaths in battle rooms: by room number, then by character number.</summary>
    readonly Dictionary<long, Dictionary<int, int>> roomKills = new Dictionary<long, Dictionary<int, int>>();
    readonly Dictionary<long, Dictionary<int, int>> roomDeaths = new Dictionary<long, Dictionary<int, int>>();

    static int CountOf(Dictionary<long, Dictionary<int, int>> counts, BattleRoom room, int characterNo)
    {
        Dictionary<int, int> byCharacter;
        int count;
        return counts.TryGetValue(room.uid, out byCharacter) && byCharacter.TryGetValue(characterNo, out count) ? count : 0;
    }

    static void Count(Dictionary<long, Dictionary<int, int>> counts, BattleRoom room, int characterNo)
    {
        Dictionary<int, int> byCharacter;
        if (!counts.TryGetValue(room.uid, out byCharacter)) counts[room.uid] = byCharacter = new Dictionary<int, int>();
        byCharacter[characterNo] = CountOf(counts, room, characterNo) + 1;
    }

    /// <summary>The battle room (PvP or official) whose map both stand in, or null.</summary>
    BattleRoom BattleBetween(Character asker, Character other)
    {
        var room = asker == null || other == null ? null : RoomOf(asker);
        if (room == null || (room.mode != PvpRoomMode.PVP && room.mode != PvpRoomMode.Official)) return null;
        return asker.fieldNo == MapNoOf(room) && other.fieldNo == MapNoOf(room) && room.memberNos.Contains(other.no) ? room : null;
    }

    /// <summary>The side the asker sees another character on: GOOD for its own side and outside a battle, else the
    /// other's team as the room's detail gives it to the asker.</summary>
    GameConstants.TeamType TeamSeenBy(Session asker, Character other)
    {
        var room = asker == null ? null : BattleBetween(asker.character, other);
        if (room == null || other.no == asker.character.no) return GameConstants.TeamType.GOOD;
        if (room.mode == PvpRoomMode.Official) return OfficialTeamsOf(room, asker.character).First(t => t.leader_character_no == other.no).team_type;
        int mine = room.memberNos.IndexOf(asker.character.no), theirs = room.memberNos.IndexOf(other.no);
        return mine % 2 == theirs % 2 ? GameConstants.TeamType.GOOD : theirs % 2 == 0 ? GameConstants.TeamType.Team01 : GameConstants.TeamType.Team02;
    }

    /// <summary>A hit on another player of the hitter's battle (HitAttackRequest's seat): a rival standing in a room that
    /// plays loses HP as a monster does, and both sides see it; at none it falls and the fall is counted. False when the
    /// seat is no such rival (a monster's, or outside a battle).</summary>
    bool HitRival(Session session, HitAttackRequestPacket request, List<ResponsePacket> answers)
    {
        var target = sessions.FirstOrDefault(s => s != session && s.inField && s.seatNo == request.seatId && s.character != null);
        var room = target == null ? null : BattleBetween(session.character, target.character);
        if (room == null) return false;
        Tick(room);
        var rival = target.character;
        if (!room.isStarted || room.finished || rival.hp <= 0 || TeamSeenBy(session, rival) == GameConstants.TeamType.GOOD) return true;
        int damage = HitDamageBase + HitDamagePerLevel * session.character.level;
        rival.hp = Math.Max(0, rival.hp - damage);
        if (rival.hp == 0)
        {
            Count(roomKills, room, session.character.no);
            Count(roomDeaths, room, rival.no);
        }
        TellHit(session, damage, rival, target.seatNo, session.seatNo, answers);
        return true;
    }

    /// <summary>A room's counts in its detail: each member's kills, each team's kills, deaths and score (its kills), and
    /// the winning team (the most kills; none on a draw).</summary>
    void CountsOf(BattleRoom room, ref PvpRoomDetailInfo detail)
    {
        for (int i = 0; i < detail.playerInfoS.Length; i++)
        {
            detail.playerInfoS[i].all_kill_count = CountOf(roomKills, room, detail.playerInfoS[i].character_no).ToString();
        }
        foreach (var team in detail.teamInfoS)
        {
            var members = room.mode == PvpRoomMode.Official ? new[] { team.leader_character_no } : detail.playerInfoS.Where(p => p.team_type == team.team_type).Select(p => p.character_no).ToArray();
            team.score = members.Sum(no => CountOf(roomKills, room, no));
            team.all_kill_count = team.score.ToString();
            team.all_dead_count = members.Sum(no => CountOf(roomDeaths, room, no));
        }
        var winner = WinnerOf(detail.teamInfoS);
        detail.winTeamIndex = winner != null ? Array.IndexOf(detail.teamInfoS, winner) : 0;
    }

    /// <summary>The one team with the most kills, more than none; null on a draw.</summary>
    static PvpRoomTeamInfo WinnerOf(PvpRoomTeamInfo[] teams)
    {
        int best = teams.Length == 0 ? 0 : teams.Max(t => t.score);
        var winners = teams.Where(t => t.score == best).ToArray();
        return best > 0 && winners.Length == 1 ? winners[0] : null;
    }

    /// <summary>The members of the asker's room, each on its side as the asker sees it, with its kills (its score).</summary>
    void On(Session session, PvpRoomPlayerDetailRequest request, List<ResponsePacket> answers)
    {
        var room = RoomOf(session.character);
        var response = new PvpRoomPlayerDetailResponsePacket { infoS = new PvpRoomPalyerInfo[0] };
        if (room != null)
        {
            response.infoS = room.memberNos.Select(no => FindCharacter(no)).Where(c => c != null).Select(c => new PvpRoomPalyerInfo
            {
                character_no = c.no,
                name = c.name,
                base_lv = c.level,
                team_type = TeamSeenBy(session, c),
                score = CountOf(roomKills, room, c.no),
                all_kill_count = CountOf(roomKills, room, c.no).ToString(),
                rankingScore = "0",
            }).ToArray();
        }
        answers.Add(response);
    }

    /// <summary>A team's members (no team number: the asker's own team): its leader, the one member here.</summary>
    void On(Session session, OPvPTeamMemberRequest request, List<ResponsePacket> answers)
    {
        Dictionary<int, OfficialPvpTeamdata> teams;
        var response = new OPvPTeamMemberInfoResponse { infoS = new OfficialPvPteamMemberData[0] };
        if (officialTeams.TryGetValue(request.tounNo, out teams))
        {
            response.infoS = teams.Values.Where(t => request.teamNo > 0 ? t.team_no == request.teamNo : t.leader_no == session.character.no)
                .Select(t => FindCharacter(t.leader_no)).Where(c => c != null)
                .Select(c => new OfficialPvPteamMemberData { charName = c.name, char_no = c.no, level = c.level, featureNo = c.jobNo }).ToArray();
        }
        answers.Add(response);
    }

    /// <summary>Official matches a character may play a day (the data holds no number; the stand-in's own).</summary>
    public const int OfficialMatchesADay = 5;

    /// <summary>The days of the official matches each character has played, by character number.</summary>
    readonly Dictionary<int, List<DateTime>> officialMatches = new Dictionary<int, List<DateTime>>();

    /// <summary>An official room starts: a match of the day for each member.</summary>
    void CountOfficialMatch(BattleRoom room)
    {
        foreach (int no in room.memberNos)
        {
            List<DateTime> days;
            if (!officialMatches.TryGetValue(no, out days)) officialMatches[no] = days = new List<DateTime>();
            days.Add(DateTime.Today);
        }
    }

    int OfficialMatchesLeft(Character c)
    {
        List<DateTime> days;
        return OfficialMatchesADay - (c != null && officialMatches.TryGetValue(c.no, out days) ? days.Count(d => d == DateTime.Today) : 0);
    }

    /// <summary>The matches left today, of a personal tournament and of a guild one.</summary>
    void On(Session session, OPvPGetAffTableRequest request, List<ResponsePacket> answers)
    {
        answers.Add(new OPvPGetAffTableResponse { info = new OPvPGetAffTableData { possTimes = OfficialMatchesLeft(session.character) } });
    }

    void On(Session session, OGvGGetAffTableRequest request, List<ResponsePacket> answers)
    {
        answers.Add(new OGvGGetAffTableResponse { info = new OGvGGetAffTableData { possTimes = OfficialMatchesLeft(session.character) } });
    }

    /// <summary>An official battle ends: its winning team keeps the battle points it scored (its team's score).</summary>
    void KeepWinnersPoints(BattleRoom room)
    {
        Dictionary<int, OfficialPvpTeamdata> teams;
        OfficialPvpTeamdata team;
        var winner = WinnerOf(DetailOf(room).teamInfoS);
        if (winner == null || !officialTeams.TryGetValue(room.missionNo, out teams) || !teams.TryGetValue(winner.leader_character_no, out team)) return;
        team.score += winner.score;
        teams[winner.leader_character_no] = team;
    }

    /// <summary>An official team read as a guild (by its team number): its name, leader and members; false when no
    /// team has the number.</summary>
    bool OfficialTeamAsGuild(int teamNo, object info, List<GuildMemberInfo> members)
    {
        var team = officialTeams.Values.SelectMany(t => t.Values).Where(t => t.team_no == teamNo).ToArray();
        if (team.Length == 0) return false;
        var leader = FindCharacter(team[0].leader_no);
        Set(info, "name", team[0].team_name);
        Set(info, "leader_no", team[0].leader_no);
        if (leader != null) members.Add(new GuildMemberInfo { charactor_no = leader.no, name = leader.name, lv = leader.level, job_no = leader.jobNo });
        return true;
    }
}
