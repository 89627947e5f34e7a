using System;
using System.Collections.Generic;
using System.Linq;

public class SkillItemElement
{
    /// <summary>The skills the item gives (its skill id column).</summary>
    public List<string> GetSkillIds()
    {
        var ids = new List<string>();
        if (!string.IsNullOrEmpty(charge0_normal_skill_id)) ids.Add(charge0_normal_skill_id);
        return ids;
    }
    public bool IsActiveSkill;
    public bool IsDefaultSKill;
    /// <summary>Whether the skill can be used with the weapons in hand (its skill rows name them or any weapon).</summary>
    public bool IsUsedSkill(byte weaponCategory, byte dualType, byte leftWeaponCategory)
    {
        return GlobalResources.GLOBAL_RESOURCES.skillData.IsForWeapons(charge0_normal_skill_id, weaponCategory, leftWeaponCategory);
    }
    public string branchType;
    public string charge0_normal_skill_id;
    public int clear_quest_no;
    public int condition_display;
    public int consume_skill_point;
    public int costPoint;
    public string icon_texture_name;
    public int isMasterRegist;
    public bool is_not_exec_lobby;
    public string japanese_name;
    public int limitLv;
    public int limit_reincarnation_count_min;
    public int precondition_skill_item_no;
    public int skill_item_no;
    public int skill_level;
    public int skill_no;
    public int skillboost_buff_id;
    public int skillboost_cost_jexp;
    public int trigger;
    public bool unique_flg;
    /// <summary>What starts the skill (the trigger column); the normal attack, jump, step (dash) and skill boost
    /// have the numbers SpecialShortcutData reads (7, 8, 9, 11).</summary>
    public enum SkillTrigger
    {
        ATTACK_NORMAL = 0,
        CHARGE = 1,
        CHARGE_COST = 2,
        CHARGE_COST_SWITCH = 3,
        LISTEN = 4,
        MUSIC = 5,
        OTHER = 6,
        NormalAttack = 7,
        Jump = 8,
        jump = Jump,
        Dash = 9,
        step = Dash,
        PASSIVE = 10,
        SKILL_BOOST = 11,
        PLAYER_APP = 12,
        PLAYER_SMASH = 13,
        REFRESH = 14,
        SP = 15,
        SP_BOOST = 16,
    }
    public enum DualWeaponType
    {

    }
}
