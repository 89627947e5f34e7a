/*
 * Seals a set of skills, each with its own remaining time, and shows one shared effect and icon
 * while any of them is still sealed. It follows the same ICondition lifecycle as the other
 * conditions: start, update each frame, then end once no skill time is left.
 */
using System;
using System.Linq;

public class SealedSkillCondition : ICondition
{
    public static readonly string kConditionEffectID = "SEALED_SKILL";
    public static readonly string kConditionIconName = "seal";

    private EffectController m_condition_effect;
    private OverheadPanel.OverheadPanelFPC m_life_bar_panel;
    /// <summary>
    /// Maps skill id to remaining seconds; StartCondition replaces it wholesale.
    /// </summary>
    private CompactDictionary<int, float> m_sealed_skills = new CompactDictionary<int, float>();
    
    virtual public void StartCondition(float time,
                                       FieldPlayerController target_controller,
                                       OverheadPanel.OverheadPanelFPC life_bar_panel,
                                       CompactDictionary<int, float> sealed_skills)
    {
        // The time argument only sets the effect and icon duration. How long the condition lasts
        // is decided by the per-skill times.
        m_condition_effect = EffectManager.inst.MakeConditionEffect(kConditionEffectID,
                                                                    new UnityEngine.Vector3(0f, 0f, 0f),
                                                                    UnityEngine.Quaternion.identity,
                                                                    time,
                                                                    0f,
                                                                    1f,
                                                                    target_controller.gameObject,
                                                                    target_controller);

        if (life_bar_panel != null) {
            life_bar_panel.iconCtrl.StatusEffectCreate(time, kConditionIconName);
        }

        m_sealed_skills = sealed_skills;
        m_life_bar_panel = life_bar_panel;
    }

    public int condition_trigger_type {
        // Always trigger type 1, so each SetCondition snapshot removes and replaces it.
        get { return 1; }
    }

    virtual public void UpdateCondition(float delta_time)
    {
        // Counts every skill down and clamps at zero: a skill with 1.5 seconds left becomes 0
        // after a 2.0 delta.
        foreach (int id in m_sealed_skills.Keys) {
            m_sealed_skills[id] = Math.Max(0f, m_sealed_skills[id] - delta_time);
        }
    }

    public bool IsAnyCondition()
    {
        // True while any skill time is above zero. An empty map gives false, so the owner removes
        // the condition on its next update.
        foreach (float time in m_sealed_skills.Values) {
            if (0f < time) return true;
        }
        
        return false;
    }

    public bool IsNotAction()
    {
        // Sealing skills does not block action as a whole.
        return false;
    }

    virtual public void EndCondition()
    {
        if (m_condition_effect != null) {
            EffectManager.inst.RemoveEffect(m_condition_effect);
        }
        if (m_life_bar_panel != null) {
            m_life_bar_panel.iconCtrl.StatusEffectDelete(kConditionIconName);
        }
    }

    protected CompactDictionary<int, float> sealed_skills {
        get { return m_sealed_skills; }
    }
}
