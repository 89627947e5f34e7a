// Stand-in for the game's server: quests. A character takes a quest of the client's QuestData (the command
// QuestOrderAccept), up to ConstData's QUEST_ACCEPT_MAX at once and none it has taken or cleared already, stops one
// (QuestOrderStop), and lists those it has taken (QuestAcceptListRequest; the cleared ones: Chat.cs). Each change is
// told as the client's notices (notify_quest_accept, notify_quest_stop). The fall of a taken quest's target monster
// (Defeated, Books.cs) is counted and told (notify_que_def: the counts of targetMob1..3), and so are the target items
// held when the bag gains one (notify_que_col). A quest is finished (QuestFinishRequest) once its targets are met:
// the target items leave the bag, the reward of its QuestData row (reward_money, reward_exp: the experience kept as
// the job's, rewardItem1..3 into the bag) is given, and it is cleared (notify_quest_finish); before, it is refused.
using System.Collections.Generic;
using System.Linq;

partial class GameState
{
    /// <summary>A row of the shipped QuestData as the server reads it besides the client's columns: the money and
    /// experience its finish gives.</summary>
    public class QuestRewardRow
    {
        public int quest_id;
        public int reward_money;
        public int reward_exp;
    }

    public class QuestRewardRows : DatTable<QuestRewardRow>
    {
        public QuestRewardRows() : base("QuestData") { }
        public QuestRewardRow find(int questId) { return FindRow(questId); }
    }

    /// <summary>The quests each character has taken: quest id, and the falls counted of its target monsters.</summary>
    readonly Dictionary<int, Dictionary<int, int[]>> takenQuests = new Dictionary<int, Dictionary<int, int[]>>();

    Dictionary<int, int[]> TakenQuests(Character c)
    {
        return StateOf(takenQuests, c);
    }

    static QuestTargetInfo[] MobTargets(QuestElement q) { return new[] { q.targetMob1, q.targetMob2, q.targetMob3 }; }
    static QuestTargetInfo[] ItemTargets(QuestElement q) { return new[] { q.targetItem1, q.targetItem2, q.targetItem3 }; }

    string[] CommandQuestOrderAccept(Session session, string[] args)
    {
        var c = session.character;
        int id = int.Parse(args[0]);
        var quest = Table<QuestData>().find(id);
        if (c == null || quest == null || TakenQuests(c).ContainsKey(id) || GrowthOf(c).clearedQuests.Contains(id)
            || TakenQuests(c).Count >= ConstInt(GameConstants.QUEST_ACCEPT_MAX, 1)) return new[] { Code(ServerApiResult.FAILED) };
        TakenQuests(c).Add(id, new int[3]);
        Notify(c.no, "notify_quest_accept", id.ToString());
        TellQuestItems(c);
        return new[] { Code(ServerApiResult.SUCCESS) };
    }

    string[] CommandQuestOrderStop(Session session, string[] args)
    {
        var c = session.character;
        int id = int.Parse(args[0]);
        if (c == null || !TakenQuests(c).Remove(id)) return new[] { Code(ServerApiResult.FAILED) };
        Notify(c.no, "notify_quest_stop", id.ToString());
        return new[] { Code(ServerApiResult.SUCCESS) };
    }

    void On(Session session, QuestAcceptListRequest request, List<ResponsePacket> answers)
    {
        var taken = session.character == null ? new int[0] : TakenQuests(session.character).Keys.ToArray();
        answers.Add(new QuestAcceptListResponse { result = ServerApiResult.OK, infoS = taken.Select(q => new QuestAcceptInfo { quest_id = q }).ToArray() });
    }

    /// <summary>A monster of monsterNo fell to c: each taken quest that has it as a target not yet met counts it.</summary>
    void QuestDefeated(Character c, int monsterNo)
    {
        foreach (var taken in TakenQuests(c))
        {
            var targets = MobTargets(Table<QuestData>().find(taken.Key));
            bool counted = false;
            for (int i = 0; i < targets.Length; i++)
            {
                if (targets[i].id != monsterNo || taken.Value[i] >= targets[i].num) continue;
                taken.Value[i]++;
                counted = true;
            }
            if (counted) Notify(c.no, "notify_que_def", taken.Key + " " + string.Join(" ", taken.Value));
        }
    }

    /// <summary>Tells c how many of each target item of its taken quests its bag holds (after the bag gained some).</summary>
    void TellQuestItems(Character c)
    {
        foreach (var id in TakenQuests(c).Keys)
        {
            var targets = ItemTargets(Table<QuestData>().find(id));
            if (targets.All(t => t.id == 0)) continue;
            Notify(c.no, "notify_que_col", id + " " + string.Join(" ", targets.Select(t => t.id == 0 ? 0 : CountOf(c, t.id))));
        }
    }

    void On(Session session, QuestFinishRequest request, List<ResponsePacket> answers)
    {
        var c = session.character;
        var quest = Table<QuestData>().find(request._quest_id);
        var response = new QuestFinishResponse { result = ServerApiResult.FAILED, rewardInfo = new QuestRewardInfo() };
        answers.Add(response);
        int[] falls;
        if (c == null || quest == null || !TakenQuests(c).TryGetValue(quest.quest_id, out falls)) return;
        var mobs = MobTargets(quest);
        var items = ItemTargets(quest);
        for (int i = 0; i < 3; i++)
        {
            if (falls[i] < mobs[i].num || items[i].id != 0 && CountOf(c, items[i].id) < items[i].num) return;
        }
        foreach (var t in items) if (t.id != 0) TakeItem(c, t.id, t.num);
        TakenQuests(c).Remove(quest.quest_id);
        GrowthOf(c).clearedQuests.Add(quest.quest_id);
        var reward = Table<QuestRewardRows>().find(quest.quest_id);
        if (reward != null)
        {
            c.money += reward.reward_money;
            GrowthOf(c).jobExp += reward.reward_exp;
        }
        var uniques = new List<int>();
        foreach (var r in new[] { quest.rewardItem1, quest.rewardItem2, quest.rewardItem3 })
        {
            if (r.id == 0) { uniques.Add(0); continue; }
            AddItem(c, r.id, r.num);
            uniques.Add((int)c.bag.FindLast(b => b.itemNo == r.id).itemUniqueNo);
        }
        response.rewardInfo = new QuestRewardInfo { reward1_unique = uniques[0], reward2_unique = uniques[1], reward3_unique = uniques[2] };
        response.result = ServerApiResult.SUCCESS;
        Notify(c.no, "notify_quest_finish", quest.quest_id.ToString());
        answers.Add(Status(session));
    }
}
