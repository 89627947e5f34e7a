// Stand-in for the game's server: guilds. A guild is founded by name (paying the cost the client
// names) and read, changed, left and broken up; its leader (or a member with the scout permission)
// recruits, a character without a guild applies to a recruiting guild and is accepted or refused;
// members are told who joins and leaves (the client's guild notices). The guild keeps a notice,
// a bulletin board, guild points (GP) got by handing in items (each worth the paymentValue of the
// client's item table), a garage shared by its members, and levels bought with GP (the client's
// table GuildRankUpData). Guild guardians (the client's GuildGuardianData) are employed by the leader or a
// sub-leader once the members have handed in the items each asks for; the first one employed is the guild's
// appointed guardian until another is; a guardian rises a level for guild points (GuardianLevelsData: the
// exp of each level, also the status points it may share out), shares out its points, and is released.
// Items handed in for the guardians' facilities (GuildGuardianFacilityData) raise them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

partial class GameState
{
    public class Guild
    {
        public int no;
        public string name;
        public int leaderNo;
        public string message = string.Empty;
        public int lv = 1;
        public List<int> memberNos = new List<int>();
        public int created = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        public HashSet<int> subLeaderNos = new HashSet<int>();
        public HashSet<int> scoutNos = new HashSet<int>();
        /// <summary>Recruiting while recruitLvMax is above 0.</summary>
        public byte recruitAmount;
        public short recruitLvMin, recruitLvMax;
        public string recruitMessage = string.Empty;
        public int recruitPolicy;
        public List<int> applicantNos = new List<int>();
        public List<GuildMessageElement> board = new List<GuildMessageElement>();
        public long points;
        public List<InventoryListResponsePacket.Bag> garage = new List<InventoryListResponsePacket.Bag>();
        /// <summary>Items handed in toward the guardians of the guardian table, its guardians and its facilities.</summary>
        public List<GuardianDeliveData> deliveries = new List<GuardianDeliveData>();
        public List<GuardianData> guardians = new List<GuardianData>();
        public List<FacilityData> facilities = new List<FacilityData>();
    }

    /// <summary>A character's application to a guild: open (enable) until the guild answers, then the
    /// answer (lastResult) until the character reads and clears it.</summary>
    public class GuildApplication
    {
        public int guildNo;
        public bool enable;
        public bool? lastResult;
    }

    public const int GuildGarageCapacity = 100;
    public const int GuildBoardPage = 50;

    int nextGuildNo = 1;
    readonly Dictionary<int, Guild> guilds = new Dictionary<int, Guild>();
    readonly Dictionary<int, GuildApplication> guildApplications = new Dictionary<int, GuildApplication>();

    Guild GuildOf(Character c)
    {
        Guild guild;
        return c != null && guilds.TryGetValue(c.guildNo, out guild) ? guild : null;
    }

    /// <summary>The leader, or a member with the permission to recruit.</summary>
    static bool CanScout(Guild guild, Character c)
    {
        return guild.leaderNo == c.no || guild.scoutNos.Contains(c.no);
    }

    void NotifyGuild(Guild guild, string command, string args)
    {
        foreach (var no in guild.memberNos) Notify(no, command, args);
    }

    /// <summary>Founds a guild led by c, paying cost_money.</summary>
    void On(Session session, GuildCreateRequest request, List<ResponsePacket> answers)
    {
        var c = session.character;
        var response = new GuildCreateRespons();
        bool nameTaken = guilds.Values.Any(g => g.name == request.name);
        if (c == null || c.guildNo != 0) response.result = ServerApiResult.ALREADY_JOINED;
        else if (string.IsNullOrEmpty(request.name) || nameTaken) response.result = ServerApiResult.GUILD_ALREADY_EXIST;
        else if (c.money < request.cost_money) response.result = ServerApiResult.GUILD_NOT_ENOUGH_COIN;
        else
        {
            c.money -= request.cost_money;
            var guild = new Guild { no = nextGuildNo++, name = request.name, leaderNo = c.no };
            guild.memberNos.Add(c.no);
            guild.scoutNos.Add(c.no);
            guilds.Add(guild.no, guild);
            c.guildNo = guild.no;
            guildApplications.Remove(c.no);
            response.result = ServerApiResult.SUCCESS;
        }
        answers.Add(response);
    }

