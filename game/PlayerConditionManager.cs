using UnityEngine;

/// <summary>The own player's condition manager: the field player's conditions, on the own player. A seal on the own
/// player also seals the shortcut buttons of its skills (ShortCutManager, which keeps them in SealedSkillManager), each
/// until its time is up, and all of them when the seal ends.</summary>
public class PlayerConditionManager : FieldPlayerConditionManager
{
    override protected SealedSkillCondition CreateSealedSkillCondition()
    {
        return new ShortcutSealedSkillCondition();
    }

    class ShortcutSealedSkillCondition : SealedSkillCondition
    {
        override public void StartCondition(float time,
                                             FieldPlayerController target_controller,
                                             OverheadPanel.OverheadPanelFPC life_bar_panel,
                                             CompactDictionary<int, float> sealed_skills)
        {
            base.StartCondition(time, target_controller, life_bar_panel, sealed_skills);
            foreach (var skill in sealed_skills) {
                ShortCutManager.m_inst.SetSealedSkillButton(0f < skill.Value, skill.Key);
            }
        }

        override public void UpdateCondition(float delta_time)
        {
            base.UpdateCondition(delta_time);
            foreach (var skill in sealed_skills) {
                if (skill.Value <= 0f) {
                    ShortCutManager.m_inst.SetSealedSkillButton(false, skill.Key);
                }
            }
        }

        override public void EndCondition()
        {
            base.EndCondition();
            ShortCutManager.m_inst.ResetSealedSkillButton();
        }
    }
}
