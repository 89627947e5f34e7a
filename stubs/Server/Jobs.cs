// Stand-in for the game's server: a character's job. A character changes to a job that follows its own in the
// job data (a first job from the novice at the level the constants name; a job of a higher rank when it is
// unlocked), or, while its level allows, to another first job (the novice's re-change, which gives back the
// JEXP its skills took). Its job storage holds the first job whose way on it opened (with JEXP) and the higher jobs
// it unlocked (with their materials or a stone; the first change to such a job answers LOCK_SUCCESS, to a third job
// SUCCESS; a third job also wants its second jobs mastered: their skill trees learned to the top). Its skills and
// status points can be reset, giving back what they took. A character of the level and cleared quest its rebirth
// count asks is reborn at level 1 for money and cost items. The commands of this part (BeginnerJobChange,
// BeginnerStatusReset, LiberationJob, QuestClearCheck) come through the game's command request.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

partial class GameState
{
    /// <summary>A job a character has unlocked or held (its job storage), with its master skill.</summary>
    public class StoredJob
    {
        public int jobNo;
        public int masterSkillItemNo;
        /// <summary>Changed to since it was unlocked (a job unlocked with items is changed to once, as "unlocked").</summary>
        public bool held;
    }

    static int ConstInt(string name, int fallback)
    {
        var value = Table<ConstData>().GetIntValueTry(name);
        return value ?? fallback;
    }

    static string Code(ServerApiResult result)
    {
        return ((int)result).ToString(CultureInfo.InvariantCulture);
    }

    void On(Session session, JobStrageRequest request, List<ResponsePacket> answers)
    {
        var response = new JobStrageRespons { infoS = new JobStrageRespons.JobStrageInfo[0] };
        if (session.character != null)
        {
            var g = GrowthOf(session.character);
            response.infoS = g.jobs.Select(j => new JobStrageRespons.JobStrageInfo { job_no = j.jobNo, master_skillitem_no = j.masterSkillItemNo, job_exp = g.jobExp, is_skill_complete = Mastered(g, j.jobNo) }).ToArray();
        }
        answers.Add(response);
    }

    /// <summary>A job is mastered when every skill line of its tree (SkillTreeNodeList) is learned to its top level.</summary>
    static bool Mastered(Growth g, int jobNo)
    {
        var items = Table<SkillItemData>();
        var lines = Table<SkillTreeNodeList>().FindAll(n => n.jobNo == jobNo).Select(n => items.find(n.skill_item_no)).Where(e => e != null).Select(e => e.skill_no).ToList();
        return lines.Count > 0 && lines.All(line =>
        {
            var levels = items.elements.Where(e => e.skill_no == line).ToList();
            int top = levels.Max(e => e.skill_level);
            return levels.Any(e => e.skill_level == top && g.learned.Contains(e.skill_item_no));
        });
    }

    /// <summary>Changes the job: refused for an unknown job, one that does not follow the character's, too low a
    /// level for a first job, or a higher job not unlocked.</summary>
    void On(Session session, JobChangeRequest request, List<ResponsePacket> answers)
    {
        var response = new JobChangeRespons { result = ServerApiResult.FAILED };
        answers.Add(response);
        var c = session.character;
        var jobs = Table<JobData>();
        var target = jobs.FindByJobID(request.job_no);
        var current = c != null ? jobs.FindByJobID(c.jobNo) : null;
        if (target == null || current == null || target.id == current.id) return;
        var g = GrowthOf(c);
        bool follows = target.formerJobId == current.id || target.jobRank > 1 && target.formerJobId == current.formerJobId;
        bool allowed = target.jobRank <= 1 ? c.level >= ConstInt(GameConstants.FIRST_JOB_CHANGE_LV, 5) : g.jobs.Any(j => j.jobNo == target.id);
        if (!follows || !allowed) return;
        c.jobNo = target.id;
        // a first job is stored once its way on is opened (LiberationJob); a higher one is stored when unlocked
        var stored = g.jobs.Find(j => j.jobNo == target.id);
        // a second job's first change answers LOCK_SUCCESS (its unlock window reads that), a third job's SUCCESS (its own reads that)
        response.result = stored == null || stored.held || target.jobRank >= 3 ? ServerApiResult.SUCCESS : ServerApiResult.LOCK_SUCCESS;
        if (stored != null) stored.held = true;
    }

