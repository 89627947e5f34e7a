// Stand-in for the game's server: the battleRooms of dungeons and battles. A room is made
// (PvpMakeRoomRequest) for one mode (challenge dungeon, PvP, ...), listed by its mode, read in detail and
// reserved or left by others. Its map is the map number RoomMapNoBase + room number, which the client enters
// by a mapchange (a dungeon's members at once, a PvP room's when its wait ends: the server then moves them).
// A room waits for its members until its wait time ends or its owner starts it (PvpForceStartRequest), plays
// for its time limit and ends; the members in its map hear each step (PvpNotifyResponsePacket). Rooms are
// looked at when a request about them comes (no timer runs). Entering a challenge or evolution dungeon (Evolution.cs) costs its dungeon
// points (DP), which every character has DP_MAX of at first; the dungeons and their floors are read from the
// client's data tables.
using System;
using System.Collections.Generic;
using System.Linq;

partial class GameState
{
    /// <summary>Map number of room 0; room n's map is RoomMapNoBase + n (the client's PvpEnterMap).</summary>
    public const int RoomMapNoBase = 2100000000;

    /// <summary>The wait of a room that has started (its recruitment closed).</summary>
    const int Started = -1;

    public class BattleRoom
    {
        public long uid;
        public PvpRoomMode mode;
        public int missionNo;
        /// <summary>The field whose map the room plays on.</summary>
        public int fieldNo;
        public int maximumJoin;
        public int timeLimitSec;
        public int waitTimeSec;
        public string comment = string.Empty;
        public string password = string.Empty;
        public string name = string.Empty;
        public FieldVsRule rule;
        public int limitLvMin;
        public int limitLvMax;
        public int limitReinMin;
        public int limitReinMax;
        public PvRuleElement.TeamType teamType;
        public bool countMode;
        public int campaignId;
        public int shopNo;
        public DateTime created;
        public DateTime started;
        public bool isStarted;
        public bool finished;
        /// <summary>Its monsters defeated (Challenge.cs): its time limit no longer fails it.</summary>
        public bool cleared;
        /// <summary>Character numbers of the members (the owner first).</summary>
        public List<int> memberNos = new List<int>();
    }

    readonly Dictionary<long, BattleRoom> battleRooms = new Dictionary<long, BattleRoom>();
    /// <summary>Room numbers of the battle rooms, below those of the guild farms (Room.cs, FarmRoomUidBase), which share the room maps.</summary>
    long nextRoomUid = 1;

    /// <summary>Dungeon points by character number (DP_MAX until the character spends some).</summary>
    readonly Dictionary<int, int> dungeonPoints = new Dictionary<int, int>();

    static int DungeonPointMax { get { return ConstNumber(GameConstants.DP_MAX, 100); } }

    /// <summary>A number of the client's constant table, or otherwise when it has none.</summary>
    static int ConstNumber(string name, int otherwise)
    {
        var element = Table<ConstData>().Find(name);
        int value;
        return element != null && element.value.Length > 0 && int.TryParse(element.value[0], out value) ? value : otherwise;
    }

    /// <summary>Defense stamina by character number (DEFENSE_STAMINA_MAX until spent), and the recovery items each used.</summary>
    readonly Dictionary<int, int> defenseStamina = new Dictionary<int, int>();
    readonly Dictionary<int, int> defenseItemsUsed = new Dictionary<int, int>();

    DefenseStatusGetResponse DefenseStatusOf(Character c)
    {
        int stamina, used;
        var status = new DefenseStatusGetResponse();
        status.stamina_max = ConstNumber(GameConstants.DEFENSE_STAMINA_MAX, 3);
        status.stamina = defenseStamina.TryGetValue(c.no, out stamina) ? stamina : status.stamina_max;
        status.item_use_count = defenseItemsUsed.TryGetValue(c.no, out used) ? used : 0;
        status.item_use_count_max = ConstNumber(GameConstants.DEFENSE_RECOVER_ITEM_USE_LIMIT, 3);
        return status;
    }

    void On(Session session, DefenseStatusGetRequest request, List<ResponsePacket> answers)
    {
        if (session.character != null) answers.Add(DefenseStatusOf(session.character));
    }

