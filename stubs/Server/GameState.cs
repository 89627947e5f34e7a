// Stand-in for the game's server: the state of one run and the answer to each request.
// Accounts are created on their first authentication; characters are created, listed, chosen and
// deleted through the client's character packets; a character enters the first field of the client's
// field table until it moves (mapchange), and entering answers with that field (MobfieldIn), gives it a
// seat and tells it its status (level, HP, SP, money) and what it wears (nothing until it equips);
// the characters of one field see each other move (their moves go to the others, the first one also
// brings the others' places), are told who sits in a seat (ChrInfo) and that one left (MobfieldOut); each character's bag is filled by the debug
// commands cheatItem/cheatMoney, listed (whole or by page) and emptied by item dumps; guilds (Guild.cs)
// are founded, read, changed, left and broken up; friend requests
// reach the asked character's connection and its answer reaches the asker; party invitations work
// the same way, and members join, leave and are expelled with the client's party notices. Other requests are
// answered in the files beside this one (one a part of the game), each by a method
// `void On(Session session, SomeRequest request, List<ResponsePacket> answers)` that Handle finds by the
// request's type; a request that has no handler of its own is answered with its response type, result set
// to success and empty lists, so the screen goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

partial class GameState
{
    public const int MaxCharacters = 4;

    public class Character
    {
        public int no;
        public string name;
        public int sexNo, faceNo, hairType, hairColorNo, bodyColorNo, jobNo;
        public short level = 1;
        public int hp = StartHp, maxHp = StartHp, sp = StartSp, maxSp = StartSp;
        public int fieldNo;
        public int channelNo = 1;
        public int money;
        public List<InventoryListResponsePacket.Bag> bag = new List<InventoryListResponsePacket.Bag>();
        public int guildNo;
        public List<Mail> mails = new List<Mail>();
        public List<int> friendNos = new List<int>();
        public List<int> friendAskerNos = new List<int>();
        public long partyId;
        public List<int> partyInviterNos = new List<int>();
        /// <summary>Bag unique numbers of what is worn, by EquipListResponsePacket.EquipParts, and of the avatar items over them (0: none).</summary>
        public long[] equipUids = new long[EquipSlots];
        public long[] avatarUids = new long[AvatarSlots];
        public DateTime created = DateTime.Now;
    }

    /// <summary>HP and SP a new character starts with (full).</summary>
    public const int StartHp = 100;
    public const int StartSp = 50;

    /// <summary>The weight a character can carry.</summary>
    public const int MaxWeight = 1000;

    /// <summary>Equipment slots (EquipListResponsePacket.EquipParts) and avatar slots the client reads.</summary>
    public const int EquipSlots = 11;
    public const int AvatarSlots = 9;

    public class Party
    {
        public long id;
        public int leaderNo;
        public List<int> memberNos = new List<int>();
    }

    public const int PartyMax = 4;

    public class Mail
    {
        public long no;
        public MailGroup group;
        public int senderNo;
        public string senderName;
        public string title;
        public string message;
        public int itemNo;
        public int itemCount;
        public bool isRead;
        public bool isProtected;
        public DateTime created;
    }

    /// <summary>Field a character enters first (the first field of the client's field table).</summary>
    public int startFieldNo = 1;

    public const int ChannelCount = 3;
    public const int ChannelCapacity = 50;
    public const int BagCapacity = 100;
    public const int BagPageSize = 100;

    public class Account
    {
        public string uniqueId;
        public List<Character> characters = new List<Character>();
        public int lastLoginCharacterNo;
        public string termAgreeTime = string.Empty;
    }

    /// <summary>Start-up flags the web API reports.</summary>
    public bool isUnderReview;
    public string reviewVersion = string.Empty;
    public bool isGameMaintenance;

    readonly object gate = new object();
    readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();
    int nextCharacterNo = 1;
    int nextItemUniqueNo = 1;
    long nextMailNo = 1;
    long nextPartyId = 1;
    readonly Dictionary<long, Party> parties = new Dictionary<long, Party>();

    readonly HashSet<Session> sessions = new HashSet<Session>();

