/*
 * Keeps the list of active status conditions for one field player and drives their lifetime.
 * Snapshots arrive through SetCondition, which handles trigger type 1 conditions, and SetBuf,
 * which handles the type 2 weapon and armor breaks. Each of these first ends and removes the
 * conditions of its own type, then starts fresh ones from the snapshot's remaining times.
 * UpdateCondition must be called each frame to count conditions down and to end and drop the
 * expired ones, while StartNormal clears everything. Creation goes through virtual factory and
 * Start methods, so a subclass can substitute condition types or effect placement.
 */
using System.Collections.Generic;

public class FieldPlayerConditionManager
{
    /// <summary>
    /// Effect ids passed to EffectManager for each condition. A null or empty id makes
    /// EffectIconCondition skip the effect and show only the icon.
    /// </summary>
    public static readonly string kStunEffectID = "STUN";
    public static readonly string kPoisonEffectID = "POISON";
    public static readonly string kSleepEffectID = "SLEEP";
    public static readonly string kSickEffectID = "SICK";
    public static readonly string kSilenceEffectID = "SILENT";
    public static readonly string kResistanceEffectID = "RESISTANCE";
    public static readonly string kSealedSkillEffectID = "SEALED_SKILL";
    public static readonly string kBreakWeaponEffectID = "BREAK_WEAPON";
    public static readonly string kBreakArmorEffectID = "BREAK_ARMOR";
    public static readonly string kAntiHealEffectID = string.Empty;
    public static readonly string kFrostbiteEffectID = string.Empty;

    /// <summary>
    /// Icon names shown on the overhead panel and later used to delete the same icon. A null or
    /// empty name shows no icon.
    /// </summary>
    public static readonly string kStunIconName = "StunIcon";
    public static readonly string kPoisonIconName = "PoisonIcon";
    public static readonly string kSleepIconName = "SleepIcon";
    public static readonly string kSickIconName = "VirusIcon";
    public static readonly string kSilenceIconName = string.Empty;
    public static readonly string kResistanceIconName = "resist";
    public static readonly string kSealedSkillIconName = "seal";
    public static readonly string kBreakWeaponIconName = "break_wep";
    public static readonly string kBreakArmorIconName = "break_armor";
    public static readonly string kAntiHealIconName = "antiheal";
    public static readonly string kFrostbiteIconName = "mmap_crysta";

    /// <summary>
    /// Holds EffectIconCondition and SealedSkillCondition entries behind ICondition. Every removal
    /// path below calls EndCondition on an entry before dropping it.
    /// </summary>
    private List<ICondition> conditions = new List<ICondition>();

    virtual public void UpdateCondition(float delta_time)
    {
        // Walks backwards so RemoveAt does not shift unvisited entries. With three entries,
        // removing index 2 leaves indices 1 and 0 still valid for the next steps.
        for (int i = (conditions.Count - 1); 0 <= i; i--) {
            conditions[i].UpdateCondition(delta_time);
            if (!conditions[i].IsAnyCondition()) {
                // EndCondition runs before removal, so the effect and icon are torn down while the
                // condition is still reachable.
                conditions[i].EndCondition();
                conditions.RemoveAt(i);
            }
        }
    }

    public bool IsAnyCondition()
    {
        // True while any entry exists, even one whose time has run out but which UpdateCondition
        // has not yet swept.
        return 0 < conditions.Count;
    }

    public bool IsNotAction()
    {
        // True if any single condition blocks action. Stun and sleep started here pass true for
        // that flag; the others pass false.
        for (int i = 0; i < conditions.Count; i++) {
            if (conditions[i].IsNotAction()) return true;
        }

        return false;
    }

    /// <summary>
    /// Factory hooks: a subclass can return derived condition types while the Start methods stay
    /// the same.
    /// </summary>
    virtual protected EffectIconCondition CreateEffectIconCondition()
    {
        return new EffectIconCondition();
    }

    virtual protected SealedSkillCondition CreateSealedSkillCondition()
    {
        return new SealedSkillCondition();
    }

    protected void AddCondition(ICondition condition)
    {
        // There is no duplicate check, so two starts of the same kind give two entries.
        conditions.Add(condition);
    }

