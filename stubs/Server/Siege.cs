// Stand-in for the game's server: the siege of the forts. The forts are the client's SiegeFortsData; a
// fort's siege starts when a character standing in one of its fields asks for the forts (the client's tower
// attack does so as it enters) and none runs, and lasts SiegeSeconds; when it ends, the characters in the fort's
// fields are told (notify_siege_finish: fort, holding alliance, holding guild) and the fort stays with its
// holder (no alliance holds a fort at first). A guild's leader makes an alliance (the guild its first member);
// another guild's leader applies to it, and the maker's leader accepts (the guild joins) or refuses; a leader takes
// a guild out again. A guild in no alliance has alliance 0 in its alliance info.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

partial class GameState
{
    public class Fort
    {
        public int no;
        public int ownerAllianceNo;
        public string ownerGuildName = string.Empty;
        /// <summary>When the running siege ends (none runs once it has passed).</summary>
        public DateTime siegeEnd;
        public Timer timer;
    }

    /// <summary>How long a fort's siege lasts.</summary>
    public int SiegeSeconds = 300;

    readonly Dictionary<int, Fort> forts = new Dictionary<int, Fort>();

    void On(Session session, FortInfoListRequest request, List<ResponsePacket> answers)
    {
        var response = new FortInfoListResponse();
        var infos = new List<SiegeFortSimpleInfo>();
        foreach (var element in Table<SiegeFortsData>().elements)
        {
            Fort fort;
            if (!forts.TryGetValue(element.fort_no, out fort)) forts.Add(element.fort_no, fort = new Fort { no = element.fort_no });
            var c = session.character;
            if (c != null && element.fort_field_no.Contains(c.fieldNo) && fort.siegeEnd <= DateTime.Now) StartSiege(fort, element);
            var rest = fort.siegeEnd - DateTime.Now;
            infos.Add(new SiegeFortSimpleInfo
            {
                fort_no = fort.no,
                owner_allience_no = fort.ownerAllianceNo,
                owner_guild_name = fort.ownerGuildName,
                battle_rest_time = rest > TimeSpan.Zero ? rest : TimeSpan.Zero,
            });
        }
        response.infoS = infos.ToArray();
        answers.Add(response);
    }

    void StartSiege(Fort fort, SiegeFortsElement element)
    {
        fort.siegeEnd = DateTime.Now.AddSeconds(SiegeSeconds);
        if (fort.timer != null) fort.timer.Dispose();
        fort.timer = new Timer(_ =>
        {
            lock (gate)
            {
                foreach (var session in sessions.ToList())
                {
                    if (session.character != null && element.fort_field_no.Contains(session.character.fieldNo))
                    {
                        Notify(session.character.no, "notify_siege_finish", fort.no + " " + fort.ownerAllianceNo + " " + fort.ownerGuildName);
                    }
                }
            }
        }, null, SiegeSeconds * 1000, Timeout.Infinite);
    }

    public class Alliance
    {
        public int no;
        /// <summary>The guilds of the alliance, its maker first.</summary>
        public List<int> guildNos = new List<int>();
        public List<int> applicantNos = new List<int>();
    }

    readonly Dictionary<int, Alliance> alliances = new Dictionary<int, Alliance>();

    Alliance AllianceOf(int guildNo)
    {
        return alliances.Values.FirstOrDefault(a => a.guildNos.Contains(guildNo));
    }

    /// <summary>The guild that character leads, or null.</summary>
    Guild LedGuild(Character c)
    {
        var guild = GuildOf(c);
        return guild != null && guild.leaderNo == c.no ? guild : null;
    }

    AllianceData DataOf(Guild guild, Alliance alliance)
    {
        return new AllianceData
        {
            guild_no = guild.no,
            guild_name = guild.name,
            alli_no = alliance == null ? 0 : alliance.no,
            alliance_cnt = alliance == null ? 0 : alliance.guildNos.Count,
        };
    }

    void On(Session session, SiegeGetAllianceInfoRequest request, List<ResponsePacket> answers)
    {
        var response = new SiegeGetAllianceInfoResponse();
        var guild = GuildOf(session.character);
        if (guild != null)
        {
            response.info = DataOf(guild, AllianceOf(guild.no));
        }
        answers.Add(response);
    }

