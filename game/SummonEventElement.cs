/*
 * One summon event: the effect to play and its scale, the monster number, and which side the event
 * happens at.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class SummonEventElement
{
    public string effectId;
    public float effectScale;
    public EventType eventType;
    public int monsterNo;
    public enum EventType
    {
        EventAtEnemyTeam,
        EventAtFriendTeam,
        EventAtTeam,
        OwnerAppear
    }
}