    /// <summary>A recovery item of the bag fills the stamina up, as often a day as the limit allows.</summary>
    void On(Session session, DefenseStaminaRecoverItemUseRequest request, List<ResponsePacket> answers)
    {
        var c = session.character;
        var response = new DefenseStaminaRecoverItemUseResponse();
        var status = DefenseStatusOf(c);
        var item = Table<ItemData>().find(request.item_no);
        if (item == null || item.itemsubKind != ITEM_ITEMSUBKIND.DEFENSE_RECOVER || !c.bag.Any(b => b.itemNo == request.item_no)) response.result = InventoryUseResponsePacket.Result.TargetNotFound;
        else if (status.item_use_count >= status.item_use_count_max) response.result = InventoryUseResponsePacket.Result.itemUseLimitOver;
        else if (status.stamina >= status.stamina_max) response.result = InventoryUseResponsePacket.Result.alreadyHasMaxStamina;
        else
        {
            TakeItem(c, request.item_no, 1);
            defenseStamina[c.no] = status.stamina_max;
            defenseItemsUsed[c.no] = status.item_use_count + 1;
            response.result = InventoryUseResponsePacket.Result.success;
        }
        answers.Add(response);
    }

    int DungeonPointOf(Character c)
    {
        int dp;
        return c != null && dungeonPoints.TryGetValue(c.no, out dp) ? dp : DungeonPointMax;
    }

    /// <summary>Command GetDungeonPoint: points, maximum, seconds to the next point (none restores here).</summary>
    void DungeonPoint(Character c, string[] result)
    {
        result[0] = DungeonPointOf(c).ToString();
        result[1] = DungeonPointMax.ToString();
        result[2] = "0";
    }

    /// <summary>Command HealAdventurePoint ITEM AMOUNT [IGNORE_LOCK]: a repair item (ConstData's DUNGEON_POINT_REPAIR_ITEM)
    /// taken from the bag fills the points up; Fail when the item is no repair item or not in the bag.</summary>
    string[] CommandHealAdventurePoint(Session session, string[] args)
    {
        var c = session.character;
        int itemNo = int.Parse(args[0]), amount = int.Parse(args[1]);
        bool repairs = Table<ConstData>().FindList(GameConstants.DUNGEON_POINT_REPAIR_ITEM).Any(e => e.value.Length > 0 && e.value[0] == itemNo.ToString());
        if (c == null || !repairs || amount <= 0 || CountOf(c, itemNo) < amount)
        {
            return new[] { ((int)ServerApiResult.Fail).ToString() };
        }
        TakeItem(c, itemNo, amount);
        dungeonPoints[c.no] = DungeonPointMax;
        return new[] { ((int)ServerApiResult.SUCCESS).ToString() };
    }

    /// <summary>Official PvP teams by tournament number, then by their leader's character number (one a character).</summary>
    readonly Dictionary<int, Dictionary<int, OfficialPvpTeamdata>> officialTeams = new Dictionary<int, Dictionary<int, OfficialPvpTeamdata>>();
    int nextOfficialTeamNo = OfficialTeamNoBase + 1;

    /// <summary>A character enters a tournament of its level as a team of its own.</summary>
    void On(Session session, OfficialPvPTeamEntryRequestPacket request, List<ResponsePacket> answers)
    {
        var c = session.character;
        var response = new OffisialPvPMakeTeamResponse { result = ServerApiResult.Success };
        var tournament = Table<OfficialPvData>().find(request.tounNo);
        Dictionary<int, OfficialPvpTeamdata> teams;
        if (!officialTeams.TryGetValue(request.tounNo, out teams)) officialTeams[request.tounNo] = teams = new Dictionary<int, OfficialPvpTeamdata>();
        if (tournament == null || teams.ContainsKey(c.no)) response.result = ServerApiResult.Fail;
        else if (tournament.IsLimitSetting() && (c.level < tournament.limit_level_lower || c.level > tournament.limit_level_upper)) response.result = ServerApiResult.Invalid_LevelLimit_Out;
        else teams[c.no] = new OfficialPvpTeamdata { team_no = nextOfficialTeamNo++, team_name = request.name, leader_name = c.name, leader_no = c.no, member_num = 1 };
        answers.Add(response);
    }