    /// <summary>The connection closed: its character is no longer in the field.</summary>
    public void Leave(Session session)
    {
        lock (gate)
        {
            LeaveField(session);
            sessions.Remove(session);
        }
    }

    public List<ResponsePacket> Handle(Session session, RequestPacket request)
    {
        lock (gate)
        {
            sessions.Add(session);
            var answers = new List<ResponsePacket>();
            Console.WriteLine("<- " + request.GetType().Name);
            if (request is AuthRequest)
            {
                answers.Add(Auth(session, (AuthRequest)request));
            }
            else if (session.account == null)
            {
                answers.Add(new ErrorResponsePacket());
            }
            else if (request is TermsAgreeReportRequest)
            {
                session.account.termAgreeTime = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
                answers.Add(new TermsAgreeReportResponse { result = ServerApiResult.Success });
            }
            else if (request is ChrListRequestPacket)
            {
                CharacterList(session, answers);
            }
            else if (request is ChrAddRequestPacket)
            {
                answers.Add(AddCharacter(session, (ChrAddRequestPacket)request));
            }
            else if (request is CharaDelRequest)
            {
                answers.Add(DeleteCharacter(session, (CharaDelRequest)request));
            }
            else if (request is ChrStatRequestPacket)
            {
                answers.Add(Status(session));
            }
            else if (request is CommandRequestPacket)
            {
                Command(session, (CommandRequestPacket)request, answers);
            }
            else if (session.character != null && request is EquipListRequestPacket)
            {
                var response = new EquipListResponsePacket();
                response.inEquipItemList = (long[])session.character.equipUids.Clone();
                response.avatarItemList = (long[])session.character.avatarUids.Clone();
                answers.Add(response);
            }
            else if (session.character != null && request is InventoryListRequestPacket)
            {
                answers.Add(InventoryList(session.character));
            }
            else if (session.character != null && request is InventoryListByPageRequest)
            {
                answers.Add(InventoryPage(session.character, ((InventoryListByPageRequest)request).idx));
            }
            else if (session.character != null && request is InventoryDumpRequestPacket)
            {
                answers.Add(InventoryDump(session.character, (InventoryDumpRequestPacket)request));
            }
            else if (session.character != null && request is FrinedAskRequest)
            {
                FriendAsk(session, (FrinedAskRequest)request, answers);
            }
            else if (session.character != null && request is FrinedAnswerRequest)
            {
                answers.Add(FriendAnswer(session, (FrinedAnswerRequest)request));
            }
            else if (session.character != null && request is FrinedDelRequest)
            {
                answers.Add(FriendDelete(session.character, ((FrinedDelRequest)request).charactor_no));
            }
            else if (session.character != null && request is FriendInfoRequestPacket)
            {
                answers.Add(FriendList(session.character));
            }
            else if (request is MobfieldInfoRequest)
            {
                answers.Add(Channels(((MobfieldInfoRequest)request).field_no));
            }
            else if (request is MobfieldInRequest)
            {
                answers.Add(FieldIn(session));
                // Entering the field, the character is told its status, as after each change of it.
                if (session.character != null) answers.Add(Status(session));
            }
            else if (session.character != null && request is MoveDetailRequestPacket)
            {
                Move(session, (MoveDetailRequestPacket)request, answers);
            }
            else if (request is ChrInfoRequestPacket)
            {
                var seat = ((ChrInfoRequestPacket)request).seatId;
                var info = (ResponsePacket)ChrInfo(seat, session) ?? MobInfo(session, seat);
                if (info != null) answers.Add(info);
            }
            else if (request is PingRequestPacket)
            {
                if (session.inField && session.character != null) TellMobs(session, answers);
            }
            else if (Handlers.TryGetValue(request.GetType(), out var handler))
            {
                try
                {
                    handler.Invoke(this, new object[] { session, request, answers });
                }
                catch (TargetInvocationException e)
                {
                    Console.WriteLine("handler of " + request.GetType().Name + " failed: " + e.InnerException);
                }
            }
            else
            {
                var answer = DefaultAnswer(request);
                if (answer != null) answers.Add(answer);
            }
            foreach (var a in answers) Console.WriteLine("-> " + a.GetType().Name);
            return answers;
        }
    }