    /// <summary>The guild guild_no (0: the asker's own), with its members when asked; no such guild
    /// gives an info that is not enabled.</summary>
    void On(Session session, GuildInfoGetRequest request, List<ResponsePacket> answers)
    {
        var response = new GuildInfoGetRespons();
        int no = request.guild_no != 0 ? request.guild_no : (session.character != null ? session.character.guildNo : 0);
        Guild guild;
        object info = new GuildInfo();
        Set(info, "name", string.Empty);
        Set(info, "message", string.Empty);
        var members = new List<GuildMemberInfo>();
        if (guilds.TryGetValue(no, out guild))
        {
            Set(info, "guild_no", guild.no);
            Set(info, "name", guild.name);
            Set(info, "leader_no", guild.leaderNo);
            Set(info, "message", guild.message);
            Set(info, "lv", guild.lv);
            Set(info, "enable", true);
            Set(info, "create_date", guild.created);
            Set(info, "deliveryPoint", guild.points);
            if (request.include_member)
            {
                foreach (var memberNo in guild.memberNos)
                {
                    var c = FindCharacter(memberNo);
                    if (c == null) continue;
                    var online = SessionOf(c.no);
                    members.Add(new GuildMemberInfo
                    {
                        charactor_no = c.no,
                        name = c.name,
                        lv = c.level,
                        job_no = c.jobNo,
                        login_active = online != null,
                        login_channel = c.channelNo.ToString(CultureInfo.InvariantCulture),
                        login_date = DateTime.Now,
                        permission_scout = guild.scoutNos.Contains(c.no),
                        sub_leader_flg = guild.subLeaderNos.Contains(c.no) ? 1 : 0,
                    });
                }
            }
        }
        else OfficialTeamAsGuild(no, info, members);
        response.info = (GuildInfo)info;
        response.member_infoS = members.ToArray();
        answers.Add(response);
    }

    /// <summary>The leader (or a sub-leader, for the notice) changes the notice or hands the lead to a member.</summary>
    void On(Session session, GuildInfoSetRequest request, List<ResponsePacket> answers)
    {
        var c = session.character;
        var response = new GuildInfoSetRespons();
        var guild = GuildOf(c);
        bool leader = guild != null && guild.leaderNo == c.no;
        if (guild == null || !(leader || (request.leader_no == null && guild.subLeaderNos.Contains(c.no)))
            || (request.leader_no.HasValue && !guild.memberNos.Contains(request.leader_no.Value)))
        {
            response.result = ServerApiResult.FAILED;
            answers.Add(response);
            return;
        }
        if (request.leader_no.HasValue)
        {
            guild.leaderNo = request.leader_no.Value;
            guild.scoutNos.Add(guild.leaderNo);
            var master = FindCharacter(guild.leaderNo);
            NotifyGuild(guild, "notify_guild_info_master_change", master != null ? master.name : string.Empty);
        }
        if (request.message != null)
        {
            guild.message = request.message;
            NotifyGuild(guild, "notify_guild_info_change", string.Empty);
        }
        response.result = ServerApiResult.SUCCESS;
        answers.Add(response);
    }

    /// <summary>A member leaves, or the leader or a sub-leader removes one; the leader can't leave (break up instead).</summary>
    void On(Session session, GuildMemberRemoveRequest request, List<ResponsePacket> answers)
    {
        var c = session.character;
        var response = new GuildMemberRemoveRespons();
        var guild = GuildOf(c);
        var target = FindCharacter(request.charactor_no);
        bool allowed = guild != null && target != null && target.guildNo == guild.no && target.no != guild.leaderNo
            && (target.no == c.no || c.no == guild.leaderNo || (guild.subLeaderNos.Contains(c.no) && !guild.subLeaderNos.Contains(target.no)));
        if (!allowed)
        {
            response.result = ServerApiResult.FAILED;
            answers.Add(response);
            return;
        }
        RemoveMember(guild, target);
        response.result = ServerApiResult.SUCCESS;
        answers.Add(response);
    }

    void RemoveMember(Guild guild, Character target)
    {
        NotifyGuild(guild, "notify_guild_remove", target.name);
        guild.memberNos.Remove(target.no);
        guild.subLeaderNos.Remove(target.no);
        guild.scoutNos.Remove(target.no);
        target.guildNo = 0;
    }

    /// <summary>The leader breaks the guild up.</summary>
    void On(Session session, GuildDeleteRequest request, List<ResponsePacket> answers)
    {
        var c = session.character;
        var response = new GuildDeleteRespons();
        var guild = GuildOf(c);
        if (guild == null || guild.leaderNo != c.no)
        {
            response.result = ServerApiResult.FAILED;
            answers.Add(response);
            return;
        }
        foreach (var memberNo in guild.memberNos)
        {
            var member = FindCharacter(memberNo);
            if (member != null) member.guildNo = 0;
        }
        foreach (var application in guildApplications.Values)
        {
            if (application.guildNo == guild.no) application.enable = false;
        }
        guilds.Remove(guild.no);
        response.result = ServerApiResult.SUCCESS;
        answers.Add(response);
    }

