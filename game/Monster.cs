/*
 * One row of the monster master table (GlobalResources.monsterData): name and model, kind
 * (scale: normal, boss, enhanced, core, summon), race and elements, movement speed, size and
 * hit areas, and the base status values shown for guardians.
 */
using System;

[Serializable]
public class Monster
{
    /// <summary>Values of scale as the mini map shows them.</summary>
    public enum IconType
    {
        Normal = 0,
        Boss = 1,
        Enhance = 2,
        Core = 3,
    }

    public int monster_no;
    public string monster_jname;
    public string msh_name;
    public int scale;
    public int race;
    public int atk_element_no;
    public int def_element_no;
    public string ai_skill_set_id;
    public int collision_id;
    public float model_scale = 1f;
    public float tall = 2f;
    public float status_mspd;
    public int hit_motion_enabled;
    public bool not_slip_through_by_skill;
    public DamageArea[] damage_area = new DamageArea[0];

    public int status_mhp;
    public int status_dex;
    public int weapon_min_atk;
    public int weapon_max_atk;
    public int weapon_min_magatk;
    public int weapon_max_magatk;
    public int protector_phydef;
    public int protector_magdef;
}
