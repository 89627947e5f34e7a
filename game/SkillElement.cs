/*
 * Holds one skill's table values, with two static helpers that walk the global effect and skill
 * tables to gather, without repeats, the effects a skill list shows and the skills a list of ids
 * leads on to.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class SkillElement
{
    /// <summary>The effects the skills name (effect_ids), each once.</summary>
    public static List<EffectElement> GetEffectsBySkills(List<SkillElement> skills)
    {
        var result = new List<EffectElement>();
        foreach (var skill in skills)
        {
            foreach (var id in skill.effect_ids)
            {
                var effect = GlobalResources.GLOBAL_RESOURCES.effectData.find(id);
                // Unknown ids are skipped; the Contains check keeps each effect once, in
                // first-seen order.
                if (effect != null && !result.Contains(effect)) result.Add(effect);
            }
        }
        return result;
    }

    /// <summary>The skills of the ids for the weapons, with the skills they lead on to (derivation_skill_id), each once.</summary>
    public static List<SkillElement> GetSkillElementsAddDeriveSkills(List<string> skillIds, int rightWeaponType, int leftWeaponType)
    {
        var result = new List<SkillElement>();
        // Breadth-first walk over the ids; a null id list gives an empty result.
        var pending = new Queue<string>(skillIds ?? new List<string>());
        while (pending.Count > 0)
        {
            var skill = GlobalResources.GLOBAL_RESOURCES.skillData.find(pending.Dequeue(), rightWeaponType, leftWeaponType);
            // Skipping a skill already taken ends derivation cycles: A leads to B and B to A gives
            // A, then B, then A is skipped and the queue empties.
            if (skill == null || result.Contains(skill)) continue;
            result.Add(skill);
            if (!string.IsNullOrEmpty(skill.derivation_skill_id)) pending.Enqueue(skill.derivation_skill_id);
        }
        return result;
    }
    /// <summary>The effects the skill shows (EffectData ids).</summary>
    public List<string> effect_ids = new List<string>();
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
    /// <summary>
    /// Casting phase length in seconds, as SkillControler and SkillInstance read it.
    /// </summary>
    public float spellcasting_time;
}