    /// <summary>The leader makes a member sub-leader (flg 1) or takes it back (0).</summary>
    void On(Session session, GuildSetSubLeaderRequest request, List<ResponsePacket> answers)
    {
        var c = session.character;
        var guild = GuildOf(c);
        var target = FindCharacter(request.subLeaderNo);
        var response = new GuildSetSubLeaderResponse { result = ServerApiResult.FAILED };
        if (guild != null && guild.leaderNo == c.no && target != null && target.guildNo == guild.no && target.no != c.no)
        {
            if (request.flg != 0) guild.subLeaderNos.Add(target.no);
            else guild.subLeaderNos.Remove(target.no);
            NotifyGuild(guild, request.flg != 0 ? "notify_guild_sub_master_enable" : "notify_guild_sub_master_disable", target.name);
            response.result = ServerApiResult.SUCCESS;
        }
        answers.Add(response);
    }

    void On(Session session, GuildPermissionGetRequest request, List<ResponsePacket> answers)
    {
        var response = new GuildPermissionGetRespons();
        var target = FindCharacter(request.charactor_no);
        var guild = GuildOf(target);
        if (guild != null)
        {
            response.guild_no = guild.no;
            response.permission_scout = guild.scoutNos.Contains(target.no);
        }
        answers.Add(response);
    }

    /// <summary>The leader or a sub-leader gives or takes a member's permission to recruit; the member is told.</summary>
    void On(Session session, GuildPermissionSetRequest request, List<ResponsePacket> answers)
    {
        var c = session.character;
        var guild = GuildOf(c);
        var target = FindCharacter(request.charactor_no);
        var response = new GuildPermissionSetRespons { result = ServerApiResult.FAILED };
        if (guild != null && (guild.leaderNo == c.no || guild.subLeaderNos.Contains(c.no)) && target != null && target.guildNo == guild.no)
        {
            if (guild.scoutNos.Contains(target.no) != request.scout_permission) Notify(target.no, "notify_character_changed_guild_permission", string.Empty);
            if (request.scout_permission) guild.scoutNos.Add(target.no); else guild.scoutNos.Remove(target.no);
            response.result = ServerApiResult.SUCCESS;
        }
        answers.Add(response);
    }

    /// <summary>Recruiting starts (lv_max above 0) or stops; the members are told.</summary>
    void On(Session session, GuildRecruitSetRequest request, List<ResponsePacket> answers)
    {
        var c = session.character;
        var guild = GuildOf(c);
        var response = new GuildRecruitSetRespons { result = ServerApiResult.FAILED };
        if (guild != null && CanScout(guild, c))
        {
            bool was = guild.recruitLvMax > 0;
            guild.recruitAmount = request.amount;
            guild.recruitLvMin = request.lv_min;
            guild.recruitLvMax = request.lv_max;
            guild.recruitMessage = request.message ?? string.Empty;
            guild.recruitPolicy = request.policy ?? 0;
            bool now = guild.recruitLvMax > 0;
            if (was != now) NotifyGuild(guild, now ? "notify_guild_recruit_start" : "notify_guild_recruit_stop", c.name);
            response.result = ServerApiResult.SUCCESS;
        }
        answers.Add(response);
    }

    void On(Session session, GuildRecruitGetRequest request, List<ResponsePacket> answers)
    {
        Guild guild = request.guild_no.HasValue ? (guilds.TryGetValue(request.guild_no.Value, out guild) ? guild : null) : GuildOf(session.character);
        var response = new GuildRecruitGetRespons { message = string.Empty };
        if (guild != null)
        {
            response.amount = guild.recruitAmount;
            response.lv_min = guild.recruitLvMin;
            response.lv_max = guild.recruitLvMax;
            response.message = guild.recruitMessage;
            response.policy = guild.recruitPolicy;
        }
        answers.Add(response);
    }

    static GuildRecruitListRespons.GuildRecruitInfo RecruitInfo(Guild g)
    {
        return new GuildRecruitListRespons.GuildRecruitInfo
        {
            guild_no = g.no,
            guild_master_no = g.leaderNo,
            name = g.name,
            min_lv = g.recruitLvMin,
            max_lv = g.recruitLvMax,
            message = g.recruitMessage,
            policy = g.recruitPolicy,
        };
    }

    /// <summary>The recruiting guilds, in founding order (with the level check: those whose level range
    /// holds the asker), a page of them from start.</summary>
    List<GuildRecruitListRespons.GuildRecruitInfo> Recruiting(Character asker, bool levelCheck)
    {
        return guilds.Values.Where(g => g.recruitLvMax > 0 && (!levelCheck || asker == null || (asker.level >= g.recruitLvMin && asker.level <= g.recruitLvMax)))
            .OrderBy(g => g.no).Select(RecruitInfo).ToList();
    }

    void On(Session session, GuildRecruitListRequestOrder request, List<ResponsePacket> answers)
    {
        var all = Recruiting(session.character, request.is_levele_check);
        var response = new GuildRecruitListRespons();
        response.infoS = all.Skip(request.start_index).Take(GuildBoardPage).ToArray();
        response.exist_next = request.start_index + GuildBoardPage < all.Count;
        answers.Add(response);
    }

