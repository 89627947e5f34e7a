/*
 * The texts of a skill for the skill windows: what it needs to be learned or levelled (level,
 * reincarnation count, the skill learned before it), its description and cost, and — for a
 * skill whose use recharges over time — how long it takes.
 */
using System.Text;

public class SkillDescription
{
    readonly SkillItemElement m_Item;

    /// <summary>The skill recharges over time; charged_time_minutes is how long it takes.</summary>
    public bool charged_enabled;
    public int charged_time_minutes;

    public SkillDescription(SkillItemElement item)
    {
        m_Item = item;
    }

    SkillElement Skill
    {
        get { return m_Item != null ? GlobalResources.GLOBAL_RESOURCES.skillData.find(m_Item.charge0_normal_skill_id) : null; }
    }

    /// <summary>What the skill needs before it can be learned.</summary>
    public string GetLeanConditionText()
    {
        if (m_Item == null)
        {
            return string.Empty;
        }
        StringBuilder sb = new StringBuilder();
        sb.Append("Lv ").Append(m_Item.limitLv);
        if (m_Item.limit_reincarnation_count_min > 0)
        {
            sb.Append('\n').Append("+").Append(m_Item.limit_reincarnation_count_min);
        }
        if (m_Item.precondition_skill_item_no != 0)
        {
            SkillItemElement pre = GlobalResources.GLOBAL_RESOURCES.skillItemData.find(m_Item.precondition_skill_item_no);
            if (pre != null)
            {
                sb.Append('\n').Append(pre.japanese_name);
            }
        }
        return sb.ToString() + "\n";
    }

    /// <summary>What the next level needs.</summary>
    public string GetLevelUpCondition()
    {
        return GetLeanConditionText();
    }

    /// <summary>The level the skill reaches and its cost.</summary>
    public string GetLevelUpText()
    {
        if (m_Item == null)
        {
            return string.Empty;
        }
        string text = "Lv " + (m_Item.skill_level + 1) + "  " + m_Item.costPoint;
        if (charged_enabled)
        {
            text += "\n" + charged_time_minutes + "min";
        }
        return text;
    }

    /// <summary>The skill's name and description lines.</summary>
    public string GetDescriptionText()
    {
        if (m_Item == null)
        {
            return string.Empty;
        }
        SkillElement skill = Skill;
        string text = m_Item.japanese_name;
        if (skill != null)
        {
            text += "\nSP " + skill.consume_skill_point + "  CT " + skill.cool_time;
        }
        return text;
    }
}
