/*
 * The skill screen: it reads which skills the character has learned (LearnSkillUpdate: the
 * learned skills with their recharge state, those given by slots and by reincarnation bonuses)
 * and answers the skill windows — whether a skill is learned, its next or a given level in the
 * same skill line, the highest learned level of a line, the skills of a tree node, whether a
 * precondition skill or a required quest is met. m_inst is the open screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillWindowManager : MonoBehaviour
{
    public static SkillWindowManager m_inst;

    public int NumJobNo;
    public LerningSkillLoadResponsePacket.LerningSkillInfo[] LearnSkills = new LerningSkillLoadResponsePacket.LerningSkillInfo[0];
    public int[] LearnSkillsFromSlot = new int[0];
    public int[] LearnSkillsFromReinBonus = new int[0];
    /// <summary>A skill whose recharge state changed; the windows refresh it.</summary>
    public LerningSkillLoadResponsePacket.LerningSkillInfo? RefreshSkill;
    /// <summary>Set when the learned skills are to be read again (the menu then rebuilds itself); reading them clears it.</summary>
    public bool IsRefreshSkillUpdate;

    readonly HashSet<int> m_Learned = new HashSet<int>();

    void Awake()
    {
        m_inst = this;
    }

    void OnDestroy()
    {
        if (m_inst == this)
        {
            m_inst = null;
        }
    }

    public IEnumerator LearnSkillUpdate()
    {
        yield return NetManager.inst.ExchangePacket<LerningSkillLoadResponsePacket>(res =>
        {
            LearnSkills = res.infoS ?? new LerningSkillLoadResponsePacket.LerningSkillInfo[0];
            LearnSkillsFromSlot = res.slot_skillitem_noS ?? new int[0];
            LearnSkillsFromReinBonus = res.reincarnation_bonus_skillitem_noS ?? new int[0];
            m_Learned.Clear();
            foreach (LerningSkillLoadResponsePacket.LerningSkillInfo info in LearnSkills)
            {
                m_Learned.Add(info.skillitem_no);
            }
            if (res.skillitem_noS != null)
            {
                m_Learned.UnionWith(res.skillitem_noS);
            }
            m_Learned.UnionWith(LearnSkillsFromSlot);
            m_Learned.UnionWith(LearnSkillsFromReinBonus);
            IsRefreshSkillUpdate = false;
        }, new LerningSkillLoadRequest(true, true));
    }

    public bool GetIsLearn(int skillItemNo)
    {
        return m_Learned.Contains(skillItemNo);
    }

    public bool IsSkillFromSlot(int skillItemNo)
    {
        return System.Array.IndexOf(LearnSkillsFromSlot, skillItemNo) >= 0;
    }

    /// <summary>True when no precondition is set or it is learned.</summary>
    public bool IsPreconditionSkill(int preconditionSkillItemNo)
    {
        return preconditionSkillItemNo == 0 || GetIsLearn(preconditionSkillItemNo);
    }

    public SkillItemElement GetPreconditionSkill(int preconditionSkillItemNo)
    {
        return preconditionSkillItemNo != 0 ? GlobalResources.GLOBAL_RESOURCES.skillItemData.find(preconditionSkillItemNo) : null;
    }

    /// <summary>True when no quest is required or it is cleared.</summary>
    public bool IsClearQuest(int questNo)
    {
        return questNo == 0 || GameSystem.inst.questManager.ContainsClearedQuest(questNo);
    }

    /// <summary>The skills of the same skill line as skillItemNo (the same tree node).</summary>
    public List<SkillItemElement> GetSkillTreeNodeSkill(int skillItemNo)
    {
        List<SkillItemElement> result = new List<SkillItemElement>();
        SkillItemData data = GlobalResources.GLOBAL_RESOURCES.skillItemData;
        foreach (SkillItemElement element in data.elements)
        {
            if (element != null && data.CompareSkill_Node(skillItemNo, element.skill_item_no))
            {
                result.Add(element);
            }
        }
        result.Sort((a, b) => a.skill_level.CompareTo(b.skill_level));
        return result;
    }

    /// <summary>The skills of the line of skillItemNo at level level.</summary>
    public List<SkillItemElement> FindTargetLevelSkill(int skillItemNo, int level)
    {
        return GetSkillTreeNodeSkill(skillItemNo).FindAll(e => e.skill_level == level);
    }

    /// <summary>The next level of skillItemNo's line, or null at the top.</summary>
    public List<SkillItemElement> FindNextLevelSkill(int skillItemNo)
    {
        SkillItemElement current = GlobalResources.GLOBAL_RESOURCES.skillItemData.find(skillItemNo);
        if (current == null)
        {
            return new List<SkillItemElement>();
        }
        List<SkillItemElement> next = FindTargetLevelSkill(skillItemNo, current.skill_level + 1);
        return next.Count > 0 ? next : null;
    }

    /// <summary>The highest learned level of item's line (item itself when none is learned).</summary>
    public SkillItemElement GetLernMaxLevelSkill(SkillItemElement item)
    {
        SkillItemElement best = item;
        foreach (SkillItemElement element in GetSkillTreeNodeSkill(item.skill_item_no))
        {
            if (GetIsLearn(element.skill_item_no) && (best == null || element.skill_level > best.skill_level))
            {
                best = element;
            }
        }
        return best;
    }
}