    void On(Session session, GuildRecruitListRequest request, List<ResponsePacket> answers)
    {
        var all = Recruiting(session.character, false).Where(g => g.guild_no >= request.start_guild_no).ToList();
        var response = new GuildRecruitListRespons();
        response.infoS = all.Take(GuildBoardPage).ToArray();
        response.exist_next = all.Count > GuildBoardPage;
        answers.Add(response);
    }

    /// <summary>Recommended: the recruiting guilds whose level range holds the asker.</summary>
    void On(Session session, GuildRecruitListRecommended request, List<ResponsePacket> answers)
    {
        var response = new GuildRecruitListRecommendedRespons();
        response.infoS = Recruiting(session.character, true).Take(GuildBoardPage).ToArray();
        answers.Add(response);
    }

    void On(Session session, GuildApplicationGetRequest request, List<ResponsePacket> answers)
    {
        var response = new GuildApplicationGetRespons();
        GuildApplication application;
        if (session.character != null && guildApplications.TryGetValue(session.character.no, out application))
        {
            response.enable = application.enable;
            response.guild_no = application.guildNo;
            response.last_result = application.lastResult;
        }
        answers.Add(response);
    }

    /// <summary>A character without a guild applies to a recruiting guild (guild_no), or withdraws and
    /// clears its last answer (guild_no 0); the guild's recruiters are told of an application.</summary>
    void On(Session session, GuildApplicationSetRequest request, List<ResponsePacket> answers)
    {
        var c = session.character;
        var response = new GuildApplicationSetRespons { result = ServerApiResult.FAILED };
        GuildApplication old;
        if (c != null && guildApplications.TryGetValue(c.no, out old) && old.enable)
        {
            Guild before;
            if (guilds.TryGetValue(old.guildNo, out before)) before.applicantNos.Remove(c.no);
        }
        Guild guild;
        if (c == null) { }
        else if (!request.enable)
        {
            guildApplications.Remove(c.no);
            response.result = ServerApiResult.SUCCESS;
        }
        else if (c.guildNo != 0) response.result = ServerApiResult.ALREADY_JOINED;
        else if (guilds.TryGetValue(request.guild_no, out guild) && guild.recruitLvMax > 0)
        {
            guildApplications[c.no] = new GuildApplication { guildNo = guild.no, enable = true };
            guild.applicantNos.Add(c.no);
            foreach (var no in guild.memberNos)
            {
                var member = FindCharacter(no);
                if (member != null && CanScout(guild, member)) Notify(no, "notify_guild_application", c.name);
            }
            response.result = ServerApiResult.SUCCESS;
        }
        answers.Add(response);
    }

    /// <summary>The applications to the asker's guild.</summary>
    void On(Session session, GuildApplicationListRequest request, List<ResponsePacket> answers)
    {
        var guild = GuildOf(session.character);
        var response = new GuildApplicationListRespons();
        var list = new List<GuildApplicationListRespons.GuildApplicationInfo>();
        if (guild != null)
        {
            foreach (var no in guild.applicantNos)
            {
                var c = FindCharacter(no);
                if (c != null) list.Add(new GuildApplicationListRespons.GuildApplicationInfo { charactor_no = c.no, name = c.name, lv = c.level, job_no = c.jobNo });
            }
        }
        response.infoS = list.ToArray();
        answers.Add(response);
    }

    /// <summary>Ends c's application to guild with the answer.</summary>
    bool AnswerApplication(Guild guild, Character c, bool accepted)
    {
        GuildApplication application;
        if (!guild.applicantNos.Remove(c.no) || !guildApplications.TryGetValue(c.no, out application)) return false;
        application.enable = false;
        application.lastResult = accepted;
        return true;
    }

    /// <summary>A recruiter accepts an applicant: it joins (while the guild has room) and the members are told.</summary>
    void On(Session session, GuildMemberAddRequest request, List<ResponsePacket> answers)
    {
        var c = session.character;
        var guild = GuildOf(c);
        var target = FindCharacter(request.charactor_no);
        var response = new GuildMemberAddRespons { result = ServerApiResult.FAILED };
        if (guild != null && CanScout(guild, c) && target != null && target.guildNo == 0
            && guild.memberNos.Count < MemberMax(guild) && AnswerApplication(guild, target, true))
        {
            guild.memberNos.Add(target.no);
            target.guildNo = guild.no;
            NotifyGuild(guild, "notify_guild_add", target.name);
            response.result = ServerApiResult.SUCCESS;
        }
        answers.Add(response);
    }