    void On(Session session, JobModifyRequest request, List<ResponsePacket> answers)
    {
        var response = new JobModifyResponse { result = ServerApiResult.NOT_FOUND };
        var stored = session.character != null ? GrowthOf(session.character).jobs.Find(j => j.jobNo == request.job_no) : null;
        if (stored != null)
        {
            stored.masterSkillItemNo = request.master_skillitem_no;
            response.result = ServerApiResult.SUCCESS;
        }
        answers.Add(response);
    }

    /// <summary>Forgets every learned skill and gives back the JEXP they took.</summary>
    void On(Session session, LerningSkillResetRequest request, List<ResponsePacket> answers)
    {
        answers.Add(new LerningSkillResetResponsePacket { result = ServerApiResult.SUCCESS });
        if (session.character != null) ResetSkills(GrowthOf(session.character));
    }

    void ResetSkills(Growth g)
    {
        var items = Table<SkillItemData>();
        foreach (var no in g.learned) g.jobExp += items.find(no)?.costPoint ?? 0;
        g.learned.Clear();
    }

    /// <summary>The answers of this part's game commands, written into the answer's resultS (result code first).</summary>
    void CharacterCommand(Session session, string command, string[] args, CommandResponsePacket response)
    {
        var resultS = response.resultS;
        if (command == "RenameSelf" || command == "GetNameChangeHistory")
        {
            NameCommand(session, command, args, response);
            return;
        }
        var c = session.character;
        if (c == null) return;
        var g = GrowthOf(c);
        var jobs = Table<JobData>();
        switch (command)
        {
            case "BeginnerJobChange":
            {
                // another first job while the level allows it; its skills are given back
                var target = args.Length > 0 ? jobs.FindByJobID(int.Parse(args[0], CultureInfo.InvariantCulture)) : null;
                var current = jobs.FindByJobID(c.jobNo);
                resultS[0] = Code(ServerApiResult.FAILED);
                if (target == null || current == null || target.id == current.id || target.jobRank != 1 || current.jobRank != 1
                    || c.level > ConstInt(GameConstants.RECHANGE_JOB_MAX_LV, 30)) return;
                ResetSkills(g);
                c.jobNo = target.id;
                resultS[0] = Code(ServerApiResult.SUCCESS);
                break;
            }
            case "BeginnerStatusReset":
                g.statPt += (short)(g.str + g.vit + g.intel + g.dex + g.men - 5 * StartStat);
                g.str = g.vit = g.intel = g.dex = g.men = StartStat;
                resultS[0] = Code(ServerApiResult.SUCCESS);
                break;
            case "LiberationJob":
            case "LiberationJob_stone":
            {
                var job = args.Length > 0 ? jobs.FindByJobID(int.Parse(args[0], CultureInfo.InvariantCulture)) : null;
                resultS[0] = Code(ServerApiResult.FAILED);
                if (job == null || g.jobs.Any(j => j.jobNo == job.id)) return;
                var feature = Table<SecondFeatureSettingData>().find(job.id);
                if (feature == null)
                {
                    // the character's own job opens the jobs after it: at the level and with the JEXP the constants name, paid in JEXP
                    int need = ConstInt(GameConstants.SECOND_JOBCHANGE_NEED_JEXP, 100000);
                    if (job.id != c.jobNo || c.level < ConstInt(GameConstants.SECOND_JOBCHANGE_LEVEL, 50) || g.jobExp < need) return;
                    g.jobExp -= need;
                    g.jobs.Add(new StoredJob { jobNo = job.id, held = true });
                    resultS[0] = Code(ServerApiResult.SUCCESS);
                    return;
                }
                // a job of its own unlocks with its materials, or with an unlock stone; a third job also wants its masters
                if (c.level < feature.unlockLevel || !g.jobs.Any(j => j.jobNo == job.formerJobId)) return;
                if (feature.needMasterJobIDList.Any(m => !g.jobs.Any(j => j.jobNo == m) || !Mastered(g, m))) return;
                var cost = new Dictionary<int, int>(feature.unlockItemDict);
                if (command == "LiberationJob_stone")
                {
                    var stones = Table<ConstData>().Find(GameConstants.SECOND_JOBCHANGE_UNLOCK_ITEM_NO);
                    if (!feature.IsStoneUnlockOk || stones == null) return;
                    cost = new Dictionary<int, int> { { int.Parse(stones.value[0], CultureInfo.InvariantCulture), 1 } };
                }
                if (cost.Any(kv => CountOf(c, kv.Key) < kv.Value)) return;
                foreach (var kv in cost) TakeItem(c, kv.Key, kv.Value);
                g.jobs.Add(new StoredJob { jobNo = job.id });
                resultS[0] = Code(job.jobRank >= 3 ? ServerApiResult.SUCCESS : ServerApiResult.LOCK_SUCCESS);
                break;
            }
            case "QuestClearCheck":
                // 0 (QuestCheckResult.completed) when every quest asked for is cleared
                resultS[0] = args.All(a => g.clearedQuests.Contains(int.Parse(a, CultureInfo.InvariantCulture))) ? "0" : "1";
                break;
        }
    }