    /// <summary>A team of a tournament (no team number: the character's own; none: team_no 0).</summary>
    void On(Session session, OPvPGetTeamInfoRequest request, List<ResponsePacket> answers)
    {
        Dictionary<int, OfficialPvpTeamdata> teams;
        var response = new OffisialPvPGetTeaminfoResponse();
        if (officialTeams.TryGetValue(request.tounNo, out teams))
        {
            response.infoS = teams.Values.FirstOrDefault(t => request.teamNo > 0 ? t.team_no == request.teamNo : t.leader_no == session.character.no);
        }
        answers.Add(response);
    }

    /// <summary>A tournament's ranking: its teams by their battle points, of the qualifying or of the finals (without a
    /// tournament: none here).</summary>
    void On(Session session, PvpTotalRankingRequest request, List<ResponsePacket> answers)
    {
        Dictionary<int, OfficialPvpTeamdata> teams;
        bool finals = request.corse == PvpTotalRankingCorse.OfficialPvpFinal || request.corse == PvpTotalRankingCorse.OfficialOgvgFinal;
        Func<OfficialPvpTeamdata, int> points = t => finals ? t.final_score : t.score;
        var ranking = officialTeams.TryGetValue(request.touNo, out teams) ? teams.Values.OrderByDescending(points).ThenBy(t => t.team_no) : Enumerable.Empty<OfficialPvpTeamdata>();
        answers.Add(new PvpTotalRankingResponsePacket
        {
            infoS = ranking.Select(t => new PvpTotalRanking { character_no = t.team_no, name = t.team_name, level = FindCharacter(t.leader_no).level, pvp_point = points(t), job_no = new object[0], rankingRank = new object[0] }).ToArray(),
        });
    }

    /// <summary>The field whose map a field number shows: a room's field for a room map, else the field itself.</summary>
    int GeometryOf(int fieldNo)
    {
        BattleRoom room;
        return fieldNo > RoomMapNoBase && battleRooms.TryGetValue(fieldNo - RoomMapNoBase, out room) ? room.fieldNo : fieldNo;
    }

    static int MapNoOf(BattleRoom room)
    {
        return RoomMapNoBase + (int)room.uid;
    }

    /// <summary>The room whose map c stands in, or else the room c has reserved, or null.</summary>
    BattleRoom RoomOf(Character c)
    {
        if (c == null) return null;
        BattleRoom room;
        if (c.fieldNo > RoomMapNoBase && battleRooms.TryGetValue(c.fieldNo - RoomMapNoBase, out room)) return room;
        return battleRooms.Values.FirstOrDefault(r => !r.finished && r.memberNos.Contains(c.no));
    }

    /// <summary>A character moves to another field: leaving its room's map, it leaves the room (an empty room ends).</summary>
    void LeaveRoom(Character c, int toFieldNo)
    {
        if (c == null || c.fieldNo <= RoomMapNoBase || c.fieldNo == toFieldNo) return;
        BattleRoom room;
        if (!battleRooms.TryGetValue(c.fieldNo - RoomMapNoBase, out room)) return;
        room.memberNos.Remove(c.no);
        if (room.memberNos.Count == 0) room.finished = true;
        GiveFoundItems(c);
    }

    /// <summary>Brings a room up to now: its wait ends (it starts), then its time limit (it ends).</summary>
    void Tick(BattleRoom room)
    {
        var now = DateTime.Now;
        if (!room.isStarted && !room.finished && now >= room.created.AddSeconds(room.waitTimeSec)) StartRoom(room);
        if (room.isStarted && !room.finished && !room.cleared && now >= room.started.AddSeconds(room.timeLimitSec)) EndRoom(room);
    }

