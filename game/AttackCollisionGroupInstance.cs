/*
 * One group of attack collisions of a skill or trap in flight: who put it out (team, seat, the
 * character), the skill, where it starts and points, and when it is active. Each update it looks
 * for characters of other teams within the skill's reach around its point, records each hit once
 * (hitHistry), tells the server of each hit the own player's attack makes, and ends after its active time.
 */
using System.Collections.Generic;
using UnityEngine;

public class AttackCollisionGroupInstance
{
    /// <summary>A character hit by the group and when.</summary>
    public class HitInfo
    {
        public FieldPlayerController player;
        public float hitLastTime;
    }

    /// <summary>How long a group stays active after it starts.</summary>
    const float ACTIVE_TIME = 0.5f;
    /// <summary>Reach of a group around its point.</summary>
    const float HIT_RADIUS = 2f;

    public int trapId;
    public SkillElement skill;
    public GameConstants.TeamType ownerTeamType;
    public SeatNo ownerSeatId;
    public FieldPlayer owner;
    public FieldPlayer target;
    public Vector3 position;
    public Vector3 direction;
    public float startTime;
    public float speed = 1f;
    public readonly List<HitInfo> hitHistry = new List<HitInfo>();

    /// <summary>Game time (Time.time, as startTime) the group has reached.</summary>
    float m_Time;
    FieldPlayerManager m_PlayerManager;
    NetManager m_Net;
    int m_HitAreaNo;

    public bool isFinished
    {
        get { return m_Time - startTime > ACTIVE_TIME; }
    }

    public static AttackCollisionGroupInstance Create(int trapId, SkillElement skill, AttackCollisionGroupElement[] groups, AttackCollisionElement[] collisions,
        float invokeStartTime, GameConstants.TeamType ownerTeamType, SeatNo ownerSeatId, FieldPlayer owner, FieldPlayer target, Vector3 selectedPosition,
        bool tgtPosSelected, NetManager net, FieldPlayerManager playerManager, EffectManager effectManager, float speed,
        Vector3? startOwnerPos, Vector3? startOwnerAngles, SkillAdjustStatus? adjust, Vector3? direction)
    {
        AttackCollisionGroupInstance group = new AttackCollisionGroupInstance();
        group.trapId = trapId;
        group.skill = skill;
        group.ownerTeamType = ownerTeamType;
        group.ownerSeatId = ownerSeatId;
        group.owner = owner;
        group.target = target;
        group.startTime = invokeStartTime;
        group.speed = speed > 0f ? speed : 1f;
        group.m_PlayerManager = playerManager;
        group.m_Net = net;
        group.m_Time = Time.time;
        group.m_HitAreaNo = groups != null && groups.Length > 0 ? groups[0].hit_area_no : 0;
        if (tgtPosSelected)
        {
            group.position = selectedPosition;
        }
        else if (startOwnerPos != null)
        {
            group.position = startOwnerPos.Value;
        }
        else if (owner != null)
        {
            group.position = owner.transform.position;
        }
        else
        {
            group.position = selectedPosition;
        }
        group.direction = direction ?? (owner != null ? owner.transform.forward : Vector3.forward);
        return group;
    }

    /// <summary>Advances the group; returns the characters hit for the first time now.</summary>
    public List<FieldPlayerController> Update(float deltaTime)
    {
        List<FieldPlayerController> hits = new List<FieldPlayerController>();
        m_Time += deltaTime * speed;
        if (m_Time < startTime || isFinished || m_PlayerManager == null)
        {
            return hits;
        }
        foreach (FieldPlayerController player in m_PlayerManager.GetTargets((int)GameConstants.TargetType.ENEMY, ownerTeamType, ownerSeatId))
        {
            if (player == null || player.fieldPlayer == null || player.fieldPlayer.teamType == ownerTeamType)
            {
                continue;
            }
            if (hitHistry.Exists(h => h.player == player))
            {
                continue;
            }
            Vector3 diff = player.transform.position - position;
            diff.y = 0f;
            if (diff.sqrMagnitude <= HIT_RADIUS * HIT_RADIUS)
            {
                hitHistry.Add(new HitInfo { player = player, hitLastTime = Time.time });
                hits.Add(player);
                if (m_Net != null && skill != null && owner != null && owner.FieldPlayerCtrl != null && owner.FieldPlayerCtrl.isOwnPC)
                {
                    m_Net.SendAttack(skill.skill_no, m_HitAreaNo, player.fieldPlayer.SeatId, diff.magnitude, player.transform.position, direction, 0);
                }
            }
        }
        return hits;
    }
}