    /// <summary>The character reset: back to a level-1 novice with its first stats, skills, JEXP and no job storage.</summary>
    void On(Session session, EventCharacterResetRequest request, List<ResponsePacket> answers)
    {
        var response = new EventCharacterResetResponse { result = ServerApiResult.NOT_FOUND };
        answers.Add(response);
        var c = session.character;
        if (c == null) return;
        var novice = Table<JobData>().GetNovice();
        c.level = 1;
        if (novice != null) c.jobNo = novice.id;
        growths[c.no] = new Growth { profile = GrowthOf(c).profile, oldNames = GrowthOf(c).oldNames };
        response.result = ServerApiResult.SUCCESS;
    }

    /// <summary>Reincarnation: the rule of the character's rebirth count (ReincarnationTriggerData) wants its level and
    /// cleared quest, the cost of its level (ReincarnationLevelCostData, at the rule's level at least) its money and
    /// cost items (REINCARNATION_COST_ITEM_NO, and the extra ones asked for); the character goes back to level 1.</summary>
    void On(Session session, ReinCarnationExecRequestPacket request, List<ResponsePacket> answers)
    {
        var response = new ReinCarnationExecResponsePacket { result = ServerApiResult.FAILED };
        answers.Add(response);
        var c = session.character;
        if (c == null) return;
        var g = GrowthOf(c);
        var rule = Table<ReincarnationTriggerData>().find(g.reincarnations);
        if (rule == null || c.level < rule.lower_limit_lv || !g.clearedQuests.Contains(rule.quest_no)) return;
        var cost = Table<ReincarnationLevelCostData>().find(Math.Max(c.level, rule.lower_limit_lv));
        if (cost == null) return;
        int itemNo = ConstInt(GameConstants.REINCARNATION_COST_ITEM_NO, 0), items = cost.cost_item_num + Math.Max((short)0, request.reinItemCount);
        if (CountOf(c, itemNo) < items || !PayMoney(c, cost.cost_money)) return;
        TakeItem(c, itemNo, items);
        c.level = 1;
        g.reincarnations++;
        response.result = ServerApiResult.SUCCESS;
        answers.Add(Status(session));
    }

    /// <summary>No reincarnation bonus skill is waiting to be learned: nothing to tell.</summary>
    void On(Session session, ReinCarnationLearningBonusSkillRequestPacket request, List<ResponsePacket> answers)
    {
        answers.Add(new ReinCarnationLearningBonusSkillResponsePacket { result = ServerApiResult.NOT_FOUND, learningSkillItemNoS = new int[0] });
    }
}