    void StartRoom(BattleRoom room)
    {
        room.isStarted = true;
        room.started = DateTime.Now;
        if (room.mode == PvpRoomMode.Official) CountOfficialMatch(room);
        foreach (int no in room.memberNos)
        {
            var session = SessionOf(no);
            if (session == null) continue;
            if (session.character.fieldNo != MapNoOf(room))
            {
                // a PvP room's members wait in the field until it starts: the server moves them in
                LeaveField(session);
                session.character.fieldNo = MapNoOf(room);
                var change = new MobfieldChangeResponsePacket();
                Set(change, "mapNo", session.character.fieldNo);
                session.Push(change);
            }
            else
            {
                // an official battle starts on the room's Remove notice (OfficialPvController reads the room then)
                session.Push(new PvpNotifyResponsePacket { type = room.mode == PvpRoomMode.Official ? PvpNotifyType.Remove : PvpNotifyType.GAME_START });
                var monsters = new List<ResponsePacket>();
                TellMobs(session, monsters);
                monsters.ForEach(session.Push);
            }
        }
    }

    /// <summary>The time limit ends the room: a dungeon not cleared by then is failed, a battle ends.</summary>
    void EndRoom(BattleRoom room)
    {
        room.finished = true;
        if (room.mode == PvpRoomMode.Official) KeepWinnersPoints(room);
        bool dungeon = room.mode != PvpRoomMode.PVP && room.mode != PvpRoomMode.Official;
        foreach (int no in room.memberNos)
        {
            var session = SessionOf(no);
            if (session != null && session.character.fieldNo == MapNoOf(room))
            {
                session.Push(new PvpNotifyResponsePacket { type = dungeon ? PvpNotifyType.PVE_FAIL : PvpNotifyType.End });
            }
        }
    }

    /// <summary>Seconds of a room's wait left; Started once it has started.</summary>
    static int WaitLeft(BattleRoom room)
    {
        if (room.isStarted || room.finished) return Started;
        return Math.Max(0, (int)Math.Ceiling((room.created.AddSeconds(room.waitTimeSec) - DateTime.Now).TotalSeconds));
    }

    /// <summary>The seconds of play left in a started room (the count that its controllers set again at each room info).</summary>
    static float PlayLeft(BattleRoom room)
    {
        return Math.Max(0, (float)(room.started.AddSeconds(room.timeLimitSec) - DateTime.Now).TotalSeconds);
    }

    PvpRoomInfo InfoOf(BattleRoom room)
    {
        var info = new PvpRoomInfo();
        info.room_uid = room.uid;
        info.mission_no = room.missionNo;
        info.map_no = room.fieldNo.ToString();
        info.comment = room.comment;
        info.current_join = room.memberNos.Count;
        info.maximum_join = room.maximumJoin;
        info.has_password = room.password.Length > 0;
        info.password = room.password;
        info.room_name = room.name;
        info.waitTime_sec = WaitLeft(room);
        info.duration_sec = room.timeLimitSec.ToString();
        info.rule = room.rule.ToString();
        info.campaign_id = room.campaignId;
        info.team_amount = room.mode == PvpRoomMode.Official ? room.memberNos.Count : 1;
        info.team_capacity = room.maximumJoin.ToString();
        info.rest_time_sec = room.finished ? 0 : room.isStarted ? PlayLeft(room) : WaitLeft(room) + room.timeLimitSec;
        return info;
    }

    PvpRoomDetailInfo DetailOf(BattleRoom room, Character asker = null)
    {
        var detail = new PvpRoomDetailInfo();
        detail.roomMode = room.mode;
        detail.rule = room.rule;
        detail.maximum_join = room.maximumJoin;
        detail.limit_lv_min = room.limitLvMin;
        detail.limit_lv_max = room.limitLvMax;
        detail.limit_reincarnation_count_min = room.limitReinMin;
        detail.limit_reincarnation_count_max = room.limitReinMax;
        detail.waitTime_sec = WaitLeft(room);
        detail.duration_sec = room.isStarted ? PlayLeft(room) : room.timeLimitSec;
        detail.finished = room.finished;
        detail.any_master_id = room.missionNo;
        // a PvP room's members are two teams in turn; a dungeon's are one party
        detail.playerInfoS = room.memberNos.Select(no => FindCharacter(no)).Where(c => c != null).Select((c, i) => new PvpRoomPalyerInfo
        {
            character_no = c.no,
            name = c.name,
            base_lv = c.level,
            team_type = room.mode != PvpRoomMode.PVP ? GameConstants.TeamType.GOOD : i % 2 == 0 ? GameConstants.TeamType.Team01 : GameConstants.TeamType.Team02,
            all_kill_count = "0",
            rankingScore = "0",
        }).ToArray();
        detail.teamInfoS = room.mode == PvpRoomMode.Official ? OfficialTeamsOf(room, asker) : new PvpRoomTeamInfo[0];
        CountsOf(room, ref detail);
        return detail;
    }

