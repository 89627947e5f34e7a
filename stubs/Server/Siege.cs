// Stand-in for the game's server: the siege of the forts (job 27). The forts are the client's SiegeFortsData; a
// fort's siege starts when a character standing in one of its fields asks for the forts (the client's tower
// attack does so as it enters) and none runs, and lasts SiegeSeconds; when it ends, the characters in the fort's
// fields are told (notify_siege_finish: fort, holding alliance, holding guild) and the fort stays with its
// holder (no alliance holds a fort at first). A guild belongs to no alliance: its alliance info names the guild
// and alliance 0.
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

    void On(Session session, SiegeGetAllianceInfoRequest request, List<ResponsePacket> answers)
    {
        var response = new SiegeGetAllianceInfoResponse();
        Guild guild;
        if (session.character != null && guilds.TryGetValue(session.character.guildNo, out guild))
        {
            response.info = new AllianceData { guild_no = guild.no, guild_name = guild.name };
        }
        answers.Add(response);
    }
}