    /// <summary>The member cap: the const table's GUILD_DEFAULT_MAX_MEMBER_CONST_NAME (10 without it).</summary>
    static int MemberMax(Guild guild)
    {
        ConstElement element = Table<ConstData>().Find(GameConstants.GUILD_DEFAULT_MAX_MEMBER_CONST_NAME);
        return element != null ? int.Parse(element.value[0], CultureInfo.InvariantCulture) : 10;
    }

    void On(Session session, GuildApplicationRefuseRequest request, List<ResponsePacket> answers)
    {
        var c = session.character;
        var guild = GuildOf(c);
        var target = FindCharacter(request.charactor_no);
        var response = new GuildApplicationRefuseRespons { result = ServerApiResult.FAILED };
        if (guild != null && CanScout(guild, c) && target != null && AnswerApplication(guild, target, false))
        {
            response.result = ServerApiResult.SUCCESS;
        }
        answers.Add(response);
    }

    /// <summary>The bulletin board, newest first, row_count posts from limit_start (0: all).</summary>
    void On(Session session, GuildMessageListRequest request, List<ResponsePacket> answers)
    {
        var guild = GuildOf(session.character);
        var posts = guild != null ? Enumerable.Reverse(guild.board).ToList() : new List<GuildMessageElement>();
        int count = request.row_count > 0 ? request.row_count : posts.Count;
        var response = new GuildMessageListResponse();
        response.infoS = posts.Skip(request.limit_start).Take(count).ToArray();
        response.isNext = request.limit_start + count < posts.Count;
        answers.Add(response);
    }

    void On(Session session, GuildMessagePostRequest request, List<ResponsePacket> answers)
    {
        var c = session.character;
        var guild = GuildOf(c);
        var response = new GuildMessagePostResponse { result = ServerApiResult.FAILED };
        if (guild != null && !string.IsNullOrEmpty(request.text))
        {
            guild.board.Add(new GuildMessageElement { name = c.name, message = request.text, update_date = DateTime.Now });
            response.result = ServerApiResult.SUCCESS;
        }
        answers.Add(response);
    }

    /// <summary>Moves amount of the stack uid from one list of items to another (joining a stack of the same item there).</summary>
    bool MoveStack(List<InventoryListResponsePacket.Bag> from, List<InventoryListResponsePacket.Bag> to, long uid, int amount)
    {
        int index = from.FindIndex(b => b.itemUniqueNo == uid);
        if (index < 0 || amount <= 0 || amount > from[index].itemCount) return false;
        var stack = from[index];
        TakeFrom(from, index, amount);
        if (to != null) JoinStack(to, stack, amount, int.MaxValue, int.MaxValue);
        return true;
    }

    void On(Session session, GuildGarageListRequest request, List<ResponsePacket> answers)
    {
        var guild = GuildOf(session.character);
        var response = new GuildGarageListResponsePacket { capacity = GuildGarageCapacity };
        response.dataS = guild != null ? guild.garage.ToArray() : new InventoryListResponsePacket.Bag[0];
        answers.Add(response);
    }

    /// <summary>A member draws amount of a garage stack into the bag, or (a negative amount) deposits a bag stack.</summary>
    void On(Session session, GuildGarageMovetoBagRequest request, List<ResponsePacket> answers)
    {
        var c = session.character;
        var guild = GuildOf(c);
        var response = new GuildGarageMovetoBagRespons { result = ServerApiResult.FAILED };
        if (guild == null) { }
        else if (request.amount < 0 && guild.garage.Count >= GuildGarageCapacity && !c.bag.Any(b => b.itemUniqueNo == request.item_uid && guild.garage.Any(g => g.itemNo == b.itemNo)))
            response.result = ServerApiResult.GARAGE_OVER;
        else if (request.amount < 0 ? MoveStack(c.bag, guild.garage, request.item_uid, -request.amount) : MoveStack(guild.garage, c.bag, request.item_uid, request.amount))
            response.result = ServerApiResult.SUCCESS;
        answers.Add(response);
    }

    /// <summary>Hands amount of a stack of the bag (or of the item warehouse) to the guild for its points.</summary>
    ServerApiResult Pay(Character c, long uid, int amount, bool fromGarage)
    {
        var guild = GuildOf(c);
        if (guild == null) return ServerApiResult.FAILED;
        // the garage side of the guild point window lists the item warehouse (CommonApi.ListupGarageStart: GUILD_GARAGE)
        var items = fromGarage ? StorageOf(c).Garage(InventoryType.GUILD_GARAGE) : c.bag;
        var stack = items.Find(b => b.itemUniqueNo == uid);
        var element = Table<ItemData>().find(stack.itemNo);
        if (stack.itemUniqueNo != uid || element == null || element.paymentValue <= 0 || !MoveStack(items, null, uid, amount)) return ServerApiResult.FAILED;
        guild.points += (long)element.paymentValue * amount;
        return ServerApiResult.SUCCESS;
    }

