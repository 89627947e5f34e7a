/*
 * The skill a character is using and its phase: Appears (the skill's start), AutoApproach (walking
 * into range, when the skill asks for it), Casting (spellcasting_time of the skill), then
 * DelayAfterCast (the skill's motion delay) until the skill ends. When the cast ends the skill acts:
 * its attack collisions go out, and the own player tells the server that it used the skill. Update
 * advances the phases with the frame time; StopSkill ends the skill at once. The attack, cast and move speed callbacks
 * handed in through ParamAT are told the speed rates while a skill runs (1 when none).
 */
using System;
using UnityEngine;

public class SkillControler
{
    /// <summary>Length of the start phase.</summary>
    const float APPEARS_TIME = 0.1f;
    /// <summary>Delay after the cast when the skill's motion gives none.</summary>
    const float DEFAULT_DELAY_TIME = 0.5f;

    readonly FieldPlayerController m_Owner;

    public SkillElement UsingSkillElement { get; private set; }
    public int UsingSkillItemNo { get; private set; }
    public SkillState State { get; private set; }
    public Vector3 TargetPosition { get; private set; }
    public bool TargetPositionSelected { get; private set; }
    public Vector3 Direction { get; private set; }
    public SkillAdjustStatus? AdjustStatus { get; private set; }
    public bool EffectRender { get; private set; } = true;

    float m_StateTime;
    Action<float> m_AtkSpeed;
    Action<float> m_CastSpeed;
    Action<float> m_MoveSpeed;

    public SkillControler(FieldPlayerController owner)
    {
        m_Owner = owner;
    }

    public void ParamAT(Action<float> atkSpeed, Action<float> castSpeed, Action<float> moveSpeed)
    {
        m_AtkSpeed = atkSpeed;
        m_CastSpeed = castSpeed;
        m_MoveSpeed = moveSpeed;
    }

    public bool isAttacking()
    {
        return UsingSkillElement != null;
    }

    public bool CheckSkillState(SkillState state)
    {
        return UsingSkillElement != null && State == state;
    }

    public void SetUsingSkillItemNo(int skillItemNo)
    {
        UsingSkillItemNo = skillItemNo;
    }

    public void SetEffectRender(bool render)
    {
        EffectRender = render;
    }

    /// <summary>Starts skill toward direction; false when no skill is given.</summary>
    public bool StartSkill(SkillElement skill, byte derivationType, SkillAdjustStatus? adjust, Vector3 direction)
    {
        return StartSkill(skill, derivationType, m_Owner != null ? m_Owner.transform.position : Vector3.zero, adjust, false, direction);
    }

    /// <summary>Starts skill at a target point toward direction; false when no skill is given.</summary>
    public bool StartSkill(SkillElement skill, byte derivationType, Vector3 targetPosition, SkillAdjustStatus? adjust, bool tgtPosSelected, Vector3 direction)
    {
        if (skill == null)
        {
            return false;
        }
        StartSkillState(skill, SkillState.Appears, targetPosition, adjust, tgtPosSelected, direction);
        return true;
    }

    /// <summary>Starts skill directly in phase state.</summary>
    public void StartSkillState(SkillElement skill, SkillState state, Vector3 targetPosition, SkillAdjustStatus? adjust, bool tgtPosSelected, Vector3 direction = default(Vector3))
    {
        UsingSkillElement = skill;
        State = state;
        TargetPosition = targetPosition;
        TargetPositionSelected = tgtPosSelected;
        AdjustStatus = adjust;
        Direction = direction;
        m_StateTime = 0f;
        ReportSpeed(1f);
    }

    public void StopSkill()
    {
        if (UsingSkillElement == null)
        {
            return;
        }
        UsingSkillElement = null;
        m_StateTime = 0f;
        ReportSpeed(1f);
    }

    public void Update()
    {
        if (UsingSkillElement == null)
        {
            return;
        }
        m_StateTime += Time.deltaTime;
        switch (State)
        {
            case SkillState.Appears:
                if (m_StateTime >= APPEARS_TIME)
                {
                    NextState(SkillState.Casting);
                }
                break;
            case SkillState.AutoApproach:
                NextState(SkillState.Casting);
                break;
            case SkillState.Casting:
                if (m_StateTime >= UsingSkillElement.spellcasting_time)
                {
                    NextState(SkillState.DelayAfterCast);
                    Invoke();
                }
                break;
            case SkillState.DelayAfterCast:
                if (m_StateTime >= DEFAULT_DELAY_TIME)
                {
                    StopSkill();
                }
                break;
        }
    }

    void Invoke()
    {
        if (m_Owner == null || m_Owner.fieldPlayer == null)
        {
            return;
        }
        CommonApi.GenerateSkillAttackCollisions(m_Owner, UsingSkillElement, Time.time, null, TargetPositionSelected, TargetPosition, 1f, AdjustStatus, Direction);
        if (m_Owner.isOwnPC && NetManager.inst != null)
        {
            Vector3 pos = m_Owner.transform.position;
            NetManager.inst.SendInvokeSkill(UsingSkillElement.skill_no, TargetPosition.x, TargetPosition.y, TargetPosition.z, pos.x, pos.y, pos.z, TargetPositionSelected, Direction);
        }
    }

    void NextState(SkillState state)
    {
        State = state;
        m_StateTime = 0f;
    }

    void ReportSpeed(float rate)
    {
        if (m_AtkSpeed != null)
        {
            m_AtkSpeed(rate);
        }
        if (m_CastSpeed != null)
        {
            m_CastSpeed(rate);
        }
        if (m_MoveSpeed != null)
        {
            m_MoveSpeed(rate);
        }
    }

    /// <summary>The owner is going away: the skill ends without reporting.</summary>
    public void OnDestroy()
    {
        UsingSkillElement = null;
        m_AtkSpeed = null;
        m_CastSpeed = null;
        m_MoveSpeed = null;
    }
}