    AuthResponse Auth(Session session, AuthRequest request)
    {
        var response = new AuthResponse();
        if (string.IsNullOrEmpty(request.unique_id))
        {
            response.inResult = (int)ServerApiResult.NO_CERTIFICATION;
            return response;
        }
        Account account;
        if (!accounts.TryGetValue(request.unique_id, out account))
        {
            account = new Account { uniqueId = request.unique_id };
            accounts.Add(request.unique_id, account);
        }
        session.account = account;
        response.inResult = (int)ServerApiResult.TCP_SUCCEED;
        response.gmFlag = false;
        response.termAgreeTime = account.termAgreeTime;
        return response;
    }

    void CharacterList(Session session, List<ResponsePacket> answers)
    {
        var account = session.account;
        // The avatars go first: the client collects them while it waits for the list.
        foreach (var c in account.characters)
        {
            var avatar = new ChrAvatar2ResponsePacket();
            avatar.inCharactorNumber = c.no;
            avatar.inSexNo = c.sexNo;
            avatar.inFaceNo = c.faceNo;
            avatar.inHairType = c.hairType;
            avatar.inHairColorNo = c.hairColorNo;
            avatar.inBody_color_no = c.bodyColorNo;
            answers.Add(avatar);
        }
        var list = new ChrListResponsePacket();
        list.inChrNum = (byte)account.characters.Count;
        list.inLastLoginCharacterNo = account.lastLoginCharacterNo;
        list.inCharaInfo = account.characters.ConvertAll(c =>
        {
            var info = new ChrListResponsePacket.LoginCharacterInfo();
            info.inCharaNo = c.no;
            info.inCharaName = c.name;
            info.inFieldNo = c.fieldNo;
            object boxed = info;
            Set(boxed, "inLevel", (int)c.level);
            Set(boxed, "inJobNo", c.jobNo);
            Set(boxed, "inSexNo", c.sexNo);
            return (ChrListResponsePacket.LoginCharacterInfo)boxed;
        }).ToArray();
        answers.Add(list);
    }

    ChrAddResponsePacket AddCharacter(Session session, ChrAddRequestPacket request)
    {
        var response = new ChrAddResponsePacket();
        var account = session.account;
        bool nameTaken = false;
        foreach (var a in accounts.Values)
            foreach (var c in a.characters)
                if (c.name == request.name) nameTaken = true;
        if (string.IsNullOrEmpty(request.name) || nameTaken || account.characters.Count >= MaxCharacters)
        {
            Set(response, "result", ServerApiResult.FAILED);
            return response;
        }
        var chara = new Character
        {
            no = nextCharacterNo++,
            name = request.name,
            sexNo = request.sexNo,
            faceNo = request.faceNo,
            hairType = request.hairType,
            hairColorNo = request.hairColorNo,
            bodyColorNo = request.bodyColorNo,
            jobNo = request.jobNo,
        };
        account.characters.Add(chara);
        chara.mails.Add(Greeting(chara));
        Set(response, "result", ServerApiResult.SUCCESS);
        Set(response, "inCharaNo", chara.no);
        return response;
    }

    CharaDelResponse DeleteCharacter(Session session, CharaDelRequest request)
    {
        var response = new CharaDelResponse();
        int removed = session.account.characters.RemoveAll(c => c.no == request.playerNo);
        if (removed > 0 && session.account.lastLoginCharacterNo == request.playerNo)
        {
            session.account.lastLoginCharacterNo = 0;
        }
        response.result = removed > 0 ? PacketResult.SUCCESS : PacketResult.FAILURE;
        return response;
    }

