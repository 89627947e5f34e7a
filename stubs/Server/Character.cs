// Stand-in for the game's server: a character's growth and looks. Each character has base stats and free
// status points, which the status screen reads and simulates spending (ChrStatCalc); a profile message that
// its owner sets and anyone reads; the status effects (buffs) running on it with their times; its looks as the
// hair salon changes them, for money and items; its name as it is changed (the old ones are kept). The game's data tables that these rules read (skills, jobs, constants) are the client's shipped files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

partial class GameState
{
    /// <summary>Base stats a new character starts with (each), and its free status points.</summary>
    public const short StartStat = 5;
    public const short StartStatPoints = 10;

    /// <summary>What a character grows and keeps beside GameState.Character.</summary>
    public class Growth
    {
        public short str = StartStat, vit = StartStat, intel = StartStat, dex = StartStat, men = StartStat;
        public short statPt = StartStatPoints;
        public string profile = string.Empty;
        public List<Buff> buffs = new List<Buff>();
        public int jobExp = StartJobExp;
        public HashSet<int> learned = new HashSet<int>();
        /// <summary>The last skill boost: when it began, how long it boosts and then cools down.</summary>
        public DateTime boostStart;
        public int boostSeconds, coolSeconds;
        public List<StoredJob> jobs = new List<StoredJob>();
        public List<string> oldNames = new List<string>();
        /// <summary>Rebirths so far, and the quests cleared (the reincarnation's conditions).</summary>
        public int reincarnations;
        public HashSet<int> clearedQuests = new HashSet<int>();
    }

    /// <summary>A status effect on a character: the buff (BuffExData id), the item that gave it, its length.</summary>
    public class Buff
    {
        public int id;
        public int itemNo;
        public int seconds;
        public DateTime start;
    }

    readonly Dictionary<int, Growth> growths = new Dictionary<int, Growth>();

    /// <summary>What c keeps in one of the server's tables of the characters' states, made at its first use.</summary>
    static T StateOf<T>(Dictionary<int, T> states, Character c) where T : new()
    {
        T state;
        if (!states.TryGetValue(c.no, out state)) states.Add(c.no, state = new T());
        return state;
    }

    Growth GrowthOf(Character c)
    {
        return StateOf(growths, c);
    }

    /// <summary>The base stats and points of c in a status answer.</summary>
    void FillStatus(Character c, ChrStatResponsePacket response)
    {
        var g = GrowthOf(c);
        response.inBaseSTR = g.str;
        response.inBaseVIT = g.vit;
        response.inBaseINT = g.intel;
        response.inBaseDEX = g.dex;
        response.inBaseMEN = g.men;
        response.inStatPt = g.statPt;
        response.inJobNowExp = g.jobExp;
        response.inReincarnationCount = g.reincarnations;
        if (response.inGuildName == null) response.inGuildName = string.Empty;
    }

    /// <summary>What the stats would be with the points spread as asked (nothing is spent: more points than the
    /// character has change nothing).</summary>
    void On(Session session, ChrStatCalcRequestPacket request, List<ResponsePacket> answers)
    {
        var response = new ChrStatCalcResponsePacket();
        response.result = new StatusApplyResponsepPacket.Result();
        response.status = Status(session);
        int spent = request.in_STR + request.in_VIT + request.in_INT + request.in_DEX + request.in_MEN;
        var c = session.character;
        if (c != null && spent <= GrowthOf(c).statPt && request.in_STR >= 0 && request.in_VIT >= 0 && request.in_INT >= 0 && request.in_DEX >= 0 && request.in_MEN >= 0)
        {
            response.status.inBaseSTR += request.in_STR;
            response.status.inBaseVIT += request.in_VIT;
            response.status.inBaseINT += request.in_INT;
            response.status.inBaseDEX += request.in_DEX;
            response.status.inBaseMEN += request.in_MEN;
            response.status.inStatPt -= (short)spent;
        }
        answers.Add(response);
    }

    /// <summary>The status effects still running on the character, with the seconds they have run.</summary>
    void On(Session session, BuffExListRequestPacket request, List<ResponsePacket> answers)
    {
        var response = new BuffExListResponsePacket();
        var list = new List<BuffExInfo>();
        if (session.character != null)
        {
            var buffs = GrowthOf(session.character).buffs;
            buffs.RemoveAll(b => (DateTime.Now - b.start).TotalSeconds >= b.seconds);
            foreach (var b in buffs)
            {
                int used = (int)(DateTime.Now - b.start).TotalSeconds;
                list.Add(new BuffExInfo { id = b.id, item_no = b.itemNo, time_end = b.seconds, time_use = used, time_abs_end = b.seconds, time_abs_use = used });
            }
        }
        response.BuffEx = list.ToArray();
        answers.Add(response);
    }