    virtual public void SetCondition(FieldPlayerControllerInfo.ConditionInfo info,
                                     FieldPlayerController target_controller,
                                     OverheadPanel.OverheadPanelFPC life_bar_panel)
    {
        // Clears every type 1 condition before applying the snapshot, so repeated calls replace
        // conditions rather than stack them. Type 2 breaks set by SetBuf are left alone.
        for (int i = (conditions.Count - 1); 0 <= i; i--) {
            if (1 == conditions[i].condition_trigger_type) {
                conditions[i].EndCondition();
                conditions.RemoveAt(i);
            }
        }

        // Each condition starts only for a positive remaining time; a value of zero or less starts
        // nothing.
        if (0f < info.stun_restTime) {
            StartStun(info.stun_restTime, target_controller, life_bar_panel);
        }
        if (0f < info.sleep_restTime) {
            StartSleep(info.sleep_restTime, target_controller, life_bar_panel);
        }
        // Sealed skill is gated by a flag rather than a time. The longest restrict time is passed
        // as the duration, and the per-skill times travel with it in restrictSkill.
        if (info.is_sealed_skill) {
            StartSealedSkill(info.longest_restrict_skill_rest_time,
                             target_controller,
                             life_bar_panel,
                             info.restrictSkill);
        }
        if (0f < info.poison_restTime) {
            StartPoison(info.poison_restTime, target_controller, life_bar_panel);
        }
        if (0f < info.frostbite_restTime) {
            StartFrostbite(info.frostbite_restTime, target_controller, life_bar_panel);
        }
        if (0f < info.sick_restTime) {
            StartSick(info.sick_restTime, target_controller, life_bar_panel);
        }
        if (0f < info.silence_restTime) {
            StartSilence(info.silence_restTime, target_controller, life_bar_panel);
        }
        if (0f < info.antiHeal_restTime) {
            StartAntiHeal(info.antiHeal_restTime, target_controller, life_bar_panel);
        }
        if (0f < info.resistcond_restTime) {
            StartResistance(info.resistcond_restTime, target_controller, life_bar_panel);
        }

        // Runs after all the starts because new effects are created visible. When
        // OPCManager.inst.IsBlackListUnDisp is set, the target's playerType is OTHER_PLAYER and
        // target_controller.IsBlackListResist is true, every effect in the list is hidden, old or
        // new. target_controller must not be null here.
        if (OPCManager.inst.IsBlackListUnDisp &&
            (target_controller.fieldPlayer.playerType == GameConstants.PlayerType.OTHER_PLAYER) &&
            target_controller.IsBlackListResist) {
            SetEffectRender(false);
        }
    }

    virtual public void SetBuf(FieldPlayerController.IncompleteBufInfo buf,
                               FieldPlayerController target_controller,
                               OverheadPanel.OverheadPanelFPC life_bar_panel)
    {
        // Same replacement as in SetCondition but for trigger type 2, leaving type 1 conditions
        // untouched.
        for (int i = (conditions.Count - 1); 0 <= i; i--) {
            if (2 == conditions[i].condition_trigger_type) {
                conditions[i].EndCondition();
                conditions.RemoveAt(i);
            }
        }

        // A break starts only for a negative rate with time left. For example, weaponRate_val of
        // -0.1 with 5 seconds left starts a 5-second weapon break, while a positive rate starts
        // nothing.
        if (buf.weaponRate_val < 0f && 0f < buf.weaponRate_restTime) {
            StartBreakWeapon(buf.weaponRate_restTime, target_controller, life_bar_panel);
        }
        if (buf.armorRate_val < 0f && 0f < buf.armorRate_restTime) {
            StartBreakArmor(buf.armorRate_restTime, target_controller, life_bar_panel);
        }

        // Repeated here so that breaks created by this call are hidden as well.
        if (OPCManager.inst.IsBlackListUnDisp &&
            (target_controller.fieldPlayer.playerType == GameConstants.PlayerType.OTHER_PLAYER) &&
            target_controller.IsBlackListResist) {
            SetEffectRender(false);
        }
    }

    virtual public void StartNormal(OverheadPanel.OverheadPanelFPC life_bar_panel)
    {
        // Ends and drops every condition of both types; the panel argument is not used.
        for (int i = 0; i < conditions.Count; i++) {
            conditions[i].EndCondition();
        }
        conditions.Clear();
    }

    virtual protected void StartStun(float time,
                                     FieldPlayerController target_controller,
                                     OverheadPanel.OverheadPanelFPC life_bar_panel)
    {
        // Stun passes true for is_not_action, so the manager's IsNotAction holds while it lasts.
        // Trigger type 1 ties it to SetCondition.
        EffectIconCondition condition = CreateEffectIconCondition();
        condition.StartCondition(time,
                                 target_controller,
                                 life_bar_panel,
                                 kStunEffectID,
                                 kStunIconName,
                                 1,
                                 true);
        AddCondition(condition);
    }

    virtual protected void StartPoison(float time,
                                       FieldPlayerController target_controller,
                                       OverheadPanel.OverheadPanelFPC life_bar_panel)
    {
        EffectIconCondition condition = CreateEffectIconCondition();
        condition.StartCondition(time,
                                 target_controller,
                                 life_bar_panel,
                                 kPoisonEffectID,
                                 kPoisonIconName,
                                 1,
                                 false);
        AddCondition(condition);
    }

    virtual protected void StartSleep(float time,
                                      FieldPlayerController target_controller,
                                      OverheadPanel.OverheadPanelFPC life_bar_panel)
    {
        // Sleep also passes true for is_not_action, like stun.
        EffectIconCondition condition = CreateEffectIconCondition();
        condition.StartCondition(time,
                                 target_controller,
                                 life_bar_panel,
                                 kSleepEffectID,
                                 kSleepIconName,
                                 1,
                                 true);
        AddCondition(condition);
    }

