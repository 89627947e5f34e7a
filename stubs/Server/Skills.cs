// Stand-in for the game's server: a character's skills. A character has job experience (JEXP) to learn
// skills with; it learns a skill item of the skill data when its level, the skill learned before it and its
// JEXP allow, one level after another (a level with two skill items is a branch: one of them), and keeps every
// level it learned. The skill boost (a row of the skill boost table) costs JEXP, boosts the learned skills that
// have a boost buff for the row's time and puts those buffs on the character, then cools down.
using System;
using System.Collections.Generic;
using System.Linq;

partial class GameState
{
    /// <summary>JEXP a new character starts with.</summary>
    public const int StartJobExp = 50;

    /// <summary>The skill items c has learned (every level of each line).</summary>
    HashSet<int> Learned(Character c)
    {
        return GrowthOf(c).learned;
    }

    void On(Session session, LerningSkillLoadRequest request, List<ResponsePacket> answers)
    {
        var response = new LerningSkillLoadResponsePacket();
        var learned = session.character != null ? Learned(session.character).OrderBy(n => n).ToArray() : new int[0];
        response.player_no = session.character != null ? session.character.no : 0;
        response.skillitem_noS = learned;
        response.infoS = learned.Select(n => new LerningSkillLoadResponsePacket.LerningSkillInfo { skillitem_no = n }).ToArray();
        response.slot_skillitem_noS = new int[0];
        response.reincarnation_bonus_skillitem_noS = new int[0];
        answers.Add(response);
    }

    /// <summary>Learns a skill item: refused when it is unknown or learned, when the level before it in its line is
    /// not learned or that level is taken by the other branch, for too low a level, a missing skill before it, or too
    /// little JEXP.</summary>
    void On(Session session, LerningSkillLernRequest request, List<ResponsePacket> answers)
    {
        var response = new LerningSkillLernResponsePacket { result = ServerApiResult.FAILED };
        answers.Add(response);
        var c = session.character;
        var items = Table<SkillItemData>();
        var item = items.find(request.skillitem_no);
        if (c == null || item == null) return;
        var g = GrowthOf(c);
        var line = items.elements.Where(e => e.skill_no == item.skill_no && g.learned.Contains(e.skill_item_no)).ToList();
        bool levelTaken = line.Any(e => e.skill_level >= item.skill_level);
        bool previous = item.skill_level <= 1 || line.Any(e => e.skill_level == item.skill_level - 1);
        bool precondition = item.precondition_skill_item_no == 0 || g.learned.Contains(item.precondition_skill_item_no);
        if (levelTaken || !previous || !precondition || c.level < item.limitLv) return;
        if (g.jobExp < item.costPoint) return;
        g.jobExp -= item.costPoint;
        g.learned.Add(item.skill_item_no);
        response.result = ServerApiResult.SUCCESS;
    }

    /// <summary>Boosts with the row skillBoostID of the skill boost table: refused while boosting or cooling down,
    /// and for too little JEXP.</summary>
    void On(Session session, BoostAllSkillRequestPacket request, List<ResponsePacket> answers)
    {
        var response = new BoostAllSkillResponsePacket { Result = ServerApiResult.FAILED };
        answers.Add(response);
        var c = session.character;
        var row = Table<SkillBoostTableData>().FindIdx(request.skillBoostID);
        if (c == null || row == null) return;
        var g = GrowthOf(c);
        if (BoostState(g) != SKILLBOOST_STATE.NONE) return;
        int need = int.Parse(row.needJobExp), seconds = int.Parse(row.effectTime);
        if (g.jobExp < need)
        {
            response.Result = ServerApiResult.ERROR_SKILLBOOST_JOBEX;
            return;
        }
        g.jobExp -= need;
        g.boostStart = DateTime.Now;
        g.boostSeconds = seconds;
        g.coolSeconds = int.Parse(row.coolTime);
        foreach (var item in BoostedSkills(g))
        {
            if (!g.buffs.Any(b => b.id == item.skillboost_buff_id && b.start == g.boostStart))
                g.buffs.Add(new Buff { id = item.skillboost_buff_id, seconds = seconds, start = g.boostStart });
        }
        response.Result = ServerApiResult.SUCCESS;
    }

    /// <summary>Ends a running boost: its buffs end and the cool down begins now.</summary>
    void On(Session session, CancelSkillBoostRequestPacket request, List<ResponsePacket> answers)
    {
        var response = new CancelSkillBoostResponsePacket { Result = ServerApiResult.ERROR_SKILLBOOST_RELEASE };
        answers.Add(response);
        var c = session.character;
        if (c == null) return;
        var g = GrowthOf(c);
        if (BoostState(g) != SKILLBOOST_STATE.BOOST) return;
        var start = g.boostStart;
        g.buffs.RemoveAll(b => b.start == start);
        g.boostSeconds = (int)(DateTime.Now - start).TotalSeconds;
        response.Result = ServerApiResult.SUCCESS;
    }

    void On(Session session, SkillBoostInfoRequestPacket request, List<ResponsePacket> answers)
    {
        var response = new SkillBoostInfoResponsePacket { SkillBoostState = SKILLBOOST_STATE.NONE, SkillNoList = new List<int>() };
        answers.Add(response);
        if (session.character == null) return;
        var g = GrowthOf(session.character);
        response.SkillBoostState = BoostState(g);
        if (response.SkillBoostState == SKILLBOOST_STATE.NONE) return;
        double run = (DateTime.Now - g.boostStart).TotalSeconds;
        response.EnableTime = g.boostSeconds;
        response.CoolTime = g.coolSeconds;
        response.RemainingEnableTime = (float)Math.Max(0, g.boostSeconds - run);
        response.RemainingCoolTime = (float)Math.Max(0, g.boostSeconds + g.coolSeconds - run);
        if (response.SkillBoostState == SKILLBOOST_STATE.BOOST) response.SkillNoList = BoostedSkills(g).Select(e => e.skill_item_no).ToList();
    }

    static SKILLBOOST_STATE BoostState(Growth g)
    {
        double run = (DateTime.Now - g.boostStart).TotalSeconds;
        if (run < g.boostSeconds) return SKILLBOOST_STATE.BOOST;
        return run < g.boostSeconds + g.coolSeconds ? SKILLBOOST_STATE.COOL_TIME : SKILLBOOST_STATE.NONE;
    }

    /// <summary>The learned skill items that a boost boosts (those with a boost buff).</summary>
    IEnumerable<SkillItemElement> BoostedSkills(Growth g)
    {
        var items = Table<SkillItemData>();
        return g.learned.Select(n => items.find(n)).Where(e => e != null && e.skillboost_buff_id != 0);
    }
}