    /// <summary>The profile of any character (its message, set by its owner, and its guild).</summary>
    void On(Session session, GetCharacterProfileRequest request, List<ResponsePacket> answers)
    {
        var response = new GetCharacterProfileRespons();
        response.info = new GetCharacterProfileRespons.CharacterProfileInfo { character_no = request.character_no, character_name = string.Empty, guild_name = string.Empty, message = string.Empty };
        var c = FindCharacter(request.character_no);
        if (c != null)
        {
            var info = response.info;
            info.character_name = c.name;
            info.job_no = c.jobNo;
            info.level = c.level;
            info.message = GrowthOf(c).profile;
            info.create_date = (int)new DateTimeOffset(c.created).ToUnixTimeSeconds();
            info.release_enabled = true;
            var guild = GuildOf(c);
            if (guild != null)
            {
                info.guild_no = guild.no;
                info.guild_name = guild.name;
            }
        }
        answers.Add(response);
    }

    void On(Session session, SetCharacterProfileRequest request, List<ResponsePacket> answers)
    {
        var response = new SetCharacterProfileRespons { result = ServerApiResult.NOT_FOUND };
        if (session.character != null)
        {
            GrowthOf(session.character).profile = request.message ?? string.Empty;
            response.result = ServerApiResult.SUCCESS;
        }
        answers.Add(response);
    }

    /// <summary>The hair salon: the looks asked for (0, or -1 for the face, keeps one), paid with the prices and items of
    /// the salon's tables; refused when one is not offered or the money or items fall short.</summary>
    void On(Session session, HairSalonModifyRequest request, List<ResponsePacket> answers)
    {
        var response = new HairSalonModifyResponse { result = ServerApiResult.FAILED };
        answers.Add(response);
        var c = session.character;
        if (c == null) return;
        var changes = new List<IHairSatonTypeElement>();
        bool offered = Offer(Table<HairSalonTypeListData>().elements, request.hairType, changes)
            & Offer(Table<HairSalonColorListData>().elements, request.hairColor, changes)
            & Offer(Table<HairSalonSkinColorListData>().elements, request.skinColor, changes)
            & Offer(Table<HairSalonFaceListData>().elements, request.faceType < 0 ? 0 : request.faceType, changes);
        int price = changes.Sum(e => e.Price);
        if (!offered || changes.Count == 0) return;
        if (request.useMakeupStone)
        {
            // a makeup stone (the constant's item) pays for the whole change instead of the money and items
            int stone = ConstInt(GameConstants.HAIR_SALON_MAKEUP_STONE_NO, 0);
            if (!c.bag.Any(b => b.itemNo == stone)) return;
            TakeItem(c, stone, 1);
        }
        else
        {
            if (changes.Any(e => e.ItemNo != 0 && CountOf(c, e.ItemNo) < e.ItemCount) || !PayMoney(c, price)) return;
            foreach (var e in changes) if (e.ItemNo != 0) TakeItem(c, e.ItemNo, e.ItemCount);
        }
        if (request.hairType != 0) c.hairType = request.hairType;
        if (request.hairColor != 0) c.hairColorNo = request.hairColor;
        if (request.skinColor != 0) c.bodyColorNo = request.skinColor;
        if (request.faceType > 0) c.faceNo = request.faceType;
        response.result = ServerApiResult.SUCCESS;
    }

    /// <summary>Adds the salon's row of id to changes (0 asks for none); false when no row has that id.</summary>
    static bool Offer<T>(IEnumerable<T> rows, int id, List<IHairSatonTypeElement> changes) where T : IHairSatonTypeElement
    {
        if (id == 0) return true;
        foreach (var row in rows)
        {
            if (row.ID != id) continue;
            changes.Add(row);
            return true;
        }
        return false;
    }

    /// <summary>RenameSelf NO NAME: the account's own character takes a name no one has (its old names are kept);
    /// GetNameChangeHistory NO: a character's old names, oldest first.</summary>
    void NameCommand(Session session, string command, string[] args, CommandResponsePacket response)
    {
        var c = args.Length > 0 ? FindCharacter(int.Parse(args[0], System.Globalization.CultureInfo.InvariantCulture)) : null;
        if (command == "GetNameChangeHistory")
        {
            response.resultS = c != null ? GrowthOf(c).oldNames.ToArray() : new string[0];
            return;
        }
        string name = args.Length > 1 ? string.Join(" ", args, 1, args.Length - 1) : string.Empty;
        bool taken = accounts.Values.Any(a => a.characters.Any(x => x.name == name));
        response.resultS[0] = ((int)ServerApiResult.FAILED).ToString(System.Globalization.CultureInfo.InvariantCulture);
        if (c == null || session.account == null || !session.account.characters.Contains(c) || string.IsNullOrEmpty(name) || taken) return;
        GrowthOf(c).oldNames.Add(c.name);
        c.name = name;
        response.resultS[0] = ((int)ServerApiResult.SUCCESS).ToString(System.Globalization.CultureInfo.InvariantCulture);
    }
}