    /// <summary>An official room's teams, one a member (its tournament team, guild_no its team number): the
    /// asker's own side is GOOD, as the client's player is, the others Team01, Team02, ... in their order.</summary>
    PvpRoomTeamInfo[] OfficialTeamsOf(BattleRoom room, Character asker)
    {
        Dictionary<int, OfficialPvpTeamdata> teams;
        officialTeams.TryGetValue(room.missionNo, out teams);
        int others = 0;
        return room.memberNos.Select(no =>
        {
            OfficialPvpTeamdata team;
            bool entered = teams != null && teams.TryGetValue(no, out team);
            var type = asker != null && no == asker.no ? GameConstants.TeamType.GOOD : others == 0 ? GameConstants.TeamType.Team01 : others == 1 ? GameConstants.TeamType.Team02 : (GameConstants.TeamType)(100 + others);
            if (type != GameConstants.TeamType.GOOD) others++;
            return new PvpRoomTeamInfo { guild_no = entered ? teams[no].team_no : 0, leader_character_no = no, team_type = type, all_kill_count = "0" };
        }).ToArray();
    }

    /// <summary>Why c may not join room (null: it may): full, past its wait, outside its levels, too few DP.</summary>
    string JoinRefusal(Character c, BattleRoom room)
    {
        if (room.finished || room.isStarted) return "started";
        if (room.memberNos.Contains(c.no)) return null;
        if (room.memberNos.Count >= room.maximumJoin) return "full";
        if (c.level < room.limitLvMin || (room.limitLvMax > 0 && c.level > room.limitLvMax)) return "level";
        if (DungeonPointOf(c) < DungeonPointCost(room)) return "dungeon points";
        if (LacksKeyItem(c, room)) return "key item";
        if (room.mode == PvpRoomMode.Defense && DefenseStatusOf(c).stamina <= 0) return "stamina";
        return null;
    }

    /// <summary>Dungeon points a room's entry costs (a challenge or evolution dungeon's use_dp).</summary>
    static int DungeonPointCost(BattleRoom room)
    {
        if (EvolutionDungeonOf(room) != null) return EvolutionDungeonOf(room).use_dp;
        if (room.mode != PvpRoomMode.TEST_PVP_MISSION) return 0;
        var dungeon = Table<ChallengeDungeonData>().Find(room.missionNo);
        return dungeon != null ? dungeon.use_dp : 0;
    }

    void Join(Character c, BattleRoom room)
    {
        if (room.memberNos.Contains(c.no)) return;
        foreach (var other in battleRooms.Values)
        {
            if (other != room && other.memberNos.Remove(c.no) && other.memberNos.Count == 0) other.finished = true;
        }
        room.memberNos.Add(c.no);
        dungeonPoints[c.no] = DungeonPointOf(c) - DungeonPointCost(room);
        TakeKeyItem(c, room);
        // a defense takes one stamina
        if (room.mode == PvpRoomMode.Defense) defenseStamina[c.no] = DefenseStatusOf(c).stamina - 1;
    }

