// Stand-in for the game's server: a character's records and the debug commands.
// Achievements are the rows of the client's achievement table; the server's own columns say what clears one (a
// condition and its target: login days, friends, level, the tutorial's end, pets had) and what it gives (an item, money).
// An achievement is cleared when its condition is met at a check (the login bonus, the achievement lists, the
// tutorial's end, the pet gift), which tells the character (AchieveNotify); its reward is taken once, alone or with all others.
// The inspection ranking lists every character by the inspection its records keep (nothing in the stand-in raises
// it from 0): a character's rank is one more than the characters above it, so equals share a rank.
// The debug commands that the client's debug panels send as chat ("/item 100001 3").
// A command applies to the speaker's character when its result shows on a screen: /item puts items in the bag
// (one when no count is given), /setPvPScore and /setGvGScore keep a score that /getPvPScore and /getGvGScore tell
// back as a system message. Other commands are told as unknown; a text that is no command is left to the chat.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

partial class GameState
{
    /// <summary>The server's columns of a row of the achievement table.</summary>
    public class AchievementRule
    {
        public int achive_no;
        public string condition;
        public int target;
        public int reward_item_no;
        public int reward_item_count;
        public int reward_money;
    }

    public class AchievementRules : DatTable<AchievementRule>
    {
        public AchievementRules() : base("AchievementData") { }
        public AchievementRule find(int no) { return FindRow(no); }
    }

    /// <summary>A character's records: its cleared achievements (true: the reward is taken), whether it left the
    /// tutorial, and its inspection.</summary>
    public class Records
    {
        public Dictionary<int, bool> cleared = new Dictionary<int, bool>();
        public bool tutorialCleared;
        public int inspection;
    }

    readonly Dictionary<int, Records> records = new Dictionary<int, Records>();

    Records RecordsOf(Character c)
    {
        return StateOf(records, c);
    }

    /// <summary>Where c stands in the condition of an achievement.</summary>
    long Progress(Character c, string condition)
    {
        switch (condition)
        {
            case "login": return LoginOf(c).totalDays;
            case "friends": return c.friendNos.Count;
            case "level": return c.level;
            case "tutorial": return RecordsOf(c).tutorialCleared ? 1 : 0;
            case "pets": return PetsOf(c).collected.Count;
            default: return 0;
        }
    }

    /// <summary>Clears what c now meets and tells its connection of each.</summary>
    void CheckAchievements(Session session)
    {
        var c = session.character;
        if (c == null) return;
        var r = RecordsOf(c);
        foreach (var rule in Table<AchievementRules>().elements)
        {
            if (rule.target <= 0 || r.cleared.ContainsKey(rule.achive_no) || Progress(c, rule.condition) < rule.target) continue;
            r.cleared.Add(rule.achive_no, false);
            session.Push(new AchieveNotifyResponsePacket { achive_no = rule.achive_no });
        }
    }

    void On(Session session, AchieveStatusListRequest request, List<ResponsePacket> answers)
    {
        CheckAchievements(session);
        var c = session.character;
        answers.Add(new AchieveStatusListResponsePacket
        {
            dataS = c == null ? new AchieveStatus[0] : Table<AchievementRules>().elements
                .Select(rule => new AchieveStatus { achive_no = rule.achive_no, value_a = Progress(c, rule.condition) }).ToArray()
        });
    }

    /// <summary>The cleared achievements of the character asked for (0: one's own).</summary>
    void On(Session session, AchieveClearListRequest request, List<ResponsePacket> answers)
    {
        var c = request.character_no == 0 ? session.character : FindCharacter(request.character_no);
        answers.Add(new AchieveClearListResponsePacket
        {
            clear_achieveS = c == null ? new AchieveClearInfo[0] : RecordsOf(c).cleared
                .Select(p => new AchieveClearInfo { achive_no = p.Key, gained = p.Value }).ToArray()
        });
    }

    /// <summary>Gives the reward of a cleared achievement once.</summary>
    void On(Session session, AchieveGainRequest request, List<ResponsePacket> answers)
    {
        if (session.character != null) Gain(session.character, request.achieve_id, new AchieveGainAllResponsePacket { gain_itemS = new MinimumItemInfo[0] });
        answers.Add(new AchieveGainResponsePacket());
        if (session.character != null) answers.Add(Status(session));
    }

    /// <summary>The characters of all accounts, by inspection and then by number.</summary>
    List<Character> InspectionOrder()
    {
        return accounts.Values.SelectMany(a => a.characters).OrderByDescending(c => RecordsOf(c).inspection).ThenBy(c => c.no).ToList();
    }

