/*
 * Plain record of a trap: its skill, owner's seat and team, position, start time and uid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TrapInfo
{
    public float invokeStartTime;
    public SeatNo owner_seatId;
    public GameConstants.TeamType owner_teamType;
    public UnityEngine.Vector3 position;
    public int skill_id;
    public int trap_uid;
}
