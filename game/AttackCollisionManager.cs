/*
 * The attack collision groups a character's skills (or a field's traps) have put out. Update
 * advances each group with the frame time and drops the finished ones; a group that hits a
 * character reports it through onHitEvent. Dispose removes them all.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AttackCollisionManager
{
    public readonly List<AttackCollisionGroupInstance> atkColGroupList = new List<AttackCollisionGroupInstance>();

    /// <summary>Raised with the character a group has hit.</summary>
    public event Action<FieldPlayerController> onHitEvent;

    public void AddAttackCollisionGroup(AttackCollisionGroupInstance group)
    {
        if (group != null)
        {
            atkColGroupList.Add(group);
        }
    }

    public void Update()
    {
        for (int i = atkColGroupList.Count - 1; i >= 0; i--)
        {
            AttackCollisionGroupInstance group = atkColGroupList[i];
            foreach (FieldPlayerController hit in group.Update(Time.deltaTime))
            {
                if (onHitEvent != null)
                {
                    onHitEvent(hit);
                }
            }
            if (group.isFinished)
            {
                atkColGroupList.RemoveAt(i);
            }
        }
    }

    public void Dispose()
    {
        atkColGroupList.Clear();
    }
}