    void On(Session session, PvpMakeRoomRequest request, List<ResponsePacket> answers)
    {
        var response = new PvpMakeRoomResponsePacket();
        var c = session.character;
        var room = new BattleRoom
        {
            uid = nextRoomUid,
            mode = request.pvpRoomMode,
            missionNo = request.mission_no,
            fieldNo = request.map_no,
            maximumJoin = request.maximum_jon,
            timeLimitSec = request.timeLimit_sec,
            waitTimeSec = request.waitTime_sec,
            comment = request.comment ?? string.Empty,
            password = request.password ?? string.Empty,
            name = request.roomName ?? string.Empty,
            rule = request.rule,
            limitLvMin = request.limit_lv_min,
            limitLvMax = request.limit_lv_max,
            limitReinMin = request.limit_rein_min,
            limitReinMax = request.limit_rein_max,
            teamType = request.teamType,
            countMode = request.countMode,
            campaignId = request.campaignId,
            shopNo = request.mission_no,
            created = DateTime.Now,
        };
        if (room.mode == PvpRoomMode.TEST_PVP_MISSION)
        {
            // a challenge dungeon plays on its first floor's field
            var floors = Table<ChallengeDungeonFloorData>().Find(room.missionNo);
            room.fieldNo = floors.Length > 0 ? floors[0].field_no : 0;
        }
        string refusal = c == null ? "no character" : room.fieldNo == 0 ? "no map" : room.maximumJoin <= 0 ? "no place" : JoinRefusal(c, room);
        if (refusal != null)
        {
            Console.WriteLine("room not made: " + refusal);
            response.result = ServerApiResult.Fail;
            response.result_as_mapapi = MapApiResult.Failed;
            answers.Add(response);
            return;
        }
        nextRoomUid++;
        battleRooms.Add(room.uid, room);
        Join(c, room);
        response.result = ServerApiResult.Success;
        answers.Add(response);
    }

    /// <summary>The search of official rooms that lists the asker's own (OfficialPvMatchingWindow's first look).</summary>
    const int OwnOfficialRooms = 3;

    void On(Session session, PvpListRequest request, List<ResponsePacket> answers)
    {
        var response = new PvpListRoomResponsePacket();
        var list = new List<PvpRoomInfo>();
        foreach (var room in battleRooms.Values)
        {
            Tick(room);
            if (room.finished || room.mode != request.pvpRoomMode) continue;
            if (room.mode == PvpRoomMode.PVP && room.countMode != request.is_count_mode) continue;
            // an official tournament's rooms; search 3 lists those the asker is in
            if (room.mode == PvpRoomMode.Official && (room.missionNo != request.touNo || request.serch_organize_type == OwnOfficialRooms && !room.memberNos.Contains(session.character.no))) continue;
            list.Add(InfoOf(room));
        }
        response.infoS = list.ToArray();
        var mine = RoomOf(session.character);
        response.reserve_map_uid = mine != null && mine.mode == request.pvpRoomMode ? mine.uid : 0;
        answers.Add(response);
    }

    void On(Session session, PvpRoomDetailRequest request, List<ResponsePacket> answers)
    {
        BattleRoom room;
        if (request.room_uid == 0) room = RoomOf(session.character);
        else battleRooms.TryGetValue(request.room_uid, out room);
        if (room != null) Tick(room);
        var response = new PvpRoomDetailResponsePacket();
        // an official battle's room is still read once it has ended (its result)
        response.info = room != null && (!room.finished || room.mode == PvpRoomMode.Official) ? DetailOf(room, session.character) : (PvpRoomDetailInfo?)null;
        answers.Add(response);
    }

    void On(Session session, PvpReserveRequest request, List<ResponsePacket> answers)
    {
        var response = new PvpReserveResponsePacket();
        BattleRoom room;
        var c = session.character;
        string refusal = c == null || !battleRooms.TryGetValue(request.room_uid, out room) ? "no room" : JoinRefusal(c, room);
        if (refusal == null)
        {
            var other = session.account.characters.Find(o => o != c && RoomOf(o) != null);
            if (other != null)
            {
                response.result = ServerApiResult.PVP_RESERVE_DUPLICATE_ENTRY;
                response.deplicateEntryCharacterNo = other.no;
                answers.Add(response);
                return;
            }
            Join(c, battleRooms[request.room_uid]);
            response.result = ServerApiResult.Success;
        }
        else
        {
            Console.WriteLine("not reserved: " + refusal);
            response.result = ServerApiResult.Fail;
        }
        answers.Add(response);
    }