    void On(Session session, GuildPaymentRequest request, List<ResponsePacket> answers)
    {
        answers.Add(new GuildPaymentRespons { result = Pay(session.character, request.item_uid, request.amount, request.is_garage) });
    }

    void On(Session session, GuildPaymentListRequest request, List<ResponsePacket> answers)
    {
        var result = ServerApiResult.SUCCESS;
        foreach (var info in request.infoS ?? new GuildPaymentListRequest.ListInfo[0])
        {
            if (Pay(session.character, info.item_uid, info.amount, info.is_garage) != ServerApiResult.SUCCESS) result = ServerApiResult.FAILED;
        }
        answers.Add(new GuildPaymentListRespons { result = result });
    }

    /// <summary>What the next level of the asker's guild adds, and whether its points pay for it (guild_levelup_success);
    /// no row for its level: the top level (no conditions).</summary>
    void On(Session session, GuildLevelUpCheckRequest request, List<ResponsePacket> answers)
    {
        var guild = GuildOf(session.character);
        var response = new GuildLevelUpCheckResponse { infoS = new GuildLevelUpCheckInfo[0], result = ServerApiResult.stat_continue };
        var rank = guild != null ? Table<GuildRankUpData>().find(guild.lv) : null;
        if (rank != null)
        {
            response.infoS = new[] { new GuildLevelUpCheckInfo { condType = GuildLevelUpCondType.Member, member_cnt = rank.member_cnt, skillarray = rank.skillarray, wordingTitle = rank.info_wording } };
            response.result = guild.points >= rank.need_point ? ServerApiResult.guild_levelup_success : ServerApiResult.SHORTAGE;
        }
        else if (guild != null) response.result = ServerApiResult.guild_levelvalue_over;
        answers.Add(response);
    }

    /// <summary>The guild styles (the client's table GuildStyleData) a guild can use: all of them, none with experience yet.</summary>
    void On(Session session, GuildStyleListRequest request, List<ResponsePacket> answers)
    {
        var response = new GuildStyleListResponse { status_infoS = new GuildStyleStatusInfo[0] };
        response.infoS = GuildOf(session.character) == null ? new GuildStyleEnableInfo[0]
            : Table<GuildStyleData>().elements.Select(style => new GuildStyleEnableInfo { style_no = style.style_no }).ToArray();
        answers.Add(response);
    }

    /// <summary>GuildLevelUp: the leader raises the guild a level, paying its points.</summary>
    string[] CommandGuildLevelUp(Session session, string[] args)
    {
        var c = session.character;
        var guild = GuildOf(c);
        var rank = guild != null ? Table<GuildRankUpData>().find(guild.lv) : null;
        var result = ServerApiResult.FAILED;
        if (guild != null && rank == null) result = ServerApiResult.guild_levelvalue_over;
        else if (guild != null && guild.leaderNo == c.no && guild.points >= rank.need_point)
        {
            guild.points -= rank.need_point;
            guild.lv++;
            result = ServerApiResult.guild_levelup_success;
        }
        return new[] { ((int)result).ToString(CultureInfo.InvariantCulture) };
    }

    /// <summary>The leader or a sub-leader.</summary>
    static bool IsGuildMaster(Guild guild, Character c)
    {
        return guild.leaderNo == c.no || guild.subLeaderNos.Contains(c.no);
    }

    void On(Session session, GuildGuardianGetInfoRequest request, List<ResponsePacket> answers)
    {
        var guild = GuildOf(session.character);
        answers.Add(new GuildGuardianGetInfoResponse { infoS = guild != null ? guild.guardians.ToArray() : new GuardianData[0] });
    }

    void On(Session session, GuildGuardianGetDeliveRequest request, List<ResponsePacket> answers)
    {
        var guild = GuildOf(session.character);
        answers.Add(new GuildGuardianGetDeliveResponse { infoS = guild != null ? guild.deliveries.ToArray() : new GuardianDeliveData[0] });
    }

    void On(Session session, GuildGuardianGetFacilityInfoRequest request, List<ResponsePacket> answers)
    {
        var guild = GuildOf(session.character);
        answers.Add(new GuildGuardianGetFacilityInfoResponse { infoS = guild != null ? guild.facilities.ToArray() : new FacilityData[0] });
    }

