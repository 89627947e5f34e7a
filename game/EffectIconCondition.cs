/*
 * Tracks one timed status condition on a field player: a countdown, an optional visual effect
 * bound to a scene object, and an optional icon on the player's overhead panel. StartCondition
 * creates the effect and icon and sets the timer, and UpdateCondition counts the timer down each
 * frame. Once IsAnyCondition turns false, the owner calls EndCondition to remove the effect and
 * icon. The trigger type is stored so the owner can clear conditions by group.
 */
using System;
using System.Linq;

public class EffectIconCondition : ICondition
{
    private float m_rest_time;
    private EffectController m_condition_effect;
    private OverheadPanel.OverheadPanelFPC m_life_bar_panel;
    private int m_condition_trigger_type;
    private bool m_is_not_action_condition;
    protected string m_icon_name;
    
    public virtual void StartCondition(float time,
                                       FieldPlayerController target_controller,
                                       OverheadPanel.OverheadPanelFPC life_bar_panel,
                                       string effect_id,
                                       string icon_name,
                                       int condition_trigger_type,
                                       bool is_not_action_condition)
    {
        // Convenience overload that binds the effect to the target's own object. It places the
        // effect 0.2 below the player's tall value and lets it follow the target's rotation.
        StartCondition(time,
                       target_controller,
                       life_bar_panel,
                       effect_id,
                       icon_name,
                       condition_trigger_type,
                       is_not_action_condition,
                       target_controller.gameObject,
                       target_controller.fieldPlayer.tall - 0.2f,
                       true);
    }

    public virtual void StartCondition(float time,
                                       FieldPlayerController target_controller,
                                       OverheadPanel.OverheadPanelFPC life_bar_panel,
                                       string effect_id,
                                       string icon_name,
                                       int condition_trigger_type,
                                       bool is_not_action_condition,
                                       UnityEngine.GameObject bind_target,
                                       float effect_height,
                                       bool is_bind_rotation)
    {
        // A null or empty effect id skips effect creation and leaves m_condition_effect null, so
        // SetRender and EndCondition then do nothing for the effect.
        if (!String.IsNullOrEmpty(effect_id)) {
            m_condition_effect = EffectManager.inst.MakeConditionEffect(effect_id,
                                                                        new UnityEngine.Vector3(0f, effect_height, 0f),
                                                                        UnityEngine.Quaternion.identity,
                                                                        time,
                                                                        0f,
                                                                        1f,
                                                                        bind_target,
                                                                        target_controller);
            // Creation can return null, so the rotation flag is set only on a real effect. When
            // the flag is false, the effect follows position but keeps its own rotation.
            if (m_condition_effect != null) {
                m_condition_effect.is_bind_rotation = is_bind_rotation;
            }
        }
        if (!String.IsNullOrEmpty(icon_name) && life_bar_panel != null) {
            life_bar_panel.iconCtrl.StatusEffectCreate(time, icon_name);
        }
        // The timer is set even when no effect or icon was made. A time of zero or less makes
        // IsAnyCondition false at once, so the owner drops the condition on its next update.
        m_rest_time = time;
        m_life_bar_panel = life_bar_panel;
        m_condition_trigger_type = condition_trigger_type;
        m_is_not_action_condition = is_not_action_condition;
        m_icon_name = icon_name;
    }

    public int condition_trigger_type {
        get { return m_condition_trigger_type; }
    }

    public void UpdateCondition(float delta_time)
    {
        if (m_rest_time > 0f) {
            // Clamps at zero rather than going negative: 0.5 left with a 0.8 delta gives
            // Math.Max(0, -0.3) = 0.
            m_rest_time = Math.Max(0f, m_rest_time - delta_time);
        }
    }

    public bool IsAnyCondition()
    {
        return m_rest_time > 0f;
    }

    public bool IsNotAction()
    {
        // Blocks action only while time remains, so an expired condition stops blocking even
        // before the owner removes it.
        return m_is_not_action_condition && IsAnyCondition();
    }

    public virtual void EndCondition()
    {
        // Removes what StartCondition created; m_rest_time is left as it is.
        if (m_condition_effect != null) {
            EffectManager.inst.RemoveEffect(m_condition_effect);
        }
        if (m_life_bar_panel != null) {
            // The icon is deleted by the name stored at start.
            m_life_bar_panel.iconCtrl.StatusEffectDelete(m_icon_name);
        }
    }

    public void SetRender(bool enable)
    {
        if (m_condition_effect != null) {
            CommonUtilBase.RenderChange(m_condition_effect.gameObject, enable);
        }
    }
}