    void On(Session session, PvpReserveCancelRequest request, List<ResponsePacket> answers)
    {
        var response = new PvpCancelResponsePacket { result = ServerApiResult.Fail };
        BattleRoom room;
        var c = session.character;
        if (c != null && battleRooms.TryGetValue(request.room_uid, out room) && !room.isStarted && room.memberNos.Remove(c.no))
        {
            // the reservation is given back with its points
            dungeonPoints[c.no] = DungeonPointOf(c) + DungeonPointCost(room);
            if (room.mode == PvpRoomMode.Defense) defenseStamina[c.no] = DefenseStatusOf(c).stamina + 1;
            if (room.memberNos.Count == 0) room.finished = true;
            response.result = ServerApiResult.Success;
        }
        answers.Add(response);
    }

    /// <summary>The owner starts its waiting room at once.</summary>
    void On(Session session, PvpForceStartRequest request, List<ResponsePacket> answers)
    {
        var response = new PvpForceStartResponsePacket { result = ServerApiResult.Fail };
        var room = RoomOf(session.character);
        if (room != null && !room.isStarted && !room.finished && room.memberNos[0] == session.character.no)
        {
            response.result = ServerApiResult.Success;
            answers.Add(response);
            StartRoom(room);
            return;
        }
        answers.Add(response);
    }

    /// <summary>An item of the bag used (InventoryUse): a revival item (ConstData's REVIVAL_ITEM_NO, PRIO_REVIVAL_ITEM_NO)
    /// brings a fallen character back with full HP and is used up; a stack not in the bag is not found. Another item
    /// of use (kind 1) is used up one a request (its effect is not kept here); any other item is answered as before.</summary>
    void On(Session session, InventoryUseRequestPacket request, List<ResponsePacket> answers)
    {
        var c = session.character;
        var response = new InventoryUseResponsePacket();
        long uid = request.itemUniqueNo != 0 ? request.itemUniqueNo : request.m_itemUniqueID;
        int index = c == null ? -1 : BagIndex(c, uid);
        var consts = Table<ConstData>();
        if (index < 0) response.inResult = InventoryUseResponsePacket.Result.TargetNotFound;
        else if (c.hp <= 0 && (c.bag[index].itemNo == consts.GetIntValueTry(GameConstants.REVIVAL_ITEM_NO) || c.bag[index].itemNo == consts.GetIntValueTry(GameConstants.PRIO_REVIVAL_ITEM_NO)))
        {
            TakeFromBag(c, uid, 1);
            c.hp = c.maxHp;
            answers.Add(response);
            answers.Add(Status(session));
            return;
        }
        else if (ItemOf(c.bag[index].itemNo)?.itemKind == (int)ItemElementBase.NewItemKind.consume) TakeFromBag(c, uid, 1);
        answers.Add(response);
    }

    /// <summary>Damage a living monster deals back to the character that hit it.</summary>
    public const int StrikeBackDamage = 10;

    /// <summary>A monster still standing strikes back at the character that hit it: the character's HP falls,
    /// and at none the character lies dead (its client then shows the return and revival dialog).</summary>
    void StrikeBack(Session session, Mob mob, List<ResponsePacket> answers)
    {
        var c = session.character;
        if (mob.hp <= 0 || c.hp <= 0) return;
        c.hp = Math.Max(0, c.hp - StrikeBackDamage);
        TellHit(session, StrikeBackDamage, c, session.seatNo, mob.seat, answers);
    }

    /// <summary>Tells a hit on a character (its damage and the HP left) to the hitter's session and its neighbours.</summary>
    void TellHit(Session session, int damage, Character struck, SeatNo struckSeat, SeatNo ownerSeat, List<ResponsePacket> answers)
    {
        var hit = new HitSkillResponsePacket();
        hit.inDamage = damage;
        hit.inHitHpPercent = struck.hp * 100 / Math.Max(1, struck.maxHp);
        hit.inHitSeatNumber = struckSeat;
        hit.res_owner_seat_no = ownerSeat;
        hit.viewDamage = true;
        answers.Add(hit);
        foreach (var other in Neighbours(session)) other.Push(hit);
    }
}