    /// <summary>A member hands in amout of an item (from the bag) that the guardian guardian_no asks for, up to what it asks.</summary>
    void On(Session session, GuildGuardianDeliveRequest request, List<ResponsePacket> answers)
    {
        var c = session.character;
        var guild = GuildOf(c);
        var response = new GuildGuardianDeliveResponse { result = ServerApiResult.FAILED };
        var guardian = Array.Find(Table<GuildGuardianData>().elements, g => g.id == request.guardian_no);
        var asked = guardian != null ? Array.Find(guardian.items, item => item.no == request.item_no) : default(GuildGuardianElement.Item);
        var delivered = guild != null ? guild.deliveries.Find(d => d.guardian == request.guardian_no && d.item_no == request.item_no) : null;
        int already = delivered != null ? delivered.amout : 0;
        var stack = c != null ? c.bag.Find(b => b.itemNo == request.item_no && b.itemCount >= request.amout) : default(InventoryListResponsePacket.Bag);
        if (guild != null && asked.no != 0 && request.amout > 0 && already + request.amout <= asked.amount && stack.itemNo == request.item_no
            && MoveStack(c.bag, null, stack.itemUniqueNo, request.amout))
        {
            if (delivered == null) guild.deliveries.Add(new GuardianDeliveData { guardian = request.guardian_no, item_no = request.item_no, amout = request.amout });
            else delivered.amout += request.amout;
            // all it asks for is in: CONGRATULATIONS
            response.result = GuardianPaid(guild, guardian) ? ServerApiResult.CONGRATULATIONS : ServerApiResult.SUCCESS;
        }
        answers.Add(response);
    }

    /// <summary>A member hands in items (from the bag, then the guild garage) toward the guild's facility of each
    /// type: each item gives the exp of GuildGuardianFacilityExpData. The exp of a type adds up; its facility is the
    /// last of the type (GuildGuardianFacilityData, those the guild's level allows) whose exp it reaches, the first
    /// until then; the exp stops at the last one's (CONGRATULATIONS: the last one is reached).</summary>
    void On(Session session, GuildGuardianFacilityUpRequest request, List<ResponsePacket> answers)
    {
        var c = session.character;
        var guild = GuildOf(c);
        var response = new GuildGuardianFacilityUpResponse { result = ServerApiResult.FAILED };
        for (int i = 0; guild != null && request.item_no != null && i < request.item_no.Length; i++)
        {
            int itemNo = request.item_no[i], amount = request.amout[i];
            var rows = Table<GuildGuardianFacilityExpData>().elements.Where(r => r.item_no == itemNo && (request.type == null || r.type == request.type[i])).ToList();
            var reachable = rows.Count > 0 ? Table<GuildGuardianFacilityData>().GetListFromType(rows[0].type).Where(f => f.rank <= guild.lv).ToList() : null;
            var stacks = c.bag.Where(b => b.itemNo == itemNo).Select(b => (c.bag, b.itemUniqueNo, b.itemCount))
                .Concat(guild.garage.Where(b => b.itemNo == itemNo).Select(b => (guild.garage, b.itemUniqueNo, b.itemCount))).ToList();
            if (reachable == null || reachable.Count == 0 || amount <= 0 || stacks.Sum(s => s.itemCount) < amount) continue;
            for (int left = amount, k = 0; left > 0; k++)
            {
                int take = Math.Min(left, stacks[k].itemCount);
                MoveStack(stacks[k].Item1, null, stacks[k].itemUniqueNo, take);
                left -= take;
            }
            var type = rows[0].type;
            var facility = guild.facilities.Find(f => Table<GuildGuardianFacilityData>().find(f.facility_no)?.type == type);
            if (facility == null) guild.facilities.Add(facility = new FacilityData());
            long top = reachable[reachable.Count - 1].exp_long;
            facility.exp_long = Math.Min(top, facility.exp_long + (long)rows[0].GetExp(type) * amount);
            facility.facility_no = (reachable.LastOrDefault(f => f.exp_long <= facility.exp_long) ?? reachable[0]).no;
            response.result = facility.exp_long >= top ? ServerApiResult.CONGRATULATIONS : ServerApiResult.SUCCESS;
        }
        answers.Add(response);
    }

    static bool GuardianPaid(Guild guild, GuildGuardianElement guardian)
    {
        return guardian.items.All(item => item.no == 0
            || guild.deliveries.Exists(d => d.guardian == guardian.id && d.item_no == item.no && d.amout >= item.amount));
    }

    /// <summary>The leader or a sub-leader employs the guardian guardian_no once all it asks for is handed in; the
    /// first guardian of the guild is its appointed one.</summary>
    void On(Session session, GuildGuardianGetRequest request, List<ResponsePacket> answers)
    {
        var c = session.character;
        var guild = GuildOf(c);
        var guardian = Array.Find(Table<GuildGuardianData>().elements, g => g.id == request.guardian_no);
        bool paid = guardian != null && guild != null && GuardianPaid(guild, guardian);
        if (paid && IsGuildMaster(guild, c))
        {
            guild.deliveries.RemoveAll(d => d.guardian == guardian.id);
            guild.guardians.Add(new GuardianData
            {
                uid = nextItemUniqueNo++,
                mob_no = guardian.mob_no,
                status_text = string.Empty,
                taking_state = guild.guardians.Count == 0 ? GuardianData.TAKING_STATE.EMPLOYMENT : GuardianData.TAKING_STATE.NOT_EMPLOYMENT,
            });
            answers.Add(new GuildGuardianGetResponse { Info = new GuardianGetData { mob_no = guardian.mob_no } });
        }
        else
        {
            // no guardian: a monster number 0
            answers.Add(new GuildGuardianGetResponse());
        }
    }