    void On(Session session, SiegeMakeAllianceRequest request, List<ResponsePacket> answers)
    {
        var guild = LedGuild(session.character);
        var response = new SiegeMakeAllianceResponse { result = ServerApiResult.FAILED };
        if (guild != null && AllianceOf(guild.no) == null)
        {
            int no = alliances.Count == 0 ? 1 : alliances.Keys.Max() + 1;
            alliances.Add(no, new Alliance { no = no, guildNos = { guild.no } });
            response.result = ServerApiResult.SUCCESS;
        }
        answers.Add(response);
    }

    void On(Session session, SiegeSendAppRequest request, List<ResponsePacket> answers)
    {
        var guild = LedGuild(session.character);
        Alliance alliance;
        var response = new SiegeSendAppResponse { result = ServerApiResult.FAILED };
        if (!alliances.TryGetValue(request.alliance_no, out alliance)) response.result = ServerApiResult.NOT_FOUND;
        else if (guild != null && AllianceOf(guild.no) == null && !alliance.applicantNos.Contains(guild.no))
        {
            alliance.applicantNos.Add(guild.no);
            response.result = ServerApiResult.SUCCESS;
        }
        answers.Add(response);
    }

    /// <summary>The guilds that apply to the alliance that the asker's guild made.</summary>
    void On(Session session, SiegeGetAppListRequest request, List<ResponsePacket> answers)
    {
        var guild = LedGuild(session.character);
        var alliance = guild == null ? null : AllianceOf(guild.no);
        var response = new SiegeGetAppListResponse { infoS = new AllianceData[0] };
        if (alliance != null && alliance.guildNos[0] == guild.no)
        {
            response.infoS = alliance.applicantNos.Where(guilds.ContainsKey).Select(no => DataOf(guilds[no], null)).ToArray();
        }
        answers.Add(response);
    }

    /// <summary>The maker's answer to a guild's application: 1 lets it join, another answer refuses it.</summary>
    void On(Session session, SiegeAnsAppResRequest request, List<ResponsePacket> answers)
    {
        var guild = LedGuild(session.character);
        var alliance = guild == null ? null : AllianceOf(guild.no);
        var response = new SiegeAnsAppResResponse { result = ServerApiResult.FAILED };
        if (alliance != null && alliance.guildNos[0] == guild.no)
        {
            response.result = ServerApiResult.NOT_FOUND;
            if (alliance.applicantNos.Remove(request.to_guild_no) && guilds.ContainsKey(request.to_guild_no))
            {
                if (request.ans == 1 && AllianceOf(request.to_guild_no) == null) alliance.guildNos.Add(request.to_guild_no);
                response.result = ServerApiResult.SUCCESS;
            }
        }
        answers.Add(response);
    }

    void On(Session session, SiegeGetAllianceGuildRequest request, List<ResponsePacket> answers)
    {
        Alliance alliance;
        var response = new SiegeGetAllianceGuildResponse { infoS = new AllianceData[0] };
        if (alliances.TryGetValue(request.alli_no, out alliance))
        {
            response.infoS = alliance.guildNos.Where(guilds.ContainsKey).Select(no => DataOf(guilds[no], alliance)).ToArray();
        }
        answers.Add(response);
    }

    /// <summary>A guild's leader, or the alliance maker's, takes the guild out of the alliance; the alliance ends
    /// with its maker.</summary>
    void On(Session session, SiegeAllianceReleaseRequest request, List<ResponsePacket> answers)
    {
        var guild = LedGuild(session.character);
        Alliance alliance;
        var response = new SiegeAllianceReleaseResponse { result = ServerApiResult.FAILED };
        if (!alliances.TryGetValue(request.alli_no, out alliance) || !alliance.guildNos.Contains(request.guild_no))
        {
            response.result = ServerApiResult.NOT_FOUND;
        }
        else if (guild != null && (guild.no == request.guild_no || guild.no == alliance.guildNos[0]))
        {
            if (request.guild_no == alliance.guildNos[0]) alliances.Remove(alliance.no);
            else alliance.guildNos.Remove(request.guild_no);
            response.result = ServerApiResult.SUCCESS;
        }
        answers.Add(response);
    }
}
