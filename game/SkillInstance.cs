/*
 * A skill as the player holds it on a button or shortcut: its skill item, the skills of each
 * charge level (the item's skill ids, level 0 first), the charge time of each level and the cool
 * down. A level's charge time is the casting time of that level's skill.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillInstance
{
    public enum ActionState
    {
        Standby,
        Jumping,
    }

    /// <summary>Charge time of a level whose skill gives none.</summary>
    const float DEFAULT_CHARGE_TIME = 0.5f;

    public SkillItemElement skillitem { get; private set; }
    public int SkillItemNo { get; private set; }
    public SkillElement normalSkill { get; private set; }
    public int maxChargeLv { get; private set; }

    public float CoolStartTime { get; private set; }
    public float CoolEndTime { get; private set; }

    readonly List<SkillElement> m_ChargeSkills = new List<SkillElement>();

    public SkillInstance()
    {
    }

    public SkillInstance(SkillItemElement item)
    {
        Init(item, 0, 0);
    }

    /// <summary>The item's skills as used with a weapon category and left-hand weapon type.</summary>
    public SkillInstance(SkillItemElement item, int weaponCategory, int leftWeaponType)
    {
        m_WeaponCategory = weaponCategory;
        m_LeftWeaponType = leftWeaponType;
        Init(item, 0, 0);
    }

    /// <summary>One skill on its own, without a skill item: a single charge level.</summary>
    public SkillInstance(SkillElement skill)
    {
        if (skill != null)
        {
            m_ChargeSkills.Add(skill);
        }
        normalSkill = skill;
    }

    /// <summary>Weapon the skills are looked up for (-1: any).</summary>
    readonly int m_WeaponCategory = -1;
    readonly int m_LeftWeaponType = -1;

    /// <summary>True when the cool down is over.</summary>
    public bool IsReadyInput
    {
        get { return Time.time >= CoolEndTime; }
    }

    /// <summary>Takes the skill item; coolStart / coolEnd carry on a cool down already running (0: none).</summary>
    public void Init(SkillItemElement item, int coolStart, int coolEnd)
    {
        skillitem = item;
        SkillItemNo = item != null ? item.skill_item_no : 0;
        m_ChargeSkills.Clear();
        if (item != null)
        {
            List<int> ids = new List<int>();
            foreach (string text in item.GetSkillIds() ?? new List<string>())
            {
                int parsed;
                if (int.TryParse(text, out parsed))
                {
                    ids.Add(parsed);
                }
            }
            int normal_id;
            if (ids.Count == 0 && int.TryParse(item.charge0_normal_skill_id, out normal_id))
            {
                ids.Add(normal_id);
            }
            foreach (int id in ids)
            {
                SkillElement skill = m_WeaponCategory < 0
                    ? GlobalResources.GLOBAL_RESOURCES.skillData.find(id)
                    : GlobalResources.GLOBAL_RESOURCES.skillData.find(id, m_WeaponCategory, m_LeftWeaponType);
                if (skill != null)
                {
                    m_ChargeSkills.Add(skill);
                }
            }
        }
        normalSkill = m_ChargeSkills.Count > 0 ? m_ChargeSkills[0] : null;
        maxChargeLv = Mathf.Max(0, m_ChargeSkills.Count - 1);
        CoolStartTime = coolStart;
        CoolEndTime = coolEnd;
    }

    /// <summary>Skill of a charge level (clamped to the levels there are).</summary>
    public SkillElement GetSkill(int chargeLv, ActionState state)
    {
        if (m_ChargeSkills.Count == 0)
        {
            return null;
        }
        return m_ChargeSkills[Mathf.Clamp(chargeLv, 0, m_ChargeSkills.Count - 1)];
    }

    /// <summary>Time to charge from level chargeLv - 1 to chargeLv; a faster cool speed shortens it.</summary>
    public float GetChargeTime(int chargeLv, SkillAdjustStatus? adjust)
    {
        SkillElement skill = GetSkill(chargeLv, ActionState.Standby);
        float time = skill != null && skill.spellcasting_time > 0f ? skill.spellcasting_time : DEFAULT_CHARGE_TIME;
        if (adjust != null && adjust.Value.coolSpeed > 0f)
        {
            time /= adjust.Value.coolSpeed;
        }
        return time;
    }

    /// <summary>Charge level reached after holding for chargeTime seconds.</summary>
    public int GetChargeLv(float chargeTime, SkillAdjustStatus? adjust)
    {
        int lv = 0;
        float total = 0f;
        while (lv < maxChargeLv)
        {
            total += GetChargeTime(lv + 1, adjust);
            if (chargeTime < total)
            {
                break;
            }
            lv++;
        }
        return lv;
    }

    public void StartCoolTimeCount(float coolTime)
    {
        CoolStartTime = Time.time;
        CoolEndTime = Time.time + coolTime;
    }
}
