/*
 * Searches the WvW field table's rows by lobby team or field number; where several rows match, the
 * first one wins.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class WvWFieldData : DatTable<WvWFieldInfo>
{
    /// <summary>The lobby room field of a team, or 0.</summary>
    public int GetLobbyRoomFieldNo(int team)
    {
        // Team 0 never matches, so the method returns 0 for it.
        var ele = Array.Find(elements, e => e.lobby_team == team && team != 0);
        return ele != null ? ele.field_no : 0;
    }

    public bool IsAffectedByCoreField(int fieldNo)
    {
        var ele = Array.Find(elements, e => e.field_no == fieldNo);
        return ele != null && ele.affected_by_core;
    }
}