    /// <summary>Changes a guardian of the asker's guild (when the asker leads it) and answers the result (done: the code
    /// the client reads as success).</summary>
    void ChangeGuardian(Session session, long uid, Func<Guild, int, bool> change, Func<ServerApiResult, ResponsePacket> answer, List<ResponsePacket> answers,
        ServerApiResult done = ServerApiResult.SUCCESS)
    {
        var c = session.character;
        var guild = GuildOf(c);
        int index = guild != null ? guild.guardians.FindIndex(g => g.uid == uid) : -1;
        answers.Add(answer(index >= 0 && IsGuildMaster(guild, c) && change(guild, index) ? done : ServerApiResult.FAILED));
    }

    /// <summary>The guardian uid becomes the appointed one.</summary>
    void On(Session session, GuildGuardianChangeRequest request, List<ResponsePacket> answers)
    {
        ChangeGuardian(session, request.uid, (guild, index) =>
        {
            for (int i = 0; i < guild.guardians.Count; i++)
            {
                var g = guild.guardians[i];
                g.taking_state = i == index ? GuardianData.TAKING_STATE.EMPLOYMENT : GuardianData.TAKING_STATE.NOT_EMPLOYMENT;
                guild.guardians[i] = g;
            }
            return true;
        }, result => new GuildGuardianChangeResponse { result = result }, answers, ServerApiResult.GUILD_ENTER_ERROR_3);
    }

    void On(Session session, GuildGuardianReleaseRequest request, List<ResponsePacket> answers)
    {
        ChangeGuardian(session, request.uid, (guild, index) =>
        {
            guild.guardians.RemoveAt(index);
            return true;
        }, result => new GuildGuardianReleaseResponse { result = result }, answers, ServerApiResult.GUILD_ENTER_ERROR_3);
    }

    /// <summary>The guardian rises a level: the exp the next level needs is paid in guild points.</summary>
    void On(Session session, GuildGuardianLvUpRequest request, List<ResponsePacket> answers)
    {
        ChangeGuardian(session, request.uid, (guild, index) =>
        {
            var g = guild.guardians[index];
            var levels = Table<GuardianLevelsData>();
            var now = levels.find(g.exp);
            var next = now != null ? levels.findFromLevel(now.level + 1) : null;
            if (next == null || guild.points < next.exp - g.exp) return false;
            guild.points -= next.exp - g.exp;
            g.exp = next.exp;
            guild.guardians[index] = g;
            return true;
        }, result => new GuildGuardianLvUpResponse { result = result }, answers);
    }

    /// <summary>Whether the guardian may share out its status points so: none taken back, no more than its level gives.</summary>
    static bool StatusFits(GuardianData g, int mhp, int atk, int matk, int def, int mdef, int cri)
    {
        var level = Table<GuardianLevelsData>().find(g.exp);
        return mhp >= g.mhp && atk >= g.atk && matk >= g.matk && def >= g.def && mdef >= g.mdef && cri >= g.cri
            && mhp + atk + matk + def + mdef + cri <= (level != null ? level.point : 0);
    }

    void On(Session session, GuildGuardianStUpConfirmRequest request, List<ResponsePacket> answers)
    {
        var guild = GuildOf(session.character);
        var g = guild != null ? guild.guardians.Find(x => x.uid == request.uid) : default(GuardianData);
        bool fits = g.uid == request.uid && StatusFits(g, request.mhp, request.atk, request.matk, request.def, request.mdef, request.cri);
        answers.Add(new GuildGuardianStUpConfirmResponse { result = fits ? ServerApiResult.SUCCESS : ServerApiResult.FAILED, proxy_text = string.Empty });
    }

    /// <summary>The guardian's status points are shared out anew (each value the new total).</summary>
    void On(Session session, GuildGuardianStUpRequest request, List<ResponsePacket> answers)
    {
        ChangeGuardian(session, request.uid, (guild, index) =>
        {
            var g = guild.guardians[index];
            if (!StatusFits(g, request.mhp, request.atk, request.matk, request.def, request.mdef, request.cri)) return false;
            g.mhp = request.mhp; g.atk = request.atk; g.matk = request.matk; g.def = request.def; g.mdef = request.mdef; g.cri = request.cri;
            guild.guardians[index] = g;
            return true;
        }, result => new GuildGuardianStUpResponse { result = result }, answers);
    }
}
