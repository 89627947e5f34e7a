using System;
using System.Collections.Generic;
using System.Linq;

public class SkillElement
{
    public static List<EffectElement> GetEffectsBySkills(List<SkillElement> a0) {  return default; }
    public static List<SkillElement> GetSkillElementsAddDeriveSkills(List<string> a0, int a1, int a2) {  return default; }
    public float adjustment_length;
    public float black_out_time;
    public int camera_shake_id;
    public int camera_zoom_id;
    public int consume_skill_point;
    public float cool_time;
    public bool coordinate_selecting;
    public string derivation_skill_id;
    public byte derivation_type;
    public SkillMotionElement get_skill_motion_by_weapon(byte a0, byte a1) {  return default; }
    public int[] hit_group_no;
    public bool ignore_user_collision;
    public string script;
    public int skill_no;
    public int skill_type;
    public float spellcasting_time;
}