    virtual protected void StartSick(float time,
                                     FieldPlayerController target_controller,
                                     OverheadPanel.OverheadPanelFPC life_bar_panel)
    {
        EffectIconCondition condition = CreateEffectIconCondition();
        condition.StartCondition(time,
                                 target_controller,
                                 life_bar_panel,
                                 kSickEffectID,
                                 kSickIconName,
                                 1,
                                 false);
        AddCondition(condition);
    }

    virtual protected void StartSilence(float time,
                                        FieldPlayerController target_controller,
                                        OverheadPanel.OverheadPanelFPC life_bar_panel)
    {
        EffectIconCondition condition = CreateEffectIconCondition();
        condition.StartCondition(time,
                                 target_controller,
                                 life_bar_panel,
                                 kSilenceEffectID,
                                 kSilenceIconName,
                                 1,
                                 false);
        AddCondition(condition);
    }

    virtual protected void StartResistance(float time,
                                           FieldPlayerController target_controller,
                                           OverheadPanel.OverheadPanelFPC life_bar_panel)
    {
        EffectIconCondition condition = CreateEffectIconCondition();
        // Resistance uses the long overload to place its effect 2.3 below tall instead of the
        // default 0.2, still following the target's rotation.
        condition.StartCondition(time,
                                 target_controller,
                                 life_bar_panel,
                                 kResistanceEffectID,
                                 kResistanceIconName,
                                 1,
                                 false,
                                 target_controller.gameObject,
                                 target_controller.fieldPlayer.tall - 2.3f,
                                 true);
        AddCondition(condition);
    }

    virtual protected void StartSealedSkill(float time,
                                            FieldPlayerController target_controller,
                                            OverheadPanel.OverheadPanelFPC life_bar_panel,
                                            CompactDictionary<int, float> sealed_skills)
    {
        SealedSkillCondition condition = CreateSealedSkillCondition();
        // Sealed skill has its own condition type, whose lifetime follows the per-skill times in
        // sealed_skills rather than the time argument.
        condition.StartCondition(time, target_controller, life_bar_panel, sealed_skills);
        AddCondition(condition);
    }

    virtual protected void StartBreakWeapon(float time,
                                            FieldPlayerController target_controller,
                                            OverheadPanel.OverheadPanelFPC life_bar_panel)
    {
        // Falls back to the player's root object when no right weapon transform exists, so the
        // effect always has an object to follow.
        UnityEngine.GameObject bind_target = target_controller.gameObject;
        if (target_controller.right_weapon_transform != null) {
            bind_target = target_controller.right_weapon_transform.gameObject;
        }

        EffectIconCondition condition = CreateEffectIconCondition();
        // Uses height -1 and no rotation binding, so the effect follows the weapon's position
        // only. Trigger type 2 ties it to SetBuf.
        condition.StartCondition(time,
                                 target_controller,
                                 life_bar_panel,
                                 kBreakWeaponEffectID,
                                 kBreakWeaponIconName,
                                 2,
                                 false,
                                 bind_target,
                                 -1f,
                                 false);
        AddCondition(condition);
    }

    virtual protected void StartBreakArmor(float time,
                                           FieldPlayerController target_controller,
                                           OverheadPanel.OverheadPanelFPC life_bar_panel)
    {
        // Looks up the Spine1 bone and falls back to the root object when getBone returns null.
        UnityEngine.Transform spine1 = target_controller.getBone("Spine1");
        UnityEngine.GameObject bind_target = target_controller.gameObject;
        if (spine1 != null) {
            bind_target = spine1.gameObject;
        }

        EffectIconCondition condition = CreateEffectIconCondition();
        condition.StartCondition(time,
                                 target_controller,
                                 life_bar_panel,
                                 kBreakArmorEffectID,
                                 kBreakArmorIconName,
                                 2,
                                 false,
                                 bind_target,
                                 -1f,
                                 false);
        AddCondition(condition);
    }

    virtual protected void StartAntiHeal(float time,
                                         FieldPlayerController target_controller,
                                         OverheadPanel.OverheadPanelFPC life_bar_panel)
    {
        EffectIconCondition condition = CreateEffectIconCondition();
        condition.StartCondition(time,
                                 target_controller,
                                 life_bar_panel,
                                 kAntiHealEffectID,
                                 kAntiHealIconName,
                                 1,
                                 false);
        AddCondition(condition);
    }

    virtual protected void StartFrostbite(float time,
                                          FieldPlayerController target_controller,
                                          OverheadPanel.OverheadPanelFPC life_bar_panel)
    {
        EffectIconCondition condition = CreateEffectIconCondition();
        condition.StartCondition(time,
                                 target_controller,
                                 life_bar_panel,
                                 kFrostbiteEffectID,
                                 kFrostbiteIconName,
                                 1,
                                 false);
        AddCondition(condition);
    }

    public void SetEffectRender(bool render)
    {
        for (int i = 0; i < conditions.Count; i++) {
            // The as cast lets only EffectIconCondition entries be switched; SealedSkillCondition
            // effects are not touched here.
            EffectIconCondition c = conditions[i] as EffectIconCondition;
            if (c != null) {
                c.SetRender(render);
            }
        }
    }
}