    ChrStatResponsePacket Status(Session session)
    {
        var response = new ChrStatResponsePacket();
        var c = session.character;
        if (c != null)
        {
            response.inBaseLv = c.level;
            response.inJobNo = (byte)c.jobNo;
            response.inHaveMoney = c.money;
            response.inHP = c.hp;
            response.inMaxHP = c.maxHp;
            response.inSP = c.sp;
            response.inMaxSP = c.maxSp;
            FillStatus(c, response);
            response.inMaxWeight = MaxWeight;
            response.inAdventurePoint = DungeonPointOf(c);
            Set(response, "inName", c.name);
            Guild guild;
            if (guilds.TryGetValue(c.guildNo, out guild)) Set(response, "inGuildName", guild.name);
        }
        return response;
    }

    /// <summary>
    /// mapchange FIELD [x y z angle [CHARACTER]] (mapchange_rpos FIELD x y z: about a spot): chooses the character (when given) and moves it
    /// to FIELD; a command that a part of the game answers (CommandNAME) gives its result; other commands are acknowledged with zeros.
    /// </summary>
    void Command(Session session, CommandRequestPacket request, List<ResponsePacket> answers)
    {
        var args = string.IsNullOrEmpty(request.args) ? new string[0] : request.args.Split(' ');
        if ((request.command == "mapchange" || request.command == "mapchange_rpos") && args.Length > 0)
        {
            // the first character this connection chooses logs in: it hears the notices its guild's state gives
            bool login = session.character == null;
            int field = RoomMap(session, int.Parse(args[0], CultureInfo.InvariantCulture));
            if (args.Length > 5)
            {
                int no = int.Parse(args[5], CultureInfo.InvariantCulture);
                session.character = session.account.characters.Find(c => c.no == no) ?? session.character;
            }
            if (session.character == null && session.account.characters.Count > 0)
            {
                session.character = session.account.characters.Find(c => c.no == session.account.lastLoginCharacterNo) ?? session.account.characters[0];
            }
            if (session.character != null)
            {
                LeaveField(session);
                // it stands where the command says (a portal's or the return point's spot; 0 0 0: none), else where it
                // stood in a field it stays in, else at the field's start
                var spot = args.Length > 3 ? new UnityEngine.Vector3(float.Parse(args[1], CultureInfo.InvariantCulture), float.Parse(args[2], CultureInfo.InvariantCulture), float.Parse(args[3], CultureInfo.InvariantCulture)) : UnityEngine.Vector3.zero;
                if (spot != UnityEngine.Vector3.zero) session.position = spot;
                else if (field != 0 && field != session.character.fieldNo) session.position = UnityEngine.Vector3.zero;
                // a change that names no field (0) keeps the character where it stands, in its room too
                LeaveRoom(session.character, field != 0 ? field : session.character.fieldNo);
                // a fallen character leaves the field (the death dialog's return home) with its HP again
                if (session.character.hp <= 0) session.character.hp = session.character.maxHp;
                if (field != 0) session.character.fieldNo = field;
                else if (session.character.fieldNo == 0) session.character.fieldNo = startFieldNo;
                session.account.lastLoginCharacterNo = session.character.no;
            }
            var change = new MobfieldChangeResponsePacket();
            Set(change, "mapNo", session.character != null ? session.character.fieldNo : field);
            change.isCompleteTutorial = session.character != null && RecordsOf(session.character).tutorialCleared;
            answers.Add(change);
            if (login) RoomCommand(session, "GuildRoomOpenCheck", args);
            return;
        }
        if (request.isDebug && session.character != null && request.command == "cheatItem" && args.Length >= 2)
        {
            AddItem(session.character, int.Parse(args[0], CultureInfo.InvariantCulture), int.Parse(args[1], CultureInfo.InvariantCulture));
            return;
        }
        if (request.isDebug && session.character != null && request.command == "cheatMoney" && args.Length >= 1)
        {
            session.character.money += int.Parse(args[0], CultureInfo.InvariantCulture);
            return;
        }
        RoomCommand(session, request.command, args);
        var response = new CommandResponsePacket();
        response.command = request.command;
        response.resultS = new[] { "0", "0", "0" };
        if (request.command == "GetSrvTime")
        {
            // the server's clock, in Unix seconds
            response.resultS[0] = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString(CultureInfo.InvariantCulture);
        }
        CharacterCommand(session, request.command, args, response);
        // a command of a part of the game: string[] CommandNAME(Session, string[] args) in the file of that part gives the result fields
        var named = typeof(GameState).GetMethod("Command" + request.command, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(Session), typeof(string[]) }, null);
        if (named != null) response.resultS = (string[])named.Invoke(this, new object[] { session, args });
        if (request.command == "GetDungeonPoint") DungeonPoint(session.character, response.resultS);
        answers.Add(response);
    }

    /// <summary>Adds amount to the stack of itemNo, or a new stack (one a piece of equipment, Equipment.cs).</summary>
    void AddItem(Character c, int itemNo, int amount)
    {
        for (; !Stacks(itemNo) && amount > 1; amount--) AddItem(c, itemNo, 1);
        int index = c.bag.FindIndex(b => b.itemNo == itemNo);
        if (index >= 0 && Stacks(itemNo))
        {
            var stack = c.bag[index];
            stack.itemCount += amount;
            c.bag[index] = stack;
            TellQuestItems(c);
            return;
        }
        var bag = new InventoryListResponsePacket.Bag();
        bag.itemNo = itemNo;
        bag.itemCount = amount;
        bag.itemUniqueNo = nextItemUniqueNo++;
        bag.index = c.bag.Count;
        bag.enable_syvodex = SyvoDexEnabled(itemNo);
        bag.enable_mail_attach = true;
        bag.tradeState = Item(itemNo) is ItemElement item && item.isTradeMaster && item.isTrade == 1 ? 2 : 0;
        c.bag.Add(NewItemValues(bag));
        TellQuestItems(c);
    }

    InventoryListResponsePacket InventoryList(Character c)
    {
        var response = new InventoryListResponsePacket();
        response.inBag = c.bag.ToArray();
        response.inBagItemCount = c.bag.Count;
        response.inBagFrameCount = BagCapacity;
        return response;
    }

    /// <summary>Page page of the bag, BagPageSize stacks a page.</summary>
    InventoryListByPageResponsePacket InventoryPage(Character c, int page)
    {
        var response = new InventoryListByPageResponsePacket();
        int start = Math.Min(page * BagPageSize, c.bag.Count);
        response.dataS = c.bag.GetRange(start, Math.Min(BagPageSize, c.bag.Count - start)).ToArray();
        response.splitIdx = page;
        response.maxSplit = Math.Max(1, (c.bag.Count + BagPageSize - 1) / BagPageSize);
        response.capacity = BagCapacity;
        return response;
    }

    /// <summary>Throws away count of the stack itemUniqueNo.</summary>
    InventoryDumpResponsePacket InventoryDump(Character c, InventoryDumpRequestPacket request)
    {
        var response = new InventoryDumpResponsePacket();
        int index = BagIndex(c, request.itemUniqueNo);
        if (index < 0)
        {
            response.inResult = InventoryDumpResponsePacket.Result.NOT_FOUND;
        }
        else if (request.m_NowCount <= 0 || request.m_NowCount > c.bag[index].itemCount)
        {
            response.inResult = InventoryDumpResponsePacket.Result.FAIL_AMOUNT_OVER;
        }
        else
        {
            TakeFrom(c.bag, index, request.m_NowCount);
            response.inResult = InventoryDumpResponsePacket.Result.SUCCESS;
        }
        return response;
    }

    Character FindCharacter(int no)
    {
        foreach (var a in accounts.Values)
            foreach (var c in a.characters)
                if (c.no == no) return c;
        return null;
    }

    Session SessionOf(int characterNo)
    {
        foreach (var s in sessions)
            if (s.character != null && s.character.no == characterNo) return s;
        return null;
    }

    /// <summary>
    /// Asks character charactor_no to be friends: the asked one, when connected, is prompted
    /// (FriendPromptRespons); the asker hears the outcome (FriendAskRespons) when it answers.
    /// </summary>
    void FriendAsk(Session session, FrinedAskRequest request, List<ResponsePacket> answers)
    {
        var c = session.character;
        var target = FindCharacter(request.charactor_no);
        var targetSession = SessionOf(request.charactor_no);
        ServerApiResult refusal = ServerApiResult.SUCCESS;
        if (target == null || target == c) refusal = ServerApiResult.NOT_FOUND;
        else if (c.friendNos.Contains(target.no)) refusal = ServerApiResult.ALREADY_JOINED;
        else if (targetSession == null) refusal = ServerApiResult.Friend_NG;
        if (refusal != ServerApiResult.SUCCESS)
        {
            var response = new FriendAskRespons();
            response.charactor_no = request.charactor_no;
            response.result = refusal;
            answers.Add(response);
            return;
        }
        if (!target.friendAskerNos.Contains(c.no)) target.friendAskerNos.Add(c.no);
        var prompt = new FriendPromptRespons();
        prompt.charactor_no = c.no;
        prompt.charactor_name = c.name;
        prompt.message = request.message;
        targetSession.Push(prompt);
    }

    /// <summary>The asked character answers; both become friends on yes, and the asker is told.</summary>
    FriendAnswerRespons FriendAnswer(Session session, FrinedAnswerRequest request)
    {
        var c = session.character;
        var response = new FriendAnswerRespons();
        var asker = FindCharacter(request.charactor_no);
        if (asker == null || !c.friendAskerNos.Remove(asker.no))
        {
            response.result = ServerApiResult.NOT_FOUND;
            return response;
        }
        if (request.answer)
        {
            if (!c.friendNos.Contains(asker.no)) c.friendNos.Add(asker.no);
            if (!asker.friendNos.Contains(c.no)) asker.friendNos.Add(c.no);
        }
        var askerSession = SessionOf(asker.no);
        if (askerSession != null)
        {
            var outcome = new FriendAskRespons();
            outcome.charactor_no = c.no;
            outcome.result = ServerApiResult.SUCCESS;
            outcome.userResult = request.answer;
            askerSession.Push(outcome);
        }
        response.result = ServerApiResult.SUCCESS;
        return response;
    }

    FriendDelRespons FriendDelete(Character c, int friendNo)
    {
        var response = new FriendDelRespons();
        var friend = FindCharacter(friendNo);
        if (friend == null || !c.friendNos.Remove(friendNo))
        {
            response.result = ServerApiResult.NOT_FOUND;
            return response;
        }
        friend.friendNos.Remove(c.no);
        response.result = ServerApiResult.SUCCESS;
        return response;
    }

    FriendInfoResponsePacket FriendList(Character c)
    {
        var response = new FriendInfoResponsePacket();
        var infos = new List<FriendInfo>();
        foreach (var no in c.friendNos)
        {
            var friend = FindCharacter(no);
            if (friend == null) continue;
            object info = new FriendInfo();
            Set(info, "inCharaNo", friend.no);
            Set(info, "inCharaName", friend.name);
            Set(info, "inJobNo", friend.jobNo);
            Set(info, "inLevel", (int)friend.level);
            Set(info, "inLogined", SessionOf(friend.no) != null);
            Set(info, "login_channel", friend.channelNo);
            infos.Add((FriendInfo)info);
        }
        response.infoS = infos.ToArray();
        return response;
    }

    void Notify(int characterNo, string command, string args)
    {
        var session = SessionOf(characterNo);
        if (session == null) return;
        var notice = new CommandPacket();
        notice.command = command;
        notice.all_args = args;
        session.Push(notice);
    }

    /// <summary>The channels of field_no, each with how full it is from the connected characters standing there.</summary>
    MobfieldInfoRespons Channels(int fieldNo)
    {
        var response = new MobfieldInfoRespons();
        var infos = new List<MobfieldInfo>();
        for (int channel = 1; channel <= ChannelCount; channel++)
        {
            int players = 0;
            foreach (var session in sessions)
            {
                var c = session.character;
                if (c != null && c.fieldNo == fieldNo && c.channelNo == channel) players++;
            }
            object info = new MobfieldInfo();
            Set(info, "channel", channel);
            Set(info, "field_no", fieldNo);
            Set(info, "connection_status_percent", players * 100 / ChannelCapacity);
            infos.Add((MobfieldInfo)info);
        }
        response.infoS = infos.ToArray();
        return response;
    }

    /// <summary>The field the chosen character stands in (the last mapchange).</summary>
    MobfieldInResponse FieldIn(Session session)
    {
        var response = new MobfieldInResponse();
        int field = session.character != null ? session.character.fieldNo : 0;
        response.inFieldNumber = field;
        response.inFieldGeometryNumber = GeometryOf(field);
        // a room's map (its number not the field's) names the monsters of its field, whose models the client loads with the map
        response.mob_idS = session.character == null ? new int[0] : MobsOf(session.character).ConvertAll(m => m.monster.monster_no).ToArray();
        if (session.seatNo == 0) session.seatNo = FreeSeatNo();
        response.inSeatNumber = session.seatNo;
        response.inPos = session.position;
        return response;
    }

    /// <summary>Seats of the players: above the monster seats of every field (the field's capacity) and at most
    /// 1000, the range the client reads as other players: the lowest that no connection holds (a closed one's
    /// seat is free again; counting on, the seats of a long run passed 1000 and its players were not shown).</summary>
    SeatNo FreeSeatNo()
    {
        int seat = 901;
        while (System.Linq.Enumerable.Any(sessions, s => s.seatNo == seat)) seat++;
        return seat;
    }

    /// <summary>The other connections whose characters stand, seen, in the field and channel of session's.</summary>
    List<Session> Neighbours(Session session)
    {
        var list = new List<Session>();
        var me = session.character;
        if (me == null) return list;
        foreach (var other in sessions)
        {
            var c = other.character;
            if (other != session && other.inField && c != null && c.fieldNo == me.fieldNo && c.channelNo == me.channelNo) list.Add(other);
        }
        return list;
    }

    static MoveDetailResponsePacket MoveOf(Session session)
    {
        var move = new MoveDetailResponsePacket();
        move.inSeatNumber = session.seatNo;
        move.inPos = session.position;
        move.inRot = session.rotation;
        return move;
    }

    /// <summary>A character moved: the others in its field see it there; on its first move in a field it sees them.</summary>
    void Move(Session session, MoveDetailRequestPacket request, List<ResponsePacket> answers)
    {
        session.position = new UnityEngine.Vector3(request.x, request.y, request.z);
        session.rotation = new UnityEngine.Vector3(request.rotationX, request.rotationY, request.rotationZ);
        foreach (var other in Neighbours(session))
        {
            other.Push(MoveOf(session));
            if (!session.inField) answers.Add(MoveOf(other));
        }
        if (!session.inField) ShowMobs(session, answers);
        session.inField = true;
    }

    /// <summary>The character leaves its field: the others there lose sight of it.</summary>
    void LeaveField(Session session)
    {
        if (!session.inField) return;
        foreach (var other in Neighbours(session))
        {
            var gone = new MobfieldOutResponse();
            gone.seatId = session.seatNo;
            other.Push(gone);
        }
        session.inField = false;
    }

    /// <summary>Who sits in a seat (null when nobody does: the client stops waiting by itself).</summary>
    ChrInfoResponsePacket ChrInfo(SeatNo seat, Session asker = null)
    {
        foreach (var other in sessions)
        {
            var c = other.character;
            if (c == null || !other.inField || other.seatNo != seat) continue;
            var info = new ChrInfoResponsePacket();
            info.inSeatNumber = seat;
            info.inPlayerNo = c.no;
            info.inCharaName = c.name;
            info.inProfession = c.jobNo;
            info.level = c.level;
            info.hp_rate_100 = 100;
            info.teamType = TeamSeenBy(asker, c);
            info.move_speed_rate = 1f;
            info.guild_no = c.guildNo;
            Guild guild;
            info.guild_name = guilds.TryGetValue(c.guildNo, out guild) ? guild.name : string.Empty;
            return info;
        }
        return null;
    }

    /// <summary>A table of the client's shipped data (xml/dat/NAME.txt, NAME the table's class), read once.</summary>
    static T Table<T>() where T : DatTableBase, new()
    {
        lock (tables)
        {
            DatTableBase table;
            if (!tables.TryGetValue(typeof(T), out table))
            {
                table = Loaded(new T());
                tables.Add(typeof(T), table);
            }
            return (T)table;
        }
    }

    /// <summary>The table with its rows read from the shipped data (xml/dat/FileName.txt), where that file is.</summary>
    static T Loaded<T>(T table) where T : DatTableBase
    {
        string path = Path.Combine(DataFolder, table.FileName + ".txt");
        if (File.Exists(path)) table.Load(File.ReadAllText(path));
        return table;
    }

    static readonly Dictionary<Type, DatTableBase> tables = new Dictionary<Type, DatTableBase>();

    /// <summary>Folder of the shipped data tables (xml/dat); Program sets it from the settings path, else it is
    /// found above the program's folder, where the repository holds it.</summary>
    public static string dataFolder;

    static string DataFolder
    {
        get
        {
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dataFolder == null && dir != null; dir = dir.Parent)
            {
                string candidate = Path.Combine(dir.FullName, "game", "resources", "StreamingAssets", "xml", "dat");
                if (Directory.Exists(candidate)) dataFolder = candidate;
            }
            return dataFolder ?? string.Empty;
        }
    }

    /// <summary>The handlers of the other files: each method On(Session, a request type, List of answers), by that type.</summary>
    static readonly Dictionary<Type, MethodInfo> Handlers = FindHandlers();

    static Dictionary<Type, MethodInfo> FindHandlers()
    {
        var handlers = new Dictionary<Type, MethodInfo>();
        foreach (var m in typeof(GameState).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
        {
            var p = m.GetParameters();
            if (m.Name == "On" && p.Length == 3 && p[0].ParameterType == typeof(Session) && typeof(RequestPacket).IsAssignableFrom(p[1].ParameterType)
                && p[2].ParameterType == typeof(List<ResponsePacket>))
            {
                handlers.Add(p[1].ParameterType, m);
            }
        }
        return handlers;
    }

    /// <summary>The request's own response type with result success and empty lists.</summary>
    static ResponsePacket DefaultAnswer(RequestPacket request)
    {
        for (var t = request.GetType(); t != null; t = t.BaseType)
        {
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(RequestPacket<>))
            {
                var response = (ResponsePacket)Activator.CreateInstance(t.GetGenericArguments()[0], true);
                FillEmpty(response, 0);
                Set(response, "result", ServerApiResult.SUCCESS);
                return response;
            }
        }
        return null;
    }

    /// <summary>Empty lists and strings, and empty objects for class fields, so a reader finds no null.</summary>
    static void FillEmpty(object target, int depth)
    {
        foreach (var f in target.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            var type = f.FieldType;
            if (f.IsInitOnly || f.GetValue(target) != null) continue;
            if (type.IsArray) f.SetValue(target, Array.CreateInstance(type.GetElementType(), 0));
            else if (type == typeof(string)) f.SetValue(target, string.Empty);
            else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(type));
            else if (depth < 3 && type.IsClass && !type.IsAbstract && !typeof(UnityEngine.Object).IsAssignableFrom(type) && !typeof(Delegate).IsAssignableFrom(type)
                && type.GetConstructor(Type.EmptyTypes) != null)
            {
                var inner = Activator.CreateInstance(type);
                FillEmpty(inner, depth + 1);
                f.SetValue(target, inner);
            }
        }
    }

    /// <summary>
    /// Sets a public field when the packet has it, converting the value to its type (a struct must
    /// be passed boxed, and unboxed after the last Set).
    /// </summary>
    static void Set(object target, string name, object value)
    {
        var f = target.GetType().GetField(name, BindingFlags.Public | BindingFlags.Instance);
        if (f == null) return;
        var type = Nullable.GetUnderlyingType(f.FieldType) ?? f.FieldType;
        if (type.IsEnum) f.SetValue(target, Enum.ToObject(type, Convert.ToInt32(value)));
        else if (type.IsPrimitive || type == typeof(string)) f.SetValue(target, Convert.ChangeType(value, type, CultureInfo.InvariantCulture));
    }
}