    int InspectionRank(List<Character> order, Character c)
    {
        return 1 + order.Count(o => RecordsOf(o).inspection > RecordsOf(c).inspection);
    }

    void On(Session session, InspectionRankingBoardOrderRequestPacket request, List<ResponsePacket> answers)
    {
        var order = InspectionOrder();
        answers.Add(new InspectionRankingBoardOrderResponsePacket
        {
            rankingInfo = order.Select(c => new InspectionRankingBoardOrderResponsePacket.RankingData
            {
                rank = InspectionRank(order, c), characterNo = c.no, characterName = c.name, inspection = RecordsOf(c).inspection,
            }).ToArray()
        });
    }

    void On(Session session, InspectionRankingBoardMyRankRequestPacket request, List<ResponsePacket> answers)
    {
        var c = FindCharacter(request.characterNo);
        answers.Add(c == null ? new InspectionRankingBoardMyRankResponsePacket()
            : new InspectionRankingBoardMyRankResponsePacket { rank = InspectionRank(InspectionOrder(), c), characterName = c.name, inspection = RecordsOf(c).inspection });
    }

    /// <summary>Gives the rewards of every cleared achievement not taken yet, and tells what they were.</summary>
    void On(Session session, AchieveGainAllRequest request, List<ResponsePacket> answers)
    {
        var response = new AchieveGainAllResponsePacket { result = ServerApiResult.FAILED, GainInventoryType = InventoryType.Item, gain_itemS = new MinimumItemInfo[0] };
        var c = session.character;
        if (c != null)
        {
            foreach (int no in RecordsOf(c).cleared.Where(p => !p.Value).Select(p => p.Key).ToList())
            {
                if (Gain(c, no, response)) response.result = ServerApiResult.SUCCESS;
            }
        }
        answers.Add(response);
        if (c != null) answers.Add(Status(session));
    }

    bool Gain(Character c, int achieveNo, AchieveGainAllResponsePacket told)
    {
        var r = RecordsOf(c);
        bool gained;
        var rule = Table<AchievementRules>().find(achieveNo);
        if (rule == null || !r.cleared.TryGetValue(achieveNo, out gained) || gained) return false;
        r.cleared[achieveNo] = true;
        if (rule.reward_item_no != 0)
        {
            AddItem(c, rule.reward_item_no, rule.reward_item_count);
            told.gain_itemS = told.gain_itemS.Append(new MinimumItemInfo(rule.reward_item_no, rule.reward_item_count)).ToArray();
        }
        c.money += rule.reward_money;
        told.gain_money += rule.reward_money;
        return true;
    }
    /// <summary>The scores a character's debug commands set, by character number.</summary>
    readonly Dictionary<int, int> pvpScores = new Dictionary<int, int>();
    readonly Dictionary<int, int> gvgScores = new Dictionary<int, int>();

    /// <summary>A chat line that starts with "/" is a debug command, applied here and not said; true when it was one.</summary>
    bool DebugChat(Session session, ChatRequestPacket request, List<ResponsePacket> answers)
    {
        if (session.character == null || request.text == null || !request.text.StartsWith("/")) return false;
        DebugCommand(session.character, request.text.Substring(1).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries), answers);
        return true;
    }

    /// <summary>Applies a debug command (its name and arguments) to c and tells the result as a system message.</summary>
    void DebugCommand(Character c, string[] words, List<ResponsePacket> answers)
    {
        string name = words.Length > 0 ? words[0] : string.Empty;
        int value = 0;
        bool number = words.Length > 1 && int.TryParse(words[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
        string told;
        switch (name)
        {
            case "item":
                int count = 1;
                if (!number || Table<ItemData>().find(value) == null || (words.Length > 2 && !int.TryParse(words[2], out count)) || count <= 0)
                {
                    told = "/item: no such item or count";
                    break;
                }
                AddItem(c, value, count);
                told = "item " + value + " x" + count + " is in the bag";
                break;
            case "setPvPScore":
            case "setGvGScore":
                if (!number)
                {
                    told = "/" + name + ": give a number";
                    break;
                }
                (name == "setPvPScore" ? pvpScores : gvgScores)[c.no] = value;
                told = name.Substring(3) + " " + value;
                break;
            case "getPvPScore":
            case "getGvGScore":
                int score;
                (name == "getPvPScore" ? pvpScores : gvgScores).TryGetValue(c.no, out score);
                told = name.Substring(3) + " " + score;
                break;
            default:
                told = "/" + name + ": unknown command";
                break;
        }
        answers.Add(new SysMsgResponsePacket { inMessage = told });
    }
}
